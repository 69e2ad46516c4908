/*
 * Runs the stage-clear sequence. A dark fade fades in, then the clear button fades in and becomes
 * tappable, and tapping it fades the button out before a caller-supplied action runs. EventStart
 * records the clear and shows the clear screen, and the Home, Select, Retry and Next buttons start
 * a camera fade toward another scene. Init must run before FadeInit, and FadeInit before FadeStart
 * or OnClearButton, because those calls play the tweens that the earlier ones create.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
	public class UIStageClear : MonoBehaviour, IUIObject
	{
		#region Parameter

		[MyRange(0,1)]
		[SerializeField]
		private float fadealpha = 0.3f;

		[SerializeField]
		private GameObject panel;

		[SerializeField]
		private GameObject clearfade;
		[SerializeField]
		private GameObject fadesprite;

		[SerializeField]
		private TweenAlpha clearbutton;
		[SerializeField]
		private GameObject clearobj;
		
		private BaseGameManager manager;
		private List<TweenAlpha> clearfades = new List<TweenAlpha>();
		private TweenAlpha re_clearbutton;

		private Collider2D coll_clearbutton;

		private int stageid;

		private bool istap;

		private bool isclearbutton;
		
		#endregion

		public bool IsActive
		{
			get
			{
				return panel.activeSelf;
			}
			set
			{
				panel.SetActive(value);
			}
		}
		public bool IsFadeScreen
		{
			get
			{
				return clearfade.activeSelf;
			}
			set
			{
				// Setting true also shows the panel if it is hidden. Setting false never hides the
				// panel, only the fade object.
				if(!IsActive) IsActive = value;
				clearfade.SetActive(value);
			}
		}
		public bool IsClearScreen
		{
			get
			{
				return clearobj.activeSelf;
			}
			set
			{
				if(!IsActive) IsActive = value;
				clearobj.SetActive(value);
			}
		}

		public void Init(BaseGameManager _manager)
		{
			manager = _manager;

			var scenename = SceneMerge.GetActiveSceneName().Replace("Stage", string.Empty);
			// Parses what remains of the scene name after "Stage" is removed, so "Stage12" gives
			// 12. TryParse leaves stageid at 0 when the rest is not a number.
			int.TryParse(scenename, out stageid);

			for (int i = 0; i < 1; i++)
			{
				clearfades.Add(fadesprite.AddComponent<TweenAlpha>());
				clearfades[i].enabled = false;
			}
			coll_clearbutton = clearbutton.GetComponent<Collider2D>();
			coll_clearbutton.enabled = false;
		}

		public void FadeInit(float fadetime, System.Action action)
		{
			// The dark fade always takes 0.5 seconds; fadetime only sets the button's fade-out.
			clearfades[0].duration = 0.5f;
			clearfades[0].from = 0;
			clearfades[0].to = fadealpha;

			clearfades[0].SetOnFinished(() =>
			{
				// Once the dark fade ends, the block passed to CoroutineCommon.Wait fades the
				// clear button in and enables its collider.
				CoroutineCommon.Wait(() => 
				{
					clearbutton.PlayForward();
					coll_clearbutton.enabled = true;
				});
			});
			re_clearbutton = clearbutton.gameObject.AddComponent<TweenAlpha>();
			re_clearbutton.enabled = false;
			re_clearbutton.duration = fadetime;
			// The fade-out starts from the alpha the button's fade-in ends at.
			re_clearbutton.from = clearbutton.to;
			re_clearbutton.to = 0;
			re_clearbutton.AddOnFinished(() =>
			{
				IsFadeScreen = false;
				action();
			});
		}

		public void FadeStart()
		{
			IsFadeScreen = true;
			clearfades[0].PlayForward();
		}

		public void OnClearButton()
		{
			// isclearbutton is not reset in this class, so the button responds once.
			if(isclearbutton) return;
			if(SingletonMonoBehaviour<AudioController>.Instance != null)
			{
				AudioController.Play("item_up");
			}
			coll_clearbutton.enabled = false;
			isclearbutton = true;
			re_clearbutton.PlayForward();
		}

		public void EventStart()
		{
			AudioController.Play("clear");


			//ステージクリアログを送信
			var data = new ActTransmission.PostData("clearstage", stageid);
			// The log uses the stageid parsed from the scene name in Init. The next line replaces
			// it with SceneMerge.GetActiveSceneID() for the PlayerPrefs keys.
			StartCoroutine(ActTransmission.DataTransmission.LogToServer(data));

			stageid = SceneMerge.GetActiveSceneID();
			//ステージの解放記録
			var releasetag = PublicMethod.StringBuild("stage" , stageid + 1 , "_release");
			// Marks the next stage released and this one cleared, each as a PlayerPrefs int of 1.
			PlayerPrefs.SetInt(releasetag, 1);
			//ステージのクリア記録
			var clearkeytag = PublicMethod.StringBuild("stage" , stageid , "_clear");
			PlayerPrefs.SetInt(clearkeytag, 1);

			IsClearScreen = true;

			//広告表示
			if(Singleton<AdManager>.Instance != null)
			{
				Singleton<AdManager>.Instance.RectangleShow("レクタングル");
			}
		}
		#region button
		public void OnHome()
		{
			if(CameraFade.IsActive || istap) return;
			// istap is set before the coroutine starts and is not cleared here, so only the first
			// of these buttons takes effect.
			istap = true;
			StartCoroutine(OnButton("Home"));
		}

		public void OnSelect()
		{
			if(CameraFade.IsActive || istap) return;
			istap = true;
			StartCoroutine(OnButton("Select"));
		}

		public void OnRetry()
		{
			if(CameraFade.IsActive || istap) return;
			istap = true;
			StartCoroutine(OnButton(SceneMerge.GetActiveSceneName()));
		}

		public void OnNext()
		{
			if(CameraFade.IsActive || istap) return;
			istap = true;
			StartCoroutine(OnButton(SceneMerge.NextStageSceneName()));
		}

		public void OnMail()
		{
			//インタースティシャル広告非表示にするように
			AdInterstitial.IsExclusion = true;
			if(SingletonMonoBehaviour<AudioController>.Instance != null)
			{
				AudioController.Play("item_up");
			}
			var mailaddress = "support@studio.example";
	        var subject = PublicMethod.StringBuild("android", " ", "1.0.0", " ", "ひとよざくら", "：不具合報告");
	        subject = PublicMethod.StringBuild(subject.MyEscapeURL());
	        // Opens a mailto link whose subject is a fixed string escaped with MyEscapeURL.
	        var url = PublicMethod.StringBuild("mailto:", mailaddress, "?subject=", subject);
	        Application.OpenURL(url);
		}
		public void OnSNS()
		{
		}
		#endregion

		private IEnumerator OnButton(string scenename, IEnumerator ienumerator = null)
		{
			if(Singleton<AdManager>.Instance != null)
			{
				Singleton<AdManager>.Instance.BannerHide();
				Singleton<AdManager>.Instance.RectangleHide();
			}
			//最後になるボタンにのみ音を鳴らす
			var audio = AudioController.Play("item_up");
			// The fade flags are set before CameraFade.Trans is given 0.5 and the target scene
			// name.
			CameraFade.IsLoadingTextShow = true;
			CameraFade.IsFadeLock = true;
			yield return CameraFade.Trans(0.5f, scenename);
		}
	}
}
