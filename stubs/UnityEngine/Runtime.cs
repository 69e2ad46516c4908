// Stand-in for the Unity engine (host program, not rebuilt): clock, input, log, preferences,
// application, resources, screen, layers and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>The simulated clock: it moves only when the host steps a frame.</summary>
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Input as the host sets it for the coming frame.</summary>
	public static class Input
	{
		internal static Touch[] touchlist = new Touch[0];
		internal static bool mouse, mouseprev;
		public static Touch[] touches { get { return touchlist.ToArray(); } }
		public static int touchCount { get { return touchlist.Length; } }
		public static Touch GetTouch(int index) { return touchlist[index]; }
		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get; internal set; }
		/// <summary>
		/// Only the left button is tracked, so any other button index always reads as not pressed,
		/// while Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouse && !mouseprev; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouse && mouseprev; }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Write("Log", message); }
		public static void LogWarning(object message) { Host.Write("Warning", message); }
		public static void LogError(object message) { Host.Write("Error", message); }
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();
		static T Get<T>(string key, T def) { object v; return values.TryGetValue(key, out v) && v is T ? (T)v : def; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Application
	{
		/// <summary>No browser or mailer here: the address is logged and kept for the host.</summary>
		public static void OpenURL(string url)
		{
			Host.openedurls.Add(url);
			Host.Write("OpenURL", url);
		}
		public static bool CanStreamedLevelBeLoaded(string levelName) { return SceneManagement.SceneManager.builders.ContainsKey(levelName); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>Reads the game's Resources folder beside the program.</summary>
		public static T Load<T>(string path) where T : Object
		{
			// Only text assets load here, and asking for any other type, such as a sprite or a
			// prefab, gives null where Unity would return the asset.
			if (typeof(T) != typeof(TextAsset)) return null;
			var dir = Path.Combine(Host.ResourcesPath, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			if (file == null) return null;
			return (T)(Object)new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
		}
		/// <summary>
		/// Nothing is unloaded, and the returned operation already counts as done.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed and the game cannot change it, whereas Unity reports the device's
		/// resolution.
		/// </summary>
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 1136;
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "BgObj", "UpObj" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	public class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : PropertyAttribute { }

	/// <summary>An Android plug-in: a device, not rebuilt. CallStatic answers what the host set.</summary>
	public class AndroidJavaObject : IDisposable
	{
		internal static Dictionary<string, object> answers = new Dictionary<string, object>();
		public AndroidJavaObject(string className, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args)
		{
			object v;
			return answers.TryGetValue(methodName, out v) ? (T)v : default(T);
		}
		public void Dispose() { }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (var c in calls.ToList()) c(); }
	}
}
