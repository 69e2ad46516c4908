/*
 * Plays stage 02: the toolbox opened with keys, the old key taken and used on the chain lock, and
 * the boat leading to the clear. It then checks that the toolbox refuses other taps and the order
 * that the old key and the chain lock need.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using S = Game.Tests.Stages02to04;

namespace Game.Tests
{
	public class Stage02Tests
	{
		/// <summary>
		/// Taps the key objects at the given indices in order; OpenToolBox taps the toolbox first.
		/// </summary>
		static void Keys(params int[] keys)
		{
			foreach (var k in keys) Player.TapBg(S.keys[k]);
		}

		static void OpenToolBox(params int[] keys)
		{
			Player.TapBg(S.objs["道具箱"]);
			Keys(keys);
		}

		[Fact]
		public void PlaysThroughTheToolboxTheOldKeyAndTheChainToTheSakura()
		{
			Run.Stage("Stage02");
			Assert.Equal("神社の休憩所", StageScene.manager.GetBgObj.GetBgName);
			OpenToolBox(6, 0, 1);
			Assert.True(Host.RunUntil(() => S.objs["古い鍵"].IsColl));
			Player.TapBg(S.objs["古い鍵"]);
			Assert.True(Session.GetBool("古い鍵"));
			Player.CloseUp();
			Player.Arrow(true);
			Assert.Equal(1, Player.Dialogue());
			Player.TapBg(S.objs["鎖の錠"]);
			Assert.False(S.objs["鎖の錠"].IsActive);
			Assert.False(Session.GetBool("古い鍵"));
			Player.TapBg(S.objs["舟"]);
			Assert.Equal(2, Player.Dialogue());
			Assert.True(Host.RunUntil(() => UIScene.clearobj.activeInHierarchy));
			Assert.True(StageScene.manager.IsCleared);
			Assert.Equal(1, PlayerPrefs.GetInt("stage3_release"));
			Assert.Empty(Host.Errors);
		}

		[Fact]
		public void TheToolboxStaysShutOnAnyOtherSetOfKeys()
		{
			Run.Stage("Stage02");
			// The taps 0,1,5,5,2,3,2,3,6 contain 5, 2 and 3 twice each and 0, 1 and 6 once, the
			// same keys 6, 0, 1 that open the box in the first test. The lid opens only after the
			// last three taps.
			OpenToolBox(0, 1, 5);
			Keys(5, 2, 3);
			Host.RunFor(3f);
			Assert.False(Session.GetBool("lockrelease"));
			Assert.Equal("道具箱", StageScene.manager.StageTag);
			Keys(2, 3, 6);
			Assert.True(Host.RunUntil(() => S.lidopen.activeSelf));
		}

		[Fact]
		public void TheOldKeyWaitsForTheBucketAndTheChainForTheKey()
		{
			Run.Stage("Stage02");
			Player.Arrow(true);
			Player.Dialogue();
			// Without the old key, the chain lock stays in place.
			Player.TapBg(S.objs["鎖の錠"]);
			Assert.True(S.objs["鎖の錠"].IsActive);
			Player.Arrow(false);
			OpenToolBox(0, 1, 6);
			Assert.True(Host.RunUntil(() => S.lidopen.activeSelf));
			// The old key becomes tappable only a second after the lid opens, and closing the lid
			// takes that away again.
			Assert.False(S.objs["古い鍵"].IsColl);
			Host.RunFor(1f);
			Assert.True(S.objs["古い鍵"].IsColl);
			StageScene.behavior.ToolBoxLidClose();
			Assert.False(S.objs["古い鍵"].IsColl);
		}
	}
}
