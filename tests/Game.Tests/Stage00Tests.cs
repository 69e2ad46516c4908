/*
 * Plays stage 00's door. Before the stage is cleared, a tap shakes the door and turns its collider
 * off until the TapAnimaFinish message. Once IsCleared is set by reflection, a tap opens the door,
 * hides the bottom bar and locks background taps until AnimationEnd. The exit then leads to the
 * clear screen with stage 1 released.
 */
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;
using S = Game.Tests.Stages05to07;

namespace Game.Tests
{
	public class Stage00Tests
	{
		[Fact]
		public void TheDoorShakesUntilClearedThenOpensToTheClearScreen()
		{
			Run.Stage("Stage00");
			Player.TapBg(S.objs["扉"]);
			Assert.Equal("ドア揺れる(左右)", S.dooranima.state);
			Assert.False(S.door.IsColl2D);
			S.door.SendMessage("TapAnimaFinish");
			Assert.True(S.door.IsColl2D);
			typeof(BaseGameManager).GetProperty("IsCleared").SetValue(StageScene.manager, true);
			Player.TapBg(S.objs["扉"]);
			Assert.Equal("ドア開く(左)", S.dooranima.state);
			Assert.False(UIScene.bottombar.IsActive);
			Assert.True(StageScene.manager.GetBgObj.IsCollLock);
			S.door.SendMessage("AnimationEnd");
			Host.Step(2);
			Assert.False(StageScene.manager.GetBgObj.IsCollLock);
			Player.TapBg(S.objs["出口"]);
			Assert.Equal("ステージクリア", StageScene.manager.GetBgObj.GetBgName);
			Assert.True(UIScene.clearobj.activeInHierarchy);
			Assert.Equal(1, PlayerPrefs.GetInt("stage1_release"));
			Assert.Empty(Host.Errors);
		}
	}
}
