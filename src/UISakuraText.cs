using System.Collections;
using UnityEngine;

/// <summary>The sakura caption that fades in over a stage's end while the stage clears up behind it.</summary>
public class UISakuraText : MonoBehaviour
{
	[SerializeField]
	private GameObject body;
	[SerializeField]
	private TweenAlpha tween;

	/// <summary>Fades the text in, then runs the given coroutine (if any) while it shows.</summary>
	public IEnumerator IEventStart(IEnumerator routine)
	{
		body.SetActive(true);
		tween.PlayForward();
		yield return new WaitWhile(() => tween.enabled);
		if (routine != null) yield return routine;
	}

	public IEnumerator IFadeOut()
	{
		tween.PlayReverse();
		yield return new WaitWhile(() => tween.enabled);
		body.SetActive(false);
	}
}
