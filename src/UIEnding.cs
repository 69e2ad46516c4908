/*
 * Steps through alpha-tweened pages, then shows a background and a question panel. Each page's
 * fade-in finish shows the next button; OnNext fades the page out and advances pagecount, and that
 * fade's finish hides the page and fades in the next one. After the last page, the background
 * plays 1s later, and BgTweenFinish scales the question in 3s after that. Answers swap question
 * objects while colliders are briefly disabled, and the question tween's second finish hides it
 * and shows the result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIEnding : MonoBehaviour
{
  [SerializeField]
  private GameObject body;
  [SerializeField]
  private GameObject nextbutton;
  [SerializeField]
  private List<TweenAlpha> pages;
  [SerializeField]
  private TweenAlpha bg;
  [SerializeField]
  private TweenScale question;
  [SerializeField]
  private List<GameObject> questions;
  [SerializeField]
  private List<Collider2D> buttons;
  [SerializeField]
  private TweenAlpha result;
  private int pagecount;
  private bool isforward;
  private bool isclose;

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
    this.buttons.ForEach(button => button.enabled = false);
    this.question.SetOnFinished(new EventDelegate.Callback(this.QuestionTweenFinish));
    for (int index = 0; index < this.pages.Count; ++index)
      this.pages[index].SetOnFinished(new EventDelegate.Callback(this.PageTweenFinish));
    this.isforward = true;
    this.pages[this.pagecount].PlayForward();
  }

  /// <summary>
  /// After OnNext, pagecount already points past the page that just faded out. With 3 pages, OnNext
  /// on page 2 makes pagecount 3, so its reverse finish takes the first branch and starts the
  /// background.
  /// </summary>
  public void PageTweenFinish()
  {
    if (this.pagecount > this.pages.Count - 1)
    {
      CoroutineCommon.Wait(1f, () => this.bg.PlayForward());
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

  public void BgTweenFinish()
  {
    CoroutineCommon.Wait(3f, () => this.question.PlayForward());
  }

  /// <summary>
  /// The first finish marks isclose and enables the buttons; the next finish, after QuestionClose
  /// plays the tween again, hides the question and fades in the result.
  /// </summary>
  private void QuestionTweenFinish()
  {
    if (this.isclose)
    {
      this.question.SetActive(false);
      this.result.PlayForward();
    }
    else
    {
      this.isclose = true;
      this.StartCoroutine(this.IButtonCollActive());
    }
  }

  /// <summary>
  /// Re-enables the colliders one frame after the change instead of in the same frame as the tap.
  /// </summary>
  private IEnumerator IButtonCollActive()
  {
    yield return null;
    this.buttons.ForEach(button => button.enabled = true);
  }

  public void OnReview()
  {
    this.buttons.ForEach(button => button.enabled = false);
    Application.OpenURL(PlayerPrefs.GetString("reviewurl"));
    this.Question2No();
  }

  public void OnMail()
  {
    this.Question2No();
  }

  public void OnQuestion1Yes()
  {
    this.buttons.ForEach(button => button.enabled = false);
    this.questions[0].SetActive(false);
    this.questions[1].SetActive(true);
    this.StartCoroutine(this.IButtonCollActive());
  }

  public void OnQuestion1No()
  {
    this.buttons.ForEach(button => button.enabled = false);
    this.questions[0].SetActive(false);
    this.questions[2].SetActive(true);
    this.StartCoroutine(this.IButtonCollActive());
  }

  public void Question2No()
  {
    this.buttons.ForEach(button => button.enabled = false);
    this.questions[1].SetActive(false);
    this.questions[2].SetActive(false);
    this.questions[3].SetActive(true);
    this.StartCoroutine(this.IButtonCollActive());
  }

  public void QuestionClose()
  {
    AudioController.Play("UI_Btn");
    this.question.PlayForward();
  }

  /// <summary>
  /// Disables all buttons first so the 1s transition to "Home" is only started once.
  /// </summary>
  public void OnTitle()
  {
    this.buttons.ForEach(button => button.enabled = false);
    CameraFade.IsFadeLock = true;
    CameraFade.Trans(1f, "Home", 0.1f);
  }
}
