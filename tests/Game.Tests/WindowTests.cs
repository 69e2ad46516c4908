/*
 * Integration tests drive the game's text window, menu, hint screens and status bar through a
 * simulated host, checking what labels, windows and ads show as time advances. Each test loads a
 * stage with `Run.Stage` or a custom scene, then calls UI handlers directly or taps buttons
 * through `Player`. `Host.RunFor`, `Host.Step` and `Host.RunUntil` advance game time between
 * checks. Dialogue data is registered once in the static constructor and shared by every test.
 * Tests that attach start/end hooks to those lines clear them before asserting, so no hook
 * outlives its test.
 */
using System.Collections.Generic;
using System.IO;
using EscapeSystem;
using Example;
using UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WindowTests
	{
		/// <summary>
		/// Dialogues shared by all tests; hooks set on their lines must be cleared by the test that
		/// sets them.
		/// </summary>
		static TextDataAsset.TextData typed, three;

		/// <summary>
		/// Registers three test dialogues once for the type: a two-line typed dialogue, a
		/// three-line untyped one, and a two-line one whose lines all type.
		/// </summary>
		static WindowTests()
		{
			typed = Dialogue.Add(UIScene.Text, "test", "速度", "あいう", "えお");
			// Only the first line types, at 0.1 s per character; its second line appears whole.
			typed.dataobjs[0].sendspeed = 0.1f;
			three = Dialogue.Add(UIScene.Text, "test", "三行", "一", "二", "三");
			foreach (var line in Dialogue.Add(UIScene.Text, "test", "自動", "あい", "う").dataobjs) line.sendspeed = 0.1f;
		}

		/// <summary>
		/// Read on every use, so it returns the window of whichever stage is currently loaded.
		/// </summary>
		static UITextWindow Window { get { return UIScene.textwindow; } }

		[Fact]
		public void LinesTypeAtTheirSpeedATapShowsTheRestAndTheNextGoesOn()
		{
			Run.Stage("Stage01");
			// Showing the two-line dialogue leaves two lines counted as still to talk.
			StageScene.manager.TextWindowShow("test", "速度");
			Assert.Equal(2, Window.IsTalkCount);
			// At 0.1 s per character, 0.15 s has typed two of the three characters.
			Host.RunFor(0.15f);
			Assert.Equal("あい", UIScene.linelabel.text);
			Window.OnSend();
			Host.RunFor(0.1f);
			Assert.Equal("あいう", UIScene.linelabel.text);
			Assert.True(Window.IsWait);
			// A send on a finished line moves on and drops the remaining count to one.
			Window.OnSend();
			Assert.Equal(1, Window.IsTalkCount);
			Host.Step(2);
			Assert.Equal("えお", UIScene.linelabel.text);
			// Sending past the last line closes the window and brings the bottom bar back.
			Window.OnSend();
			Host.Step(2);
			Assert.False(Window.IsActive);
			Assert.True(UIScene.bottombar.IsActive);
		}

		[Fact]
		public void CloseStopsTheTextAndAMissingTextLogsAndEnds()
		{
			Run.Stage("Stage01");
			StageScene.manager.TextWindowShow("test", "三行");
			Host.Step();
			Window.OnClose();
			Assert.False(Window.IsActive);
			// Running on after the close checks that nothing reopens the window.
			Host.RunFor(1f);
			Assert.False(Window.IsActive);
			var logs = new List<object>();
			// Captures log messages only while the missing dialogue is requested, then unhooks.
			Host.OnLog = (kind, message) => logs.Add(message);
			StageScene.manager.TextWindowShow("test", "ない");
			Host.OnLog = null;
			Assert.Contains("テキストデータがありません！！\n[test]の[ない]", logs);
			Assert.False(Window.IsActive);
		}

		[Fact]
		public void AutoModeRunsThroughWithoutSendsAndWaitTimeHoldsEachLine()
		{
			Run.Stage("Stage01");
			// Auto mode with untyped lines reaches the third line within 0.5 s and hides the send
			// button.
			StageScene.manager.TextWindowShow(true, "test", "三行");
			Host.RunFor(0.5f);
			Assert.Equal("三", UIScene.linelabel.text);
			Assert.True(Window.IsActive);
			Assert.False(Window.IsSendButton);
			Window.OnClose();
			// a typed line starts on an empty label
			StageScene.manager.TextWindowShow(true, "test", "自動");
			Host.RunFor(1f);
			Assert.Equal("う", UIScene.linelabel.text);
			Window.OnClose();
			// The third argument is a wait time per line; the hooks time how long the first line
			// is held.
			float shown = 0, ended = 0;
			three.dataobjs[0].start.action = () => shown = Time.time;
			three.dataobjs[0].end.action = () => ended = Time.time;
			StageScene.manager.TextWindowShow("test", "三行", 1f);
			Host.RunFor(1.5f);
			three.dataobjs[0].start.action = three.dataobjs[0].end.action = null;
			// The first line ends one wait time after it starts, within a 0.1 s margin.
			Assert.InRange(ended - shown, 1f, 1.1f);
			// Without auto mode the window stays on the first line after the wait and waits for a
			// send.
			Assert.Equal("一", UIScene.linelabel.text);
		}

		[Fact]
		public void EventShowHidesTheBarAndGameOutShowRunsEachLinesHooksAroundTheSend()
		{
			Run.Stage("Stage01");
			StageScene.manager.TextWindowEventShow("test", "三行");
			Host.Step();
			Assert.False(UIScene.bottombar.IsActive);
			Assert.True(Window.IsSendButton);
			// Reading through all three lines takes three sends, after which the bar shows again.
			Assert.Equal(3, Player.Dialogue());
			Assert.True(UIScene.bottombar.IsActive);
			var calls = new List<string>();
			three.dataobjs[1].start.action = () => calls.Add("start " + UIScene.linelabel.text);
			three.dataobjs[1].end.action = () => calls.Add("end " + UIScene.linelabel.text);
			Window.OnGameOutShow("test", "三行");
			Player.Dialogue();
			three.dataobjs[1].start.action = three.dataobjs[1].end.action = null;
			// The start hook runs before the second line is placed on the label and the end hook
			// after it, so the hooks see an empty label and then the full line.
			Assert.Equal(new[] { "start ", "end 二" }, calls);
		}

		[Fact]
		public void TheMenuOpensAndClosesWithItsCollidersAndAdsAndRunsItsButtons()
		{
			
			Run.Stage("Stage01");
			var menu = UIScene.menu;
			// Opening the menu hides the bottom bar, enables the background collider and swaps the
			// banner ads for the menu's rectangle and webview ads.
			Assert.True(Player.Press(UIScene.topbar.Home, UIScene.toolbar.OnHome));
			Assert.True(menu.IsActive);
			Assert.False(UIScene.bottombar.IsActive);
			Assert.True(StageScene.manager.GetBgObj.IsColl);
			Assert.Equal(new[] { "rectangle:レクタングル", "webview:上段自社", "webview:下段自社" }, AdManager.Instance.shown.ToArray());
			// Going back reverses each of these and shows the two banners again.
			Assert.True(Player.Press(menu.GetButton.back, menu.OnBack));
			Assert.False(menu.IsActive || StageScene.manager.GetBgObj.IsColl);
			Assert.True(UIScene.bottombar.IsActive);
			Assert.Equal(new[] { "banner:上段バナー", "banner:下段バナー" }, AdManager.Instance.shown.ToArray());
			// The mail link's subject carries the platform and version; only the start of the URL
			// is checked.
			menu.OnMail();
			Assert.StartsWith("mailto:support@studio.example?subject=android%201.0.0", Host.OpenedURLs[0]);
			menu.OnOtherEscape();
			Assert.Equal("https://games.example/other", Host.OpenedURLs[1]);
			menu.OnAnswer();
			Assert.True(menu.IsAnswer);
			menu.OnSelect();
			// The select scene loads over later frames, so the test runs the host until it
			// appears.
			Assert.True(Host.RunUntil(() => Run.Loads.Contains("Select")));
		}

		[Fact]
		public void MenuHomeClearsTheSessionAndGoesHome()
		{
			Run.Stage("Stage01");
			UIScene.menu.OnHome();
			// Going home from the menu clears session flags, checked here through one stored key.
			Assert.False(Session.GetBool("財布"));
			Assert.True(Host.RunUntil(() => HomeScene.title != null && HomeScene.title.activeSelf));
		}

		/// <summary>
		/// Hint objects built by `Hints` and read by the hint tests.
		/// </summary>
		static UIHint hint;
		static UIHintButton hintbutton;
		static UIHintView hintview;
		static UILabel hinttext, answertext, infolabel, viewlabel;
		static GameObject dialogclose, yes;
		static string longanswer = new string('長', 200);

		/// <summary>
		/// Builds the hint, hint-view and hint-button UI by hand under the UI root, wired to a temp
		/// file with one hint and one answer keyed by id. The file name is unique on each call, so
		/// repeated builds never read an older file.
		/// </summary>
		static void Hints()
		{
			var file = Path.Combine(Path.GetTempPath(), "hints_" + System.Guid.NewGuid().ToString("N") + ".txt");
			// Tab-separated id and text per line; the answer is the 200-character string.
			File.WriteAllText(file, "hint_01\t財布を見て\nanswer_01\t" + longanswer + "\n");
			var root = UIScene.manager.transform;
			var go = Make.Obj("Hint", root);
			// The body starts inactive, so the hint screen is hidden until opened.
			var body = Make.Obj("Body", go.transform, active: false);
			hinttext = Make.Label("hinttext", body.transform);
			answertext = Make.Label("answertext", body.transform);
			infolabel = Make.Label("info", body.transform);
			var dialog = Make.Obj("Dialog", body.transform, active: false);
			// The dialog frame slides over 0.3 s; its finish callback, set below, lets the hint
			// close the dialog.
			var frame = Make.Add<TweenPosition>(Make.Obj("Frame", dialog.transform), "duration", 0.3f);
			frame.enabled = false;
			dialogclose = Make.Obj("Close", dialog.transform, active: false);
			yes = Make.Obj("Yes", dialog.transform, active: false);
			var sakura = Make.Fill(new UIHint.Sakura(), "hintobj", Make.Obj("HintObj", body.transform), "answerobj", Make.Obj("AnswerObj", body.transform, active: false), "dialog", dialog);
			sakura.dialog_bgcoll = Make.Obj("BgColl", body.transform);
			sakura.dialogframe = frame;
			sakura.dialog_buttons = new List<GameObject> { yes };
			sakura.dialogclose_button = dialogclose;
			sakura.infolabel = infolabel;
			sakura.hinttext = hinttext;
			sakura.answertext = answertext;
			sakura.scrollview = Make.Obj("Scroll", body.transform).AddComponent<UIScrollView>();
			hint = Make.Add<UIHint>(go, "body", body, "hintdl", go.AddComponent<HintTextDL>(), "paths", new[] { file }, "sakura", sakura);
			frame.onFinished = Make.Call(hint, "DialogTweenFinish");
			// Puts the hint into the menu so `UIMenu.OnHint` and `OnHintClose` reach it.
			Host.Set(UIScene.menu, "dollfes", new UIMenu.DollFes { hint = hint });

			var viewgo = Make.Obj("HintView", root);
			var scroll = Make.Obj("Scroll", viewgo.transform);
			scroll.AddComponent<UIPanel>();
			viewlabel = Make.Label("Text", viewgo.transform);
			hintview = Make.Add<UIHintView>(viewgo, "body", Make.Obj("Body", viewgo.transform), "scrollview", scroll.AddComponent<UIScrollView>(),
				"center", viewgo.AddComponent<UICenterOnChild>(), "textlabel", viewlabel, "hinttextdl", viewgo.AddComponent<HintTextDL>());
			// The answer label starts hidden; the hint button switches between the two labels.
			var labels = new List<GameObject> { Make.Obj("HintLabel", viewgo.transform), Make.Obj("AnswerLabel", viewgo.transform, active: false) };
			hintbutton = Make.Add<UIHintButton>(Make.Obj("HintButton", root), "sliderbutton", Make.Obj("Slider", root).AddComponent<TweenPosition>(),
				"hintlamp", Make.Obj("Lamp", root).AddComponent<UI2DSprite>(), "hintview", hintview, "dltextpaths", new List<string> { file }, "hintlabels", labels);
		}

		[Fact]
		public void AnAnswerNeedsAVideoAndStaysUnlockedForTheSession()
		{
			// The builder is set before the stage loads.
			Run.UIExtra = Hints;
			Run.Stage("Stage01");
			// With no video ready the dialog shows a try-later message and only a close button.
			UnityAdsUtility.SetReady(false);
			UIScene.menu.OnHint();
			Assert.True(hint.IsActive);
			Assert.Equal("財布を見て", hinttext.text);
			hint.OnMovieDialog();
			Assert.Equal("しばらく時間をおいて\n再度このページをお開き下さい。", infolabel.text);
			Assert.True(Host.RunUntil(() => dialogclose.activeSelf, 2f));
			Assert.False(yes.activeSelf);
			hint.OnMovieNo();
			// After declining, the frame tween finishes and the dialog is hidden again.
			Assert.True(Host.RunUntil(() => !frame.enabled && !hint.transform.Find("Body/Dialog").gameObject.activeSelf, 2f));
			UnityAdsUtility.SetReady(true);
			hint.OnMovieDialog();
			Assert.True(Host.RunUntil(() => yes.activeSelf, 2f));
			hint.OnMovieYes();
			// The answer stays hidden until the video reports that it has finished.
			Assert.False(answertext.gameObject.transform.parent.Find("AnswerObj").gameObject.activeSelf);
			AdInterstitial.Instance.VideoFinish();
			UnityAdsUtility.SetReady(false);
			Assert.Equal(longanswer, answertext.text);
			// The unlocked answer is kept as a session flag named by its id.
			Assert.True(Session.GetBool("answer_01"));
			answertext.text = string.Empty;
			// Reopening the hint fills the answer again from that flag without another video.
			hint.OnHint(0);
			Assert.Equal(longanswer, answertext.text);
			UIScene.menu.OnHintClose();
			Assert.False(hint.IsActive);
		}

		/// <summary>
		/// Found again on each use, so it follows the hint built for the current test.
		/// </summary>
		static TweenPosition frame { get { return hint.transform.Find("Body/Dialog/Frame").GetComponent<TweenPosition>(); } }

		[Fact]
		public void TheSliderTogglesHintAndAnswerHidingAndRestoringTheWindowAndTheViewPlacesTheText()
		{
			Run.UIExtra = Hints;
			Run.Stage("Stage01");
			// Lets the stage settle before the text window opens.
			Host.RunFor(0.5f);
			StageScene.manager.TextWindowShow("test", "三行");
			Host.Step();
			// Opening the slider hides the text window and shows the hint centered in the view.
			hintbutton.OnHintSlider();
			Assert.True(hintbutton.IsActive);
			Assert.False(UIScene.textwindow.IsActive);
			Assert.Equal("財布を見て", viewlabel.text);
			Assert.Equal(UIWidget.Pivot.Center, hintview.GetComponentInChildren<UIScrollView>().contentPivot);
			Assert.True(hintview.GetComponent<UICenterOnChild>().enabled);
			// A long answer is laid out from the top, with child centering turned off.
			hintbutton.OnAnswer();
			Assert.Equal(longanswer, viewlabel.text);
			Assert.Equal(UIWidget.Pivot.Top, hintview.GetComponentInChildren<UIScrollView>().contentPivot);
			Assert.False(hintview.GetComponent<UICenterOnChild>().enabled);
			hintbutton.OnClose();
			Assert.False(hintbutton.IsActive);
			Assert.True(UIScene.textwindow.IsActive);
			// Closing restores the text window but leaves the bottom bar hidden while it is open.
			Assert.False(UIScene.bottombar.IsActive);
		}

		[Fact]
		public void StatusShowsTheLocalTimeAndTheBatteryEvery180Seconds()
		{
			UILabel time = null, battery = null;
			UI2DSprite level = null;
			// A bare scene holding only the status parts, with no stage loaded.
			Run.Scene(() =>
			{
				time = Make.Label("time", null);
				battery = Make.Label("battery", null);
				level = Make.Obj("level").AddComponent<UI2DSprite>();
				var uitime = Make.Add<UITime>(Make.Obj("Time"), "timelabel", time);
				var uibattery = Make.Add<UIBattery>(Make.Obj("Battery"), "batterylabel", battery, "batterylevel", level);
				Make.Add<UIStatus>(Make.Obj("Status"), "uitime", uitime, "uibattery", uibattery);
			});
			Assert.Equal(System.DateTime.Now.ToShortTimeString(), time.text);
			// The time shows at once, while the battery stays empty until the first poll.
			Assert.Equal(string.Empty, battery.text);
			Host.AndroidAnswer("GetBatteryLevel", 20);
			// The poll runs every 180 s: at 180 s it reads 20, shown in red.
			Host.RunFor(181f);
			Assert.Equal("20", battery.text);
			Assert.Equal(Color.red, level.color);
			Host.AndroidAnswer("GetBatteryLevel", 40);
			// At 359 s the label still shows the first reading.
			Host.RunFor(178f);
			Assert.Equal("20", battery.text);
			// The 360 s poll shows 40 in yellow, with the fill set to the level as a fraction.
			Host.RunFor(2f);
			Assert.Equal("40", battery.text);
			Assert.Equal(Color.yellow, level.color);
			Assert.Equal(0.4f, level.fillAmount);
			Host.AndroidAnswer("GetBatteryLevel", 50);
			// The 540 s poll reads 50, shown in green.
			Host.RunFor(181f);
			Assert.Equal(Color.green, level.color);
		}
	}
}
