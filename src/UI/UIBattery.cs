/*
 * Shows the device battery level as a number and a coloured fill bar. It reads the level through a
 * static call on an Android Java plugin at most once per 180 seconds of accumulated frame time.
 * BatteryUpDate only advances that timer when it is called, so it needs calling every frame.
 */
namespace UI
{
	using UnityEngine;

	public class UIBattery : MonoBehaviour
	{
		[SerializeField] private UILabel batterylabel;
		[SerializeField] private UI2DSprite batterylevel;
		[MyRange(0, 100)]
		[SerializeField] private int level = 100;
		private float elapsedtime;
		private AndroidJavaObject androidJavaObject;
		private BatteryInfo batteryinfo;


		internal struct BatteryInfo
		{
			public int level;
			public string status;
		}

		void Awake()
		{
			// Starting at the threshold makes the first BatteryUpDate call refresh at once.
			elapsedtime = 180f;
			batteryinfo = new BatteryInfo();
			batteryinfo.level = 0;
			batteryinfo.status = string.Empty;

			androidJavaObject = new AndroidJavaObject("jp.dorlero.androidextension.lib.AndroidExtension");
		}


		/// <summary>
		/// 180秒ごとの更新
		/// </summary>
		public void BatteryUpDate()
		{
			elapsedtime += Time.deltaTime;
			if(elapsedtime < 180f) return;
			elapsedtime = 0f;

			if(androidJavaObject != null){
				level = androidJavaObject.CallStatic<int>("GetBatteryLevel");
			}

			// batteryinfo.level starts at 0, so any non-zero first reading redraws; a reading
			// equal to the last one skips the redraw.
			if(batteryinfo.level != level){
				batteryinfo.level = level;
				if(batterylabel != null){
					batterylabel.text = batteryinfo.level.ToString();
				}


				// A level of 50 or more is green, 30 to 49 is yellow and under 30 is red; e.g. 42
				// gives yellow with a fillAmount of 0.42.
				if(GetBatteryLevel(50)){
					batterylevel.color = Color.green;
				}else if(GetBatteryLevel(30, 50)){
					batterylevel.color = Color.yellow;
				}else{
					batterylevel.color = Color.red;
				}

				batterylevel.fillAmount = batteryinfo.level / 100f;
			}
		}

		/// <summary>
		/// バッテリー残量が基準値以上かどうか
		/// </summary>
		public bool GetBatteryLevel(int min)
		{
			return GetBatteryLevel(min, -1);
		}

		/// <summary>
		/// バッテリー残量が基準値以上かつ上限未満かどうか
		/// </summary>
		public bool GetBatteryLevel(int min, int max)
		{
			// A max of -1 means there is no upper bound.
			if(max == -1){
				return batteryinfo.level >= min;
			}

			return batteryinfo.level < max && batteryinfo.level >= min;
		}

		void OnDestroy()
		{
			androidJavaObject.Dispose();
			androidJavaObject = null;
		}
	}
}
