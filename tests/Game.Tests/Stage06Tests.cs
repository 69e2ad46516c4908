/*
 * Plays stage 6. ClipEnds finishes a butterfly clip, Start plays the opening clip and its line,
 * and Net collects the shard, the vine, then the basket and the stick in either order. One test
 * builds the net and catches the bg4, bg1 and bg3 butterflies until the grove entrance appears and
 * the stage clears. The other checks that taking the stick first also yields the combined
 * stick-and-basket item, and that the vine can't be taken before the shard.
 */
using Example;
using UnityEngine;
using Xunit;
using S = Game.Tests.Stages05to07;

namespace Game.Tests
{
	public class Stage06Tests
	{
		/// <summary>The butterfly's clip ends: its animation event, as the clip would fire it.</summary>
		static void ClipEnds(Animator animator, string clip)
		{
			// Waits up to five seconds for the animator to reach the named state, and gives the
			// clip one second of play before the message is sent to the manager.
			Assert.True(Host.RunUntil(() => animator.state == clip, 5f));
			Host.RunFor(1f);
			StageScene.manager.SendMessage("ButterflyAnimaFinish");
		}

		static void Start()
		{
			Run.Stage("Stage06");
			ClipEnds(S.butterfly.bg5, "bg5");
			Assert.Equal(1, Player.Dialogue());
			Assert.True(Player.Press(UIScene.bottombar.GetBg05Close, UIScene.bottombar.OnBg05Close));
		}

		static void Net(bool basketfirst)
		{
			Player.TapBg(S.objs["破片1"]);
			Player.CloseUp();
			Player.TapBg(S.objs["ツタ"]);
			// The vine can only be taken after the shard, and its flag may set late, so the helper
			// waits for it.
			Host.RunUntil(() => Session.GetBool("ツタ"));
			Player.CloseUp();
			// Whichever of basket and stick comes first is taken alone, and taking the second one
			// combines the two.
			Player.TapBg(S.objs[basketfirst ? "カゴ" : "棒"]);
			Player.CloseUp();
			Player.TapBg(S.objs[basketfirst ? "棒" : "カゴ"]);
		}

		[Fact]
		public void PlaysTheNetAndTheButterfliesToTheGrove()
		{
			Start();
			Player.TapBg(S.butterfly.bg4);
			Assert.Equal("（蝶々素手）", UIScene.linelabel.text);
			Player.Dialogue();
			Net(true);
			Assert.True(Session.GetBool("棒とカゴ"));
			Assert.False(Session.GetBool("カゴ"));
			Player.TapUp("棒とカゴ", "合成");
			Assert.True(Session.GetBool("虫網"));
			Assert.False(Session.GetBool("ツタ"));
			Player.CloseUp();
			Assert.Equal(1, Player.Dialogue());
			Player.TapBg(S.butterfly.bg4);
			ClipEnds(S.butterfly.bg4, "bg4");
			Player.Dialogue();
			Player.TapBg(S.butterfly.bg1s[0]);
			ClipEnds(S.butterfly.bg1s[0], "bg1");
			Player.Dialogue();
			// The grove entrance stays hidden until the bg3 butterfly is caught.
			Assert.False(S.objs["雑木林入口"].IsActive);
			Player.TapBg(S.butterfly.bg3s[0]);
			ClipEnds(S.butterfly.bg3s[0], "bg3");
			Player.Dialogue();
			Assert.True(Host.RunUntil(() => S.objs["雑木林入口"].IsActive));
			Player.TapBg(S.objs["雑木林入口"]);
			Assert.Equal(1, Player.Dialogue());
			Assert.Equal("雑木林", StageScene.manager.GetBgObj.GetBgName);
			Assert.True(Host.RunUntil(() => UIScene.clearobj.activeInHierarchy));
			Assert.Equal(1, PlayerPrefs.GetInt("stage7_release"));
			Assert.Empty(Host.Errors);
		}

		[Fact]
		public void TheStickFirstAlsoMakesStickAndBasketAndTheVineNeedsTheShard()
		{
			Start();
			Player.TapBg(S.objs["ツタ"]);
			Host.RunFor(1f);
			// A vine tapped before any shard is not taken.
			Assert.False(Session.GetBool("ツタ"));
			Net(false);
			Assert.True(Session.GetBool("棒とカゴ"));
			Assert.False(Session.GetBool("棒"));
			Assert.False(S.objs["破片2"].IsActive);
		}
	}
}
