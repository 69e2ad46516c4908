/*
 * Plays stage 7. Arrows presses the grove arrow button with each given direction through
 * Stage07.OnZoukiArrow. ToTheBox walks the six-step path, digs the first hole three times and
 * takes the treasure box until the rest area returns, and ToTheGirl brings up the password input
 * at the sakura. The tests cover the right word and the stage-7 clear, a wrong word followed by a
 * katakana spelling that clears, a wrong path sent back to the rest area, and the treasure box
 * resetting its lid and items when its close-up closes.
 */
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;
using S = Game.Tests.Stages05to07;

namespace Game.Tests
{
	public class Stage07Tests
	{
		static void Arrows(params int[] arrows)
		{
			var stage = (Stage07)StageScene.manager;
			// Every press goes to the same button object, and only the direction index passed to
			// OnZoukiArrow differs; each press must be accepted.
			foreach (var arrow in arrows) Assert.True(Player.Press(S.zoukibutton, () => stage.OnZoukiArrow(arrow)));
		}

		static void ToTheBox()
		{
			Run.Stage("Stage07");
			// This direction sequence gets through the grove, unlike the one in
			// SixStepsThatAreNotTheAnswerFailBackToTheRestArea.
			Arrows(0, 2, 0, 1, 1, 2);
			Assert.Equal(1, Player.Dialogue());
			Assert.True(S.holes[0].IsActive);
			// Three taps on the first hole dig until the last hole object shows.
			for (int i = 0; i < 3; i++) Player.TapBg(S.holes[0]);
			Assert.True(S.holes[3].IsActive);
			Assert.False(Session.GetBool("スコップ"));
			Player.TapBg(S.objs["宝箱"]);
			Player.CloseUp();
			Assert.Equal(1, Player.Dialogue());
			Assert.Equal(1, Player.Dialogue());
			Assert.True(Host.RunUntil(() => StageScene.manager.GetBgObj.GetBgName == "神社の休憩所"));
		}

		static void ToTheGirl()
		{
			Player.Arrow(true);
			Player.TapBg(S.objs["桜"]);
			Player.TapBg(S.objs["少女"]);
			Assert.True(S.sakurainput.IsActive);
		}

		[Fact]
		public void PlaysTheGroveTheHolesAndTheBoxToThePassword()
		{
			ToTheBox();
			ToTheGirl();
			// The word is written straight into the UIInput value and then submitted through
			// OnEnter.
			S.input.value = "永遠";
			S.sakurainput.OnEnter();
			Assert.False(S.sakurainput.IsActive);
			Assert.Equal(1, PlayerPrefs.GetInt("stage7_clear"));
			Assert.Equal(1, Player.Dialogue());
			Assert.Equal(1, Player.Dialogue());
			Assert.True(Host.RunUntil(() => Run.Loads.Contains("Result"), 30f));
			Assert.Empty(Host.Errors);
		}

		[Fact]
		public void AnyOtherWordShowsTheFailure()
		{
			ToTheBox();
			ToTheGirl();
			S.input.value = "えいえんに";
			S.sakurainput.OnEnter();
			Assert.Equal("（入力失敗）", UIScene.linelabel.text);
			Assert.Equal(0, PlayerPrefs.GetInt("stage7_clear"));
			// After a failure the close button is back, and Show reopens the input for another
			// try.
			Assert.True(UIScene.bottombar.GetBg05Close.IsActive);
			S.sakurainput.Show();
			// A katakana spelling of the answer is accepted as well.
			S.input.value = "エイエン";
			S.sakurainput.OnEnter();
			Assert.Equal(1, PlayerPrefs.GetInt("stage7_clear"));
		}

		[Fact]
		public void SixStepsThatAreNotTheAnswerFailBackToTheRestArea()
		{
			Run.Stage("Stage07");
			// Only the first two presses match the path, so the sixth one ends in the two failure
			// lines.
			Arrows(0, 2, 1, 1, 1, 1);
			Host.RunUntil(() => UIScene.textwindow.IsWait, 5f);
			Assert.Equal("（雑木林失敗1）", UIScene.linelabel.text);
			Player.Dialogue();
			Host.RunUntil(() => UIScene.textwindow.IsWait, 5f);
			Assert.Equal("（雑木林失敗2）", UIScene.linelabel.text);
			Player.Dialogue();
			Assert.Equal("神社の休憩所", StageScene.manager.GetBgObj.GetBgName);
			Assert.False(S.holes[0].IsActive);
		}

		[Fact]
		public void TheBoxsLaterClosesShutTheLidAndResetTheTreasures()
		{
			ToTheBox();
			Player.TapItem(2);
			Assert.Equal("宝箱", StageScene.upscreen.GetUpScreenName);
			Player.TapUp("宝箱", "蓋閉");
			var open = StageScene.upscreen.GetUpObjEvent("宝箱", "蓋開");
			var treasure = StageScene.upscreen.GetUpObjEvent("宝箱", "01");
			// Treasure 01's starting position, compared after it rises and again after the reset.
			var start = treasure.LocalPosition;
			Assert.True(open.IsActive);
			Player.TapUp("宝箱", "01");
			Host.RunFor(1f);
			Assert.NotEqual(start, treasure.LocalPosition);
			// A taken treasure loses its collider until the view closes.
			Assert.False(treasure.IsColl);
			Player.CloseUp();
			Host.RunFor(1f);
			Assert.False(UIScene.textwindow.IsActive);
			Assert.False(open.IsActive);
			Assert.Equal(start, treasure.LocalPosition);
			Assert.True(treasure.IsColl);
		}
	}
}
