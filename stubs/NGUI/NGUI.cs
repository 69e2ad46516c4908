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
	[SerializeField] MonoBehaviour receiver;
	[SerializeField] string method;
	public object[] parameters;
	Callback call;

	public EventDelegate() { }
	public EventDelegate(Callback callback) { call = callback; }
	/// <summary>As a scene stores it: a target, a method name and any parameters.</summary>
	public EventDelegate(MonoBehaviour target, string methodName, params object[] args)
	{
		receiver = target;
		method = methodName;
		parameters = args;
	}

	/// <summary>Runs the callback, or else the named method (private too) with its parameters.</summary>
	public bool Execute()
	{
		if (call != null) { call(); return true; }
		if (receiver == null || string.IsNullOrEmpty(method)) return false;
		int count = parameters == null ? 0 : parameters.Length;
		MethodInfo found = null;
		for (var t = receiver.GetType(); t != null && found == null; t = t.BaseType)
			found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == count);
		if (found == null) { Debug.LogError("EventDelegate: " + receiver.GetType() + " has no method " + method); return false; }
		try { found.Invoke(receiver, count == 0 ? null : parameters); }
		catch (TargetInvocationException e) { throw e.InnerException; }
		return true;
	}
	/// <summary>Runs each delegate of the list in turn; a delegate may change the list as it runs.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var del in list.ToArray())
			if (del != null) del.Execute();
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
	public enum Pivot { Top, Center }
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public float alpha { get { return color.a; } set { color.a = value; } }
	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }
	/// <summary>
	/// Empty here; NGUI's UpdateAnchors moves the widget against its anchor targets, so nothing
	/// moves.
	/// </summary>
	public void UpdateAnchors() { }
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
	public enum Overflow { ResizeHeight }
	public int fontSize = 20;
	public int spacingY = 0;
	string content = "";
	bool resizeheight;
	public Overflow overflowMethod { set { resizeheight = value == Overflow.ResizeHeight; Fit(); } }
	public string text { get { return content; } set { content = value ?? ""; Fit(); } }
	/// <summary>With ResizeHeight the height follows the wrapped lines of the text.</summary>
	void Fit()
	{
		if (!resizeheight) return;
		// This estimates width by treating each character as fontSize wide, while NGUI measures
		// the font's glyphs. For example, width 100 and fontSize 20 give 5 characters per line, so
		// a 12-character line counts as 3 lines of fontSize + spacingY.
		int perline = Math.Max(1, width / Math.Max(1, fontSize));
		int lines = content.Split('\n').Sum(l => Math.Max(1, (l.Length + perline - 1) / perline));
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
	/// <summary>
	/// This returns the fixed field, while NGUI works the view size out from the panel's clipping
	/// region.
	/// </summary>
	public Vector2 GetViewSize() { return viewsize; }
}

public class UIScrollView : MonoBehaviour
{
	public UIWidget.Pivot contentPivot;
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	/// <summary>
	/// Empty here; NGUI's ResetPosition moves the scroll view's content back to its start.
	/// </summary>
	public void ResetPosition() { }
}

public class UIScrollBar : MonoBehaviour
{
}

public class UICenterOnChild : MonoBehaviour
{
	public void Recenter() { }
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
		// NGUI anchors to a side of the screen or a container and then adds the offset; here the
		// offset becomes the local position outright.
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
		// NGUI's AddChild also resets the child's local position, rotation and scale; here the
		// copy keeps the prefab's local transform.
		var go = UnityEngine.Object.Instantiate(prefab, parent.transform);
		go.layer = parent.layer;
		return go;
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float progress;
	float direction = 1f;

	public float tweenFactor { get { return progress; } }
	public bool isForward { get { return direction > 0; } }

	/// <summary>Moves the value one frame on; at either end it stops and runs onFinished.</summary>
	void Update()
	{
		// The tween runs once and linearly; NGUI's delay, loop and ping-pong styles and its easing
		// curve do nothing here.
		progress += (duration > 0f ? Time.deltaTime / duration : 1f) * direction;
		bool ended = progress >= 1f || progress <= 0f;
		progress = Mathf.Clamp01(progress);
		OnUpdate(progress, ended);
		if (!ended) return;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}
	public void ResetToBeginning()
	{
		progress = direction < 0 ? 1f : 0f;
		OnUpdate(progress, false);
	}
	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	/// <summary>Starts this tween over from the beginning, forwards, for the given time.</summary>
	protected void Restart(float time)
	{
		progress = 0f;
		direction = 1f;
		duration = time;
		enabled = true;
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
		var comp = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
		comp.Restart(duration);
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f) { comp.OnUpdate(1f, true); comp.enabled = false; }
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
