/*
 * Tests the shared escape-game systems on the Stage01 scene: arrow navigation, item close-up
 * stacks, background close-ups with their bottom-bar buttons and banners, touch dispatch to
 * background objects, item slots and pause handling. Probe records the names of the calls wired to
 * it, so the touch tests can compare the exact event order. TapRoom adds two probed objects and a
 * push object to the 神社の太鼓橋 room. The touch tests pass it as Run.Stage's setup callback, and it
 * replaces the static probe, a, b and push on each run.
 */
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using Example;
using UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Records the calls a scene wires to it.</summary>
	public class Probe : MonoBehaviour
	{
		/// <summary>
		/// Calls are appended in the order they arrive, and nothing clears the list, so each new
		/// Probe starts empty.
		/// </summary>
		public List<string> calls = new List<string>();
		public void Call(string what) { calls.Add(what); }
	}

	public class SystemTests
	{
		static AdManager Ads { get { return AdManager.Instance; } }

		[Fact]
		public void ArrowsWrapInLoopModeAndTheLabelsAndMoveEventFollow()
		{
			// The setup stores the toolbar offsets before the stage loads, after which the top bar
			// sits at -120 and the bottom bar at +80.
			Run.Stage("Stage01", () => { PlayerPrefs.SetFloat("tool_top", 120f); PlayerPrefs.SetFloat("tool_bottom", 80f); });
			Assert.Equal(-120f, UIScene.topbar.transform.localPosition.y);
			Assert.Equal(80f, UIScene.bottombar.transform.localPosition.y);
			Player.Arrow(true);
			Assert.Equal("休憩所", UIScene.topbar.BgTagLabel);
			Assert.Equal("神社", UIScene.topbar.BgNameLabel);
			Assert.Equal(1, Player.Dialogue());
			Player.Arrow(true);
			Assert.Equal("神社の太鼓橋", StageScene.manager.GetBgObj.GetBgName);
			Player.Arrow(false);
			Assert.Equal("神社の休憩所", StageScene.manager.GetBgObj.GetBgName);
		}

		[Fact]
		public void ArrowsStopAtTheEndsInNormalModeWithTheEndArrowHidden()
		{
			Run.Stage("Stage01");
			// Normal mode is set by writing arrowactiontype, and BottombarActiveSwitch then
			// refreshes which arrows show.
			Host.Set(UIScene.toolbar, "arrowactiontype", ArrowActionType.Normal);
			UIScene.toolbar.BottombarActiveSwitch();
			var left = UIScene.bottombar.LeftArrow.CachedTransform.gameObject;
			var right = UIScene.bottombar.RightArrow.CachedTransform.gameObject;
			Assert.False(left.activeSelf);
			// At the first room the left arrow is hidden, and a press on it is refused.
			Assert.False(Player.Arrow(false));
			Player.Arrow(true);
			Assert.True(left.activeSelf);
			Assert.False(right.activeSelf);
			Assert.Equal("神社の休憩所", StageScene.manager.GetBgObj.GetBgName);
		}

		[Fact]
		public void CloseUpsStackCloseBackAndAllCloseRestoresTheStage()
		{
			Run.Stage("Stage01");
			var up = StageScene.upscreen;
			int closes = 0, shows = 0;
			// A close event on お守り and a show event on コイン count how often each fires.
			up.GetUpObj("お守り").AddCloseEvent(() => closes++);
			up.GetUpObj("コイン").AddShowEvent(() => shows++);
			up.Show("財布");
			Assert.True(up.IsUp && StageScene.upcamera.IsActive && StageScene.manager.GetBgObj.IsColl);
			Assert.True(UIScene.bottombar.UpClose.IsActive);
			Assert.False(UIScene.bottombar.LeftArrow.CachedTransform.gameObject.activeSelf);
			Assert.Contains("banner:下段バナーアップ", Ads.shown);
			up.Show("コイン");
			Assert.False(up.GetUpObj("財布").IsActive);
			// Close steps back one level, so the wallet becomes the current view again.
			up.Close();
			Assert.Equal("財布", up.GetUpScreenName);
			Assert.True(up.GetUpObj("財布").IsActive);
			Assert.Equal(1, shows);
			// NoEventShow shows the view without firing its show event, so shows stays at 1.
			up.NoEventShow("コイン");
			Assert.Equal(1, shows);
			up.Show("お守り");
			up.RemoveUpObj("コイン");
			// SelectShow goes back to 財布 in the stack and hides お守り above it.
			up.SelectShow("財布");
			Assert.Equal("財布", up.GetUpScreenName);
			Assert.False(up.GetUpObj("お守り").IsActive);
			up.Show("お守り");
			// AllClose fires お守り's close event once and restores the stage: the close-up camera
			// and background collider turn off, the arrows return, and the lower banner replaces
			// the close-up banner.
			up.AllClose();
			Assert.Equal(1, closes);
			Assert.False(up.IsUp || StageScene.upcamera.IsActive || StageScene.manager.GetBgObj.IsColl);
			Assert.False(UIScene.bottombar.UpClose.IsActive);
			Assert.True(UIScene.bottombar.LeftArrow.CachedTransform.gameObject.activeSelf);
			Assert.Contains("banner:下段バナー", Ads.shown);
			up.SimpleShow("コイン");
			Assert.Equal("up", Object.FindObjectOfType<AudioController>().played.Last());
			up.SelectShow("おみくじ");
			Assert.False(up.IsUp);
		}

		[Fact]
		public void TheJoystickShowsOverA3DItemViewAndADragTurnsItAboutItsAllowedAxes()
		{
			Run.Stage("Stage01", () =>
			{
				var view = StageScene.UpView("立体");
				// 立体 is a 3D view limited to the X axis. 景色 is 3D but of Normal type, and it
				// leaves the joystick hidden.
				view.dimensiontype = UpObj.DimensionType.Three;
				view.roteaxis = UpObj.RoteAxis.X;
				var scenery = StageScene.UpView("景色");
				scenery.dimensiontype = UpObj.DimensionType.Three;
				scenery.upobjtype = UpObj.UpObjType.Normal;
			});
			var stick = UIScene.joystick;
			Assert.False(stick.IsActive);
			var turned = StageScene.upscreen.GetUpObj("立体");
			// The show event sets a 30-degree yaw before the drag.
			turned.AddShowEvent(() => turned.LocalRotation = Quaternion.Euler(0, 30f, 0));
			StageScene.upscreen.Show("立体");
			Assert.True(stick.IsActive);
			// Held up and right past the stick's reach: the axis is (0.71, 0.71), and only the yaw is allowed.
			Host.Mouse(UIScene.camera.WorldToScreenPoint(stick.JoyStickBgInfo.position + new Vector3(1f, 1f, 0)), true);
			stick.JoyStickDown();
			Host.Step();
			stick.JoyStickUp();
			Host.Step();
			// Releasing the stick resets its axis to zero.
			Assert.Equal(Vector2.zero, stick.Axis);
			// the drag goes on from the yaw the view's show event gave it
			var euler = StageScene.upscreen.GetUpObj("立体").LocalRotation.eulerAngles;
			// Expected yaw is 30 plus 6 × 0.7071, about 34.24 degrees, and the pitch stays at 0.
			Assert.Equal(30f + 6f * 0.7071f, euler.y, 2);
			Assert.Equal(0f, euler.x, 2);
			StageScene.upscreen.Show("景色");
			Assert.False(stick.IsActive);
		}

		[Fact]
		public void BackgroundCloseUpsStepBackOneViewAtATimeAndCloseAtTheBottom()
		{
			Run.Stage("Stage01");
			var m = StageScene.manager;
			var frame = m.GetBgObj.GetUpFrame;
			// Two BgUp calls stack the close-ups, 桜おみくじ and then くじ箱.
			m.BgUp("桜おみくじ");
			m.BgUp("くじ箱");
			Assert.True(m.IsBgUp && frame.IsActive);
			Assert.Equal("くじ箱", m.GetBgObj.NowBgUp.Tag);
			Assert.True(UIScene.bottombar.BgUpClose.IsActive);
			Assert.Contains("banner:下段バナーアップ", Ads.shown);
			// One close press steps back to 桜おみくじ, and the frame stays because a close-up is still
			// open.
			Assert.True(Player.Press(UIScene.bottombar.BgUpClose, UIScene.toolbar.OnBgUpClose));
			Assert.Equal("桜おみくじ", m.StageTag);
			Assert.True(frame.IsActive);
			// true hides the frame and the current close-up; false brings both back.
			m.UpToBgUpSwitch(true);
			Assert.False(frame.IsActive || m.GetBgObj.NowBgUp.IsActive);
			m.UpToBgUpSwitch(false);
			Assert.True(frame.IsActive && m.GetBgObj.NowBgUp.IsActive);
			m.OnBgUpClose();
			Assert.False(m.IsBgUp || frame.IsActive);
			Assert.False(UIScene.bottombar.BgUpClose.IsActive);
			Assert.Contains("banner:下段バナー", Ads.shown);
			m.BgUp("桜おみくじ");
			// SelectBgShow swaps the view rather than stacking it, so a single close ends the
			// close-up.
			m.SelectBgShow("くじ箱");
			m.OnBgUpClose();
			Assert.False(m.IsBgUp);
			m.BgUp("桜おみくじ");
			m.BgUp("くじ箱");
			m.AllBgUpClose();
			// AllBgUpClose also leaves every group in the アップ location inactive.
			Assert.False(m.IsBgUp || m.GetBgObj.GroupList.Any(g => g.Location == "アップ" && g.IsActive));
		}

		static Probe probe;
		static BgObjEvent a, b, push;

		static void TapRoom()
		{
			probe = Make.Obj("Probe").AddComponent<Probe>();
			var room = StageScene.bgobj.transform.Find("神社の太鼓橋");
			a = StageScene.Event(room, "A", -1f, 0, Make.Call(probe, "Call", "A down"));
			a.upevent = Make.Call(probe, "Call", "A up");
			a.moveevent = Make.Call(probe, "Call", "A move");
			a.movedevent = Make.Call(probe, "Call", "A moved");
			a.stayevent = Make.Call(probe, "Call", "A stay");
			b = StageScene.Event(room, "B", 1f, 0, Make.Call(probe, "Call", "B down"));
			b.moveevent = Make.Call(probe, "Call", "B move");
			b.movedevent = Make.Call(probe, "Call", "B moved");
			push = StageScene.Event(room, "Push", 0, 1.5f, Make.Call(probe, "Call", "push"));
		}

		static Vector2 Screen(Component obj) { return StageScene.bgcamera.GetCamera.WorldToScreenPoint(obj.transform.position); }

		static void Frame(Component obj, TouchPhase phase)
		{
			// A null obj sends the touch to screen point (5, 600), away from both objects. Each
			// frame is stepped once.
			Host.Touch(obj == null ? new Vector2(5, 600) : Screen(obj), phase);
			Host.Step();
		}

		[Fact]
		public void ATouchReachesDownStayMoveMovedAndUpOnTheObjectsUnderIt()
		{
			Run.Stage("Stage01", TapRoom);
			Frame(a, TouchPhase.Began);
			Frame(a, TouchPhase.Stationary);
			Frame(a, TouchPhase.Moved);
			Frame(b, TouchPhase.Moved);
			Frame(null, TouchPhase.Moved);
			Frame(a, TouchPhase.Ended);
			// A down on Began, a stay on Stationary, a move and moved on each Moved frame over an
			// object, and nothing on the Moved frame away from them. The up goes to A at Ended,
			// and B never gets a down because the touch began on A.
			Assert.Equal(new[] { "A down", "A stay", "A move", "A moved", "B move", "B moved", "A up" }, probe.calls);
			// The first pooled tap effect is placed at A's screen point.
			var effect = StageScene.input.GetComponent<ObjectPool>().transform.GetChild(0);
			Assert.Equal(Screen(a), (Vector2)effect.position);
			effect.gameObject.SetActive(false);
			Player.TapBg(b);
			// The effect deactivated above is reused for the tap on B, and no second one is made.
			Assert.Equal(1, StageScene.input.GetComponent<ObjectPool>().transform.childCount);
			Assert.True(effect.gameObject.activeSelf);
			Assert.True(a.IsRender);
			Assert.False(Make.Obj("NoRenderer").AddComponent<BgObjEvent>().IsRender);
		}

		[Fact]
		public void TapsOnTheUIABlockedBackgroundOrAClosedUpCameraReachNothing()
		{
			Run.Stage("Stage01", TapRoom);
			var slot = StageScene.slots[0].transform.parent;
			// Moves A under the first item slot's screen position, so the UI covers it.
			a.transform.position = StageScene.bgcamera.GetCamera.ScreenToWorldPoint(UIScene.camera.WorldToScreenPoint(slot.position));
			Player.Tap(a, StageScene.bgcamera.GetCamera);
			// EventLock(true) blocks the tap on B, and the lock is lifted again right after.
			StageScene.manager.EventLock(true);
			Player.Tap(b, StageScene.bgcamera.GetCamera);
			StageScene.manager.EventLock(false);
			Assert.Empty(probe.calls);
			Player.TapItem(0);
			// With the close-up camera off, tapping the wallet's 100円 part does not give the coin.
			StageScene.upcamera.IsActive = false;
			Player.Tap(StageScene.upscreen.GetUpObjEvent("財布", "100円"), StageScene.upcamera.GetCamera);
			Assert.False(Session.GetBool("コイン"));
		}

		[Fact]
		public void A2DObjectTakesOneDownAFrameAndA3DObjectTakesEvery()
		{
			Run.Stage("Stage01", () => { TapRoom(); b.eventtype = BgObjEvent.EventType.オブジェクト3D; });
			var touch = new Touch { position = Screen(push), phase = TouchPhase.Began };
			Host.Touches(touch, touch);
			Host.Step();
			// Two Began touches in one frame on the 2D push object give a single call.
			Assert.Single(probe.calls);
			Host.Touches(touch, touch);
			Host.Step();
			Assert.Equal(2, probe.calls.Count);
			touch.position = Screen(b);
			Host.Touches(touch, touch);
			Host.Step();
			// B is 3D, so both touches in the frame register, giving two B downs.
			Assert.Equal(new[] { "push", "push", "B down", "B down" }, probe.calls);
		}

		[Fact]
		public void ItemsFillAndEmptyTheSlotsAndASlotTapShowsAndFramesTheItem()
		{
			Run.Stage("Stage01");
			var items = StageScene.items;
			items.ItemGet("item(a)", "コイン");
			items.ItemGet(new ItemInfo("item(b)", "お守り"), false);
			// The active slots keep their order: the starting wallet, then item(a), then item(b).
			Assert.Equal(new[] { "item(saihu_close)", "item(a)", "item(b)" }, StageScene.slots.Where(s => s.gameObject.activeSelf).Select(s => s.spriteName));
			// Only one get sound is recorded across the two ItemGet calls.
			Assert.Equal(1, Object.FindObjectOfType<AudioController>().played.Count(p => p == "get"));
			// Using コイン clears its flag, shifts item(b) down into slot 1 and hides slot 2.
			items.ItemUsed("コイン");
			Assert.False(Session.GetBool("コイン"));
			Assert.Equal("item(b)", StageScene.slots[1].spriteName);
			Assert.False(StageScene.slots[2].gameObject.activeSelf);
			Player.TapItem(1);
			Assert.Equal("お守り", StageScene.upscreen.GetUpScreenName);
			// A slot tap shows the Frame sibling under the slot's parent until the close-up
			// closes.
			Assert.True(StageScene.slots[1].transform.parent.Find("Frame").gameObject.activeSelf);
			StageScene.upscreen.AllClose();
			Assert.False(StageScene.slots[1].transform.parent.Find("Frame").gameObject.activeSelf);
			// With item collision off, a tap on slot 0 opens nothing.
			items.IsItemColl(false);
			items.OnItemTap(0);
			Assert.False(StageScene.upscreen.IsUp);
		}

		[Fact]
		public void PauseSavesOnceAndTheResumeShowsTheInterstitialOnce()
		{
			Run.Stage("Stage01");
			var m = StageScene.manager;
			// Duplicate pause and resume messages must not double the effect, so the interstitial
			// count ends at 1.
			m.SendMessage("OnApplicationPause", true);
			m.SendMessage("OnApplicationPause", true);
			Assert.True(m.IsPause);
			m.SendMessage("OnApplicationPause", false);
			m.SendMessage("OnApplicationPause", false);
			Assert.False(m.IsPause);
			Assert.Equal(1, AdInterstitial.Instance.fullscreenshows);
		}
	}
}
