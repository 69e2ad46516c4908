// Stand-in for the Unity engine (host program, not rebuilt): Transform, with world values that
// follow the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform parenttf;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parenttf; }
			set { SetParent(value, true); }
		}
		public Transform root { get { return parenttf == null ? this : parenttf.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>
		/// Unity refuses, with an error, a parent that is this transform or one of its descendants,
		/// but this stub has no such check, and a cycle would make root and the world values
		/// recurse without end.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parenttf) return;
			var pos = position; var rot = rotation; var scale = lossyScale;
			bool before = gameObject.activeInHierarchy;
			if (parenttf != null) parenttf.children.Remove(this);
			parenttf = p;
			if (p != null)
			{
				p.children.Add(this);
				gameObject.isasset = p.gameObject.isasset;
				if (gameObject.scenedata != p.gameObject.scenedata) gameObject.SetScene(p.gameObject.scenedata);
			}
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool after = gameObject.activeInHierarchy;
			if (before != after) Engine.HierarchyActiveChanged(gameObject, after);
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 lossyScale
		{
			get { return parenttf == null ? localScale : Vector3.Scale(parenttf.lossyScale, localScale); }
		}
		public Quaternion rotation
		{
			get { return parenttf == null ? localRotation : parenttf.rotation * localRotation; }
			set { localRotation = parenttf == null ? value : Quaternion.Inverse(parenttf.rotation) * value; }
		}
		public Vector3 position
		{
			get { return parenttf == null ? localPosition : parenttf.TransformPoint(localPosition); }
			set { localPosition = parenttf == null ? value : parenttf.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(rotation) * (p - position);
			var s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
		/// <summary>A child by name, or by a path of names ("a/b").</summary>
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
	}
}
