/*
 * Bottom toolbar that holds the left and right arrows, several close buttons and an optional
 * joystick, and hands them out so outside code can attach callbacks to them. Each ArrowObj keeps
 * one callback set through SetEvent and runs it with a tag string from EventExecute. Init has to
 * run before IsCollActive has anything to toggle, because Init is what collects the Collider2D
 * children into colls, and a second Init call would add them again. AnchorHeight reads and writes
 * the vertical pixel offset of a UIAnchor that it looks up on the same GameObject the first time
 * it is needed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// ボトムバー
    /// </summary>
    public class UIBottombar : GameExtention.BaseObject
    {
        [SerializeField]
        private ArrowObj left;

        [SerializeField]
        private ArrowObj right;

        [SerializeField]
        private ButtonObj upclose;

        [SerializeField]
        private ButtonObj bgupclose;

        [SerializeField]
        private UIJoyStick joystick;

        [SerializeField]
        private ButtonObj bg05close;

        [SerializeField]
        private ButtonObj bg06close;

        /// <summary>
        /// A flags enum in which All equals Left | Right (3), so IsArrowActive(ArrowType.All, x)
        /// switches both arrows in one call.
        /// </summary>
        [Flags]
        public enum ArrowType
        {
            Left = 1,
            Right = 2,
            All = 3
        }

        [Serializable]
        public class ArrowObj
        {
            [SerializeField]
            private UIBasicSprite _arrow;

            private ArrowEvent _arrow_event;

            public Transform CachedTransform { get { return _arrow.cachedTransform; } }

            public void Init()
            {
            }

            /// <summary>
            /// A null callback is ignored, so the earlier callback stays in place rather than being
            /// cleared.
            /// </summary>
            public void SetEvent(ArrowEvent callback)
            {
                if (callback != null)
                    _arrow_event = callback;
            }

            public void EventExecute(string bgtag)
            {
                if (_arrow_event != null)
                    _arrow_event(bgtag);
            }

            public void SetActive(bool iscolor, bool value)
            {
                _arrow.SetActive(iscolor, value);
            }

            public delegate void ArrowEvent(string bgtag);
        }

		/// <summary>基準となる座標</summary>
		private UIAnchor anchor;
		/// <summary>
		/// Filled by Init from the children of this bar; IsCollActive sets enabled on every entry.
		/// </summary>
		private List<Collider2D> colls = new List<Collider2D>();

		public void AddBg05Event(EventDelegate.Callback callback)
		{
			if (bg05close != null)
				bg05close.AddEvent(callback);
		}

		public ButtonObj GetBg05Close { get { return bg05close; } }

		public void OnBg05Close()
		{
			if (bg05close != null)
				bg05close.EventExecute();
		}

		public void AddBg06Event(EventDelegate.Callback callback)
		{
			if (bg06close != null)
				bg06close.AddEvent(callback);
		}

		public ButtonObj GetBg06Close { get { return bg06close; } }

		public void OnBg06Close()
		{
			if (bg06close != null)
				bg06close.EventExecute();
		}

		public ArrowObj LeftArrow { get { return left; } }
		public ArrowObj RightArrow { get { return right; } }

		public ButtonObj UpClose { get { return upclose; } }

		public ButtonObj BgUpClose { get { return bgupclose; } }

		public UIJoyStick JoyStick { get { return joystick; } }

		public float AnchorHeight
		{
			get
			{
				if (anchor == null)
					anchor = this.CacheGameObject.GetComponent<UIAnchor>();

				return anchor.pixelOffset.y;
			}

			set
			{
				if (anchor == null)
					anchor = this.CacheGameObject.GetComponent<UIAnchor>();

				// Vector2 is a struct, so the offset is copied, its y changed and the copy
				// assigned back, and x is kept.
				Vector2 temp = anchor.pixelOffset;
				temp.y = value;
				anchor.pixelOffset = temp;
				// runOnlyOnce is set to false only for the forced AnchorUpdate so the new offset
				// is applied now, then set back to true.
				anchor.runOnlyOnce = false;
				anchor.AnchorUpdate();
				anchor.runOnlyOnce = true;
			}
		}

		public void Init()
		{
			// Both close buttons start hidden; the joystick is optional and is initialised only
			// when it is assigned.
			UpClose.SetActive(false, false);
			bgupclose.SetActive(false, false);
			if (joystick != null)
				joystick.Init();
			var childs = CacheTransform.GetAllChildren<Collider2D>(true);
			childs.ForEach(child => colls.Add(child));
		}

		/// <summary>
		/// Each flag is tested on its own, so Left touches only the left arrow, Right only the
		/// right one and All both.
		/// </summary>
		public void IsArrowActive(ArrowType type, bool isactive)
		{
			if (type.HasFlag(ArrowType.Left))
				left.SetActive(false, isactive);
			if (type.HasFlag(ArrowType.Right))
				right.SetActive(false, isactive);
		}

		public void IsCollActive(bool IsActive)
		{
			for (int i = 0; i < colls.Count; i++)
				colls[i].enabled = IsActive;
		}
    }
}
