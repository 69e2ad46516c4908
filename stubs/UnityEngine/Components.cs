// Stand-in for the Unity engine (host program, not rebuilt): the plain parts the scripts drive —
// renderers and sprites (blank), colliders and point physics for taps, cameras, light,
// animator, animation and particles. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A blank sprite: a name and a size in world units.</summary>
	public class Sprite : Object
	{
		public Vector2 size = Vector2.one;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds
		{
			get
			{
				var s = sprite != null ? sprite.size : Vector2.one;
				var ls = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(s.x * ls.x, s.y * ls.y, 0));
			}
		}
	}

	public abstract class Collider2D : Behaviour
	{
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
		public abstract bool OverlapPoint(Vector2 point);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public override bool OverlapPoint(Vector2 point)
		{
			var s = transform.lossyScale;
			var c = transform.position;
			// Rotation is ignored, so the box stays axis-aligned, and there is no offset; Unity's
			// BoxCollider2D applies both.
			float hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2;
			return point.x >= c.x - hx && point.x <= c.x + hx && point.y >= c.y - hy && point.y <= c.y + hy;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];
		public override bool OverlapPoint(Vector2 point)
		{
			var p = points.Select(v => (Vector2)transform.TransformPoint(v)).ToArray();
			bool inside = false;
			for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
				if ((p[i].y > point.y) != (p[j].y > point.y) &&
				    point.x < (p[j].x - p[i].x) * (point.y - p[i].y) / (p[j].y - p[i].y) + p[i].x)
					inside = !inside;
			return inside;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal bool Hit(Ray ray, out float distance)
		{
			distance = 0;
			var s = transform.lossyScale;
			var c = transform.position + Vector3.Scale(center, s);
			var h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - h.x, c.y - h.y, c.z - h.z }, hi = { c.x + h.x, c.y + h.y, c.z + h.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (tmax < Math.Max(tmin, 0)) return false;
			distance = Math.Max(tmin, 0);
			return true;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector2 point { get; internal set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public float distance { get; internal set; }
	}

	public static class Physics2D
	{
		/// <summary>Live colliders under the point, topmost (nearest the camera, then newest) first.</summary>
		static IEnumerable<Collider2D> At(Vector2 point)
		{
			return Engine.LiveObjects().SelectMany(o => o.components.OfType<Collider2D>())
				.Where(c => c.Live && c.OverlapPoint(point))
				.OrderBy(c => c.transform.position.z).ThenByDescending(c => c.gameObject.order);
		}
		public static Collider2D OverlapPoint(Vector2 point) { return At(point).FirstOrDefault(); }
		/// <summary>Only rays that start inside a collider are resolved: that is how the taps use it.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			// Direction and distance are unused, while Unity casts along the direction up to the
			// distance.
			return new RaycastHit2D { collider = At(origin).FirstOrDefault(), point = origin };
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			// Only BoxColliders are tested; Unity's Physics.Raycast also hits sphere, capsule and
			// mesh colliders.
			foreach (var c in Engine.LiveObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()))
			{
				float d;
				if (c.enabled && c.Hit(ray, out d) && d <= maxDistance && d < best)
				{
					best = d;
					hitInfo = new RaycastHit { collider = c, distance = d };
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public static Camera main
		{
			get
			{
				return Engine.LiveObjects().Where(o => o.activeInHierarchy && o.tag == "MainCamera")
					.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}
		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// This mapping is orthographic even when orthographic is false, unlike Unity, which
			// projects through the perspective frustum for such cameras.
			var local = new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(local.x / UnitsPerPixel + Screen.width / 2f, local.y / UnitsPerPixel + Screen.height / 2f, local.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
			float half = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			var dir = new Vector3((p.x / Screen.width * 2 - 1) * half * Screen.width / Screen.height, (p.y / Screen.height * 2 - 1) * half, 1);
			return new Ray(transform.position, transform.rotation * dir);
		}
	}

	public enum LightType { Spot, Directional, Point, Area }

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	/// <summary>Records the state asked for; animation events are fired by the host, as a clip would.</summary>
	public class Animator : Behaviour
	{
		public string state;
		public List<string> played = new List<string>();
		public void Play(string stateName) { Play(stateName, -1); }
		public void Play(string stateName, int layer)
		{
			state = stateName;
			played.Add(stateName);
		}
	}

	/// <summary>Plays for the clip's length on the simulated clock.</summary>
	public class Animation : Behaviour
	{
		public float length = 1f;
		float endtime = -1f;
		public bool isPlaying { get { return Time.time < endtime; } }
		public bool Play() { endtime = Time.time + length; return true; }
		/// <summary>
		/// The name is ignored and the single length is used, while Unity plays the clip with that
		/// name.
		/// </summary>
		public bool Play(string animation) { return Play(); }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public int emitted;
		public int plays;
		public void Play() { isPlaying = true; plays++; }
		/// <summary>
		/// Emit only adds to a counter here, while Unity's Emit spawns particles.
		/// </summary>
		public void Emit(int count) { emitted += count; }
	}

	/// <summary>A web request for text: local files and servers on this machine.</summary>
	public class WWW : CustomYieldInstruction
	{
		System.Threading.Tasks.Task<string> task;
		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://") || url.StartsWith("https://"))
				task = new System.Net.Http.HttpClient().GetStringAsync(url);
			else
			{
				var path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
				try { task = System.Threading.Tasks.Task.FromResult(System.IO.File.ReadAllText(path)); }
				catch (Exception e) { task = System.Threading.Tasks.Task.FromException<string>(e); }
			}
		}
		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { return task.IsCompletedSuccessfully ? task.Result : string.Empty; } }
		public string error { get { return task.IsFaulted ? task.Exception.GetBaseException().Message : null; } }
		public override bool keepWaiting { get { return !isDone; } }
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
