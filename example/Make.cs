// The host's scene data: small helpers the scene builders share to make objects, fill their
// serialized fields and wire taps the way a scene's EventDelegates are stored.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	public static class Make
	{
		public const int UILayer = 5;

		public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
		{
			var go = new GameObject(name);
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
				go.layer = parent.gameObject.layer;
			}
			go.transform.localPosition = new Vector3(x, y, 0);
			if (!active) go.SetActive(false);
			return go;
		}

		public static T Add<T>(GameObject go, params object[] fields) where T : Component
		{
			var c = go.AddComponent<T>();
			Fill(c, fields);
			return c;
		}

		/// <summary>Sets serialized fields by name: pairs of name and value.</summary>
		public static T Fill<T>(T target, params object[] fields)
		{
			for (int i = 0; i + 1 < fields.Length; i += 2) Host.Set(target, (string)fields[i], fields[i + 1]);
			return target;
		}

		/// <summary>A tappable box the size of the given world units.</summary>
		public static BoxCollider2D Box(GameObject go, float w = 1f, float h = 1f)
		{
			var box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(w, h);
			return box;
		}

		public static List<EventDelegate> Call(MonoBehaviour target, string method, params object[] args)
		{
			return new List<EventDelegate> { new EventDelegate(target, method, args) };
		}

		public static UISprite Sprite(string name, Transform parent, float x = 0, float y = 0, bool active = true)
		{
			return Obj(name, parent, x, y, active).AddComponent<UISprite>();
		}

		public static UILabel Label(string name, Transform parent, float x = 0, float y = 0)
		{
			return Obj(name, parent, x, y).AddComponent<UILabel>();
		}

		/// <summary>A UI button: a sprite with a collider on the UI layer.</summary>
		public static UI.ButtonObj Button(string name, Transform parent, float x = 0, float y = 0)
		{
			var sprite = Sprite(name, parent, x, y);
			sprite.gameObject.layer = UILayer;
			Box(sprite.gameObject, 0.6f, 0.6f);
			return Fill(new UI.ButtonObj(), "button", sprite);
		}

		public static T Camera<T>(string name, Transform parent, float x, bool main = false) where T : Component
		{
			var go = Obj(name, parent, x, 0);
			go.transform.localPosition = new Vector3(x, 0, -10);
			if (main) go.tag = "MainCamera";
			go.AddComponent<Camera>();
			go.AddComponent<tk2dCamera>();
			return go.AddComponent<T>();
		}

		public static void Audio(params string[] ids)
		{
			var ac = Obj("AudioController").AddComponent<AudioController>();
			foreach (var id in ids) ac.items.Add(new AudioItem(id, id == "clear" ? 2f : 0.3f));
		}
	}
}
