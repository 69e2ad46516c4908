/*
 * Runs the in-game pause menu. Init caches the game manager and hides the panel. MenuShow and
 * MenuClose toggle the screen colliders and swap the ad placements. The On* handlers forward taps
 * to callbacks that owners install through the Set*Event methods. Most handlers return early while
 * CameraFade.IsActive is true, so taps during a screen fade are dropped. Hints are shown through
 * dollfes.hint rather than through a callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class UIMenu : MonoBehaviour, IUIObject
	{
		#region Parameter
		[SerializeField]
		private GameObject body;
		[SerializeField]
		private Button button;
		[SerializeField]
		private UILabel hintlabel;
		[SerializeField]
		private UILabel infolabel;
		[SerializeField]
		private UILabel stagenumber_label;

		[SerializeField]
		private UIHintView hintview;
		[SerializeField]
		private GameExtention.NGUIWebview hintwebview;
		[SerializeField]
		private List<string> dltextpaths;
		[SerializeField]
		private GameObject hintclose;

		[SerializeField]
		private DollFes dollfes;

		private BaseGameManager manager;

		private bool istap;

		private string hinttag,answertag;

		private bool istextwindow;

		private int stageid = 1;

		public System.Action showfinish;

		private GameAd gamead;
		#endregion

		#region Property
		public bool IsActive
		{
			get
			{
				return body != null ? body.activeSelf : false;
			}
			set
			{
				if(body != null)
				{
					body.SetActive(value);
				}
			}
		}
		public Button GetButton
		{
			get
			{
				return button;
			}
		}
		public bool IsAnswer {get; private set;}
		#endregion

		#region Delegate
		public delegate bool onGameClose();
		public onGameClose OnGameClose {get; set;}
		#endregion

		#region Class
		[System.Serializable]
		public class Button
		{
			public ButtonObj home;
			public ButtonObj stageselect;
			public ButtonObj back;
			public ButtonObj hint;
			public ButtonObj answer;
			public ButtonObj mail;
			public ButtonObj escape;
		}

		[System.Serializable]
		public class DollFes
		{
			public UIHint hint;
		}
		#endregion

		#region Initialize
		public void Init(BaseGameManager _manager)
		{
			manager = _manager;
			// Init leaves the menu closed. A null body makes IsActive false, so the setter is
			// skipped.
			if(IsActive)
			{
				IsActive = false;
			}
			if(stagenumber_label != null)
			{
				// The menu copies whatever stage number the top bar shows at the moment Init runs.
				stagenumber_label.text = manager.GetUIManager.ToolBar.Topbar.StageNumberLabel;
			}
			IsAnswer = false;

			stageid = SceneMerge.GetActiveSceneID();
			
			hinttag = PublicMethod.StringBuild("hint");
			answertag = PublicMethod.StringBuild("answer");
		}
		public void TextUpDate()
		{
		}
		#endregion

		#region Menu
		public void OnMenu()
		{
			if(CameraFade.IsActive) return;
			AudioController.Play("item_up");
			MenuShow();
		}
		public void MenuShow()
		{
			IsActive = true;
			// The background's collider, and the up screen's collider when that screen is raised,
			// are enabled while the menu is open; MenuClose turns them off again.
			manager.GetBgObj.IsColl = true;
			if(manager.GetUpScreen.IsUp)
			{
				manager.GetUpScreen.IsColl = true;
			}
			// An open text window is closed through its own OnClose before the menu is shown.
			if(manager.GetTextWindow.IsActive)
			{
				manager.GetTextWindow.OnClose();
			}
			
			// Ad calls are skipped when no AdManager instance exists. Otherwise the banner is
			// swapped for the rectangle and the two web-view banners, and MenuClose reverses this.
			if(Singleton<AdManager>.Instance != null)
			{
				Singleton<AdManager>.Instance.BannerHide();
				//広告表示
				Singleton<AdManager>.Instance.RectangleShow("レクタングル");
				//ウェブビュー縦カード
				Singleton<AdManager>.Instance.WebViewBannerShow("上段自社");
				Singleton<AdManager>.Instance.WebViewBannerShow("下段自社");
			}
		}
		public void OnBack()
		{
			if(CameraFade.IsActive) return;
			MenuClose();
			MenuBackSound();
		}
		public void MenuClose()
		{
			MenuSound("close");
			IsActive = false;
			// With the up screen down, only the background collider is released. With it up, only
			// the up-screen collider is released, so the background stays blocked under a raised
			// screen.
			if(!manager.GetUpScreen.IsUp)
			{
				manager.GetBgObj.IsColl = false;
			}
			if(manager.GetUpScreen.IsUp)
			{
				manager.GetUpScreen.IsColl = false;
			}

			if(button.back != null)
			{
				// The back callback runs after the panel is hidden and the colliders are restored,
				// so it sees the menu as closed.
				button.back.EventExecute();
			}
			if(istextwindow)
			{
				istextwindow = false;
			}

			if(Singleton<AdManager>.Instance != null)
			{
				Singleton<AdManager>.Instance.RectangleHide();
				Singleton<AdManager>.Instance.WebViewBannerHide();
				//広告表示
				Singleton<AdManager>.Instance.BannerShow("上段バナー");
				Singleton<AdManager>.Instance.BannerShow("下段バナー");
			}
		}
		private bool GameClose()
		{
			// Returns the handler's verdict, or false when no OnGameClose handler is set.
			if(OnGameClose != null)
			{
				return OnGameClose();
			}
			return false;
		}
		/// <summary>
		/// タイトルへ
		/// </summary>
		public void OnHome()
		{
			if(CameraFade.IsActive || istap) return;
			// Session data is cleared before the home callback runs.
			Session.AllDelete();
			if(button.home != null)
			{
				button.home.EventExecute();
			}
		}
		/// <summary>
		/// ステージ一覧
		/// </summary>
		public void OnSelect()
		{
			if(CameraFade.IsActive || istap) return;
			if(button.stageselect != null)
			{
				button.stageselect.EventExecute();
			}
		}
		/// <summary>
		/// メール
		/// </summary>
		public void OnMail()
		{
			if(CameraFade.IsActive) return;
			if(button.mail != null)
			{
				button.mail.EventExecute();
			}
		}
		/// <summary>
		/// ヒント
		/// </summary>
		public void OnHint()
		{
			if(CameraFade.IsActive) return;
			
			dollfes.hint.Show();
		}
		/// <summary>
		/// ヒント閉じる
		/// </summary>
		public void OnHintClose()
		{
			MenuSound("close");
			
			dollfes.hint.Close();
		}
		/// <summary>
		/// 答え
		/// </summary>
		public void OnAnswer()
		{
			if(CameraFade.IsActive) return;
			// Set before the answer callback, so the callback can read IsAnswer as true.
			IsAnswer = true;

			if(button.answer != null)
			{
				button.answer.EventExecute();
			}
		}

		public void SetBackEvent(EventDelegate.Callback callback)
		{
			// Each Set*Event replaces the button's previous callback through ButtonObj.SetEvent. A
			// button left unassigned silently ignores the call.
			if(button.back != null)
			{
				button.back.SetEvent(callback);
			}
		}
		public void SetHomeEvent(EventDelegate.Callback callback)
		{
			if(button.home != null)
			{
				button.home.SetEvent(callback);
			}
		}
		public void SetSelectEvent(EventDelegate.Callback callback)
		{
			if(button.stageselect != null)
			{
				button.stageselect.SetEvent(callback);
			}
		}
		public void SetHintEvent(EventDelegate.Callback callback)
		{
			if(button.hint != null)
			{
				button.hint.SetEvent(callback);
			}
		}
		public void SetAnswerEvent(EventDelegate.Callback callback)
		{
			if(button.answer != null)
			{
				button.answer.SetEvent(callback);
			}
		}
		public void SetMailEvent(EventDelegate.Callback callback)
		{
			if(button.mail != null)
			{
				button.mail.SetEvent(callback);
			}
		}

		public void OnOtherEscape()
		{
			// The escape callback runs first, and then an external page is opened with
			// Application.OpenURL.
			if(button.escape != null)
			{
				button.escape.EventExecute();
			}
			var url = string.Empty;
			url = "https://games.example/other";
			Application.OpenURL(url);
		}
		public void SetOtherEscapeEvent(EventDelegate.Callback callback)
		{
			if(button.escape != null)
			{
				button.escape.SetEvent(callback);
			}
		}

		public void MenuOKSound()
		{
		}

		public void MenuBackSound()
		{
		}

		private void MenuSound(string soundname)
		{
			// The sound plays only when an AudioController instance exists, so the menu works in
			// scenes without one.
			if(SingletonMonoBehaviour<AudioController>.Instance != null)
			{
				AudioController.Play(soundname);
			}
		}
		#endregion
	}
}
