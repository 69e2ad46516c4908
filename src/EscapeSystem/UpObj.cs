/*
 * One close-up view and its wiring. Init or NGUIInit must run first: it takes the prefab's event
 * lists and hands each one to the child UpObjEvent whose tag matches, then hides the view. Init
 * also moves every child onto the close-up layer. After that, Show and Close run the callbacks
 * that were registered with AddShowEvent and AddCloseEvent, and AnimationPlay drives the view's
 * first Animator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace EscapeSystem
{
	/// <summary>
	/// One close-up view, made from a prefab by UpScreenManager: its kind, the up camera's place
	/// for 3D views, its tappable objects and the callbacks run when it is shown and closed.
	/// </summary>
	[AddComponentMenu("EscapeSystem/UpScreen/UpObj")]
	public class UpObj : GameExtention.BaseObject
	{
		public enum UpObjSystem
		{
			F3D,
			NGUI
		}

		public enum DimensionType
		{
			Two,
			Three
		}

		public enum UpObjType
		{
			Normal,
			Item
		}

		/// <summary>
		/// These are flags, so X | Y (1 | 2 = 3) means turning on both axes.
		/// </summary>
		[Flags]
		public enum RoteAxis
		{
			X = 1,
			Y = 2
		}

		/// <summary>Where the up camera stands for this view.</summary>
		[Serializable]
		public class CameraData
		{
			[SerializeField]
			private Vector3 position;
			[SerializeField]
			private Vector3 rotation;
			[SerializeField]
			private float fov = 60f;

			public Vector3 GetPosition { get { return position; } }
			/// <summary>
			/// The stored Euler angles are turned into a rotation on each read.
			/// </summary>
			public Quaternion GetQuaternion { get { return Quaternion.Euler(rotation); } }
			public float GetFOV { get { return fov; } }
		}

		public string upobjtag;
		public UpObjSystem upobjsystem;
		public DimensionType dimensiontype;
		public UpObjType upobjtype;
		public RoteAxis roteaxis;
		[SerializeField]
		private CameraData cameradata = new CameraData();

		private List<UnityAction> showevents = new List<UnityAction>();
		private List<UnityAction> closeevents = new List<UnityAction>();

		public CameraData GetCameraData { get { return cameradata; } }

		public void Init(List<UpScreenManager.PrefabObj.ObjEvent> objevents)
		{
			SetEvents(objevents, true);
		}

		public void NGUIInit(List<UpScreenManager.PrefabObj.ObjEvent> objevents)
		{
			SetEvents(objevents, false);
		}

		/// <summary>Hands each event list of the prefab data to the object with its tag; the view starts hidden.</summary>
		private void SetEvents(List<UpScreenManager.PrefabObj.ObjEvent> objevents, bool isuplayer)
		{
			// Passing true also finds inactive children, so objects that start hidden still get
			// their events.
			var events = CacheTransform.GetComponentsInChildren<UpObjEvent>(true);
			foreach (var evt in events)
			{
				// Only Init moves the children to the "UpObj" layer; NGUIInit leaves their layers
				// as they are.
				if (isuplayer) evt.Init();
			}
			foreach (var objevent in objevents)
			{
				// When two children share a tag, the first one found gets the lists; a tag with no
				// match is logged and skipped.
				var evt = events.FirstOrDefault(e => e.GetEventTag == objevent.objeventtag);
				if (evt == null)
				{
					Debug.LogWarning(string.Format("[{0}]にイベントタグ[{1}]のオブジェがありません", upobjtag, objevent.objeventtag));
					continue;
				}
				// The list references are assigned, so the child and the prefab data hold the same
				// list objects.
				evt.downevent = objevent.downevent;
				evt.upevent = objevent.upevent;
				evt.moveevent = objevent.moveevent;
				evt.movedevent = objevent.movedevent;
				evt.stayevent = objevent.stayevent;
			}
			// Every view starts hidden until it is shown.
			IsActive = false;
		}

		public void EditorInit()
		{
			foreach (var evt in CacheTransform.GetComponentsInChildren<UpObjEvent>(true)) evt.Init();
		}

		public UpObjEvent GetUpObjEvent(string objeventtag)
		{
			// This searches the children on every call; it returns null when no tag matches.
			return CacheTransform.GetComponentsInChildren<UpObjEvent>(true).FirstOrDefault(e => e.GetEventTag == objeventtag);
		}

		public void AddShowEvent(UnityAction callback)
		{
			showevents.Add(callback);
		}

		public void AddCloseEvent(UnityAction callback)
		{
			closeevents.Add(callback);
		}

		public void Show()
		{
			// The list is copied first, so a callback can register another callback without
			// breaking the loop.
			foreach (var callback in showevents.ToList()) callback();
		}

		public void Close()
		{
			foreach (var callback in closeevents.ToList()) callback();
		}

		public void AnimationPlay(int layer, string animaname)
		{
			// Only the first Animator found is played; with none, nothing happens.
			var animator = CacheTransform.GetComponentInChildren<Animator>(true);
			if (animator != null) animator.Play(animaname, layer);
		}

		public void AnimationReset(int layer, string animaname)
		{
			// A reset plays the named state again, so animaname should name the starting state.
			AnimationPlay(layer, animaname);
		}
	}
}
