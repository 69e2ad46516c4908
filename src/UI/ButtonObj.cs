/*
 * Wraps one UIBasicSprite button and exposes its active state, its colour and an optional
 * Collider2D, along with a callback that owners replace or extend and then fire through
 * EventExecute.
 */
using UnityEngine;

namespace UI
{
	[System.Serializable]
	public class ButtonObj
	{
		#region parameter
		[SerializeField]
		private UIBasicSprite button;
		#endregion

		#region property
		public bool IsActive
		{
			get
			{
				return button.cachedGameObject.activeSelf;
			}
			set
			{
				button.SetActive(value);
			}
		}
		
		public void SetActive(bool iscolor, bool value)
		{
			IsColl2D = value;
			button.SetActive(iscolor, value);
		}

		private EventDelegate.Callback callback;
		public bool IsColl2D
		{
			get
			{
				// Unity's == null also matches destroyed components, so a missing or destroyed
				// collider triggers a fresh lookup. When no collider is found, the getter reports
				// false and the setter does nothing.
				if(coll2d == null)
				{
					coll2d = button.GetComponent<Collider2D>();
				}
				return coll2d != null ? coll2d.enabled : false;
			}
			set
			{
				if(coll2d == null)
				{
					coll2d = button.GetComponent<Collider2D>();
				}
				if(coll2d != null)
				{
					coll2d.enabled = value;
				}
			}
		}

		public Color color
		{
			get
			{
				return button.color;
			}
			set
			{
				button.color = value;
			}
		}
		private Collider2D coll2d;
		#endregion

		/// <summary>
		/// コールバックを外から指定する場合
		/// </summary>
		public void SetEvent(EventDelegate.Callback _callback)
		{
			callback = _callback;
		}
		/// <summary>
		/// コールバックを追加
		/// </summary>
		public void AddEvent(EventDelegate.Callback _callback)
		{
			callback += _callback;
		}
		/// <summary>
		/// コールバックに指定されているデリゲートを呼び出す
		/// </summary>
		public void EventExecute()
		{
			if(callback != null)
			{
				callback();
			}
		}
	}
}
