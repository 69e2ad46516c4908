// Prints, as they happen, what a player would notice: scenes loaded, rooms, close-ups, dialogue
// lines, items got or used, and addresses opened.
using System;
using System.Linq;
using UnityEngine;

namespace Example
{
	public static class Watch
	{
		/// <summary>
		/// These hold the last value printed for each kind, so a line is printed only when the
		/// value changes.
		/// </summary>
		static string room, upview, bgup, line;
		static string[] items = new string[0];
		/// <summary>
		/// urls counts how many entries of Host.OpenedURLs have already been printed, so each one
		/// is printed once.
		/// </summary>
		static int urls;

		public static void Attach()
		{
			Host.OnSceneLoaded = name => Console.WriteLine("[scene] " + name);
			Host.OnFrame = Frame;
		}

		static void Frame()
		{
			for (; urls < Host.OpenedURLs.Count; urls++) Console.WriteLine("[open] " + Host.OpenedURLs[urls]);
			var manager = StageScene.manager;
			// In Home no stage exists and manager is null, so only opened addresses are printed
			// there.
			if (manager == null || manager.GetTextWindow == null) return;
			Show("room", ref room, manager.GetBgObj.GetBgName);
			Show("background close-up", ref bgup, manager.StageTag);
			Show("close-up", ref upview, manager.GetUpScreen.GetUpScreenName);
			var window = UIScene.textwindow;
			// The text counts only while the window is active and waiting; otherwise it is null,
			// so a line shown again after a gap prints again.
			var text = window.IsActive && window.IsWait ? UIScene.linelabel.text : null;
			if (text != line && !string.IsNullOrEmpty(text))
				Console.WriteLine("[line] " + (string.IsNullOrEmpty(UIScene.namelabel.text) ? "" : UIScene.namelabel.text + ": ") + text);
			line = text;
			// Items are compared by the sprite names of active slots, and Except works on sets, so
			// two slots with the same sprite count as one.
			var now = StageScene.slots.Where(s => s.gameObject.activeSelf).Select(s => s.spriteName).ToArray();
			foreach (var got in now.Except(items)) Console.WriteLine("[item got] " + got);
			foreach (var used in items.Except(now)) Console.WriteLine("[item used] " + used);
			items = now;
		}

		static void Show(string what, ref string last, string now)
		{
			// A null or empty value updates last without printing, so going back to a room prints
			// its name again.
			if (now == last) return;
			if (!string.IsNullOrEmpty(now)) Console.WriteLine("[" + what + "] " + now);
			last = now;
		}
	}
}
