/*
 * Drives the ending scene. The PlayerPrefs key "EDタイプ" picks one of three setups: 1, 2, or any
 * other value for the third. Start activates that setup's objects, waits out the camera fade, then
 * plays its scripted text. Each ending attaches actions and coroutines to numbered entries of a
 * text data set before the text window shows it, so flashes, sprite swaps and animations fire on
 * those lines. After the text, the shared background tween plays, and public callbacks chain the
 * result label, a typewriter effect and a questionnaire dialog. Closing the questionnaire stores
 * "アンケート" as 1, and later runs skip it.
 */
using EscapeSystem;
using GameExtention;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class Ending : MonoBehaviour
{
  [SerializeField]
  private UIToolBar toolbar;
  [SerializeField]
  private UITextWindow textwindow;
  [SerializeField]
  private SpriteRenderer paper;
  [SerializeField]
  private SpriteRenderer blood;
  [SerializeField]
  private Ending.BadObj baded;
  [SerializeField]
  private Ending.NormalObj normaled;
  [SerializeField]
  private Ending.TrueObj trueed;
  [SerializeField]
  private TweenAlpha uicommonbg;
  [SerializeField]
  private Ending.EnqueteObj enquete;
  /// <summary>
  /// Set by TrueAnima and cleared only by TrueAnimaFinish; ITruePlay yields every frame while it is
  /// true, so if TrueAnimaFinish is never called, the text that waits on it never moves on.
  /// </summary>
  private bool istrueanima;
  /// <summary>
  /// Index of the last animation started; TrueAnimaDisable hides that one, so it must run before
  /// the next TrueAnima call replaces the index.
  /// </summary>
  private int animaindex;
  private float count = 3f;

  /// <summary>
  /// The chosen ending's objects are activated before the fade wait, so they are in place as the
  /// screen fades in; the ending type is read again after the wait to start its text.
  /// </summary>
  private IEnumerator Start()
  {
    this.enquete.body.Init();
    this.enquete.CollActive(false);
    this.toolbar.Init();
    this.textwindow.Init(null);
    // 1 selects the bad setup and 2 the normal one; any other value, including the default 0 when
    // the key is missing, falls through to the true setup.
    if (PlayerPrefs.GetInt("EDタイプ") == 1)
    {
      this.baded.uiresult.Init();
      // When the bad result tween's position leg finishes, the hint alpha tween plays forward.
      this.baded.uiresult.SetFinishEvent(TweenObjExtention.TweenerType.Position, new EventDelegate.Callback(this.baded.hint.PlayForward));
      this.baded.body.SetActive(true);
    }
    else if (PlayerPrefs.GetInt("EDタイプ") == 2)
    {
      this.normaled.uiresult.Init();
      this.normaled.body.SetActive(true);
    }
    else
    {
      this.trueed.uiresult.Init();
      this.trueed.bghsv = new HSV(this.trueed.bg.color);
      this.trueed.body.SetActive(true);
    }
    yield return this.StartCoroutine(this.IFadeEnd());
    if (PlayerPrefs.GetInt("EDタイプ") == 1)
      this.Bad();
    else if (PlayerPrefs.GetInt("EDタイプ") == 2)
      this.Normal();
    else
      this.True();
  }

  /// <summary>
  /// Unlocks CameraFade and then yields once per frame until it reports no active fade.
  /// </summary>
  protected virtual IEnumerator IFadeEnd()
  {
    CameraFade.IsFadeLock = false;
    while (CameraFade.IsActive)
      yield return null;
  }

  private IEnumerator IFlash(float interval)
  {
    yield return this.IFlash(interval, 0.0f, Color.white, null, null);
  }

  private IEnumerator IFlash(float interval, float wait)
  {
    yield return this.IFlash(interval, wait, Color.white, null, null);
  }

  private IEnumerator IFlash(float interval, float wait, System.Action callback)
  {
    yield return this.IFlash(interval, wait, Color.white, callback, null);
  }

  private IEnumerator IFlash(float interval, float wait, Color color, System.Action callback)
  {
    yield return this.IFlash(interval, wait, color, callback, null);
  }

  /// <summary>
  /// The other four IFlash overloads fill in defaults here (no wait, white, no callbacks). The send
  /// button stays off for the whole transition so lines cannot be advanced mid-flash; callback runs
  /// inside CameraFade.Trans, finish runs after it completes, and only then is the button
  /// re-enabled.
  /// </summary>
  private IEnumerator IFlash(float interval, float wait, Color color, System.Action callback, System.Action finish)
  {
    this.textwindow.IsSendButtonColl = false;
    CameraFade.IsLoadingTextShow = false;
    yield return CameraFade.Trans(interval, wait, color, () =>
    {
      if (callback == null)
        return;
      callback();
    });
    if (finish != null)
      finish();
    this.textwindow.IsSendButtonColl = true;
  }

  private void Bad()
  {
    this.StartCoroutine(this.IBadStart());
  }

  /// <summary>
  /// The entry indexes must exist in the "Bad" data. For example, entry 2's start runs a 0.1s white
  /// flash that reveals the blood sprite, and entry 21 swaps eye sprite 0 for eye sprite 1. All
  /// hooks are attached before OnGameOutShow reads the data.
  /// </summary>
  private IEnumerator IBadStart()
  {
    TextDataAsset.TextData data = this.textwindow.GetData.GetTextData("Bad", "バッドエンド");
    // The IFlash enumerator is only created here; its body, including turning off the send button,
    // runs when the text window iterates it at entry 2.
    data.dataobjs[2].start.ienumerator = this.IFlash(0.1f, 0.0f, () => this.blood.enabled = true);
    data.dataobjs[4].start.action = this.CommonSpriteDisable;
    data.dataobjs[20].start.action = () => this.baded.kaho.SetActive(true);
    data.dataobjs[21].start.action = () =>
    {
      this.baded.eyes[0].enabled = false;
      this.baded.eyes[1].enabled = true;
    };
    yield return this.textwindow.OnGameOutShow("Bad", "バッドエンド");
    yield return CoroutineCommon.Wait(2f);
    CameraFade.IsLoadingTextShow = false;
    // After the text and a 2 second pause, a 1s transition with a 1s wait hides kaho and shows the
    // result behind the fade.
    yield return CameraFade.Trans(1f, 1f, () =>
    {
      this.baded.kaho.SetActive(false);
      this.baded.result.SetActive(true);
    });
    this.uicommonbg.PlayForward();
  }

  private void Normal()
  {
    this.StartCoroutine(this.INormalStart());
  }

  /// <summary>
  /// Entry 12 has both a start flash with a 1s wait, which swaps riko for rei, and an end action
  /// that hides the window. Entry 13's end fades through black to the result panel.
  /// </summary>
  private IEnumerator INormalStart()
  {
    TextDataAsset.TextData data = this.textwindow.GetData.GetTextData("Normal", "ノーマルエンド");
    data.dataobjs[3].start.ienumerator = this.IFlash(0.1f, 0.0f, () => this.blood.enabled = true);
    data.dataobjs[4].start.action = this.CommonSpriteDisable;
    data.dataobjs[7].start.action = () => this.normaled.riko.enabled = true;
    data.dataobjs[12].start.ienumerator = this.IFlash(0.1f, 1f, () =>
    {
      this.normaled.riko.enabled = false;
      this.normaled.rei.enabled = true;
    });
    data.dataobjs[12].end.action = () => this.textwindow.IsWindow = false;
    data.dataobjs[13].end.ienumerator = this.IFlash(1f, 1f, Color.black, () =>
    {
      this.normaled.rei.enabled = false;
      this.normaled.result.SetActive(true);
      this.textwindow.IsWindow = false;
    });
    yield return this.textwindow.OnGameOutShow("Normal", "ノーマルエンド");
    this.uicommonbg.PlayForward();
  }

  /// <summary>
  /// Fades alpha linearly from 1 to 0 using real time, so timeScale has no effect; with interval
  /// 0.5, 0.25s elapsed gives alpha 0.5. Alpha is forced to 0 and the renderer disabled at the end,
  /// because the last frame seldom lands exactly on interval.
  /// </summary>
  private IEnumerator ISpriteFade(float interval, SpriteRenderer sprite)
  {
    float starttime = Time.realtimeSinceStartup;
    float diff = Time.realtimeSinceStartup - starttime;
    while (diff <= interval)
    {
      float alpha = Mathf.Lerp(1f, 0.0f, diff / interval);
      sprite.SetColor(alpha);
      yield return null;
      diff = Time.realtimeSinceStartup - starttime;
    }
    sprite.SetColor(0.0f);
    sprite.enabled = false;
  }

  private void True()
  {
    this.StartCoroutine(this.ITrueStart());
  }

  /// <summary>
  /// Shows the four "True" text sets in order, attaching each set's hooks just before it is shown.
  /// Entries given an ITruePlay enumerator hold the text until the animation reports
  /// TrueAnimaFinish.
  /// </summary>
  private IEnumerator ITrueStart()
  {
    TextDataAsset.TextData data = this.textwindow.GetData.GetTextData("True", "トゥルーエンド1");
    data.dataobjs[3].start.ienumerator = this.IFlash(0.1f, 0.0f, () => this.blood.enabled = true);
    data.dataobjs[4].start.action = () =>
    {
      this.CommonSpriteDisable();
      this.trueed.riko.enabled = true;
    };
    data.dataobjs[6].end.action = () =>
    {
      this.trueed.riko.enabled = false;
      this.trueed.rei.enabled = true;
    };
    data.dataobjs[7].end.ienumerator = this.IFlash(1f, 1f, Color.white, () => this.textwindow.IsWindow = false);
    yield return this.textwindow.OnGameOutShow("True", "トゥルーエンド1");
    data = this.textwindow.GetData.GetTextData("True", "トゥルーエンド2");
    // ITruePlay is only created here, so istrueanima is set when the line is reached and not now.
    data.dataobjs[1].end.ienumerator = this.ITruePlay(0, () => this.trueed.rei.enabled = false);
    // TrueAnimaDisable is passed as start, so it hides the animation at animaindex (still 0) just
    // before animation 1 starts. The same happens for animation 1 before animation 2 plays.
    data.dataobjs[9].end.ienumerator = this.ITruePlay(1, this.TrueAnimaDisable);
    yield return this.textwindow.OnGameOutShow("True", "トゥルーエンド2");
    data = this.textwindow.GetData.GetTextData("True", "トゥルーエンド3");
    data.dataobjs[3].end.ienumerator = this.ITruePlay(2, this.TrueAnimaDisable);
    yield return this.textwindow.OnGameOutShow("True", "トゥルーエンド3");
    yield return CoroutineCommon.Wait(2f);
    CameraFade.IsLoadingTextShow = false;
    // Hides the last animation and shows the true result while the white transition covers the
    // screen, then shows the fourth text set.
    yield return CameraFade.Trans(1f, 0.25f, Color.white, () =>
    {
      this.TrueAnimaDisable();
      this.trueed.result.SetActive(true);
    });
    yield return this.textwindow.OnGameOutShow("True", "トゥルーエンド4");
    yield return CoroutineCommon.Wait(1f);
    this.uicommonbg.PlayForward();
  }

  /// <summary>
  /// The index and flag are set before Play so a finish callback arriving afterwards clears the
  /// right state. A null or empty name plays the clip's default animation.
  /// </summary>
  private void TrueAnima(int index, string animaname)
  {
    this.animaindex = index;
    this.istrueanima = true;
    this.trueed.animas[this.animaindex].gameObject.SetActive(true);
    if (string.IsNullOrEmpty(animaname))
      this.trueed.animas[this.animaindex].Play();
    else
      this.trueed.animas[this.animaindex].Play(animaname);
  }

  public void TrueAnimaFinish()
  {
    this.istrueanima = false;
  }

  private void TrueAnimaDisable()
  {
    this.trueed.animas[this.animaindex].gameObject.SetActive(false);
  }

  private IEnumerator ITruePlay(int index)
  {
    yield return this.ITruePlay(index, null, null);
  }

  private IEnumerator ITruePlay(int index, System.Action start)
  {
    yield return this.ITruePlay(index, null, start);
  }

  private IEnumerator ITruePlay(int index, string animaname)
  {
    yield return this.ITruePlay(index, animaname, null);
  }

  /// <summary>
  /// start runs first, then the animation begins, then the coroutine yields each frame until
  /// istrueanima is false.
  /// </summary>
  private IEnumerator ITruePlay(int index, string animaname, System.Action start)
  {
    if (start != null)
      start();
    this.TrueAnima(index, animaname);
    while (this.istrueanima)
      yield return null;
  }

  private void CommonSpriteDisable()
  {
    this.paper.enabled = false;
    this.blood.enabled = false;
  }

  /// <summary>
  /// Type 1 plays the bad result's position and alpha tweens. Type 2 and type 3 start their
  /// typewriter effects. Any other value does nothing here.
  /// </summary>
  public void UIBgTweenFinish()
  {
    if (PlayerPrefs.GetInt("EDタイプ") == 1)
      this.baded.uiresult.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
    else if (PlayerPrefs.GetInt("EDタイプ") == 2)
    {
      this.normaled.effect.Play();
    }
    else
    {
      if (PlayerPrefs.GetInt("EDタイプ") != 3)
        return;
      this.trueed.effect.Play();
    }
  }

  public void TypewriterFinish()
  {
    this.StartCoroutine(this.ITypewriterFinish());
  }

  /// <summary>
  /// After 2s, fades the typewriter effect out over 0.5s. It then shows the result panel if "アンケート"
  /// is 1, and otherwise shows the questionnaire. Type 1 and any value other than 2 or 3 exit
  /// without doing anything.
  /// </summary>
  private IEnumerator ITypewriterFinish()
  {
    yield return CoroutineCommon.Wait(2f);
    if (PlayerPrefs.GetInt("EDタイプ") == 2)
    {
      yield return this.normaled.effect.IFadeout(0.5f);
      if (PlayerPrefs.GetInt("アンケート", 0) == 1)
        this.normaled.uiresult.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
      else
        this.enquete.body.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
    }
    else
    {
      if (PlayerPrefs.GetInt("EDタイプ") != 3)
        yield break;
      yield return this.trueed.effect.IFadeout(0.5f);
      if (PlayerPrefs.GetInt("アンケート", 0) == 1)
        this.trueed.uiresult.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
      else
        this.enquete.body.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
    }
  }

  public void OnHome()
  {
    // A tap while any fade is running does nothing, so a second transition is not started on top
    // of one in progress.
    if (CameraFade.IsActive)
      return;
    this.StartCoroutine(this.IOnButton("Home"));
  }

  /// <summary>
  /// Waits for the "btn" clip length, or 0.2s when Play returns null, so the sound plays before the
  /// fade locks and a 0.5s transition loads scenename.
  /// </summary>
  private IEnumerator IOnButton(string scenename, IEnumerator ienumerator = null)
  {
    AudioObject audio = AudioController.Play("btn");
    yield return new WaitForSeconds(audio == null ? 0.2f : audio.clipLength);
    CameraFade.IsFadeLock = true;
    yield return CameraFade.Trans(0.5f, scenename);
  }

  /// <summary>
  /// The questionnaire colliders were disabled in Start; they are enabled only once the dialog has
  /// tweened in.
  /// </summary>
  public void DialogTweenFinish()
  {
    this.enquete.CollActive(true);
  }

  /// <summary>
  /// contents[0] is the first question. Yes moves to contents[1] and no to contents[2]; both of
  /// those lead to contents[3], which OnDialogClose hides.
  /// </summary>
  public void OnFirstYes()
  {
    if (SingletonMonoBehaviour<AudioController>.Instance != null)
      AudioController.Play("btn");
    this.enquete.contents[0].SetActive(false);
    this.enquete.contents[1].SetActive(true);
  }

  public void OnFirstNo()
  {
    if (SingletonMonoBehaviour<AudioController>.Instance != null)
      AudioController.Play("btn");
    this.enquete.contents[0].SetActive(false);
    this.enquete.contents[2].SetActive(true);
  }

  public void OnReviewYes()
  {
    if (SingletonMonoBehaviour<AudioController>.Instance != null)
      AudioController.Play("btn");
    // Opens the URL stored under "reviewurl", then reuses OnReviewNo to advance the dialog, which
    // plays the button sound a second time.
    Application.OpenURL(PlayerPrefs.GetString("reviewurl"));
    this.OnReviewNo();
  }

  public void OnReviewNo()
  {
    if (SingletonMonoBehaviour<AudioController>.Instance != null)
      AudioController.Play("btn");
    this.enquete.contents[1].SetActive(false);
    this.enquete.contents[3].SetActive(true);
  }

  public void OnMailYes()
  {
    if (SingletonMonoBehaviour<AudioController>.Instance != null)
      AudioController.Play("btn");
    string to = "support@mail.example";
    // The subject is joined from fixed text pieces and escaped with MyEscapeURL before being
    // appended to a mailto link.
    string subject = PublicMethod.StringBuild("android", " ", "1.0.0", " ", "ひとよざくら", "：不具合報告");
    string escaped = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(subject));
    string url = PublicMethod.StringBuild("mailto:", to, "?subject=", escaped);
    Application.OpenURL(url);
    this.OnMailNo();
  }

  public void OnMailNo()
  {
    if (SingletonMonoBehaviour<AudioController>.Instance != null)
      AudioController.Play("btn");
    this.enquete.contents[2].SetActive(false);
    this.enquete.contents[3].SetActive(true);
  }

  public void OnDialogClose()
  {
    if (SingletonMonoBehaviour<AudioController>.Instance != null)
      AudioController.Play("btn");
    // Storing 1 here makes ITypewriterFinish show the result panel instead of the questionnaire on
    // later runs.
    PlayerPrefs.SetInt("アンケート", 1);
    this.enquete.contents[3].SetActive(false);
    this.enquete.body.IsActive = false;
    // Type 1 shows nothing further after closing.
    if (PlayerPrefs.GetInt("EDタイプ") == 2)
      this.normaled.uiresult.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
    else if (PlayerPrefs.GetInt("EDタイプ") == 3)
      this.trueed.uiresult.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
  }

  /// <summary>
  /// The nested classes are serializable so their fields can be set in the inspector. eyes needs at
  /// least two entries for the bad ending's entry 21.
  /// </summary>
  [Serializable]
  private class BadObj
  {
    public GameObject body;
    public GameObject result;
    public List<SpriteRenderer> eyes;
    public GameObject kaho;
    public TweenObj uiresult;
    public TweenAlpha hint;
  }

  [Serializable]
  private class NormalObj
  {
    public GameObject body;
    public GameObject result;
    public SpriteRenderer riko;
    public SpriteRenderer rei;
    public TweenObj uiresult;
    public UILabelTypewriter effect;
  }

  [Serializable]
  private class TrueObj
  {
    public GameObject body;
    public GameObject result;
    public SpriteRenderer riko;
    public SpriteRenderer rei;
    public SpriteRenderer bg;
    public HSV bghsv;
    public TweenObj uiresult;
    public UILabelTypewriter effect;
    /// <summary>
    /// ITrueStart plays indexes 0 to 2, so this list needs at least three entries.
    /// </summary>
    public List<Animation> animas;
  }

  [Serializable]
  private class EnqueteObj
  {
    public TweenObj body;
    public List<GameObject> contents;
    public List<Collider2D> buttons;

    /// <summary>
    /// Sets every listed collider to isenable; an empty list does nothing.
    /// </summary>
    public void CollActive(bool isenable)
    {
      for (int index = 0; index < this.buttons.Count; ++index)
        this.buttons[index].enabled = isenable;
    }
  }
}
