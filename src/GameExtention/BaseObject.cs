/*
 * Caches the GameObject and Transform the first time each is read. The position, rotation, scale,
 * parent and active properties all go through those cached references.
 */
using UnityEngine;

namespace GameExtention
{
	/// <summary>
	/// A MonoBehaviour with its GameObject and Transform cached and the transform helpers the
	/// game's parts share.
	/// </summary>
	public class BaseObject : MonoBehaviour
	{
		private GameObject cachegameobj;
		private Transform cachetransform;

		public GameObject CacheGameObject
		{
			get
			{
				// A destroyed or unset object compares equal to null in Unity, so the reference is
				// fetched again.
				if (cachegameobj == null) cachegameobj = base.gameObject;
				return cachegameobj;
			}
		}

		public Transform CacheTransform
		{
			get
			{
				if (cachetransform == null) cachetransform = base.transform;
				return cachetransform;
			}
		}

		/// <summary>
		/// This is activeSelf, so a child under an inactive parent still reports true.
		/// </summary>
		public bool IsActive
		{
			get { return CacheGameObject.activeSelf; }
			set { CacheGameObject.SetActive(value); }
		}

		public Transform Parent
		{
			get { return CacheTransform.parent; }
			set { CacheTransform.parent = value; }
		}

		public Vector3 LocalPosition
		{
			get { return CacheTransform.localPosition; }
			set { CacheTransform.localPosition = value; }
		}

		public Quaternion LocalRotation
		{
			get { return CacheTransform.localRotation; }
			set { CacheTransform.localRotation = value; }
		}

		public Vector3 LocalScale
		{
			get { return CacheTransform.localScale; }
			set { CacheTransform.localScale = value; }
		}
	}
}
