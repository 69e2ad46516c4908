// Replacement for NGUI (outside UI library, not available here): the widgets, event delegates
// and tweens the game calls, written from its calls. Nothing is drawn; tweens move their value
// frame by frame on the simulated clock and run their onFinished at the end.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	public object[] parameters;
	public bool oneShot;
	Callback mCachedCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCachedCallback = call; }
	/// <summary>As a scene stores it: a target, a method name and any parameters.</summary>
	public EventDelegate(MonoBehaviour target, string methodName, params object[] args)
	{
		mTarget = target;
		mMethodName = methodName;
		parameters = args;
	}
	public MonoBehaviour target { get { return mTarget; } }
	public string methodName { get { return mMethodName; } }
	public bool isValid { get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

	public bool Execute()
	{
		if (mCachedCallback != null) { mCachedCallback(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		int argc = parameters == null ? 0 : parameters.Length;
		MethodInfo m = null;
		for (var t = mTarget.GetType(); t != null && m == null; t = t.BaseType)
			m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == mMethodName && x.GetParameters().Length == argc);
		if (m == null) { Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType()); return false; }
		try { m.Invoke(mTarget, argc == 0 ? null : parameters); }
		catch (TargetInvocationException e) { throw e.InnerException; }
		return true;
	}
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			var del = list[i];
			if (del == null) { list.RemoveAt(i); continue; }
			del.Execute();
			if (i >= list.Count) break;
			if (list[i] != del) continue;
			if (del.oneShot) { list.RemoveAt(i); continue; }
			i++;
		}
	}
	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		list.Add(new EventDelegate(callback));
	}
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		var del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}
}

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public float alpha { get { return color.a; } set { color.a = value; } }
	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }
	public int anchorupdates;
	public void UpdateAnchors() { anchorupdates++; }
	/// <summary>Fits the widget's box collider to the widget.</summary>
	public void ResizeCollider()
	{
		var box = GetComponent<BoxCollider2D>();
		if (box != null) box.size = new Vector2(width, height);
	}
}

public class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
	public void MakePixelPerfect()
	{
		if (sprite2D == null) return;
		width = (int)(sprite2D.size.x * 100);
		height = (int)(sprite2D.size.y * 100);
	}
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public int fontSize = 20;
	public int spacingY = 0;
	string mText = "";
	Overflow mOverflow = Overflow.ShrinkContent;
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; Fit(); } }
	public string text { get { return mText; } set { mText = value ?? ""; Fit(); } }
	/// <summary>With ResizeHeight the height follows the wrapped lines of the text.</summary>
	void Fit()
	{
		if (mOverflow != Overflow.ResizeHeight) return;
		int perline = Math.Max(1, width / Math.Max(1, fontSize));
		int lines = mText.Split('\n').Sum(l => Math.Max(1, (l.Length + perline - 1) / perline));
		height = lines * (fontSize + spacingY);
	}
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UIPanel : MonoBehaviour
{
	public Vector2 viewsize = new Vector2(600, 400);
	public Vector2 GetViewSize() { return viewsize; }
}

public class UIScrollView : MonoBehaviour
{
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public int resets;
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public void ResetPosition() { resets++; }
}

public class UIScrollBar : MonoBehaviour
{
	public float value;
}

public class UICenterOnChild : MonoBehaviour
{
	public int recenters;
	public void Recenter() { recenters++; }
}

public class UIInput : MonoBehaviour
{
	public string value = "";
	public bool isSelected;
}

/// <summary>Keeps the widget at its pixel offset; AnchorUpdate moves it there.</summary>
public class UIAnchor : MonoBehaviour
{
	public Vector2 pixelOffset;
	public bool runOnlyOnce = true;
	public void AnchorUpdate()
	{
		transform.localPosition = new Vector3(pixelOffset.x, pixelOffset.y, transform.localPosition.z);
	}
}

public class UICamera : MonoBehaviour
{
	public Camera cachedCamera { get { return GetComponent<Camera>(); } }
	public static Camera mainCamera
	{
		get
		{
			var cam = UnityEngine.Object.FindObjectOfType<UICamera>();
			return cam != null ? cam.cachedCamera : null;
		}
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = UnityEngine.Object.Instantiate(prefab, parent.transform);
		go.layer = parent.layer;
		return go;
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public static UITweener current;
	float mFactor;
	float mSign = 1f;
	bool mStarted;
	float mStartTime;

	public float tweenFactor { get { return mFactor; } }
	public bool isForward { get { return mSign > 0; } }

	void Update()
	{
		if (!mStarted) { mStarted = true; mStartTime = Time.time + delay; return; }
		if (Time.time < mStartTime) return;
		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mSign;
		if (mFactor >= 1f || mFactor <= 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			var prev = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = prev;
		}
		else Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }
	protected abstract void OnUpdate(float factor, bool isFinished);

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void Play(bool forward)
	{
		mSign = forward ? 1f : -1f;
		mStarted = false;
		enabled = true;
	}
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mSign < 0 ? 1f : 0f;
		Sample(mFactor, false);
	}
	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		var comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mSign = 1f;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	/// <summary>The alpha of the widget, or else of the sprite renderer, on this object.</summary>
	public float value
	{
		get
		{
			var w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			var sr = GetComponent<SpriteRenderer>();
			return sr != null ? sr.color.a : 1f;
		}
		set
		{
			var w = GetComponent<UIWidget>();
			if (w != null) { w.alpha = value; return; }
			var sr = GetComponent<SpriteRenderer>();
			if (sr != null) { var c = sr.color; c.a = value; sr.color = c; }
		}
	}
	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
	protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		var comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }
	protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.Euler(from + (to - from) * factor); }
}
