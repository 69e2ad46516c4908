// Stand-in for the Unity engine (host program, not rebuilt): scenes. A scene is a builder that
// the host registered; loading one runs it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal class Data
		{
			public string name;
			public List<GameObject> objects = new List<GameObject>();
		}
		Data data;
		internal Scene(Data d) { data = d; }
		public string name { get { return data == null ? null : data.name; } }
		public bool isLoaded { get { return data != null && SceneManager.loaded.Contains(data); } }
		public GameObject[] GetRootGameObjects()
		{
			// An invalid scene yields an empty array here, while Unity throws an ArgumentException
			// for an invalid scene.
			if (data == null) return new GameObject[0];
			return data.objects.Where(o => !o.destroyed && o.transform.parent == null).OrderBy(o => o.order).ToArray();
		}
	}

	public static class SceneManager
	{
		internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static List<Scene.Data> loaded = new List<Scene.Data>();
		internal static Scene.Data activescene;
		internal static Scene.Data dontdestroy = new Scene.Data { name = "DontDestroyOnLoad" };
		static List<KeyValuePair<string, LoadSceneMode>> queue = new List<KeyValuePair<string, LoadSceneMode>>();

		public static Scene GetActiveScene() { return new Scene(activescene); }
		public static Scene GetSceneByName(string name) { return new Scene(loaded.FirstOrDefault(s => s.name == name)); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		/// <summary>Like Unity, the load happens at the start of the next frame.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (!builders.ContainsKey(sceneName))
			{
				Debug.LogError("No scene builder is registered for " + sceneName);
				return;
			}
			queue.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
		}
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			LoadScene(sceneName, mode);
			return new AsyncOperation { done = () => loaded.Any(s => s.name == sceneName) && !queue.Any(q => q.Key == sceneName) };
		}

		internal static void ProcessLoads()
		{
			while (queue.Count > 0)
			{
				var q = queue[0];
				queue.RemoveAt(0);
				if (q.Value == LoadSceneMode.Single)
				{
					foreach (var s in loaded.ToList())
						foreach (var go in s.GetRoots()) Engine.DestroyNow(go);
					loaded.Clear();
				}
				var data = new Scene.Data { name = q.Key };
				loaded.Add(data);
				if (q.Value == LoadSceneMode.Single || activescene == null || !loaded.Contains(activescene)) activescene = data;
				Engine.loading = true;
				Engine.buildingscene = data;
				try { builders[q.Key](); }
				finally { Engine.loading = false; Engine.buildingscene = null; }
				Host.Loaded(q.Key);
				Engine.WakeScene(data);
			}
		}
		static List<GameObject> GetRoots(this Scene.Data s) { return s.objects.Where(o => o.transform.parent == null).ToList(); }

		internal static void Clear()
		{
			queue.Clear();
			loaded.Clear();
			activescene = null;
			dontdestroy.objects.Clear();
		}
	}
}
