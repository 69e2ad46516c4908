using UnityEngine;
using System;

public static class SystemTime {

	private static double _timeAtLaunch = time;

	public static double time {
		get {
			var ticks = DateTime.UtcNow.Ticks;
			// Ticks count 100 ns steps, so this is seconds since year 1, UTC.
			return ticks*(0.0000001);
		}
	}

	public static double timeSinceLaunch{
		get{
			return time - _timeAtLaunch;
		}
	}

}
