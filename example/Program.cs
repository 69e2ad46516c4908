// The start: the host's part of the Unity player. It registers the scenes it plays, runs the
// frame loop from "Home", presses start and plays Stage01 from its opening dialogue to its clear.
using System;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// Each name is paired with the builder that creates that scene's objects and fills the
		/// static fields later steps read, such as HomeScene.title and Stage01Scene.stage.
		/// </summary>
		public static void RegisterScenes()
		{
			Host.RegisterScene("Home", HomeScene.Build);
			Host.RegisterScene("UI", UIScene.Build);
			Host.RegisterScene("Stage01", Stage01Scene.Build);
		}

		public static int Main()
		{
			// Only the presence of VERBOSE matters; any value turns verbose output on.
			Host.Verbose = Environment.GetEnvironmentVariable("VERBOSE") != null;
			RegisterScenes();
			Host.Reset();
			// Watch sets Host.OnSceneLoaded and Host.OnFrame here, before Host.Start, so the Home
			// scene's load is already printed.
			Watch.Attach();
			Host.Start("Home");
			Check(Host.RunUntil(() => HomeScene.title.activeSelf), "the title shows");
			Console.WriteLine("[title] shown; start pressed");
			// The start handler is called directly, the same way Player.Press calls UI handlers,
			// rather than through a tap.
			HomeScene.home.OnGameStart();
			Check(Host.RunUntil(() => Stage01Scene.stage != null && Stage01Scene.stage.IsInit), "Stage01 starts");
			Player.Dialogue();

			// Slot 0 is StageScene.slots[0], the leftmost of the six item slots; TapItem gives
			// false when that slot is not shown within five seconds.
			Check(Player.TapItem(0), "the wallet's slot is tapped");
			Player.TapUp("財布", "100円");
			Player.CloseUp();
			Check(Player.Arrow(true), "the right arrow is pressed");
			Player.Dialogue();
			Player.TapBg(Stage01Scene.kujibox);
			Console.WriteLine("[tilt] the device is turned upside down");
			Host.Tilt(new Vector3(0f, 0.9f, 0f));
			Player.Dialogue();
			Player.TapBg(Stage01Scene.drawers[0]);
			Player.TapBg(Stage01Scene.drawers[1]);
			Player.TapUp("おみくじ袋", "袋");
			Player.TapUp("おみくじとお守り", "おみくじ");
			Player.TapUp("おみくじ", "おみくじ");
			Player.Dialogue();
			// activeInHierarchy needs both clearpanel and its child clearobj turned on, since
			// UIScene builds both hidden.
			Check(Host.RunUntil(() => UIScene.clearobj.activeInHierarchy), "the clear screen shows");
			// PlayerPrefs.GetInt gives 0 for a key that was never saved.
			Console.WriteLine("[clear] Stage01 cleared: stage1_clear=" + PlayerPrefs.GetInt("stage1_clear") + " stage2_release=" + PlayerPrefs.GetInt("stage2_release"));
			return 0;
		}

		/// <summary>
		/// On failure, every entry in Host.Errors goes to standard error before the throw, so Main
		/// never reaches its return 0.
		/// </summary>
		static void Check(bool ok, string what)
		{
			if (ok) return;
			foreach (var e in Host.Errors) Console.Error.WriteLine(e);
			throw new Exception("The play-through stopped: " + what + " did not happen.");
		}
	}
}
