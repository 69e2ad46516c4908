// Stand-in for the Unity engine (host program, not rebuilt): the player loop behind the API —
// messages found by name, the frame order, coroutines, deferred destruction and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static bool loading;
		internal static Scene.Data buildingscene;
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> pendingdestroy = new List<Object>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static IEnumerable<GameObject> LiveObjects()
		{
			var list = new List<GameObject>();
			foreach (var s in SceneManager.loaded.Concat(new[] { SceneManager.dontdestroy }))
				foreach (var go in s.objects.Where(o => o.transform.parent == null).OrderBy(o => o.order).ToList())
					Walk(go, list);
			return list;
		}
		static void Walk(GameObject go, List<GameObject> list)
		{
			if (go.destroyed) return;
			list.Add(go);
			foreach (Transform c in go.transform) Walk(c.gameObject, list);
		}

		static MethodInfo Find(Type type, string name, int argc)
		{
			string key = type.FullName + ":" + name + ":" + argc;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message by name, private ones too, as Unity does; an IEnumerator Start runs as a coroutine.</summary>
		internal static object Call(Object target, string name, object[] args)
		{
			var m = Find(target.GetType(), name, args == null ? 0 : args.Length);
			if (m == null && args != null) { m = Find(target.GetType(), name, 0); args = null; }
			if (m == null) return null;
			object result = null;
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
			if (result is IEnumerator && target is MonoBehaviour && name == "Start")
				((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
			return result;
		}

		internal static void Report(Exception e)
		{
			Host.errors.Add(e);
			Debug.LogError(e.ToString());
		}

		internal static void Wake(Component c)
		{
			var b = c as Behaviour;
			if (b == null || c.destroyed) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
			if (b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Call(b, "OnEnable", null);
		}

		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			if (loading || go.isasset) return;
			foreach (var c in go.components.ToList())
			{
				var b = c as Behaviour;
				if (b == null || c.destroyed) continue;
				if (active) Wake(b);
				else
				{
					if (b.enabled && b.awoken) Call(b, "OnDisable", null);
					foreach (var co in coroutines) if (co.owner == b) co.Stop();
				}
			}
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) HierarchyActiveChanged(child.gameObject, active);
		}

		internal static void WakeScene(Scene.Data s)
		{
			foreach (var go in s.objects.Where(o => o.transform.parent == null).OrderBy(o => o.order).ToList())
				WakeTree(go);
		}
		static void WakeTree(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToList()) Wake(c);
			foreach (Transform child in go.transform) WakeTree(child.gameObject);
		}

		internal static void Frame()
		{
			SceneManager.ProcessLoads();
			var objs = LiveObjects().Where(o => o.activeInHierarchy).ToList();
			var behaviours = objs.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in behaviours)
				if (!b.destroyed && b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start", null);
				}
			foreach (var b in behaviours)
				if (!b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update", null);
			foreach (var co in coroutines.ToList()) co.Step();
			coroutines.RemoveAll(c => c.IsDone);
			foreach (var b in behaviours)
				if (!b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "LateUpdate", null);
			var dead = pendingdestroy.ToList();
			pendingdestroy.Clear();
			foreach (var o in dead) DestroyNow(o);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToList()) DestroyComponent(c, go.activeInHierarchy);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				if (go.scenedata != null) go.scenedata.objects.Remove(go);
				return;
			}
			var comp = obj as Component;
			if (comp != null)
			{
				DestroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}
		static void DestroyComponent(Component c, bool active)
		{
			var b = c as Behaviour;
			if (b != null && b.awoken)
			{
				if (active && b.enabled) Call(b, "OnDisable", null);
				Call(b, "OnDestroy", null);
			}
			foreach (var co in coroutines) if (co.owner == c) co.Stop();
			c.destroyed = true;
		}

		// ---- Instantiate: copies the serialized fields, pointing references inside the copy at the copy.
		internal static Object Clone(Object original, Transform parent)
		{
			var srcgo = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var wasloading = loading;
			loading = true;
			var copy = CloneTree(srcgo, map);
			loading = wasloading;
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			copy.name = srcgo.name + "(Clone)";
			copy.isasset = false;
			copy.SetScene(SceneManager.activescene);
			if (parent != null) copy.transform.SetParent(parent, false);
			if (!loading && copy.activeInHierarchy) HierarchyActiveChanged(copy, true);
			return original is GameObject ? (Object)copy : map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.isasset = false;
			go.layer = src.layer;
			go.tag = src.tag;
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = go.AddComponent(c.GetType());
				if (c is Behaviour) ((Behaviour)nc).enabled = ((Behaviour)c).enabled;
				map[c] = nc;
			}
			foreach (Transform child in src.transform)
			{
				var cc = CloneTree(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}
		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
		}
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			// the stand-in's own components keep all their state; the game's keep what Unity serializes
			for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (engine ? !f.IsStatic && f.Name != "awoken" && f.Name != "started" && !typeof(Delegate).IsAssignableFrom(f.FieldType) : Serialized(f))
						f.SetValue(dst, CopyValue(f.GetValue(src), map));
			}
		}
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is Delegate) return v;
			var o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			var type = v.GetType();
			// Every struct is copied whole, even one not marked Serializable, which Unity leaves
			// at its default when it instantiates.
			if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
			if (v is IList && type.IsGenericType)
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)v) list.Add(CopyValue(e, map));
				return list;
			}
			if (type.IsArray)
			{
				var arr = (Array)v;
				var na = Array.CreateInstance(type.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map), i);
				return na;
			}
			if (type.GetCustomAttribute<SerializableAttribute>() != null)
			{
				var copy = Activator.CreateInstance(type, true);
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (!f.IsStatic && !f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(v), map));
				return copy;
			}
			// Any other reference, such as a Dictionary in a public field, is shared by the
			// original and the copy. Unity does not serialize such types, so its copy keeps the
			// value from its own field initializer.
			return v;
		}

		internal static void Clear()
		{
			foreach (var go in LiveObjects().Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
			coroutines.Clear();
			pendingdestroy.Clear();
			loading = false;
			buildingscene = null;
		}
	}
}
