/*
 * Holds the top bar's home and select buttons, its labels and its UIAnchor. Init fills the
 * location labels from the game manager's background object and collects the child Collider2D
 * components, so IsCollActive can toggle them together. AnchorHeight moves the bar vertically.
 * Each label property reads an empty string and ignores writes when its UILabel is unassigned.
 */
using UnityEngine;
using System.Collections.Generic;
using GameExtention;

namespace UI
{
    public class UITopbar : BaseObject
    {
        [SerializeField]
        private UILabel stagenumber_label;

        [SerializeField]
        private ButtonObj home_button;

        [SerializeField]
        private ButtonObj select_button;

		[SerializeField]
		private UI2DSprite stagelabel_base;

        [SerializeField]
        private UILabel bgname_label;

        [SerializeField]
        private UILabel bgtag_label;

		[SerializeField]
		private GameObject itembox_obj;

        [SerializeField]
        private bool is1digit;

        private UIAnchor anchor;

        private List<Collider2D> colls = new List<Collider2D>();


        public ButtonObj Home
        {
            get
            {
                return home_button;
            }
        }

        public ButtonObj Select
        {
            get
            {
                return select_button;
            }
        }

		public float AnchorHeight
		{
			get
			{
				// The UIAnchor is looked up on first use and then cached for later reads and
				// writes.
				if(anchor == null)
				{
					anchor = CacheGameObject.GetComponent<UIAnchor>();
				}
				return anchor.pixelOffset.y;
			}
			set
			{
				if(anchor == null)
				{
					anchor = CacheGameObject.GetComponent<UIAnchor>();
				}
				var vec2 = anchor.pixelOffset;
				vec2.y = value;
				anchor.pixelOffset = vec2;
				// runOnlyOnce is cleared around the forced AnchorUpdate so the new offset is
				// applied, then restored so the anchor stops repositioning.
				anchor.runOnlyOnce = false;
				anchor.AnchorUpdate();
				anchor.runOnlyOnce = true;
			}
		}

        public string StageNumberLabel
        {
            get
            {
                var text = string.Empty;
                if(stagenumber_label != null)
                {
                    text = stagenumber_label.text;
                }
                return text;
            }
            private set
            {
                if(stagenumber_label != null)
                {
                    stagenumber_label.text = value;
                }
            }
        }

        public string BgNameLabel
        {
            get
            {
                var text = string.Empty;
                if(bgname_label != null)
                {
                    text = bgname_label.text;
                }
                return text;
            }
            set
            {
                if(bgname_label != null)
                {
                    bgname_label.text = value;
                }
            }
        }

        public string BgTagLabel
        {
            get
            {
                var text = string.Empty;
                if(bgtag_label != null)
                {
                    text = bgtag_label.text;
                }
                return text;
            }
            set
            {
                if(bgtag_label != null)
                {
                    bgtag_label.text = value;
                }
            }
        }
        public GameObject GetItemBoxObj
        {
            get
            {
                return itembox_obj;
            }
        }

        public void Init(string bgname)
        {
			// Reads the location name and tag from the singleton manager's background object; a
			// null GetBgObj leaves both labels as they were.
			var bgmanager = Singleton<BaseGameManager>.Instance.GetBgObj;
            if(bgmanager != null)
            {
                BgNameLabel = bgmanager.GetLocationName;
                BgTagLabel = bgmanager.GetBgTag;
			}
			// Anchors on the stage label base are refreshed after the labels are filled.
			if(stagelabel_base != null) stagelabel_base.UpdateAnchors();

			// Results are appended to colls without clearing it. A repeated Init lists colliders
			// twice, and IsCollActive still sets them all to the same value.
			var _colls = CacheTransform.GetAllChildren<Collider2D>(true);
			_colls.ForEach(child => 
			{
				colls.Add(child);
			});
        }

		public void IsCollActive(bool IsActive)
		{
			// Only colliders gathered by Init are toggled; colliders added to the bar later are
			// not affected.
			for (int i = 0; i < colls.Count; i++)
			{
				colls[i].enabled = IsActive;
			}
		}
    }
}
