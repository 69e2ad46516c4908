/*
 * Drives the stage select screen: it unlocks stage buttons from saved flags, runs the camera fade,
 * may show an interstitial ad, emits a particle where the player touches, and loads the chosen
 * scene. The button handlers check CameraFade.IsActive and the shared istap flag, so only one tap
 * starts a transition. That transition sets CameraFade.IsFadeLock before changing scene.
 */
namespace UI.StageSelect
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// ステージセレクト画面のUI
	/// </summary>
	public class UIStageSelect : MonoBehaviour
	{
		private bool istap;

		[SerializeField]
		private Sakura sakura;

		private float starttime;
		private float diff;


		[Serializable]
		public class Sakura
		{
			[MyRange(0.01f, 1f)]
			public float effect_interval;
			public List<UI2DSprite> buttons;
			public ParticleSystem effect;
			public Camera camera;
		}

		void Awake()
		{
			// Marks stage 1 as released whenever no saved flag exists, so at least one stage can
			// be played.
			if(!PlayerPrefs.HasKey("stage1_release")){
				PlayerPrefs.SetInt("stage1_release", 1);
			}
		}

		// Use this for initialization
		IEnumerator Start()
		{
			if(!CameraFade.IsActive){
				CameraFade.SetCameraActive(true);
			}

			yield return StartCoroutine(Init());

			// IOnButton sets this lock before leaving a scene; a set lock skips the 0.5 s fade and
			// is cleared so the next Start fades normally.
			if(!CameraFade.IsFadeLock){
				yield return CameraFade.Start(CameraFade.Mode.Out, 0.5f);
			}else{
				CameraFade.IsFadeLock = false;
			}

			// Random.Range(0, 100) yields 0 to 99, so the saved rate acts as a percentage: the
			// default of 20 shows the ad for 20 of the 100 possible values.
			if(Singleton<AdInterstitial>.Instance != null && UnityEngine.Random.Range(0, 100) < PlayerPrefs.GetInt("stselect_showrate", 20)){
				Singleton<AdInterstitial>.Instance.StageSelectAdShow();
			}
		}


		/// <summary>
		/// 初期処理
		/// </summary>
		IEnumerator Init()
		{
			// The loop starts at index 1, so button 0 is left as placed; button i is unlocked by
			// the flag of stage i + 1, e.g. index 2 reads stage3_release.
			int count = 1;
			while(count < sakura.buttons.Count){
				int stageid = count;
				int release_stageid = stageid + 1;
				if(release_stageid <= sakura.buttons.Count){
					string releasetag = PublicMethod.StringBuild("stage", release_stageid, "_release");
					bool isrelease = PlayerPrefs.GetInt(releasetag, 0) == 1;

					sakura.buttons[count].SetActive(true, isrelease);
					// Locked buttons also lose their collider so they cannot be tapped.
					sakura.buttons[count].GetCollider2D().enabled = isrelease;
				}

				count++;
			}

			yield return null;
		}


		void Update()
		{
			// A press emits at once; holding emits again every effect_interval seconds of real
			// time, e.g. 0.2 gives about five more per second held.
			if(Input.GetMouseButtonDown(0)){
				EffectStart();
				starttime = Time.realtimeSinceStartup;
			}

			if(Input.GetMouseButton(0)){
				float diff = Time.realtimeSinceStartup - starttime;

				if(diff >= sakura.effect_interval){
					EffectStart();
					starttime = Time.realtimeSinceStartup;
				}
			}
		}


		private void EffectStart()
		{
			// ScreenToWorldPoint reads z as the distance from the camera; mousePosition has z 0,
			// so the added forward vector supplies it, which is 10 units when the camera faces +z.
			var screen_pos = sakura.camera.ScreenToWorldPoint(
									Input.mousePosition + 
									sakura.camera.transform.forward * 10f);

			sakura.effect.transform.position = screen_pos;
			sakura.effect.Emit(1);
		}

		/// <summary>
		/// ステージボタンを押した時の処理
		/// </summary>
		/// <param name="index">ステージ番号</param>
		public void OnStage(int index)
		{
			if(CameraFade.IsActive || istap) return;

			// An index of 3 becomes "Stage03"; a name that SceneMerge does not recognise as a
			// stage falls back to Home.
			string scenename = PublicMethod.StringBuild("Stage", index.ToString("d2"));
			scenename = SceneMerge.IsStage(scenename) ? scenename : "Home";
			StartCoroutine(IOnButton(scenename));
		}

		/// <summary>
		/// ホームボタンを押した時の処理
		/// </summary>
		public void OnHome()
		{
			if(CameraFade.IsActive || istap) return;

			StartCoroutine(IOnButton("Home"));
		}


		private IEnumerator IOnButton(string scenename)
		{
			// istap is never reset here, so once a transition starts, further taps on this screen
			// are ignored.
			istap = true;
			AudioController.Play(scenename.Contains("Stage") ? "start" : "item_up");
			CameraFade.IsFadeLock = true;
			yield return CameraFade.Trans(1f, scenename);
		}
	}
}
