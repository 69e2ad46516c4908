/*
 * Plays stage 3 on the scene that Stages02to04 builds, driving it with the Player, Host and
 * Session helpers. Each test reaches the pond through ToPond, taps background objects, and checks
 * session flags, dialogue counts and the clear state. One test plays the whole route to the
 * stage-4 release. One checks that the girl's line comes before the airplane and that the airplane
 * close-up shows no line, and one checks the light's tap cycle, which only starts once the rock
 * has moved.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using S = Game.Tests.Stages02to04;

namespace Game.Tests
{
	public class Stage03Tests
	{
		static void ToPond()
		{
			Run.Stage("Stage03");
			// Pressing the bottom bar's Bg05 close button has to succeed before the pond becomes
			// the current background, so a hidden or unwired button fails here.
			Assert.True(Player.Press(UIScene.bottombar.GetBg05Close, UIScene.bottombar.OnBg05Close));
			Assert.Equal("神社の桜池前", StageScene.manager.GetBgObj.GetBgName);
		}

		[Fact]
		public void PlaysThroughTheBranchAndThePaperAirplaneToTheFairyGirl()
		{
			ToPond();
			// The paper is tapped before the branch is taken, and the one-second run lets any
			// delayed handler fire, yet no airplane flag appears.
			Player.TapBg(S.objs["紙"]);
			Host.RunFor(1f);
			Assert.False(Session.GetBool("紙飛行機"));
			Player.TapBg(S.objs["枝"]);
			Player.CloseUp();
			Player.TapBg(S.objs["紙"]);
			Assert.True(Host.RunUntil(() => Session.GetBool("紙飛行機")));
			// Folding the airplane uses up the branch, so the branch flag is cleared.
			Assert.False(Session.GetBool("枝"));
			Player.CloseUp();
			Assert.Equal(1, Player.Dialogue());
			Player.TapBg(S.objs["桜"]);
			Player.TapBg(S.objs["少女"]);
			Assert.Equal(2, Player.Dialogue());
			Assert.True(Host.RunUntil(() => UIScene.clearobj.activeInHierarchy));
			Assert.Equal(1, PlayerPrefs.GetInt("stage4_release"));
			Assert.Empty(Host.Errors);
		}

		[Fact]
		public void TheAirplaneLineComesOnceAndTheGirlOnlyTalksBeforeIt()
		{
			ToPond();
			Player.TapBg(S.objs["桜"]);
			Player.TapBg(S.objs["少女"]);
			Assert.Equal("少女", UIScene.namelabel.text);
			Assert.Equal(1, Player.Dialogue());
			Assert.False(StageScene.manager.IsCleared);
			Assert.True(Player.Press(UIScene.bottombar.GetBg05Close, UIScene.bottombar.OnBg05Close));
			Player.TapBg(S.objs["枝"]);
			Player.CloseUp();
			Player.TapBg(S.objs["紙"]);
			Host.RunUntil(() => Session.GetBool("紙飛行機"));
			Player.CloseUp();
			Player.Dialogue();
			Player.TapItem(2);
			Assert.Equal("紙飛行機", StageScene.upscreen.GetUpScreenName);
			Player.CloseUp();
			Host.RunFor(1f);
			Assert.False(UIScene.textwindow.IsActive);
		}

		[Fact]
		public void TheLightTurnsOnlyAfterTheRockAndBouncesThroughItsSteps()
		{
			ToPond();
			var light = S.light;
			Player.TapBg(light.body);
			// Until the rock is tapped, the light ignores taps and its count stays at 0.
			Assert.Equal(0, light.tapcount);
			Player.TapBg(S.objs["岩"]);
			// Tapping the rock turns off the collider on the rock's tween object, so the rock
			// takes no further taps.
			Assert.False(light.rocktween.GetComponent<Collider2D>().enabled);
			// Expected tap counts once the rock has moved: up to 2, back down to 0, then up to 1
			// again. Each step checks the rotation from rotes, then which lights are on: at 0
			// none, at 1 lights 0 and 1, at 2 lights 0 and 2.
			int[] steps = { 1, 2, 1, 0, 1 };
			foreach (var step in steps)
			{
				Player.TapBg(light.body);
				Assert.Equal(step, light.tapcount);
				Assert.Equal(light.rotes[step], light.body.LocalRotation.eulerAngles.z, 1);
				Assert.Equal(step != 0, light.illumins[0].enabled);
				Assert.Equal(step == 1, light.illumins[1].enabled);
				Assert.Equal(step == 2, light.illumins[2].enabled);
			}
		}
	}
}
