/*
 * Plays stage 5's colour game. Tutorial loads the stage, closes the tutorial panel and the opening
 * line, and waits for the background; Line waits until the text window pauses and returns the
 * shown line. One test finds red, gold and blue in turn and reaches the stage-6 release. The other
 * makes five moves without progress and checks that the next action sends the player back to the
 * stairs with the first hint.
 */
using Example;
using UnityEngine;
using Xunit;
using S = Game.Tests.Stages05to07;

namespace Game.Tests
{
	public class Stage05Tests
	{
		static void Tutorial()
		{
			Run.Stage("Stage05");
			Assert.True(Host.RunUntil(() => S.tutorial.IsActive));
			Assert.True(Player.Press(S.tutorial.transform.Find("Body").gameObject, S.tutorial.OnTutorialClose));
			Assert.Equal(1, Player.Dialogue());
			// Waits at most three seconds for the background's IsColl to turn false, and asserts
			// nothing about the result.
			Host.RunUntil(() => !StageScene.manager.GetBgObj.IsColl, 3f);
		}

		static string Line()
		{
			Host.RunUntil(() => UIScene.textwindow.IsWait, 5f);
			return UIScene.linelabel.text;
		}

		[Fact]
		public void PlaysRedGoldAndBlueToTheClear()
		{
			Tutorial();
			Player.Arrow(true);
			Assert.Equal("（移動1回目）", Line());
			Player.Dialogue();
			Player.Arrow(true);
			Player.Dialogue();
			Player.TapBg(S.objs["金"]);
			// Gold is tapped before red, so gold_tap stays unset and the colour order holds.
			Assert.False(Session.GetBool("gold_tap"));
			Player.Arrow(false);
			Player.Dialogue();
			Player.TapBg(S.objs["赤1"]);
			// The dialogue table uses full-width digits, so the half-width 1 is swapped for １
			// before the comparison.
			Assert.Equal("1番目の色、見つけたね。".Replace("1", "１"), Line());
			Player.Dialogue();
			Player.Arrow(true);
			Player.Dialogue();
			Player.TapItem(0);
			Player.TapUp("財布", "青色");
			Assert.False(Session.GetBool("blue_tap"));
			Player.CloseUp();
			Player.TapBg(S.objs["金"]);
			Player.Dialogue();
			Player.TapItem(0);
			Player.TapUp("財布", "青色");
			Assert.Equal(1, Player.Dialogue());
			Assert.True(Host.RunUntil(() => UIScene.clearobj.activeInHierarchy));
			Assert.Equal(1, PlayerPrefs.GetInt("stage6_release"));
			Assert.Empty(Host.Errors);
		}

		[Fact]
		public void TheSixthMoveWithoutProgressSendsThePlayerBackWithTheHint()
		{
			Tutorial();
			for (int i = 1; i <= 5; i++)
			{
				Player.Arrow(true);
				Assert.Equal("（移動" + i + "回目）", Line());
				Player.Dialogue();
			}
			// After five counted moves, tapping the sakura is the action that trips the move
			// limit.
			Player.TapBg(S.objs["桜"]);
			Assert.Equal("動きすぎ！", Line());
			Player.Dialogue();
			Assert.Equal("最初からね。", Line());
			Assert.Contains("steps", Object.FindObjectOfType<AudioController>().played);
			Player.Dialogue();
			Assert.Equal("次の色は１番目。", Line());
			Assert.Equal("神社の大階段", StageScene.manager.GetBgObj.GetBgName);
			Player.Dialogue();
			Player.Arrow(true);
			Assert.Equal("（移動1回目）", Line());
		}
	}
}
