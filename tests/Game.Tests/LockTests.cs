/*
 * Tests for the puzzle locks. Each test builds a lock and its buttons, gives it Check as the
 * callback, taps through UpObjEvent or BgObjEvent buttons and reads the newest key list from Last.
 * Turning locks get a few tenths of a second through Host.RunFor, so each turn completes before
 * the next tap or check. Most tests also set IsAnswer or call CollDisable to check that a solved
 * lock stops taking input.
 */
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LockTests
	{
		/// <summary>
		/// Holds one entry per callback. xUnit makes a new instance for each test, so the list
		/// starts empty in each.
		/// </summary>
		List<List<int>> checks = new List<List<int>>();
		/// <summary>
		/// The list is copied, so a record keeps its values even if the same list object is changed
		/// by a later tap.
		/// </summary>
		void Check(List<int> keys) { checks.Add(keys.ToList()); }
		List<int> Last { get { return checks.Last(); } }

		static List<Sprite> Sprites(int count)
		{
			return Enumerable.Range(0, count).Select(i => Host.Sprite("s" + i)).ToList();
		}

		[Fact]
		public void BoxLockCyclesEachPanelAndWraps()
		{
			BoxLock box = null;
			var sprites = Sprites(10);
			var panels = new List<UpObjEvent>();
			Run.Scene(() =>
			{
				box = Make.Obj("BoxLock").AddComponent<BoxLock>();
				for (int i = 0; i < 3; i++) panels.Add(Run.UpEvent(box.transform, "panel" + i, box, "OnPanel", i));
				Make.Fill(box, "sprites", sprites, "buttons", panels);
			});
			Make.Audio("lock_btn");
			box.Init();
			box.check += Check;
			// Ten sprites means each panel's value runs from 0 to 9. Two taps on panel 1 give 2,
			// and eight more reach 10 and wrap to 0; the panel sprite matches the value each time.
			panels[1].ButtonDown();
			panels[1].ButtonDown();
			Assert.Equal(new List<int> { 0, 2, 0 }, Last);
			Assert.Same(sprites[2], panels[1].GetSpriteRender.sprite);
			for (int i = 0; i < 8; i++) panels[1].ButtonDown();
			Assert.Equal(new List<int> { 0, 0, 0 }, Last);
			Assert.Same(sprites[0], panels[1].GetSpriteRender.sprite);
			// Marking the lock answered turns off every panel's collider.
			box.IsAnswer = true;
			Assert.All(panels, p => Assert.False(p.IsColl));
		}

		static List<ButtonLabel> Labels(Transform parent, int count, MonoBehaviour target, string method, bool byname)
		{
			var list = new List<ButtonLabel>();
			for (int i = 0; i < count; i++)
			{
				var go = Make.Obj(i.ToString(), parent);
				Make.Box(go);
				var label = Make.Add<ButtonLabel>(go, "sprite", go.AddComponent<SpriteRenderer>(), "label", Make.Obj("label", go.transform).AddComponent<SpriteRenderer>());
				var evt = go.AddComponent<BgObjEvent>();
				// Each button's down event calls the target method with either the button's name
				// or its index. Mirror buttons are built without a target and get no event.
				if (target != null) evt.downevent = Make.Call(target, method, byname ? (object)go.name : i);
				list.Add(label);
			}
			return list;
		}

		[Fact]
		public void ColorLockCyclesColoursMirroredOnTheOtherButtonsUntilAnswered()
		{
			ColorLock colorlock = null;
			List<ButtonLabel> buttons = null, others = null;
			var colors = new List<Color> { Color.red, Color.green, Color.yellow };
			Run.Scene(() =>
			{
				colorlock = Make.Obj("ColorLock").AddComponent<ColorLock>();
				buttons = Labels(colorlock.transform, 2, colorlock, "OnButtonTap", false);
				var other = Make.Obj("Others");
				others = Labels(other.transform, 2, null, null, false);
				// The buttons under otherparent mirror the tapped button's colour by position.
				Make.Fill(colorlock, "labelcolors", colors, "otherparent", other.transform);
			});
			colorlock.Init(Check);
			// With three colours, two taps give index 2 (yellow) on both button 1 and its mirror,
			// and a third tap wraps to 0.
			Tap(buttons[1]);
			Tap(buttons[1]);
			Assert.Equal(new List<int> { 0, 2 }, Last);
			Assert.Equal(Color.yellow, buttons[1].SpriteColor);
			Assert.Equal(Color.yellow, others[1].SpriteColor);
			Tap(buttons[1]);
			Assert.Equal(new List<int> { 0, 0 }, Last);
			// Once the lock is answered, a tap makes no callback, so the count stays at 3.
			colorlock.IsAnswer = true;
			Tap(buttons[0]);
			Assert.Equal(3, checks.Count);
		}

		static void Tap(Component button) { button.GetComponent<BgObjEvent>().ButtonDown(); }

		CountLock CountScene(string[] names)
		{
			CountLock countlock = null;
			Run.Scene(() =>
			{
				countlock = Make.Obj("CountLock").AddComponent<CountLock>();
				foreach (var name in names)
				{
					var evt = Run.UpEvent(countlock.transform, name, countlock, "OnButtonTap", name);
					// Each button gets a TweenAlpha so that CollDisable's stopping of the tweens
					// can be checked.
					Make.Add<TweenAlpha>(evt.gameObject);
				}
			});
			return countlock;
		}

		[Fact]
		public void CountLockCountsTapsPerButtonAndDropsNamesThatAreNotNumbers()
		{
			// The third name is not a number, so its taps are dropped. The key list still holds
			// one entry per button, and the last entry stays 0.
			var countlock = CountScene(new[] { "0", "1", "蓋" });
			countlock.Init(Check);
			var buttons = countlock.transform.GetAllChildren<UpObjEvent>(true);
			// Keys count the taps per button: two on button 1 and one on button 0 give {1, 2, 0}.
			buttons[1].ButtonDown();
			buttons[1].ButtonDown();
			buttons[0].ButtonDown();
			Assert.Equal(new List<int> { 1, 2, 0 }, Last);
			buttons[2].ButtonDown();
			Assert.Equal(3, checks.Count);
			Assert.Equal(new List<int> { 1, 2, 0 }, Last);
			// PushkeyInit sets all counts back to 0.
			countlock.PushkeyInit();
			buttons[0].ButtonDown();
			Assert.Equal(new List<int> { 1, 0, 0 }, Last);
			countlock.CollDisable();
			Assert.All(buttons, b => Assert.False(b.IsColl));
			Assert.All(buttons, b => Assert.False(b.GetComponent<TweenAlpha>().enabled));
		}

		[Fact]
		public void CountLockInNewCountModeRecordsTheOrder()
		{
			var countlock = CountScene(new[] { "0", "1", "2" });
			// With the second argument true, the key list records tapped button numbers in order
			// instead of counts, and PushkeyInit empties it.
			countlock.Init(Check, true);
			var buttons = countlock.transform.GetAllChildren<UpObjEvent>(true);
			buttons[2].ButtonDown();
			buttons[0].ButtonDown();
			buttons[2].ButtonDown();
			Assert.Equal(new List<int> { 2, 0, 2 }, Last);
			countlock.PushkeyInit();
			buttons[1].ButtonDown();
			Assert.Equal(new List<int> { 1 }, Last);
		}

		[Fact]
		public void LabellockCyclesLabelsAndDropsNamesThatAreNotNumbers()
		{
			Labellock labellock = null;
			List<ButtonLabel> buttons = null;
			var sprites = Sprites(3);
			Run.Scene(() =>
			{
				labellock = Make.Obj("Labellock").AddComponent<Labellock>();
				// The buttons pass their names, "0" and "1", as the tap argument, so OnButtonTap
				// parses the name. The "x" below fails to parse and makes no callback.
				buttons = Labels(labellock.transform, 2, labellock, "OnButtonTap", true);
				Make.Fill(labellock, "labelsprites", sprites);
			});
			labellock.Init(Check);
			// With three label sprites, one tap gives 1 and two more wrap to 0, with the label
			// sprite following each step.
			Tap(buttons[1]);
			Assert.Equal(new List<int> { 0, 1 }, Last);
			Assert.Same(sprites[1], buttons[1].LabelSprite);
			Tap(buttons[1]);
			Tap(buttons[1]);
			Assert.Same(sprites[0], buttons[1].LabelSprite);
			labellock.OnButtonTap("x");
			Assert.Equal(3, checks.Count);
			labellock.PushkeyInit();
			Tap(buttons[0]);
			Assert.Equal(new List<int> { 1, 0 }, Last);
			labellock.CollDisable();
			Assert.All(buttons, b => Assert.False(b.GetComponent<BgObjEvent>().IsColl));
		}

		[Fact]
		public void ToolBoxLockTogglesKeysInPressOrderUntilAnswered()
		{
			ToolBoxLock toolbox = null;
			var buttons = new List<ToolBoxLockButton>();
			Run.Scene(() =>
			{
				toolbox = Make.Obj("ToolBoxLock").AddComponent<ToolBoxLock>();
				for (int i = 0; i < 4; i++)
				{
					var go = Make.Obj("key" + i, toolbox.transform);
					var b = go.AddComponent<ToolBoxLockButton>();
					b.coll = Make.Box(go);
					b.normal = Make.Obj("normal", go.transform);
					b.push = Make.Obj("push", go.transform, active: false);
					go.AddComponent<BgObjEvent>().downevent = Make.Call(toolbox, "OnButtonKey", i);
					buttons.Add(b);
				}
				Make.Fill(toolbox, "buttons", buttons);
			});
			Make.Audio("lock_btn");
			// Without a callback, taps still toggle a button's pressed look. The later Init(Check)
			// keeps key 3 pressed.
			toolbox.Init(null);
			Tap(buttons[3]);
			Assert.True(buttons[3].push.activeSelf);
			toolbox.Init(Check);
			// Pressed keys are listed in press order, and a second press takes a key out. With 3
			// already down, pressing 2, 0, 2 gives {3, 0}.
			Tap(buttons[2]);
			Tap(buttons[0]);
			Tap(buttons[2]);
			Assert.Equal(new List<int> { 3, 0 }, Last);
			Assert.False(buttons[2].push.activeSelf);
			// Clear releases every key, so the next press starts a fresh list.
			toolbox.Clear();
			Assert.All(buttons, b => Assert.True(b.normal.activeSelf));
			Tap(buttons[1]);
			Assert.Equal(new List<int> { 1 }, Last);
			toolbox.IsAnswer = true;
			Assert.All(buttons, b => Assert.False(b.coll.enabled));
		}

		[Fact]
		public void ClockHandsTurnByTheirStepsWrapAt60AndDropTapsDuringATurn()
		{
			ClockHandRotation clock = null;
			List<Transform> hands = null;
			Run.Scene(() =>
			{
				clock = Make.Obj("Clock").AddComponent<ClockHandRotation>();
				hands = new[] { "hour", "minute", "second" }.Select(n => Run.UpEvent(clock.transform, n).transform).ToList();
				Make.Fill(clock, "hands", hands);
			});
			clock.Init(Check);
			// The second tap arrives while the hand is still turning and is dropped. The minute
			// count is therefore 58, and the hand sits at 360 - 6 × 58 = 12 degrees, at six
			// degrees per minute clockwise.
			clock.OnMinuteTap(58);
			clock.OnMinuteTap(1);
			Host.RunFor(0.2f);
			Assert.Equal(new List<int> { 0, 58, 0 }, Last);
			Assert.Equal(360f - 6f * 58, hands[1].localRotation.eulerAngles.z, 1);
			clock.OnMinuteTap(1);
			Host.RunFor(0.2f);
			Assert.Equal(59, Last[1]);
			// From 59, one more minute wraps to 0 and adds an hour.
			clock.OnMinuteTap(1);
			Host.RunFor(0.2f);
			Assert.Equal(new List<int> { 1, 0, 0 }, Last);
			clock.OnSecondTap(59);
			Host.RunFor(0.2f);
			Assert.Equal(59, Last[2]);
			// the minute hand creeps a tenth of a degree a second from its own angle
			Assert.Equal(360f - 5.9f, hands[1].localRotation.eulerAngles.z, 1);
			// From 59 seconds, one more wraps to 0 and adds a minute, putting the minute hand 6
			// degrees clockwise.
			clock.OnSecondTap(1);
			Host.RunFor(0.2f);
			Assert.Equal(new List<int> { 1, 1, 0 }, Last);
			Assert.Equal(360f - 6f, hands[1].localRotation.eulerAngles.z, 1);
			// the hour tap sets the full hour: the minute hand and its count go back to 0
			clock.OnHourTap();
			Host.RunFor(0.2f);
			Assert.Equal(new List<int> { 2, 0, 0 }, Last);
			Assert.Equal(0f, hands[1].localRotation.eulerAngles.z, 1);
			// Ten more hours from 2 reach 12, which wraps to 0.
			for (int i = 0; i < 10; i++) { clock.OnHourTap(); Host.RunFor(0.2f); }
			Assert.Equal(0, Last[0]);
		}

		[Fact]
		public void ClockRotationStepsEachHandBy30DegreesAndWrapsAfter11()
		{
			// A loaded stage supplies StageScene.manager, whose background collider is switched on
			// while a handle turns.
			Run.Stage("Stage01");
			var go = Make.Obj("Clock");
			var handles = Enumerable.Range(0, 3).Select(i => Run.UpEvent(go.transform, "h" + i)).ToList();
			var clock = Make.Add<ClockRotation>(go, "handles", handles).Init(StageScene.manager, Check);
			clock.OnHandlesTap(1);
			Assert.True(StageScene.manager.GetBgObj.IsColl);
			Assert.False(handles[1].IsColl);
			Host.RunFor(0.3f);
			// Untapped handles report 6. One step on handle 1 turns it 30 degrees clockwise, to z
			// = 330, and gives it the value 1.
			Assert.Equal(new List<int> { 6, 1, 6 }, Last);
			Assert.Equal(330f, handles[1].LocalRotation.eulerAngles.z, 1);
			Assert.True(handles[1].IsColl);
			Assert.False(StageScene.manager.GetBgObj.IsColl);
			// Six taps take handle 0 from 6 to 12, which wraps to 0, so values run from 0 to 11.
			for (int i = 0; i < 6; i++) { clock.OnHandlesTap(0); Host.RunFor(0.3f); }
			Assert.Equal(0, Last[0]);
			// Once the lock is answered, the tapped handle's collider is still off after the wait.
			clock.IsAnswer = true;
			clock.OnHandlesTap(2);
			Host.RunFor(0.3f);
			Assert.False(handles[2].IsColl);
			clock.CollDisable();
			Assert.All(go.transform.GetAllChildren<UpObjEvent>(true), h => Assert.False(h.IsColl));
		}

		[Fact]
		public void ObjctExchangeRaisesLowersAndSwaps()
		{
			ObjctExchange exchange = null;
			List<UpObjEvent> objs = null;
			var sprites = Sprites(3);
			Run.Scene(() =>
			{
				exchange = Make.Obj("Exchange").AddComponent<ObjctExchange>();
				objs = Enumerable.Range(0, 3).Select(i => Run.UpEvent(exchange.transform, "o" + i, exchange, "OnObjTap", i)).ToList();
				for (int i = 0; i < 3; i++) objs[i].GetSpriteRender.sprite = sprites[i];
				Make.Fill(exchange, "exchangeobjs", objs);
			});
			exchange.Init(Check);
			// The first tap raises the object to y = 0.3 while the others stay tappable. A second
			// tap on it lowers it again without a callback.
			objs[0].ButtonDown();
			Host.RunFor(0.5f);
			Assert.Equal(0.3f, objs[0].LocalPosition.y, 3);
			Assert.True(objs[1].IsColl);
			objs[0].ButtonDown();
			Host.RunFor(0.5f);
			Assert.Equal(0f, objs[0].LocalPosition.y, 3);
			Assert.Empty(checks);
			// Raising object 0 and then tapping object 2 swaps their sprites and lowers object 0
			// again. The keys follow the new sprite order, {2, 1, 0}.
			objs[0].ButtonDown();
			Host.RunFor(0.5f);
			objs[2].ButtonDown();
			Assert.Equal(new List<int> { 2, 1, 0 }, Last);
			Assert.Same(sprites[2], objs[0].GetSpriteRender.sprite);
			Assert.Same(sprites[0], objs[2].GetSpriteRender.sprite);
			Assert.Equal(0f, objs[0].LocalPosition.y, 3);
			// Once the lock is answered, taps make no further callback.
			exchange.IsAnswer = true;
			objs[1].ButtonDown();
			Assert.Single(checks);
		}

		[Fact]
		public void ObjectRotationReadsStartStepsStepsWrapsAndReenablesUnlessSolved()
		{
			ObjectRotation rotation = null;
			List<BgObjEvent> dials = null;
			Run.Scene(() =>
			{
				rotation = Make.Obj("Rotation").AddComponent<ObjectRotation>();
				var parent = Make.Obj("Dials", rotation.transform);
				dials = Enumerable.Range(0, 2).Select(i => Make.Obj("d" + i, parent.transform).AddComponent<BgObjEvent>()).ToList();
				foreach (var d in dials) Make.Box(d.gameObject);
				dials[1].LocalRotation = Quaternion.Euler(0, 0, 90);
				// A rate of 4 gives steps of 360 / 4 = 90 degrees.
				Make.Fill(rotation, "rotationobj", parent.transform, "rate", 4);
			});
			rotation.Init(Check);
			// 90 degrees is three clockwise steps of 90, so the next tap wraps to 0
			rotation.OnObjTap(1);
			// The tapped dial's collider is off while it turns and back on afterwards.
			Assert.False(dials[1].IsColl);
			Host.RunFor(0.3f);
			Assert.Equal(new List<int> { 0, 0 }, Last);
			Assert.Equal(0f, dials[1].LocalRotation.eulerAngles.z, 1);
			Assert.True(dials[1].IsColl);
			// Two more steps from 0 give the value 2 at 180 degrees.
			rotation.OnObjTap(1);
			Host.RunFor(0.3f);
			rotation.OnObjTap(1);
			Host.RunFor(0.3f);
			Assert.Equal(2, Last[1]);
			Assert.Equal(180f, dials[1].LocalRotation.eulerAngles.z, 1);
			rotation.IsAnswer = true;
			// Once the lock is answered, a tap makes no callback, so the count stays at 3.
			rotation.OnObjTap(0);
			Host.RunFor(0.3f);
			Assert.Equal(3, checks.Count);
		}

		[Fact]
		public void TweenScrewTweensEachScrewOnceAndFinishesAfterTheLast()
		{
			TweenScrew screw = null;
			List<UpObjEvent> screws = null;
			Run.Scene(() =>
			{
				screw = Make.Obj("Screws").AddComponent<TweenScrew>();
				var parent = Make.Obj("parent", screw.transform);
				screws = Enumerable.Range(0, 2).Select(i => Run.UpEvent(parent.transform, "s" + i, screw, "OnScrew", i)).ToList();
				foreach (var s in screws)
				{
					Make.Add<TweenPosition>(s.gameObject, "to", new Vector3(0, 1, 0), "duration", 0.5f).enabled = false;
					Make.Add<TweenRotation>(s.gameObject, "to", new Vector3(0, 0, 90), "duration", 0.5f).enabled = false;
					Make.Add<TweenAlpha>(s.gameObject, "from", 1f, "to", 0f, "duration", 1f).enabled = false;
				}
				Make.Fill(screw, "screwparent", parent.transform);
			});
			int finished = 0;
			bool allowed = false;
			// While OnTapCheck returns false, a tap does nothing: the collider stays on and the
			// screw does not move.
			screw.OnTapCheck = () => allowed;
			screw.Init(() => finished++);
			screws[0].ButtonDown();
			Host.RunFor(1.5f);
			Assert.True(screws[0].IsColl);
			Assert.Equal(0f, screws[0].LocalPosition.y, 3);
			allowed = true;
			// When allowed, the screw's collider goes off and the screw moves to y = 1 over 0.5 s.
			// The finish callback still waits for the last screw.
			screws[0].ButtonDown();
			Assert.False(screws[0].IsColl);
			Host.RunFor(0.6f);
			Assert.Equal(1f, screws[0].LocalPosition.y, 3);
			Assert.Equal(0, finished);
			// After the second screw's tweens have run, the finish callback fires once.
			screws[1].ButtonDown();
			Host.RunFor(1.5f);
			Assert.Equal(1, finished);
		}
	}
}
