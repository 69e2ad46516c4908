/*
 * Plays stage 01 through Run.Stage and Player. It covers the full path from the wallet's coin
 * through the box, the tilt and the drawers to the clear, the box refusing without the coin, and
 * the rod answering only an upright tilt.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class Stage01Tests
	{
		[Fact]
		public void PlaysFromTheCoinToTheClear()
		{
			Run.Stage("Stage01");
			Assert.True(Session.GetBool("財布"));
			Player.TapItem(0);
			Player.TapUp("財布", "100円");
			Assert.True(Session.GetBool("コイン"));
			Player.CloseUp();
			Player.Arrow(true);
			Player.Dialogue();
			Player.TapBg(Stage01Scene.kujibox);
			Assert.False(Session.GetBool("コイン"));
			Assert.Equal("桜おみくじ", StageScene.manager.StageTag);
			// A tilt of (0, 0.9, 0) counts as upright here, and two dialogue lines follow it.
			Host.Tilt(new Vector3(0f, 0.9f, 0f));
			Assert.Equal(2, Player.Dialogue());
			Player.TapBg(Stage01Scene.drawers[0]);
			Player.TapBg(Stage01Scene.drawers[1]);
			Assert.True(Session.GetBool("おみくじ袋"));
			Player.TapUp("おみくじ袋", "袋");
			Assert.False(Session.GetBool("おみくじ袋"));
			Assert.True(Session.GetBool("おみくじとお守り"));
			Player.TapUp("おみくじとお守り", "おみくじ");
			Player.TapUp("おみくじ", "おみくじ");
			Player.Dialogue();
			Assert.True(Host.RunUntil(() => UIScene.clearobj.activeInHierarchy));
			Assert.True(StageScene.manager.IsCleared);
			Assert.Equal(1, PlayerPrefs.GetInt("stage1_clear"));
			Assert.Equal(1, PlayerPrefs.GetInt("stage2_release"));
			Assert.Empty(Host.Errors);
		}

		[Fact]
		public void TheBoxRefusesWithoutTheCoin()
		{
			Run.Stage("Stage01");
			Player.Arrow(true);
			Player.Dialogue();
			Player.TapBg(Stage01Scene.kujibox);
			// Without the coin the box opens no close-up, and slot 0 keeps its wallet sprite.
			Assert.False(StageScene.manager.IsBgUp);
			Assert.Equal("item(saihu_close)", StageScene.slots[0].spriteName);
		}

		[Fact]
		public void TheRodFallsOnlyOnAnUprightTilt()
		{
			Run.Stage("Stage01");
			Player.TapItem(0);
			Player.TapUp("財布", "100円");
			Player.CloseUp();
			Player.Arrow(true);
			Player.Dialogue();
			Player.TapBg(Stage01Scene.kujibox);
			// Tilts with x at 0.5, or with y only at 0.5, each held for 2 seconds, leave the rod
			// off and device_inversion false while the gara sound plays. The (0, 0.9, 0) tilt then
			// turns the rod on within one step.
			Host.Tilt(new Vector3(0.5f, 0.9f, 0f));
			Host.RunFor(2f);
			Host.Tilt(new Vector3(0f, 0.5f, 0f));
			Host.RunFor(2f);
			Assert.False(Stage01Scene.rod.enabled);
			Assert.False(Session.GetBool("device_inversion"));
			Assert.Contains("gara", Object.FindObjectOfType<AudioController>().played);
			Host.Tilt(new Vector3(0f, 0.9f, 0f));
			Host.Step();
			Assert.True(Stage01Scene.rod.enabled);
		}
	}
}
