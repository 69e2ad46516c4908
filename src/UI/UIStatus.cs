/*
 * Refreshes the clock and battery widgets every frame through Update and answers time and battery
 * queries. It returns an empty string or false when a widget is unassigned.
 */
using UnityEngine;

namespace UI
{
    public class UIStatus : MonoBehaviour
	{
		#region
		[SerializeField]
		private UITime uitime;
		[SerializeField]
		private UIBattery uibattery;
		#endregion

		#region
		public string GetTime()
		{
			if(uitime != null) return uitime.TimeLabel;
			return string.Empty;
		}
		public string GetAddTime(double minutes)
		{
			// GetAddTime and GetAddTimeToMinutes both return the current time plus the given
			// minutes as a short time string.
			if(uitime != null) return uitime.GetAddMinutes(minutes);
			return string.Empty;
		}

		public bool GetBatteryLevel(int min, int max)
		{
			//残量が指定した値の間なら true を返す
			if(uibattery != null) return uibattery.GetBatteryLevel(min, max);
			return false;
		}
		public string GetAddTimeToMinutes(double addminutes)
		{
			if(uitime != null) return uitime.GetAddMinutes(addminutes);
			return string.Empty;
		}
		#endregion

		public void StatusUpdate()
		{
			if(uitime != null)
				uitime.TimeUpdate();
			if(uibattery != null)
				uibattery.BatteryUpDate();
		}

		private void Update()
		{
			StatusUpdate();
		}
	}
}
