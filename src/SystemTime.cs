using UnityEngine;
using System;

public static class SystemTime {

	private static double _timeAtLaunch = time;

	public static double time {
		get {
			var unixepoch = DateTime.UtcNow.Ticks;
			// Ticks count 100 ns steps, so this is seconds since year 1, UTC.
			var timeValue = unixepoch*(0.0000001);
			return timeValue;
		}
	}

	public static double timeSinceLaunch{
		get{
			return time - _timeAtLaunch;
		}
	}

}
