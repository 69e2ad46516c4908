// Stand-in for the Unity engine (host program, not rebuilt): Object, GameObject, Component,
// Behaviour and MonoBehaviour, with Unity's messages, null semantics and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal static long counter;
		internal long order = ++counter;
		string objname;
		public virtual string name { get { return objname; } set { objname = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return order.GetHashCode(); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		/// <summary>
		/// The delay is ignored, so the object is queued for destruction just as with a delay of
		/// zero, where Unity waits the given seconds first.
		/// </summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.pendingdestroy.Add(obj);
		}
		/// <summary>
		/// Called on a child, this moves the child's root and its whole hierarchy out of the scene,
		/// while Unity only logs a warning and leaves a non-root object where it is.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			var root = go.transform.root.gameObject;
			root.SetScene(SceneManager.dontdestroy);
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) return go;
				foreach (var c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Scene.Data scenedata;
		internal bool isasset;
		bool activeself = true;
		public Transform transform { get; private set; }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			scenedata = Engine.buildingscene ?? SceneManager.activescene;
			if (scenedata != null) scenedata.objects.Add(this);
			transform = new Transform();
			transform.Attach(this);
			components.Add(transform);
			foreach (var t in types) AddComponent(t);
		}

		public bool activeSelf { get { return activeself; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && !isasset && activeChain; }
		}
		internal bool activeChain { get { return activeself && (transform.parent == null || transform.parent.gameObject.activeChain); } }
		public Scene scene { get { return new Scene(scenedata); } }

		internal void SetScene(Scene.Data s)
		{
			if (scenedata != null) scenedata.objects.Remove(this);
			scenedata = s;
			if (s != null) s.objects.Add(this);
			foreach (Transform child in transform) child.gameObject.SetScene(s);
		}

		public void SetActive(bool value)
		{
			if (activeself == value) return;
			bool before = activeInHierarchy;
			activeself = value;
			bool after = activeInHierarchy;
			if (before != after) Engine.HierarchyActiveChanged(this, after);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			if (activeInHierarchy && !Engine.loading) Engine.Wake(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (!c.destroyed && c is T) return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool inactive, List<T> list)
		{
			if (go.destroyed || (!inactive && !go.activeChain)) return;
			list.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
			foreach (Transform child in go.transform) Collect(child.gameObject, inactive, list);
		}
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var list = new List<T>();
			for (var t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy)
					list.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			foreach (var c in components.ToList())
			{
				if (c is MonoBehaviour) Engine.Call(c, methodName, value == null ? null : new[] { value });
			}
		}
	}

	public class Component : Object
	{
		GameObject go;
		internal void Attach(GameObject g) { go = g; }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return go.GetComponentsInParent<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool isenabled = true;
		internal bool awoken, started;
		public bool enabled
		{
			get { return isenabled; }
			set
			{
				if (isenabled == value) return;
				isenabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && awoken && !Engine.loading)
					Engine.Call(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (!gameObject.activeInHierarchy)
			{
				// Unity reports this as an error rather than a warning, and in both cases null is
				// returned and nothing runs.
				Debug.LogWarning("StartCoroutine on inactive " + name + ": not started");
				return null;
			}
			var co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var co in Engine.coroutines) if (co.owner == this && co.root == routine) co.Stop();
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// The instance is only constructed and gets no Awake or OnEnable message, both of which
		/// Unity sends when it creates one.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	/// <summary>Something a coroutine can yield on.</summary>
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waiting;
		float waituntil;
		public bool IsDone { get; private set; }

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
			stack.Push(routine);
		}
		internal void Stop() { IsDone = true; stack.Clear(); }

		bool Ready()
		{
			if (waiting == null) return true;
			if (waiting is WaitForSeconds) return Time.time >= waituntil - 1e-6f;
			if (waiting is Coroutine) return ((Coroutine)waiting).IsDone;
			if (waiting is AsyncOperation) return ((AsyncOperation)waiting).isDone;
			return true;
		}

		internal void Step()
		{
			if (IsDone) return;
			if (owner == null || !owner.gameObject.activeInHierarchy) { Stop(); return; }
			if (!Ready()) return;
			waiting = null;
			while (stack.Count > 0)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Stop(); Engine.Report(e); return; }
				if (IsDone) return;
				if (!more) { stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				if (y is Coroutine && ((Coroutine)y).IsDone) continue;
				if (y is AsyncOperation && ((AsyncOperation)y).isDone) continue;
				waiting = y;
				if (y is WaitForSeconds) waituntil = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			IsDone = true;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Func<bool> done = () => true;
		public bool isDone { get { return done(); } }
	}
}
