/*
 * Drives the home screen. Start waits for the XML load coroutine, then initialises the ad
 * singletons (where they exist), the escape banner and the package view, and shows the clear
 * marker from a saved flag. It then unlocks the camera fade and waits for the fade to finish
 * before choosing what to display. The package path loads a web view, and falls back to banners
 * plus the title only when that load fails. The button handlers share the istap, isotherescape and
 * CameraFade.IsActive guards, so only one scene transition starts through IOnButton.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ホーム画面
/// </summary>
public class Home : MonoBehaviour
{
    [SerializeField]
    private ActPackage actpackage;
    [SerializeField]
    private AdEscapeBaner escape;
    [SerializeField]
    private GameObject title;
    [SerializeField]
    private GameObject clearobj;

    /// <summary>
    /// Set by the first accepted transition button and never cleared in this class, so later
    /// presses on this screen are ignored.
    /// </summary>
    private bool istap = false;
    /// <summary>
    /// Cached from EnableDisplay in Start; ActpackageShow reads it to choose between the web view
    /// and the title.
    /// </summary>
    private bool ispackage;
    /// <summary>
    /// Set once the other-escape link is opened; from then on it blocks the start, select, continue
    /// and yes buttons.
    /// </summary>
    private bool isotherescape;

    private IEnumerator Start()
    {
        yield return CoroutineCommon.Start(LoadXmlUtility.ILoad());

        if(AdInterstitial.Instance != null)
        {
            AdInterstitial.Instance.Init();
        }

        if (AdManager.Instance != null)
        {
            AdManager.Instance.Init();
        }
        escape.Init();
        ispackage = actpackage.EnableDisplay();
        // The marker shows only when the stored int is exactly 1; a missing key reads as 0, which
        // hides it.
        clearobj.SetActive(PlayerPrefs.GetInt("stage7_clear", 0) == 1);

        // The fade is unlocked here and locked again in IOnButton just before the scene
        // transition.
        CameraFade.IsFadeLock = false;
        yield return new WaitWhile(() => CameraFade.IsActive);

        ActpackageShow();
    }

    public void ActpackageShow()
    {
        if (ispackage)
        {
            // The callback is assigned before LoadUniWebView. On success the title stays hidden
            // until OnActPackageClose shows it.
            actpackage.OnUniWebComplete = (success) =>
            {
                if(!success)
                {
                    AdShow();
                    TitleShow();
                }
            };
            actpackage.LoadUniWebView();
        }
        else
        {
            TitleShow();
        }
    }

    private void AdShow()
    {
        if(AdManager.Instance != null)
        {
            AdManager.Instance.BannerShow("上段バナー");
            AdManager.Instance.BannerShow("下段バナー");
        }
    }

    private void TitleShow()
    {
        escape.Show();
        title.SetActive(true);
    }

    /// <summary>
    /// This is the route to the title when the package web view loaded successfully.
    /// </summary>
    public void OnActPackageClose()
    {
        AudioController.Play("item_up");
        actpackage.Close();
        TitleShow();
    }

    /// <summary>
    /// ゲームスタートボタン
    /// </summary>
    public void OnGameStart()
    {
        if (CameraFade.IsActive || istap || isotherescape)
        {
            return;
        }
        istap = true;
        StartCoroutine(IOnButton("Stage01"));
    }

    /// <summary>
    /// ステージセレクトボタン
    /// </summary>
    public void OnStageSelect()
    {
        if (CameraFade.IsActive || istap || isotherescape)
        {
            return;
        }
        istap = true;
        StartCoroutine(IOnButton("Select"));
    }

    /// <summary>
    /// 他脱出バナー選択
    /// </summary>
    public void OnOtherEscape()
    {
        isotherescape = true;
        // The URL is opened without the fade or istap checks; the flag set above only affects the
        // transition buttons.
        string url = string.Empty;
        url = "https://otherescape.example/";
        Application.OpenURL(url);
    }

    /// <summary>
    /// If AdManager.IsAd is set it hides the escape banner, otherwise it hides banners with an
    /// empty name. It then stops the music, plays a sound and waits for it, locks the fade and
    /// moves to scenename over 0.5 seconds. isstart selects the "start" sound, which only OnYes
    /// requests.
    /// </summary>
    private IEnumerator IOnButton(string scenename, bool isstart = false)
    {
        if (AdManager.Instance != null)
        {
            if (AdManager.IsAd)
            {
                escape.Hide();
            }
            else
            {
                AdManager.Instance.BannerHide(string.Empty);
            }
        }

        if (AudioController.Instance != null)
        {
            AudioController.StopMusic(0.1f);
        }

        var audio = AudioController.Play(isstart ? "start" : "item_up");
        // The wait matches the sound, e.g. a 0.8 s clip delays the fade by 0.8 s; a null result
        // from Play waits 0.2 s instead.
        yield return new WaitForSeconds(audio == null ? 0.2f : audio.clipLength);

        CameraFade.IsFadeLock = true;
        yield return CameraFade.Trans(0.5f, scenename);
    }

    public void OnMail()
    {
        // Ignored while a fade runs or after a transition button was accepted.
        if (CameraFade.IsActive || istap)
        {
            return;
        }

        //タップ音
        AudioController.Play("item_up");

        //リンク先のアドレス
        var mailaddress = "bugreport@escapegame.example";
        //リンク先の件名
        var mailsubject = PublicMethod.StringBuild("android"," ","1.0.0"," ","ひとよざくら","：不具合報告");
        // The subject holds spaces and Japanese text, so it is escaped before being joined into
        // the mailto URL.
        var mailsubject_ec = PublicMethod.MyEscapeURL(mailsubject);

        //上記 3つの内容を合成
        var url = PublicMethod.StringBuild("mailto:" , mailaddress , "?subject=" , mailsubject_ec);
        Application.OpenURL(url);
    }

    public void OnContinue()
    {
        // Same guards and target as OnGameStart; it loads Stage01 without resetting saved data.
        if (CameraFade.IsActive || istap || isotherescape)
        {
            return;
        }
        istap = true;
        StartCoroutine(IOnButton("Stage01"));
    }

    /// <summary>
    /// コンティニューはい
    /// </summary>
    public void OnYes()
    {
        if (CameraFade.IsActive || istap || isotherescape)
        {
            return;
        }
        istap = true;
        // Resets the saved data for Stage01 before loading it, with the start sound instead of the
        // tap sound.
        EscapeSystem.SaveDataUtility.InitData(new string[]
        {
                "Stage01",
        });
        StartCoroutine(IOnButton("Stage01", true));
    }

    /// <summary>
    /// コンティニューいいえ
    /// </summary>
    public void OnNo()
    {
        // Only checks the guards; no action follows.
        if (CameraFade.IsActive || istap || isotherescape)
        {
            return;
        }
    }

    //アプリプライバシーポリシー
    public void OpenPolicy()
    {
        Application.OpenURL("https://escapegame.example/api/template/escape/privacypolicy.html");
    }
}
