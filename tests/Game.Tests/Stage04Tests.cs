/*
 * Plays stage 4. ToTheBox opens the shelf lock with the key and shows the box close-up, and the
 * tests then work the six-panel dial behind the box lid. Dial taps each panel the given number of
 * times, in panel order, so the tap counts set the entered code. One test plays through to the
 * stage-5 release. The other enters a wrong code, leaves and comes back, checks that the panels
 * kept their digits, and then finishes the code.
 */
using Example;
using UnityEngine;
using Xunit;
using S = Game.Tests.Stages02to04;

namespace Game.Tests
{
	public class Stage04Tests
	{
		static void Dial(params int[] counts)
		{
			// Panel p gets counts[p] taps, and a count of 0 leaves that panel untouched.
			for (int panel = 0; panel < counts.Length; panel++)
				for (int i = 0; i < counts[panel]; i++) Player.TapUp("箱の鍵", "panel" + panel);
		}

		static void ToTheBox()
		{
			Run.Stage("Stage04");
			Player.Press(UIScene.bottombar.GetBg05Close, UIScene.bottombar.OnBg05Close);
			Player.TapBg(S.objs["棚の錠"]);
			Assert.True(S.objs["棚の錠"].IsActive);
			Player.TapBg(S.objs["鍵"]);
			Player.CloseUp();
			Player.TapBg(S.objs["棚の錠"]);
			Assert.False(S.objs["棚の錠"].IsActive);
			Player.TapBg(S.objs["箱"]);
			Assert.Equal("箱", StageScene.upscreen.GetUpScreenName);
		}

		[Fact]
		public void PlaysThroughTheShelfTheDialAndTheShovelToTheFairyGirl()
		{
			ToTheBox();
			Player.TapUp("箱", "蓋");
			Assert.Equal("箱の鍵", StageScene.upscreen.GetUpScreenName);
			Dial(9, 8, 7, 0, 3, 4);
			Assert.True(Host.RunUntil(() => !StageScene.upscreen.GetUpObjEvent("箱", "蓋").IsActive));
			Assert.Equal("箱", StageScene.upscreen.GetUpScreenName);
			Player.TapUp("箱", "スコップ");
			Assert.True(Session.GetBool("スコップ"));
			Assert.False(Session.GetBool("箱"));
			Player.CloseUp();
			Assert.Equal(1, Player.Dialogue());
			Player.TapBg(S.objs["桜"]);
			Player.TapBg(S.objs["少女"]);
			Assert.Equal(1, Player.Dialogue());
			Assert.True(Host.RunUntil(() => UIScene.clearobj.activeInHierarchy));
			Assert.Equal(1, PlayerPrefs.GetInt("stage5_release"));
			Assert.Empty(Host.Errors);
		}

		[Fact]
		public void TheDialOpensOnlyOnTheAnswerInPanelOrderAndTheLidReopensItUntilThen()
		{
			ToTheBox();
			Player.TapUp("箱", "蓋");
			// These are the answer's digits in reverse panel order, so the lid stays shut.
			Dial(4, 3, 0, 7, 8, 9);
			Host.RunFor(2f);
			Assert.Equal("箱の鍵", StageScene.upscreen.GetUpScreenName);
			Player.CloseUp();
			Assert.Equal("箱", StageScene.upscreen.GetUpScreenName);
			Player.TapUp("箱", "蓋");
			Assert.Equal("箱の鍵", StageScene.upscreen.GetUpScreenName);
			// After reopening, panel 0 still shows the sprite for digit 4 from the four earlier
			// taps, so the dial state outlives the closed view.
			Assert.Same(S.digits[4], StageScene.upscreen.GetUpObjEvent("箱の鍵", "panel0").GetSpriteRender.sprite);
			// Added to the kept 4,3,0,7,8,9, these taps give 9,8,7,0,3,4 if each panel wraps at
			// ten (7+3=10→0, 8+5=13→3, 9+5=14→4), which is the code that opens the box in the
			// first test.
			Dial(5, 5, 7, 3, 5, 5);
			Assert.True(Host.RunUntil(() => !StageScene.upscreen.GetUpObjEvent("箱", "蓋").IsActive));
		}
	}
}
