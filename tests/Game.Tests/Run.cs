using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>A fresh run of the host: the example's scenes registered, every object and preference cleared.</summary>
	public static class Run
	{
		public static List<string> Loads = new List<string>();

		public static void Start(string scene)
		{
			Host.Verbose = false;
			Program.RegisterScenes();
			Host.Reset();
			Session.AllDelete();
			CameraFade.IsFadeLock = false;
			Loads.Clear();
			Host.OnFrame = null;
			Host.OnSceneLoaded = Loads.Add;
			Host.Start(scene);
		}

		/// <summary>Starts a stage scene and plays its opening dialogue.</summary>
		public static void Stage(string scene)
		{
			Start(scene);
			Assert.True(Host.RunUntil(() => StageScene.manager.IsInit));
			Player.Dialogue();
		}
	}
}
