/*
 * Root of the UI: on Awake it finds its main child components, and later it connects them to the
 * game manager. Init calls Init(manager) on every IUIObject below it, inactive ones included, and
 * then SetEvent wires the toolbar arrows, the close, home and select buttons and the menu entries
 * to handlers on the manager and on the stage-clear screen. SetEvent null-checks only ToolBar and
 * GetMenu and uses GetStageClear in both branches.
 */
using System.Linq;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// UIManager
	/// </summary>
	public class UIManager : MonoBehaviour
	{
		[SerializeField]
		private Transform upobj_parent; //< アップ時に、前面に表示する時の親
		[SerializeField]
		private bool isfps;

        public UICamera GetUICamera { get; private set; }
        public UIToolBar ToolBar { get; private set; }
		public UIMenu GetMenu { get; private set; }
		public UIStageClear GetStageClear { get; private set; }
        public UIOpening GetOpening { get; private set; }
        public UIEnding GetEnding { get; private set; }

        public Transform GetUpobjParent { get { return upobj_parent; } }
        
		private void Awake()
		{
			// Each reference is searched for only if it is still null, so a value already set is
			// kept.
			if (GetUICamera == null)
				GetUICamera = this.transform.GetComponentInChildren<UICamera>();

			if (ToolBar == null)
				ToolBar = this.transform.GetComponentInChildren<UIToolBar>();

			if (GetMenu == null)
				GetMenu = this.transform.GetComponentInChildren<UIMenu>();

			if (GetStageClear == null)
				GetStageClear = this.transform.GetComponentInChildren<UIStageClear>();
		}

		public void Init(BaseGameManager manager)
		{
            var uiobjs = this.transform.GetComponentsInChildren<IUIObject>(true).ToList();
			uiobjs.ForEach(item => item.Init(manager));

			SetEvent(manager);
		}

		private void SetEvent(BaseGameManager manager)
		{
			if (ToolBar != null)
			{
				ToolBar.Bottombar.LeftArrow.SetEvent(manager.StageLeftMove);
				ToolBar.Bottombar.RightArrow.SetEvent(manager.StageRightMove);
				ToolBar.Bottombar.UpClose.SetEvent(manager.UpScreenClose);

				// Home opens the menu and hides the bottom toolbar; the menu's back event at 866
				// shows it again.
				ToolBar.Topbar.Home.SetEvent(() => 
                {
                    GetMenu.OnMenu();
                    ToolBar.IsToolBarActive(ToolBarType.Bottom, false);
                });

				ToolBar.Topbar.Select.SetEvent(GetStageClear.OnSelect);
			}

			if (GetMenu != null)
			{
				GetMenu.SetHomeEvent(GetStageClear.OnHome);
				GetMenu.SetSelectEvent(GetStageClear.OnSelect);
				GetMenu.SetBackEvent(() =>
				{
					ToolBar.IsToolBarActive(ToolBarType.Bottom, true);
				});
				// The hint and answer menu events are given null callbacks.
				GetMenu.SetHintEvent(null);
				GetMenu.SetAnswerEvent(null);
				GetMenu.SetMailEvent(GetStageClear.OnMail);
			}
		}
	}
}
