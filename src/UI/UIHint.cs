/*
 * Hint panel that downloads the scene's hint text and shows it, then unlocks the answer either at
 * once, when the scene's answer flag is already saved in Session, or after a rewarded video. Init
 * starts the IDataDL coroutine; OnHint and OnMovieDialog start it again and return without doing
 * anything else while isdlfinish is still false. The video dialog is run by the dialogframe tween:
 * OnMovieDialog plays it forward, OnMovieNo plays it in reverse, and DialogTweenFinish alternates
 * on isdialogframe to tell the opened end from the closed end. Show and Close switch the ad layout
 * between a rectangle ad and the two banners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class UIHint : MonoBehaviour, IUIObject
    {
        /// <summary>
        /// Groups the scene references for the hint, answer and dialog panels; the three
        /// Is...Active properties map straight onto activeSelf and SetActive of those objects.
        /// </summary>
        [Serializable]
        public class Sakura
        {
            [SerializeField]
            private GameObject hintobj;
            [SerializeField]
            private GameObject answerobj;
            [SerializeField]
            private GameObject dialog;

            public GameObject dialog_bgcoll;
            public bool isad { get; set; }
            public TweenPosition dialogframe;

            public List<GameObject> dialog_buttons;
            public GameObject dialogclose_button;

            public UILabel infolabel;

            public UILabel hinttext;

            public UIScrollView scrollview;

            public UILabel answertext;
            public string answertag { get; set; }
            /// <summary>
            /// Flipped by DialogTweenFinish: false means the next call handles the dialog having
            /// opened, true means it handles the dialog having closed.
            /// </summary>
            public bool isdialogframe;
            /// <summary>
            /// Set by OnMovieDialog when no ad is ready, so that only the close button appears
            /// instead of the yes/no buttons.
            /// </summary>
            public bool iserr;

            public bool IsHintActive
            {
                get { return hintobj.activeSelf; }
                set { hintobj.SetActive(value); }
            }

            public bool IsDialogActive
            {
                get { return dialog.activeSelf; }
                set { dialog.SetActive(value); }
            }

            public bool IsAnswerActive
            {
                get { return answerobj.activeSelf; }
                set { answerobj.SetActive(value); }
            }

            public void DialogButtonActive(bool isactive)
            {
                for (int i = 0; i < dialog_buttons.Count; i++)
                    dialog_buttons[i].SetActive(isactive);
            }
        }

        [SerializeField]
        private GameObject body;
        [SerializeField]
        private EscapeSystem.HintTextDL hintdl;
        [SerializeField]
        private string[] paths;

        [SerializeField]
        private Sakura sakura;
        /// <summary>
        /// Becomes true once the download finishes and is never reset in this class, so later taps
        /// skip the download.
        /// </summary>
        private bool isdlfinish;
        private int stageindex;
        private bool isdlstart;


        public bool IsActive
        {
            get { return body.activeSelf; }
            set { body.SetActive(value); }
        }

        public void Init(BaseGameManager _manager)
        {
            stageindex = SceneMerge.GetActiveSceneID();
            CoroutineCommon.Start(IDataDL());
            sakura.DialogButtonActive(false);

            // A dialog still open from an earlier use is hidden, and its background collider
            // object is switched on.
            if (sakura.IsDialogActive)
            {
                sakura.IsDialogActive = false;
                sakura.dialog_bgcoll.SetActive(true);
            }
        }

        /// <summary>
        /// isdlstart keeps a second call from starting another download while one is running; calls
        /// during a download just yield once.
        /// </summary>
        private IEnumerator IDataDL()
        {
            if(!isdlstart)
            {
                isdlstart = true;

                // The coroutine waits on whatever hintdl.Init returns before reading any data;
                // isdlstart is released before isdlfinish is set.
                yield return hintdl.Init(paths);
                isdlstart = false;
                isdlfinish = true;


                // The tag is built from the "hint_" prefix and the active scene ID formatted with
                // "d2", which is the same scheme the answer tags use.
                var datatag = SceneMerge.GetActiveSceneID("hint_", "d2");
                sakura.hinttext.text = hintdl.GetData(datatag, -1);
            }

            // This line runs on both paths, so a call made during a download just yields once and
            // ends.
            yield return null;
        }

        /// <summary>
        /// Shows the answer only if this scene's answer flag is already true in Session; otherwise
        /// it only plays the sound.
        /// </summary>
        public void OnHint(int index)
        {
            if (!isdlfinish)
            {
                CoroutineCommon.Start(IDataDL());
                return;
            }

            AudioController.Play("item_up");
            var answertag = SceneMerge.GetActiveSceneID("answer_", "d2");
            if (Session.GetBool(answertag))
            {
                sakura.answertag = answertag;
                AnswerShow();
            }
            else
            {                
            }
        }

        public void OnMovieDialog()
        {
            if(!isdlfinish)
            {
                CoroutineCommon.Start(IDataDL());
                return;
            }

            AudioController.Play("item_up");
            var answertag = SceneMerge.GetActiveSceneID("answer_", "d2");
            if (Session.GetBool(answertag))
            {
                sakura.answertag = answertag;
                AnswerShow();
            }
            else
            {
                // ムービーが無かったら
                if( !UnityAdsUtility.IsReady() && !Maio.CanShow() )
                {
                    sakura.iserr = true;
                    sakura.infolabel.text = "しばらく時間をおいて\n再度このページをお開き下さい。";
                }
                else
                {
                    sakura.iserr = false;
                    // Stored so that MovieFinish and then AnswerShow know which Session key to set
                    // and which text to load.
                    sakura.answertag = answertag;
                }
                sakura.IsDialogActive = true;
                sakura.dialogframe.PlayForward();
            }
        }

        /// <summary>
        /// The first call after the dialog opens shows the yes/no buttons, or only the close button
        /// when iserr is set; the next call hides the dialog and resets the flag.
        /// </summary>
        public void DialogTweenFinish()
        {
            if(!sakura.isdialogframe)
            {
                sakura.isdialogframe = true;
                if(!sakura.iserr)
                    sakura.DialogButtonActive(true);
                else
                    sakura.dialogclose_button.SetActive(true);
            }
            else
            {
                sakura.isdialogframe = false;
                sakura.IsDialogActive = false;
            }
        }

        /// <summary>
        /// Saving the flag as true means later OnHint or OnMovieDialog calls show the answer at
        /// once without a video.
        /// </summary>
        private void AnswerShow()
        {
            Session.SetBool(sakura.answertag, true);
            sakura.answertext.text = hintdl.GetData(sakura.answertag);
            sakura.answertext.overflowMethod = UILabel.Overflow.ResizeHeight;
            sakura.IsHintActive = false;
            sakura.IsAnswerActive = true;
            // The scroll view is reset after the label is resized, so the new answer starts at its
            // scroll origin.
            sakura.scrollview.ResetPosition();
        }

        public void OnAnswerClose()
        {
        }

        /// <summary>
        /// MovieFinish is registered both as the Unity Ads finish handler and as the Maio reward
        /// handler before UnityAdsShow is called, so either network's completion reveals the
        /// answer.
        /// </summary>
        public void OnMovieYes()
        {
            sakura.DialogButtonActive(false);
            AudioController.Play("item_up");

            Singleton<AdInterstitial>.Instance.SetUnityAdsEventFinished(() =>
            {
                MovieFinish();
            });


            Singleton<AdInterstitial>.Instance.OnMaioReward = () =>
            {
                MovieFinish();
            };
            Singleton<AdInterstitial>.Instance.UnityAdsShow();
            AdInterstitial.IsExclusion = true;
        }

        /// <summary>
        /// Hides the buttons and reverses the tween; if DialogTweenFinish runs when the reverse
        /// ends, isdialogframe is true and the dialog is hidden.
        /// </summary>
        public void OnMovieNo()
        {
            sakura.DialogButtonActive(false);
            AudioController.Play("close");
            sakura.dialogframe.PlayReverse();
        }

        /// <summary>
        /// Hides the dialog directly, without the reverse tween, and then shows the answer.
        /// </summary>
        private void MovieFinish()
        {
            sakura.IsDialogActive = false;
            AnswerShow();
        }
        /// <summary>
        /// The banner is hidden and the rectangle ad shown only when an AdManager instance exists.
        /// </summary>
        public void Show()
        {
            AudioController.Play("item_up");
            IsActive = true;

            if (Singleton<AdManager>.Instance != null)
            {
                Singleton<AdManager>.Instance.BannerHide(string.Empty);
                Singleton<AdManager>.Instance.RectangleShow("上レクタングル");
            }
        }

        /// <summary>
        /// Reverses the ad changes made in Show: the rectangle ad is hidden and both banners are
        /// shown.
        /// </summary>
        public void Close()
        {
            AudioController.Play("close");
            IsActive = false;

            if (Singleton<AdManager>.Instance != null)
            {
                Singleton<AdManager>.Instance.RectangleHide(string.Empty);
                Singleton<AdManager>.Instance.BannerShow("上段バナー");
                Singleton<AdManager>.Instance.BannerShow("下段バナー");
            }
        }
    }
}
