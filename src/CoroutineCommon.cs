using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines on a resident object, so they outlive the object that asked and the scene.
/// </summary>
public static class CoroutineCommon
{
	private class Runner : MonoBehaviour
	{
	}

	private static Runner runner;

	private static Runner GetRunner
	{
		get
		{
			if (runner == null)
			{
				var obj = new GameObject("CoroutineCommon");
				UnityEngine.Object.DontDestroyOnLoad(obj);
				runner = obj.AddComponent<Runner>();
			}
			return runner;
		}
	}

	public static Coroutine Start(IEnumerator routine)
	{
		return GetRunner.StartCoroutine(routine);
	}

	public static void Stop(IEnumerator routine)
	{
		GetRunner.StopCoroutine(routine);
	}

	public static Coroutine Wait(float seconds)
	{
		return Start(IWait(seconds, null));
	}

	/// <summary>Runs the action on the next frame.</summary>
	public static Coroutine Wait(Action action)
	{
		return Start(INextFrame(action));
	}

	public static Coroutine Wait(float seconds, Action action)
	{
		return Start(IWait(seconds, action));
	}

	private static IEnumerator IWait(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		if (action != null) action();
	}

	private static IEnumerator INextFrame(Action action)
	{
		yield return null;
		if (action != null) action();
	}
}
