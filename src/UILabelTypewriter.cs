/*
 * Types content into the label one character at a time, pausing longer after a newline, and lets
 * clicks skip or dismiss the text. Play starts IPlay unless it is already playing, and the
 * collider is enabled while typing so that clicks reach OnClick. A click during typing stops the
 * coroutine and shows the full text at once. Any click once isskip is true clears the label, turns
 * off the collider and fires unityevent.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

/// <summary>UILabelタイプライター</summary>
public class UILabelTypewriter : MonoBehaviour
{
	[SerializeField]
	private UILabel label;

	[SerializeField]
	private float delaychars = 0.05f;
	[SerializeField]
	private float delaynewline = 1f;
	[SerializeField]
	private float delaylast = 0f;

	[TextArea, SerializeField]
	private string content;

	[SerializeField]
	private UnityEvent unityevent;

	private bool isskip;
	private IEnumerator playing;
	private Collider2D coll2d;

	public bool IsPlaying { get; private set; }

	private void Awake()
	{
		coll2d = this.gameObject.GetComponent<Collider2D>();
		coll2d.enabled = false;
	}

	public void Play()
	{
		if (IsPlaying)
			return;

		IsPlaying = true;
		isskip = false;
		CoroutineCommon.Start(playing = IPlay());
	}

	private IEnumerator IPlay()
	{
		coll2d.enabled = true;
		for (int i = 0; i < content.Length; i++)
		{
			var newchara = content[i];

			var builder = new StringBuilder();
			// New characters are appended to whatever the label already holds, so any text present
			// before Play stays in front.
			builder.Append(label.text).Append(newchara);
			label.text = builder.ToString();

			if (newchara.ToString() != "\n")
				yield return CoroutineCommon.Wait(delaychars);
			else
				yield return CoroutineCommon.Wait(delaynewline);

			if (isskip)
				yield break;
		}

		// After typing ends on its own, the coroutine waits delaylast and then sets isskip, so the
		// next click dismisses the text.
		if (!isskip)
		{
			yield return CoroutineCommon.Wait(delaylast);
			IsPlaying = false;
			isskip = true;
		}
	}

	/// <summary>テキストのフェードアウト</summary>
	public IEnumerator IFadeout(float fadetime)
	{
		// Uses real time, so the fade is not affected by Time.timeScale; for example, with a
		// fadetime of 2 and 0.5 seconds passed, alpha is 0.75.
		float starttime = Time.realtimeSinceStartup;
		float diff = Time.realtimeSinceStartup - starttime;
		float interval = fadetime;
		while (diff <= interval)
		{
			float alpha = Mathf.Lerp(1f, 0f, diff / interval);
			label.SetColor(alpha);
			yield return null;

			diff = Time.realtimeSinceStartup - starttime;
		}
		// Forces alpha to exactly 0, because the last frame inside the loop can leave a small
		// positive value.
		label.SetColor(0f);
	}

	private void OnClick()
	{
		if (isskip)
		{
			coll2d.enabled = false;
			label.text = string.Empty;
			unityevent.Invoke();
			return;
		}

		if (!IsPlaying)
			return;

		CoroutineCommon.Stop(playing);

		isskip = true;
		label.text = content;
		IsPlaying = false;
	}
}
