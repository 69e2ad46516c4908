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

		public bool IsColl
		{
			get
			{
				var coll = GetComponent<Collider2D>();
				return coll != null && coll.enabled;
			}
			set
			{
				var coll = GetComponent<Collider2D>();
				if (coll != null) coll.enabled = value;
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
