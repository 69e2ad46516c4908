// The host's part, not Unity's API: what the Unity player does around the game — register the
// scenes, run the frame loop on the simulated clock, feed touches, mouse and tilt, fill a
// scene's serialized fields, and read back what the game opened or logged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		public static float FrameTime = 1f / 60f;
		public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>Console output of Debug and of the host's own lines; off keeps a run quiet.</summary>
		public static bool Verbose = true;
		public static Action<string, object> OnLog;
		public static Action<string> OnSceneLoaded;
		/// <summary>Called after each frame, for a host that watches what the game shows.</summary>
		public static Action OnFrame;
		internal static List<string> openedurls = new List<string>();
		internal static List<Exception> errors = new List<Exception>();
		public static IReadOnlyList<string> OpenedURLs { get { return openedurls; } }
		public static IReadOnlyList<Exception> Errors { get { return errors; } }

		internal static void Write(string kind, object message)
		{
			if (OnLog != null) OnLog(kind, message);
			if (Verbose) Console.WriteLine("[" + kind + "] " + message);
		}
		internal static void Loaded(string name) { if (OnSceneLoaded != null) OnSceneLoaded(name); }

		/// <summary>A scene is a builder: it creates the scene's objects and fills their fields.</summary>
		public static void RegisterScene(string name, Action builder)
		{
			SceneManager.builders[name] = builder;
		}

		/// <summary>Clears every object, the clock, input, preferences and logs; the scene list stays.</summary>
		public static void Reset()
		{
			Engine.Clear();
			SceneManager.Clear();
			PlayerPrefs.DeleteAll();
			AndroidJavaObject.answers.Clear();
			openedurls.Clear();
			errors.Clear();
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
			Input.touchlist = new Touch[0];
			Input.mouse = Input.mouseprev = false;
			Input.acceleration = new Vector3(0, -1, 0);
			Random.InitState(0);
		}

		public static void Start(string scene)
		{
			SceneManager.LoadScene(scene);
			Step();
		}

		/// <summary>One frame: the clock moves on, then loads, Start, Update, coroutines, LateUpdate.</summary>
		public static void Step()
		{
			Time.deltaTime = FrameTime;
			Time.time += FrameTime;
			Time.realtimeSinceStartup += FrameTime;
			Engine.Frame();
			Input.mouseprev = Input.mouse;
			Input.touchlist = Input.touchlist.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToArray();
			if (OnFrame != null) OnFrame();
		}
		public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
		public static void RunFor(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end - 1e-5f) Step();
		}
		/// <summary>Steps until the condition holds or the time runs out; returns the condition.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 120f)
		{
			float end = Time.time + maxSeconds;
			while (!condition())
			{
				if (Time.time >= end) return false;
				Step();
			}
			return true;
		}

		public static void Touch(Vector2 screen, TouchPhase phase)
		{
			Input.touchlist = new[] { new Touch { fingerId = 0, position = screen, phase = phase } };
		}
		/// <summary>Several fingers in the coming frame.</summary>
		public static void Touches(params Touch[] touches) { Input.touchlist = touches; }
		/// <summary>A finger down for one frame and up the next, at a screen point.</summary>
		public static void Tap(Vector2 screen)
		{
			Touch(screen, TouchPhase.Began);
			Step();
			Touch(screen, TouchPhase.Ended);
			Step();
		}
		public static void Mouse(Vector3 screen, bool pressed)
		{
			Input.mousePosition = screen;
			Input.mouse = pressed;
		}
		public static void Tilt(Vector3 acceleration) { Input.acceleration = acceleration; }
		public static void AndroidAnswer(string method, object value) { AndroidJavaObject.answers[method] = value; }

		/// <summary>Fills a serialized field by name, as the engine does when it loads a scene.</summary>
		public static T Set<T>(T target, string field, object value)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) { f.SetValue(target, value); return target; }
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}
		/// <summary>Reads a field by name, as the inspector shows it.</summary>
		public static object Get(object target, string field)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) return f.GetValue(target);
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		/// <summary>A prefab asset: never in a scene, never sent messages, only instantiated.</summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.SetScene(null);
			go.isasset = true;
			return go;
		}
		/// <summary>A blank placeholder sprite.</summary>
		public static Sprite Sprite(string name, float width = 1f, float height = 1f)
		{
			return new Sprite { name = name, size = new Vector2(width, height) };
		}
	}
}
