/*
 * Shows opening pages one at a time. A page fades in and the next button appears; OnNext fades it
 * out and advances pagecount, and that fade's finish hides it and fades in the following page.
 * After the last page it stores "オープニング見た" as 1 and loads "Stage01" over a 1s transition. The skip
 * button appears after 2s only when that flag is already 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIOpening : MonoBehaviour
{
  [SerializeField]
  private GameObject body;
  [SerializeField]
  private GameObject nextbutton;
  [SerializeField]
  private GameObject skipbutton;
  [SerializeField]
  private List<TweenAlpha> pages;
  private int pagecount;
  private bool isforward;

  public bool IsActive
  {
    get
    {
      return this.body.activeSelf;
    }
    set
    {
      this.body.SetActive(value);
    }
  }

  public void EventStart()
  {
    if (PlayerPrefs.GetInt("オープニング見た", 0) == 1)
      this.StartCoroutine(this.ISkipButton());
    for (int index = 0; index < this.pages.Count; ++index)
      this.pages[index].SetOnFinished(new EventDelegate.Callback(this.PageTweenFinish));
    this.isforward = true;
    this.pages[this.pagecount].PlayForward();
  }

  private IEnumerator ISkipButton()
  {
    yield return new WaitForSeconds(2f);
    this.skipbutton.SetActive(true);
  }

  /// <summary>
  /// When pagecount exceeds the last index, the final page has just faded out, so the flag is
  /// stored and the stage is loaded.
  /// </summary>
  public void PageTweenFinish()
  {
    if (this.pagecount > this.pages.Count - 1)
    {
      PlayerPrefs.SetInt("オープニング見た", 1);
      this.StartCoroutine(this.IGameMove());
    }
    else
    {
      if (!this.isforward)
      {
        this.pages[this.pagecount - 1].SetActive(false);
        this.isforward = true;
        this.pages[this.pagecount].PlayForward();
      }
      else
        this.nextbutton.SetActive(true);
    }
  }

  public void OnNext()
  {
    this.nextbutton.SetActive(false);
    this.isforward = false;
    this.pages[this.pagecount].PlayReverse();
    ++this.pagecount;
  }

  /// <summary>
  /// Skipping loads the stage directly without storing the seen flag.
  /// </summary>
  public void OnSkip()
  {
    this.nextbutton.SetActive(false);
    this.skipbutton.SetActive(false);
    this.StartCoroutine(this.IGameMove());
  }

  private IEnumerator IGameMove()
  {
    CameraFade.IsFadeLock = true;
    yield return CameraFade.Trans(1f, "Stage01", 0.1f);
  }
}
