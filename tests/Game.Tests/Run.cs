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

		/// <summary>The stage scenes tests build: the example's and those only tests need.</summary>
		public static Dictionary<string, System.Action> Stages = new Dictionary<string, System.Action>
		{
			{ "Stage01", Stage01Scene.Build },
			{ "Stage02", Stages02to04.Stage02 },
			{ "Stage03", Stages02to04.Stage03 },
			{ "Stage04", Stages02to04.Stage04 },
			{ "Stage05", Stages05to07.Stage05 },
			{ "Stage06", Stages05to07.Stage06 },
			{ "Stage07", Stages05to07.Stage07 },
			{ "Stage00", Stages05to07.Stage00 },
		};

		/// <summary>What the next run alone needs in the UI scene (stages 5 and 7 add theirs).</summary>
		public static System.Action UIExtra;

		/// <summary>Starts a scene; extra adds to the scene what only that test needs.</summary>
		public static void Start(string scene, System.Action extra = null)
		{
			Host.Verbose = false;
			Program.RegisterScenes();
			foreach (var stage in Stages) Host.RegisterScene(stage.Key, stage.Value);
			var uiextra = UIExtra;
			if (scene == "Stage05") uiextra = Stages05to07.Tutorial;
			if (scene == "Stage07") uiextra = Stages05to07.SakuraInput;
			UIExtra = null;
			Host.RegisterScene("UI", () => { UIScene.Build(); if (uiextra != null) uiextra(); });
			Host.RegisterScene("Result", () => new GameObject("Result"));
			Host.RegisterScene("Select", () => new GameObject("Select"));
			foreach (var own in Scenes) Host.RegisterScene(own.Key, own.Value);
			Scenes.Clear();
			if (extra != null)
			{
				var build = Stages[scene];
				Host.RegisterScene(scene, () => { build(); extra(); });
			}
			Host.Reset();
			Session.AllDelete();
			CameraFade.IsFadeLock = false;
			Loads.Clear();
			Host.OnFrame = null;
			Host.OnSceneLoaded = Loads.Add;
			Host.Start(scene);
		}

		/// <summary>Starts a scene that only a test needs, built by the given builder.</summary>
		public static void Scene(System.Action build, string name = "Test")
		{
			Scenes[name] = build;
			Start(name);
		}

		/// <summary>Scenes that only the next run needs, by name.</summary>
		public static Dictionary<string, System.Action> Scenes = new Dictionary<string, System.Action>();

		/// <summary>An object in a close-up whose tap calls the target's method, as the scene wires it.</summary>
		public static EscapeSystem.UpObjEvent UpEvent(Transform parent, string name, MonoBehaviour target = null, string method = null, params object[] args)
		{
			var go = Make.Obj(name, parent);
			go.AddComponent<SpriteRenderer>();
			Make.Box(go);
			var evt = Make.Add<EscapeSystem.UpObjEvent>(go, "eventtag", name);
			if (target != null) evt.downevent = Make.Call(target, method, args);
			return evt;
		}

		/// <summary>Starts a stage scene and plays its opening dialogue.</summary>
		public static void Stage(string scene, System.Action extra = null)
		{
			Start(scene, extra);
			Assert.True(Host.RunUntil(() => StageScene.manager.IsInit));
			Player.Dialogue();
			Host.RunUntil(() => !StageScene.manager.GetBgObj.IsColl, 3f);
		}
	}
}
