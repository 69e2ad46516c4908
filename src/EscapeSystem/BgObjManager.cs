using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// Holds the stage's backgrounds (each BgObjGroup is a room, its id its index in GroupList) and
	/// which one is shown. Groups in the location "アップ" are background close-ups shown over the
	/// room.
	/// </summary>
	[AddComponentMenu("EscapeSystem/BgObj/BgObjManager")]
	public class BgObjManager : MonoBehaviour
	{
		private const string UpLocation = "アップ";

		[SerializeField]
		private BgObjEvent upframe;

		private List<BgObjGroup> grouplist = new List<BgObjGroup>();
		private bool iscoll;
		private bool iscolllock;

		public List<BgObjGroup> GroupList { get { return grouplist; } }
		public BgObjEvent GetUpFrame { get { return upframe; } }
		public BgObjGroup NowBgUp { get; private set; }

		/// <summary>True blocks taps on the background.</summary>
		public bool IsColl
		{
			get { return iscoll; }
			set
			{
				if (IsCollLock) return;
				iscoll = value;
			}
		}

		public bool IsCollLock
		{
			get { return iscolllock; }
			set
			{
				iscolllock = value;
				iscoll = iscolllock;
			}
		}

		private BgObjGroup NowGroup
		{
			get
			{
				int id = NowStageID();
				return id >= 0 ? grouplist[id] : null;
			}
		}

		public string GetLocationName { get { return NowGroup != null ? NowGroup.Location : string.Empty; } }
		public string GetBgTag { get { return NowGroup != null ? NowGroup.Tag : string.Empty; } }
		public string GetBgName { get { return NowGroup != null ? NowGroup.ObjName : string.Empty; } }

		public IEnumerator Init()
		{
			grouplist = GetComponentsInChildren<BgObjGroup>(true).ToList();
			foreach (var group in grouplist) group.Init();
			if (upframe != null) upframe.Init();
			yield return null;
		}

		/// <summary>The shown room: the first active group that is not a close-up; -1 when none is.</summary>
		public int NowStageID()
		{
			return grouplist.FindIndex(group => group.IsActive && group.Location != UpLocation);
		}

		public int GetLocationMinID()
		{
			var location = GetLocationName;
			return grouplist.FindIndex(group => group.Location == location);
		}

		public int GetLocationMaxID()
		{
			var location = GetLocationName;
			return grouplist.FindLastIndex(group => group.Location == location);
		}

		public string GetStageTag(int id)
		{
			return id >= 0 && id < grouplist.Count ? grouplist[id].Tag : string.Empty;
		}

		/// <summary>Shows the room with this location and tag and hides the rest.</summary>
		public void ActiveStage(string location, string stagetag)
		{
			int id = grouplist.FindIndex(group => group.Location == location && group.Tag == stagetag);
			if (id < 0)
			{
				Debug.LogWarning(string.Format("背景[{0}][{1}]がありません", location, stagetag));
				return;
			}
			EventGroupActive(id);
		}

		public void EventGroupActive(int id)
		{
			for (int i = 0; i < grouplist.Count; i++) grouplist[i].IsActive = i == id;
			NowBgUp = null;
		}

		/// <summary>Shows the background close-up with this tag over the room.</summary>
		public void Show(string stagetag)
		{
			NowBgUp = null;
			foreach (var group in grouplist.Where(g => g.Location == UpLocation))
			{
				group.IsActive = group.Tag == stagetag;
				if (group.IsActive) NowBgUp = group;
			}
			if (NowBgUp == null) Debug.LogWarning(string.Format("背景アップ[{0}]がありません", stagetag));
		}

		public void LocationHide(string location)
		{
			foreach (var group in grouplist.Where(g => g.Location == location)) group.IsActive = false;
			if (location == UpLocation) NowBgUp = null;
		}
	}
}
