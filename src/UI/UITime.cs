/*
 * Keeps a label showing the current local time as DateTime's short time string and formats times
 * offset from now.
 */
using UnityEngine;

namespace UI
{
    public class UITime : MonoBehaviour
	{
		#region parameter
		[SerializeField]
		private UILabel timelabel;
		#endregion

		#region Property
		public string GetNowTimeToString
		{
			get
			{
				return GetNowTime.ToShortTimeString();
			}
		}

		public System.DateTime GetNowTime
		{
			get
			{
				return System.DateTime.Now;
			}
		}
		public string TimeLabel
		{
			get
			{
				if(timelabel != null)
				{
					return timelabel.text;
				}
				return string.Empty;
			}
			set
			{
				if(timelabel != null)
				{
					timelabel.text = value;
				}
			}
		}
		#endregion

		public void TimeUpdate()
		{
			// The label is written only when the formatted text differs, not on every call.
			if(TimeLabel != GetNowTimeToString)
			{
				TimeLabel = GetNowTimeToString;
			}
		}

		public string GetAddMinutes(double addminutes)
		{
			// If it is 10:50 now, 15 gives 11:05 in the current culture's short format; negative
			// values go back in time.
			return GetNowTime.AddMinutes(addminutes).ToShortTimeString();
		}

	}
}
