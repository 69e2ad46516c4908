// The player's hands: taps on what the cameras show, as the touch screen fires them, and presses
// on the UI buttons, as NGUI calls their handlers. A press on something hidden does nothing.
using System;
using EscapeSystem;
using UI;
using UnityEngine;

namespace Example
{
	public static class Player
	{
		public static void Tap(Component obj, Camera camera)
		{
			Host.Tap(camera.WorldToScreenPoint(obj.transform.position));
		}

		/// <summary>A tap on an object in a room, once the room and the object take taps (waiting a few seconds at most).</summary>
		public static void TapBg(Component obj)
		{
			var coll = obj.GetComponent<Collider2D>();
			Host.RunUntil(() => !StageScene.manager.GetBgObj.IsColl && (coll == null || coll.enabled), 5f);
			Tap(obj, StageScene.bgcamera.GetCamera);
		}

		/// <summary>A tap on an object in the close-up view with this tag.</summary>
		public static void TapUp(string upobjtag, string objeventtag)
		{
			Host.RunUntil(() => !StageScene.upscreen.IsColl && !StageScene.upscreen.IsCollLock, 5f);
			Tap(StageScene.upscreen.GetUpObjEvent(upobjtag, objeventtag), StageScene.upcamera.GetCamera);
		}

		/// <summary>Presses a UI button once it is shown with its collider on (waiting a few seconds at most).</summary>
		public static bool Press(ButtonObj button, Action handler)
		{
			return Press(() => button.IsActive && button.IsColl2D, handler);
		}

		public static bool Press(GameObject button, Action handler)
		{
			var coll = button.GetComponent<Collider2D>();
			return Press(() => button.activeInHierarchy && (coll == null || coll.enabled), handler);
		}

		static bool Press(Func<bool> pressable, Action handler)
		{
			if (!Host.RunUntil(pressable, 5f)) return false;
			handler();
			Host.Step();
			return true;
		}

		public static bool Arrow(bool right)
		{
			var bar = UIScene.bottombar;
			var arrow = right ? bar.RightArrow : bar.LeftArrow;
			return Press(arrow.CachedTransform.gameObject, () => UIScene.toolbar.OnArrow(arrow.CachedTransform));
		}

		public static bool CloseUp()
		{
			return Press(UIScene.bottombar.UpClose, UIScene.toolbar.OnUpClose);
		}

		public static bool TapItem(int slot)
		{
			return Press(StageScene.slots[slot].transform.parent.gameObject, () => StageScene.items.OnItemTap(slot));
		}

		/// <summary>Waits for the dialogue and sends each line until the window closes; returns the lines read.</summary>
		public static int Dialogue()
		{
			var window = UIScene.textwindow;
			int lines = 0;
			if (!Host.RunUntil(() => window.IsActive, 30f)) return 0;
			while (true)
			{
				Host.RunUntil(() => !window.IsActive || (window.IsWait && window.IsSendButton && window.IsSendButtonColl), 30f);
				if (!window.IsActive) return lines;
				window.OnSend();
				lines++;
				Host.Step();
			}
		}
	}
}
