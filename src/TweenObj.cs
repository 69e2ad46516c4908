/*
 * Groups the NGUI tweens on one GameObject by kind. Get filters the object's UITweener components
 * by the flags passed in, and Play, Reset and SetFinishEvent each act on that filtered set. Init
 * resets every kind, leaving each tween stopped at its from value.
 */
using System;
using UnityEngine;
using EscapeSystem;

public static class TweenObjExtention
{
	/// <summary>
	/// Each value is its own bit, so Position | Alpha = 5 selects TweenPosition and TweenAlpha
	/// together.
	/// </summary>
	[Flags]
	public enum TweenerType
	{
		Position = 1,
		Rotation = 2,
		Alpha = 4,
		Scale = 8
	}
}

/// <summary>
/// The NGUI tweens on one object, played, reset and reported by kind.
/// </summary>
[Serializable]
public class TweenObj
{
	[SerializeField]
	private GameObject body;

	public TweenObj()
	{
	}

	public TweenObj(UpObjEvent obj)
	{
		body = obj.gameObject;
	}

	public bool IsActive
	{
		get { return body.activeSelf; }
		set { body.SetActive(value); }
	}

	public bool IsColl
	{
		get
		{
			// Only a 2D collider is read or set here; a 3D collider on the body is ignored.
			var coll = body.GetComponent<Collider2D>();
			return coll != null && coll.enabled;
		}
		set
		{
			var coll = body.GetComponent<Collider2D>();
			if (coll != null) coll.enabled = value;
		}
	}

	/// <summary>Puts every tween at its start, stopped.</summary>
	public void Init()
	{
		Reset(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Rotation
			| TweenObjExtention.TweenerType.Alpha | TweenObjExtention.TweenerType.Scale);
	}

	public void Play(TweenObjExtention.TweenerType types, bool isforward)
	{
		foreach (var tween in Get(types)) tween.Play(isforward);
	}

	public void Reset(TweenObjExtention.TweenerType types)
	{
		foreach (var tween in Get(types))
		{
			// forward first, so the beginning is the tween's from value
			tween.PlayForward();
			tween.ResetToBeginning();
			// The tween is disabled so it stays at its from value until Play is called.
			tween.enabled = false;
		}
	}

	public void SetFinishEvent(TweenObjExtention.TweenerType type, EventDelegate.Callback callback)
	{
		foreach (var tween in Get(type)) tween.SetOnFinished(callback);
	}

	private UITweener[] Get(TweenObjExtention.TweenerType types)
	{
		// A tween is kept when the flag for its kind is set; if no flags are set, the result is
		// empty.
		return Array.FindAll(body.GetComponents<UITweener>(), tween =>
			(types.HasFlag(TweenObjExtention.TweenerType.Position) && tween is TweenPosition) ||
			(types.HasFlag(TweenObjExtention.TweenerType.Rotation) && tween is TweenRotation) ||
			(types.HasFlag(TweenObjExtention.TweenerType.Alpha) && tween is TweenAlpha) ||
			(types.HasFlag(TweenObjExtention.TweenerType.Scale) && tween is TweenScale));
	}
}
