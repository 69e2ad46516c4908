using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The screen cover used for every transition, kept on a resident object. Trans covers, does its
/// work (an action, a coroutine or a scene load) and uncovers; after a scene load it stays
/// covered while IsFadeLock is set, so the next scene decides when it is shown.
/// </summary>
public static class CameraFade
{
	public enum Mode
	{
		In,
		Out
	}

	private class Body : MonoBehaviour
	{
		public float alpha;
		public int running;
		public Color color = Color.black;
		public int texture;
		public Quaternion texturerote = Quaternion.identity;
		public bool iscamera = true;
	}

	private static Body body;

	private static Body GetBody
	{
		get
		{
			if (body == null)
			{
				var obj = new GameObject("CameraFade");
				UnityEngine.Object.DontDestroyOnLoad(obj);
				body = obj.AddComponent<Body>();
			}
			return body;
		}
	}

	public static bool IsFadeLock { get; set; }
	public static bool IsLoadingTextShow { get; set; }

	/// <summary>True while covering, covered or uncovering.</summary>
	public static bool IsActive
	{
		get { return body != null && (body.running > 0 || body.alpha > 0f); }
	}

	public static Coroutine Start(Mode mode, float time)
	{
		return GetBody.StartCoroutine(IRun(IFade(mode == Mode.In ? 1f : 0f, time)));
	}

	public static Coroutine Trans(float outtime, float intime)
	{
		return Trans(outtime, intime, Color.black, null);
	}

	public static Coroutine Trans(float time, Action action)
	{
		return Trans(time, time, Color.black, action);
	}

	public static Coroutine Trans(float outtime, float intime, Action action)
	{
		return Trans(outtime, intime, Color.black, action);
	}

	public static Coroutine Trans(float outtime, float intime, Color color, Action action)
	{
		GetBody.color = color;
		return GetBody.StartCoroutine(IRun(ITrans(outtime, intime, action, null, null)));
	}

	public static Coroutine Trans(float time, string scenename)
	{
		return Trans(time, scenename, time);
	}

	public static Coroutine Trans(float time, string scenename, float intime)
	{
		return GetBody.StartCoroutine(IRun(ITrans(time, intime, null, null, scenename)));
	}

	/// <summary>Runs the coroutine while the screen is covered, or loads the scene when one is named.</summary>
	public static Coroutine Trans(float time, string scenename, IEnumerator routine)
	{
		return GetBody.StartCoroutine(IRun(ITrans(time, time, null, routine, scenename)));
	}

	public static void SetFadeTexture(int index)
	{
		GetBody.texture = index;
	}

	public static void AddFadeTextureRote(Vector3 euler)
	{
		GetBody.texturerote = GetBody.texturerote * Quaternion.Euler(euler);
	}

	public static void SetFadeTextureRote(Quaternion rote)
	{
		GetBody.texturerote = rote;
	}

	public static void SetCameraActive(bool isactive)
	{
		GetBody.iscamera = isactive;
	}

	public static IEnumerator ILoadingTextFadeOut(float time)
	{
		yield return new WaitForSeconds(time);
		IsLoadingTextShow = false;
	}

	private static IEnumerator IRun(IEnumerator routine)
	{
		var owner = GetBody;
		owner.running++;
		yield return routine;
		owner.running--;
	}

	private static IEnumerator ITrans(float outtime, float intime, Action action, IEnumerator routine, string scenename)
	{
		yield return IFade(1f, outtime);
		if (action != null) action();
		if (routine != null) yield return routine;
		if (!string.IsNullOrEmpty(scenename))
		{
			SceneManager.LoadScene(scenename);
			yield return null;
			yield return new WaitWhile(() => IsFadeLock);
		}
		yield return IFade(0f, intime);
	}

	private static IEnumerator IFade(float to, float time)
	{
		var owner = GetBody;
		float from = owner.alpha;
		float starttime = Time.time;
		while (Time.time - starttime < time)
		{
			owner.alpha = Mathf.Lerp(from, to, (Time.time - starttime) / time);
			yield return null;
		}
		owner.alpha = to;
	}
}
