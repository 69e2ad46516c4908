/*
 * Drives an ObjectRangeHit in a close-up built by View, which holds three draggable animals, two
 * square drop ranges and an area sprite, and wires each animal's down, move and up events to that
 * component. Drag feeds touches through the close-up camera one frame at a time. The test checks
 * which parent each animal ends up under, the answer lists collected through OnOK, and that Reset
 * sends everything home.
 */
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RangeHitTests
	{
		/// <summary>
		/// The callback passed to Init appends a copy of each answer's keys, so checks.Last() holds
		/// the latest OnOK result.
		/// </summary>
		List<List<int>> checks = new List<List<int>>();

		/// <summary>A close-up "動物" with three animals to drag and two ranges to drop them in.</summary>
		static void View()
		{
			var view = StageScene.UpView("動物");
			var body = view.transform;
			var area = Make.Obj("Area", body, 0, 0).AddComponent<SpriteRenderer>();
			area.sprite = Host.Sprite("area", 6, 6);
			var animals = Make.Obj("Animals", body);
			var ranges = Make.Obj("Ranges", body);
			for (int i = 0; i < 3; i++)
			{
				if (i < 2)
				{
					var range = Make.Obj("range" + i, ranges.transform, -1.5f + 3 * i, 2f);
					// Sets the position again, now with z at 0.5; the x value -1.5 + 3i puts
					// range0 at -1.5 and range1 at 1.5.
					range.transform.localPosition = new Vector3(-1.5f + 3 * i, 2f, 0.5f);
					range.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-0.8f, -0.8f), new Vector2(0.8f, -0.8f), new Vector2(0.8f, 0.8f), new Vector2(-0.8f, 0.8f) };
				}
				// The animals sit at x -1.5, 0 and 1.5 on y -2, so animal0 starts straight below
				// range0 and animal2 straight below range1.
				var animal = Make.Obj("animal" + i, animals.transform, -1.5f + 1.5f * i, -2f);
				Make.Box(animal, 0.8f, 0.8f);
				Make.Add<UpObjEvent>(animal, "eventtag", "animal" + i);
				Make.Add<TweenPosition>(animal).enabled = false;
			}
			// the animals' own events point inside the prefab, so each copy calls its own lock
			var hit = Make.Add<ObjectRangeHit>(body.gameObject, "rangesprite", area, "objpareent", animals.transform, "rangeparent", ranges.transform);
			var evts = animals.transform.GetAllChildren<UpObjEvent>(true);
			for (int i = 0; i < 3; i++)
			{
				// The index given to OnAnimalDown matches each animal's place in the answer lists
				// checked below.
				evts[i].downevent = Make.Call(hit, "OnAnimalDown", i);
				evts[i].moveevent = Make.Call(hit, "UpDate");
				evts[i].upevent = Make.Call(hit, "OnAnimalRelease");
			}
		}

		/// <summary>
		/// Host.Touch takes screen coordinates, so world positions are passed through the close-up
		/// camera first.
		/// </summary>
		static Vector3 Screen(Vector3 world) { return StageScene.upcamera.GetCamera.WorldToScreenPoint(world); }

		/// <summary>A finger down on the object, moved in small steps to the point, and lifted.</summary>
		static void Drag(Component obj, Vector3 to)
		{
			var from = obj.transform.position;
			Host.Touch(Screen(from), TouchPhase.Began);
			Host.Step();
			// Because i runs to 60, the last Moved touch lands exactly on the target, where i/60 =
			// 1. Each touch gets its own Step, so the move event runs once per frame.
			for (int i = 1; i <= 60; i++)
			{
				Host.Touch(Screen(Vector3.Lerp(from, to, i / 60f)), TouchPhase.Moved);
				Host.Step();
			}
			Host.Touch(Screen(to), TouchPhase.Ended);
			Host.Step();
		}

		[Fact]
		public void AnimalsDropIntoFreeRangesStayInsideTheAreaAndResetHome()
		{
			Run.Stage("Stage01", View);
			var hit = StageScene.upscreen.GetUpObjComponent<ObjectRangeHit>("動物");
			hit.Init(StageScene.manager, keys => checks.Add(keys.ToList()));
			hit.IsMove = true;
			StageScene.upscreen.Show("動物");
			var a0 = StageScene.upscreen.GetUpObjEvent("動物", "animal0");
			var a1 = StageScene.upscreen.GetUpObjEvent("動物", "animal1");
			var start = a0.LocalPosition;

			Drag(a0, a0.transform.position + new Vector3(0, 4f, 0));
			Assert.Equal("range0", a0.Parent.name);
			// animal1 is dropped where animal0 already sits, and it stays under Animals because an
			// occupied range does not take a second animal.
			Drag(a1, a0.transform.position);
			Assert.Equal("Animals", a1.Parent.name);
			// more animals than ranges: the third is still one of the answer's entries
			var a2 = StageScene.upscreen.GetUpObjEvent("動物", "animal2");
			Drag(a2, a0.transform.position + new Vector3(3f, 0, 0));
			Assert.Equal("range1", a2.Parent.name);
			// A drop 9 up lands outside the area. The expected y of 3 is half of the 6 given for
			// the area sprite, so the animal is held at the area's top edge.
			Drag(a1, a1.transform.position + new Vector3(0, 9f, 0));
			Assert.Equal(3f, a1.Position.y, 3);
			Assert.Equal("Animals", a1.Parent.name);
			hit.OnOK();
			// Entry i is the range index that holds animal i, or -1 if it holds none; here animal1
			// is in no range.
			Assert.Equal(new List<int> { 0, -1, 1 }, checks.Last());

			// Reset turns the background collider on at once, and the return tween gets one second
			// before the home position and parent are checked.
			hit.Reset();
			Assert.True(StageScene.manager.GetBgObj.IsColl);
			Host.RunFor(1f);
			Assert.Equal(start, a0.LocalPosition);
			Assert.Equal("Animals", a0.Parent.name);
			Assert.False(StageScene.upscreen.IsCollLock);
			hit.OnOK();
			Assert.Equal(new List<int> { -1, -1, -1 }, checks.Last());
		}
	}
}
