using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// A tappable object inside a close-up view; its event lists are filled from the view's prefab
	/// data by UpObj.
	/// </summary>
	[AddComponentMenu("EscapeSystem/UpScreen/UpObjEvent")]
	public class UpObjEvent : GameExtention.BaseObject, IObjEvent
	{
		[SerializeField]
		private string eventtag;

		[HideInInspector]
		public List<EventDelegate> downevent = new List<EventDelegate>();
		[HideInInspector]
		public List<EventDelegate> upevent = new List<EventDelegate>();
		[HideInInspector]
		public List<EventDelegate> moveevent = new List<EventDelegate>();
		[HideInInspector]
		public List<EventDelegate> movedevent = new List<EventDelegate>();
		[HideInInspector]
		public List<EventDelegate> stayevent = new List<EventDelegate>();

		private bool istweenstop;

		public int type { get; set; }
		public string GetEventTag { get { return eventtag; } }
		public Transform GetTransform { get { return CacheTransform; } }
		public SpriteRenderer GetSpriteRender { get { return GetComponent<SpriteRenderer>(); } }

		public Vector3 Position
		{
			get { return CacheTransform.position; }
			set { CacheTransform.position = value; }
		}

		/// <summary>The 3D collider's state, or else the 2D collider's, as BgObjEvent's.</summary>
		public bool IsColl
		{
			get
			{
				var coll3d = GetComponent<Collider>();
				if (coll3d != null) return coll3d.enabled;
				var coll2d = GetComponent<Collider2D>();
				return coll2d != null && coll2d.enabled;
			}
			set
			{
				var coll3d = GetComponent<Collider>();
				var coll2d = GetComponent<Collider2D>();
				if (coll3d != null) coll3d.enabled = value;
				else if (coll2d != null) coll2d.enabled = value;
			}
		}

		/// <summary>Set, it stops the tweens on this object.</summary>
		public bool IsTweenStop
		{
			get { return istweenstop; }
			set
			{
				istweenstop = value;
				if (istweenstop)
				{
					foreach (var tween in GetComponents<UITweener>()) tween.enabled = false;
				}
			}
		}

		public bool IsButtonDown { get { return downevent.Count > 0; } }
		public bool IsButtonUp { get { return upevent.Count > 0; } }

		/// <summary>Puts the object on the close-up layer, where the up camera's taps look.</summary>
		public void Init()
		{
			CacheGameObject.layer = LayerMask.NameToLayer("UpObj");
		}

		public void ButtonDown() { EventDelegate.Execute(downevent); }
		public void ButtonUp() { EventDelegate.Execute(upevent); }
		public void ButtonMove() { EventDelegate.Execute(moveevent); }
		public void ButtonMoved() { EventDelegate.Execute(movedevent); }
		public void ButtonStay() { EventDelegate.Execute(stayevent); }
	}
}
