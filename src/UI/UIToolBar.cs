/*
 * Keeps the current background location index in bgcounts under "Min", "Max" and "Now" and drives
 * the top and bottom bars from it. Init reads the bounds and current ID from the manager's
 * background object. Arrow taps step "Now" and then notify listeners and relabel the top bar,
 * while MovedLocation rereads all three values after an outside move. ArrowActionType.Normal stops
 * at the ends and hides the arrow that would pass them; any other type wraps around with both
 * arrows shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EscapeSystem;
using System.Linq;
using GameExtention;

namespace UI
{
	public class UIToolBar : BaseObject, IUIObject
	{
		#region parameter
		[SerializeField]
		private UITopbar topbar;

		[SerializeField]
		private UIBottombar bottombar;

		[SerializeField]
		private ArrowActionType arrowactiontype = ArrowActionType.Loop;

		private BaseGameManager manager;

		private Dictionary<string, int> bgcounts = new Dictionary<string, int>();
		#endregion

		#region Delegate
		public delegate void BgMove(int nowbgid);
	    public BgMove OnBgMove {get; set;}

		public delegate void BgMoveDelegate(string bgtag);
		private BgMoveDelegate bgmove_delegate = null;
		#endregion

		#region property
		public UITopbar Topbar
		{
			get
			{
				return topbar;
			}
		}
		public UIBottombar Bottombar
		{
			get
			{
				return bottombar;
			}
		}

		public ArrowActionType GetArrowActionType
		{
			get
			{
				return arrowactiontype;
			}
		}
		#endregion

		public void Init(BaseGameManager _manager)
		{
			manager = _manager;

			// Init with a manager must run only once, because Dictionary.Add throws on keys that
			// already exist.
			bgcounts.Add("Min", manager.GetBgObj.GetLocationMinID());
			bgcounts.Add("Max", manager.GetBgObj.GetLocationMaxID());

			var bgobjlist = manager.GetBgObj.GroupList;
            // If no background group is active, the first one is switched on before the current ID
            // is read.
            if(bgobjlist.Count(x => x.CacheGameObject.activeSelf == true) == 0)
            {
                bgobjlist[0].CacheGameObject.SetActive(true);
            }
			//現在表示しているボタンが が対応するidを持つようにする
			bgcounts.Add("Now", manager.GetBgObj.NowStageID());
			AddToolbarHeight();
			var tag = manager.GetBgObj.GetStageTag(bgcounts["Now"]);
			topbar.Init(tag);
			bottombar.Init();
			//矢印ボタンのアクティブ状態を有効・無効化
			BottombarActiveSwitch();
		}

		/// <summary>
		/// ツールバーの高さを保存された値に合わせる
		/// </summary>
		private void ToolbarHeightChange()
		{
			// Saved heights default to 100. The top value is negated, so the defaults give the top
			// bar a y offset of -100 and the bottom bar 100.
			topbar.AnchorHeight = - PlayerPrefs.GetFloat("tool_top", 100);
			bottombar.AnchorHeight = PlayerPrefs.GetFloat("tool_bottom", 100);
		}

		private void AddToolbarHeight()
		{
			ToolbarHeightChange();
		}
		public void Init()
		{
			AddToolbarHeight();
		}

		/// <summary>
		/// Bottombarのボタンのアクティブ状態を切り替える
		/// </summary>
		public void BottombarActiveSwitch()
		{
			if(arrowactiontype == ArrowActionType.Normal)
			{
				// For example, with Min 1, Max 3 and Now 1, the left arrow is off and the right
				// arrow is on.
				var _left = bgcounts["Now"] > bgcounts["Min"];
				var _right = bgcounts["Now"] < bgcounts["Max"];
				bottombar.IsArrowActive(UIBottombar.ArrowType.Left, _left);
				bottombar.IsArrowActive(UIBottombar.ArrowType.Right, _right);
			}
			else
			{
				bottombar.IsArrowActive(UIBottombar.ArrowType.All, true);
			}
		}

		public void MovedLocation(string locationtag)
		{
			bgcounts["Min"] = manager.GetBgObj.GetLocationMinID();
			bgcounts["Max"] = manager.GetBgObj.GetLocationMaxID();
			bgcounts["Now"] = manager.GetBgObj.NowStageID();
			// The arrow states are refreshed before the top bar's tag label is set for the new
			// "Now".
			BottombarActiveSwitch();
			SetLocation(manager.GetBgObj.GetStageTag(bgcounts["Now"]));
		}

		/// <summary>
		/// ツールバーのアクティブ部分を指定
		/// </summary>
		/// <param name="type">ツールバーのタイプを入力</param>
		/// <param name="isactive">アクティブ状態</param>
		public void IsToolBarActive(ToolBarType type, bool isactive)
		{
			// HasFlag lets one call cover both bars when type combines Top and Bottom.
			if(type.HasFlag(ToolBarType.Top))
			{
				topbar.IsActive = isactive;
			}
			if(type.HasFlag(ToolBarType.Bottom))
			{
				bottombar.IsActive = isactive;
			}
		}
		public void IsToolBarCollActive(ToolBarType type, bool isactive)
		{
			if(type.HasFlag(ToolBarType.Top))
			{
				topbar.IsCollActive(isactive);
			}
			if(type.HasFlag(ToolBarType.Bottom))
			{
				bottombar.IsCollActive(isactive);
			}
		}
		/// <summary>
		/// ホーム
		/// </summary>
		public void OnHome()
		{
			topbar.Home.EventExecute();
		}
		/// <summary>
		/// ステージセレクトボタン
		/// </summary>
		public void OnSelect()
		{
			topbar.Select.EventExecute();
		}
		/// <summary>
		/// 矢印ボタン
		/// </summary>
		public void OnArrow(Transform arrowobj)
		{
			//アニメーション中はタッチさせない
            if(CameraFade.IsActive)
            {
                return;
            }
			// The arrow callback receives the tag of the location before the move; the step
			// happens afterwards in ArrowAction.
			if(arrowobj == bottombar.LeftArrow.CachedTransform)
			{
				var tag = manager.GetBgObj.GetStageTag(bgcounts["Now"]);
				bottombar.LeftArrow.EventExecute(tag);
				ArrowAction(false);
			}
			else if(arrowobj == bottombar.RightArrow.CachedTransform)
			{
				var tag = manager.GetBgObj.GetStageTag(bgcounts["Now"]);
				bottombar.RightArrow.EventExecute(tag);
				ArrowAction(true);
			}

			// These notifications run after either arrow match. They also run when arrowobj is
			// neither arrow, in which case "Now" is unchanged.
			if(OnBgMove != null)
			{
				OnBgMove(bgcounts["Now"]);
			}

			SetLocation(manager.GetBgObj.GetStageTag(bgcounts["Now"]));

			if(bgmove_delegate != null)
			{
				bgmove_delegate(manager.GetBgObj.GetBgName);
			}
		}

		public void SetBgMoveDelegate(BgMoveDelegate callback)
		{
			bgmove_delegate = callback;
		}

		public void OnUpClose()
		{
			if(SingletonMonoBehaviour<AudioController>.Instance != null)
			{
				AudioController.Play("close");
			}
			bottombar.UpClose.EventExecute();
		}

		private void ArrowAction(bool normal)
		{
			if(normal)
			{
				bgcounts["Now"]++;
			}
			else
			{
				bgcounts["Now"]--;
			}

			if(arrowactiontype == ArrowActionType.Normal)
			{
				// Any step re-enables the arrow pointing back. For example, with Min 1, Max 3 and
				// Now 2, a right step gives 3, which is at least Max, so Now is clamped to 3 and
				// the right arrow is hidden.
				var changekey = normal ? UIBottombar.ArrowType.Left : UIBottombar.ArrowType.Right;
				var resetkey = normal ? UIBottombar.ArrowType.Right : UIBottombar.ArrowType.Left;
				bottombar.IsArrowActive(changekey, true);

				if(normal)
				{
					if(bgcounts["Now"] >= bgcounts["Max"])
					{
						bgcounts["Now"] = bgcounts["Max"];
						bottombar.IsArrowActive(resetkey, false);
					}
				}
				else
				{
					if(bgcounts["Now"] <= bgcounts["Min"])
					{
						bgcounts["Now"] = bgcounts["Min"];
						bottombar.IsArrowActive(resetkey, false);
					}
				}
			}
			else
			{
				if(normal)
				{
					// Other modes wrap around. With Min 1 and Max 3, a right step from 3 gives 4,
					// which becomes 1, and a left step from 1 gives 0, which becomes 3.
					if(bgcounts["Now"] > bgcounts["Max"])
					{
						bgcounts["Now"] = bgcounts["Min"];
					}
				}
				else
				{
					if(bgcounts["Now"] < bgcounts["Min"])
					{
						bgcounts["Now"] = bgcounts["Max"];
					}
				}
			}
		}

		public void JoyStickActive(bool isactive)
		{
			// Does nothing when the bottom bar has no joystick.
			if (Bottombar.JoyStick != null)
				Bottombar.JoyStick.IsActive = isactive;
		}


		public void SetBgUpActive(bool isactive)
		{
			// Passes false as the first flag to ButtonObj.SetActive, which also sets the button's
			// collider to isactive.
			Bottombar.BgUpClose.SetActive(false, isactive);
		}

		#region Button
		public void OnBgUpClose()
		{
			if(SingletonMonoBehaviour<AudioController>.Instance != null)
			{
				AudioController.Play("close");
			}
			Bottombar.BgUpClose.EventExecute();
		}
		#endregion

		#region Call
		public void SetBgUpCloseEvent(EventDelegate.Callback callback)
		{
			Bottombar.BgUpClose.SetEvent(callback);
		}
		#endregion

		public void SetLocation(string bgname)
		{
			topbar.BgTagLabel = bgname;
		}
	}
}
