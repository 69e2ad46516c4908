/*
 * Scrollable text panel whose text comes from a HintTextDL looked up by key. When dlflag is OFF,
 * Init and TextUpdate return at once, so the panel never loads data and never changes its text.
 * Setting Text resizes the label to fit its content and then picks a layout from the result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UI
{
    public class UIHintView : MonoBehaviour
    {
        private enum DLFlag
        {
            ON,
            OFF
        }

		[SerializeField]
		private DLFlag dlflag;
		[SerializeField]
		private UIButton editor_button;

		[SerializeField]
		private GameObject body;
		[SerializeField]
		private UIScrollView scrollview;
		[SerializeField]
		private UIScrollBar scrollbar;
		[SerializeField]
		private UICenterOnChild center;
		[SerializeField]
		private UILabel textlabel;
		[SerializeField]
		private UILabel infolabel;

		[SerializeField]
		private EscapeSystem.HintTextDL hinttextdl;

        protected int stageid;
        protected Dictionary<string, string> datas = new Dictionary<string, string>();


        /// <summary>
        /// Switches the body, the label and the scroll view together so that they stay in step.
        /// </summary>
        public bool IsActive
		{
			get { return body.activeSelf; }
			set
			{
				body.SetActive(value);
				textlabel.gameObject.SetActive(value);
				scrollview.gameObject.SetActive(value);
			}
		}

		public bool IsEditorButton
		{
			get { return editor_button.isEnabled; }
			set
			{
				editor_button.isEnabled = value;
			}
		}

		public string Text
		{
			get { return textlabel.text; }
			set
			{
				textlabel.text = value;
				textlabel.overflowMethod = UILabel.Overflow.ResizeHeight;
				textlabel.ResizeCollider();

				// Short text is centered and long text is top-aligned so it can scroll; for
				// example, with a view 400 high a label 250 high is centered, while a label 600
				// high is pinned to the top.
				if (scrollview.panel.GetViewSize().y > textlabel.height)
				{
					center.enabled = true;
					scrollview.contentPivot = UIWidget.Pivot.Center;
					scrollview.ResetPosition();
					center.Recenter();
				}
				else
				{
					center.enabled = false;
					scrollview.contentPivot = UIWidget.Pivot.Top;
					scrollview.ResetPosition();
				}
			}
		}
		public string InfoLabel
		{
			// Returns "None" instead of throwing when no info label is assigned.
			get { return infolabel != null ? infolabel.text : "None"; }
			set
			{
				if (infolabel != null)
					infolabel.text = value;
			}
		}

		public void Init(params string[] paths)
		{
			if (dlflag == DLFlag.OFF)
				return;

			stageid = SceneMerge.GetActiveSceneID();

			// The panel and the editor button start hidden; the downloader is then given the scene
			// ID and the paths.
			IsActive = false;
			if (editor_button != null)
				editor_button.gameObject.SetActive(false);

			hinttextdl.Init(SceneMerge.GetActiveSceneID(), paths.ToArray());
		}

		public void TextUpdate(string key)
		{
			if (dlflag == DLFlag.OFF)
				return;

			Debug.Log("key-------------->" + key);
			Text = hinttextdl.GetData(key);
		}
    }
}
