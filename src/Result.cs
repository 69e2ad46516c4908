/*
 * Runs the clear scene. It unlocks and waits out the camera fade, shows the "ed" event text, runs
 * a 2s transition and fades in the clear logo. Buttons then hide the clear panel and play the
 * fairy tween, open the review URL or a mailto link, or move to the Home or Select scene.
 */
using EscapeSystem;
using System;
using System.Collections;
using UI;
using UnityEngine;

public class Result : MonoBehaviour
{
  [SerializeField]
  private UIToolBar toolbar;
  [SerializeField]
  private UITextWindow textwindow;
  [SerializeField]
  private TweenAlpha clearlogo;
  [SerializeField]
  private TweenAlpha fairy;
  [SerializeField]
  private GameObject cleargui;
  /// <summary>
  /// Set by the first Home or Select tap and never cleared, so only one scene change can start from
  /// this scene.
  /// </summary>
  private bool istap;

  private IEnumerator Start()
  {
    this.toolbar.Init();
    this.textwindow.Init(null);
    CameraFade.IsFadeLock = false;
    while (CameraFade.IsActive)
      yield return null;
    yield return CoroutineCommon.Wait(1f);
    yield return this.textwindow.OnEventShow("ed", "エンディング");
    yield return CoroutineCommon.Wait(1f);
    yield return CameraFade.Trans(2f, 0.5f);
    this.clearlogo.PlayForward();
  }

  public void OnClearGUI()
  {
    this.cleargui.SetActive(false);
    this.fairy.PlayForward();
  }

  public void OnReview()
  {
    this.OnClearGUI();
    if (SingletonMonoBehaviour<AudioController>.Instance != null)
      AudioController.Play("item_up");
    // Records the review choice and sets AdInterstitial.IsExclusion before opening the stored URL.
    PlayerPrefs.SetInt("レビュー", 1);
    AdInterstitial.IsExclusion = true;
    Application.OpenURL(PlayerPrefs.GetString("reviewurl"));
  }

  public void OnNotReview()
  {
    this.OnClearGUI();
  }

  public void OnHome()
  {
    if (CameraFade.IsActive || this.istap)
      return;
    this.istap = true;
    this.StartCoroutine(this.OnButton("Home"));
  }

  public void OnSelect()
  {
    if (CameraFade.IsActive || this.istap)
      return;
    this.istap = true;
    this.StartCoroutine(this.OnButton("Select"));
  }

  public void OnMail()
  {
    this.OnClearGUI();
    AudioController.Play("item_up");
    string to = "support@mail.example";
    string subject = PublicMethod.StringBuild("android", " ", "1.0.0", " ", "ひとよざくら", "：不具合報告");
    string escaped = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(subject));
    string url = PublicMethod.StringBuild("mailto:", to, "?subject=", escaped);
    Application.OpenURL(url);
  }

  /// <summary>
  /// Waits for the "item_up" clip length, or no time when Play returns null, then locks the fade
  /// and transitions over 0.5s.
  /// </summary>
  private IEnumerator OnButton(string scenename, IEnumerator ienumerator = null)
  {
    AudioObject audio = AudioController.Play("item_up");
    yield return new WaitForSeconds(audio != null ? audio.clipLength : 0.0f);
    CameraFade.IsFadeLock = true;
    yield return CameraFade.Trans(0.5f, scenename);
  }
}
