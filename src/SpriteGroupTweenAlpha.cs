/*
 * Fades a list of SpriteRenderers together from one alpha to another over a span of real time,
 * started either with the inspector values or with explicit arguments. Both Play overloads start
 * IPlay, which first sets every sprite to the start value, then moves them toward the target each
 * frame, and finally snaps them to the target and raises OnFinished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// スプライトの透明度をアニメーションさせる(グループで複数)
/// </summary>
public class SpriteGroupTweenAlpha : MonoBehaviour
{
	[SerializeField] private float _from;
	[SerializeField] private float _to;
	[SerializeField] private float _interval;
	[SerializeField] private List<SpriteRenderer> tween_groups;

	/// <summary>
	/// Invoked once when a fade runs to its end; a fade whose coroutine is stopped never raises it.
	/// </summary>
	public Action OnFinished { get; set; }

	public bool IsActive
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}


	public void Play()
	{
		StartCoroutine(IPlay(_interval, _from, _to));
	}
	public Coroutine Play(float interval, float startfrom, float target)
	{
		return StartCoroutine(IPlay(interval, startfrom, target));
	}
	/// <summary>
	/// Fades the alpha of every sprite in the group from startfrom to target over interval seconds
	/// of real time, so it ignores timeScale.
	/// </summary>
	private IEnumerator IPlay(float interval, float startfrom, float target)
	{
		float starttime = Time.realtimeSinceStartup;
		float diff = Time.realtimeSinceStartup - starttime;
		{
			int count = 0;
			while(count < tween_groups.Count){
				tween_groups[count].SetColor(startfrom);
				if(tween_groups[count].gameObject.activeSelf){
					tween_groups[count].SetActive(true);
				}

				count++;
			}
		}

		// alpha uses the elapsed time sampled on the previous pass, so the first frame shows
		// startfrom; e.g. a fade from 0 to 1 over 2 s with 0.5 s elapsed gives 0.25.
		while(diff <= interval){
			int count = 0;
			while(count < tween_groups.Count){
				float alpha = Mathf.Lerp(startfrom, target, diff / interval);

				tween_groups[count].SetColor(alpha);

				count++;
			}

			diff = Time.realtimeSinceStartup - starttime;
			yield return null;
		}

		{
			// The last frame inside the loop can fall short of target, so each sprite is set to it
			// exactly here; a target of zero or less also deactivates the sprites.
			int count = 0;
			while(count < tween_groups.Count){
				tween_groups[count].SetColor(target);
				if(target <= 0f){
					tween_groups[count].SetActive(false);
				}

				count++;
			}
		}

		if(OnFinished != null){
			OnFinished();
		}

		yield return null;
	}
}
