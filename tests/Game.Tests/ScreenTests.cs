/*
 * Exercises the opening, stage select, stage clear, ending and result screens, each inside a small
 * scene made by a static builder that stores the parts the test later presses or inspects. Tests
 * start these scenes through Run, call the screens' handlers directly or through Player.Press, and
 * check PlayerPrefs keys, opened URLs, posted data and the scenes Host loads. The builders keep
 * their parts in static fields, so each test depends on Run resetting the host and on tests
 * running one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using Example;
using UI;
using UI.StageSelect;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ScreenTests
	{
		/// <summary>
		/// Builds count pages, each a disabled alpha tween from 0 to 1 over 0.5 seconds that
		/// carries a UISprite, so the screen under test has to start each page itself.
		/// </summary>
		static List<TweenAlpha> Pages(Transform parent, int count)
		{
			return Enumerable.Range(0, count).Select(i =>
			{
				var page = Make.Add<TweenAlpha>(Make.Obj("page" + i, parent), "from", 0f, "to", 1f, "duration", 0.5f);
				page.gameObject.AddComponent<UISprite>();
				page.enabled = false;
				return page;
			}).ToList();
		}

		static UIOpening opening;
		static GameObject next, skip;

		static void Opening()
		{
			var go = Make.Obj("Opening");
			next = Make.Obj("Next", go.transform, active: false);
			skip = Make.Obj("Skip", go.transform, active: false);
			opening = Make.Add<UIOpening>(go, "body", go, "nextbutton", next, "skipbutton", skip, "pages", Pages(go.transform, 2));
		}

		/// <summary>
		/// Replaces the load hook with one that still records every scene in Run.Loads and also
		/// samples CameraFade.IsFadeLock at the moment the named scene loads. The result tells
		/// whether the fade was still holding when that scene arrived. It waits up to 20 seconds
		/// and fails if the scene never loads.
		/// </summary>
		static bool HeldAtLoad(string scene)
		{
			bool held = false;
			Host.OnSceneLoaded = name => { Run.Loads.Add(name); if (name == scene) held = CameraFade.IsFadeLock; };
			Assert.True(Host.RunUntil(() => Run.Loads.Contains(scene), 20f));
			return held;
		}

		[Fact]
		public void TheOpeningStepsThroughItsPagesAndLoadsStage01SeenThrough()
		{
			Run.Scene(Opening);
			opening.EventStart();
			// There are two pages, so two presses; after each press the next button is expected to
			// be hidden again.
			for (int i = 0; i < 2; i++)
			{
				Assert.True(Player.Press(next, opening.OnNext));
				Assert.False(next.activeSelf);
			}
			// On a first viewing the skip button never appears.
			Assert.False(skip.activeSelf);
			Assert.True(HeldAtLoad("Stage01"));
			Assert.Equal(1, PlayerPrefs.GetInt("オープニング見た"));
		}

		[Fact]
		public void TheSkipComesAfterTwoSecondsOnceSeenAndSkippingDoesNotMarkItSeen()
		{
			// On an unseen opening, skip stays hidden even 3 seconds in.
			Run.Scene(Opening);
			opening.EventStart();
			Host.RunFor(3f);
			Assert.False(skip.activeSelf);
			Run.Scene(Opening);
			// When the opening is marked as seen before EventStart, skip appears between 1.9 and
			// 2.1 seconds.
			PlayerPrefs.SetInt("オープニング見た", 1);
			opening.EventStart();
			Host.RunFor(1.9f);
			Assert.False(skip.activeSelf);
			Host.RunFor(0.2f);
			// The key is set to 2 before skipping, so a skip that wrote 1 would show up; the key
			// stays at 2.
			PlayerPrefs.SetInt("オープニング見た", 2);
			Assert.True(Player.Press(skip, opening.OnSkip));
			Assert.True(HeldAtLoad("Stage01"));
			Assert.Equal(2, PlayerPrefs.GetInt("オープニング見た"));
		}

		static UIStageSelect select;
		static List<UI2DSprite> stagebuttons;
		static ParticleSystem petals;

		static void Select()
		{
			var go = Make.Obj("Select");
			var cam = Make.Obj("Camera", go.transform).AddComponent<Camera>();
			cam.transform.localPosition = new Vector3(0, 0, -10);
			petals = Make.Obj("Petals", go.transform).AddComponent<ParticleSystem>();
			// Makes seven buttons named stage1 to stage7, so list index i holds stage i+1.
			stagebuttons = Enumerable.Range(0, 7).Select(i => { var b = Make.Obj("stage" + (i + 1), go.transform).AddComponent<UI2DSprite>(); Make.Box(b.gameObject); return b; }).ToList();
			var sakura = new UIStageSelect.Sakura { effect_interval = 0.5f, buttons = stagebuttons, effect = petals, camera = cam };
			select = Make.Add<UIStageSelect>(go, "sakura", sakura);
		}

		[Fact]
		public void StageSelectUnlocksByReleaseKeysAndLoadsAStageOnce()
		{
			// Set before Start so that the test's builder replaces the plain Select scene that
			// Start registers.
			Run.Scenes["Select"] = Select;
			Run.Start("Home");
			PlayerPrefs.SetInt("stage3_release", 1);
			// The select screen is expected to set stage1_release itself. Stage3 at index 2 is
			// white with its collider on, and stage2 at index 1 is gray with its collider off.
			SceneManagerLoad("Select");
			Assert.Equal(1, PlayerPrefs.GetInt("stage1_release"));
			Assert.Equal(Color.white, stagebuttons[2].color);
			Assert.True(stagebuttons[2].GetComponent<Collider2D>().enabled);
			Assert.Equal(Color.gray, stagebuttons[1].color);
			Assert.False(stagebuttons[1].GetComponent<Collider2D>().enabled);
			Host.RunUntil(() => !CameraFade.IsActive);
			// Two stage picks come in the same frame, and only the first one, Stage03, loads.
			select.OnStage(3);
			select.OnStage(1);
			Assert.True(Host.RunUntil(() => Run.Loads.Contains("Stage03"), 20f));
			Assert.DoesNotContain("Stage01", Run.Loads);
		}

		[Fact]
		public void StageSelectSendsAMissingStageHomeAndEmitsPetalsAtTheInterval()
		{
			Run.Scenes["Select"] = Select;
			Run.Start("Select");
			// Holding the mouse emits once at once. The next emission waits for effect_interval
			// 0.5, so there is still one at 0.45 seconds and two by 0.55.
			Host.Mouse(new Vector3(100, 100, 0), true);
			Host.Step();
			Assert.Equal(1, petals.emitted);
			Host.RunFor(0.45f);
			Assert.Equal(1, petals.emitted);
			Host.RunFor(0.1f);
			Assert.Equal(2, petals.emitted);
			Host.Mouse(new Vector3(100, 100, 0), false);
			// There is no stage 9 among the seven buttons, and the select screen sends the player
			// Home.
			select.OnStage(9);
			Assert.True(Host.RunUntil(() => Run.Loads.Contains("Home"), 20f));
		}

		/// <summary>
		/// Loads through Unity's SceneManager instead of Host.Start, then steps two frames.
		/// </summary>
		static void SceneManagerLoad(string scene)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
			Host.Step(2);
		}

		[Fact]
		public void TheStageClearFadesShowsItsButtonAndItsFadeOutRunsTheStagesAction()
		{
			Run.Stage("Stage01");
			var clear = UIScene.clear;
			int actions = 0;
			// The fade lasts one second, and the counter shows how many times the fade-out's
			// action runs.
			clear.FadeInit(1f, () => actions++);
			clear.FadeStart();
			Assert.True(clear.IsFadeScreen);
			var button = UIScene.clearpanel.transform.Find("ClearButton").gameObject;
			Assert.True(Player.Press(button, clear.OnClearButton));
			// A second OnClearButton 0.5 seconds later, during the fade, does not run the action
			// again; after 1.1 seconds in all it has run exactly once.
			Host.RunFor(0.5f);
			clear.OnClearButton();
			Host.RunFor(0.6f);
			Assert.Equal(1, actions);
			Assert.False(clear.IsFadeScreen);
			clear.EventStart();
			Assert.True(clear.IsClearScreen);
			Assert.Equal(1, PlayerPrefs.GetInt("stage1_clear"));
			Assert.Equal(1, PlayerPrefs.GetInt("stage2_release"));
			Assert.Equal("clearstage=1", ActTransmission.DataTransmission.posted.Last());
			Assert.Contains("rectangle:レクタングル", AdManager.Instance.shown);
			clear.OnMail();
			Assert.StartsWith("mailto:support@studio.example?subject=", Host.OpenedURLs.Last());
			// Next and then Home are called in the same frame; Stage02 loads and Home never does.
			clear.OnNext();
			clear.OnHome();
			Assert.True(Host.RunUntil(() => Run.Loads.Contains("Stage02"), 20f));
			Assert.DoesNotContain("Home", Run.Loads);
		}

		[Fact]
		public void StageClearRetryReloadsTheStage()
		{
			Run.Stage("Stage01");
			UIScene.clear.OnRetry();
			// Expects two loads of Stage01: the first start and the retry.
			Assert.True(Host.RunUntil(() => Run.Loads.Count(l => l == "Stage01") == 2, 20f));
		}

		static UIEnding pages;
		static List<GameObject> questions;
		static TweenAlpha result;

		static void EndingPages()
		{
			var go = Make.Obj("Ending");
			var bg = Make.Add<TweenAlpha>(Make.Obj("Bg", go.transform), "duration", 0.5f);
			bg.enabled = false;
			var question = Make.Add<TweenScale>(Make.Obj("Question", go.transform), "from", Vector3.zero, "duration", 0.3f);
			question.enabled = false;
			// Only q0 is visible at first, and the single button collider stands for the question
			// buttons.
			questions = Enumerable.Range(0, 4).Select(i => Make.Obj("q" + i, question.transform, active: i == 0)).ToList();
			result = Make.Add<TweenAlpha>(Make.Obj("Result", go.transform), "duration", 0.5f);
			result.enabled = false;
			next = Make.Obj("Next", go.transform, active: false);
			pages = Make.Add<UIEnding>(go, "body", go, "nextbutton", next, "pages", Pages(go.transform, 2), "bg", bg, "question", question,
				"questions", questions, "buttons", new List<Collider2D> { Make.Box(Make.Obj("Button", go.transform)) }, "result", result);
			// The background fade's finish calls BgTweenFinish on the ending.
			bg.onFinished = Make.Call(pages, "BgTweenFinish");
		}

		[Fact]
		public void TheEndingPagesLeadToTheQuestionsReviewTheResultAndTitle()
		{
			Run.Scene(EndingPages);
			// Starts the XML load as a coroutine alongside the ending.
			CoroutineCommon.Start(LoadXmlUtility.ILoad());
			pages.EventStart();
			Assert.True(Player.Press(next, pages.OnNext));
			Assert.True(Player.Press(next, pages.OnNext));
			var button = pages.transform.Find("Button").GetComponent<Collider2D>();
			Assert.False(button.enabled);
			// The question button starts disabled and must be enabled within 10 seconds.
			Assert.True(Host.RunUntil(() => button.enabled, 10f));
			// Answering yes to question 1 moves from q0 to q1, and review then moves on to q3.
			pages.OnQuestion1Yes();
			Assert.True(questions[1].activeSelf && !questions[0].activeSelf);
			Host.Step();
			pages.OnReview();
			Assert.Equal("https://store.example/review", Host.OpenedURLs.Last());
			Assert.True(questions[3].activeSelf && !questions[1].activeSelf);
			pages.QuestionClose();
			// Closing the questions fades the result fully in and hides the question panel, which
			// is the parent of the q objects.
			Assert.True(Host.RunUntil(() => result.tweenFactor >= 1f, 5f));
			Assert.False(questions[0].transform.parent.gameObject.activeSelf);
			pages.OnTitle();
			Assert.True(HeldAtLoad("Home"));
		}

		static Result resultscreen;
		static TweenAlpha logo, fairy;
		static GameObject cleargui;

		static void ResultScene()
		{
			// Also builds the UI scene, because the Result component is given its toolbar and text
			// window.
			UIScene.Build();
			var go = Make.Obj("Result");
			logo = Make.Add<TweenAlpha>(Make.Obj("Logo", go.transform), "from", 0f, "to", 1f, "duration", 0.5f);
			fairy = Make.Add<TweenAlpha>(Make.Obj("Fairy", go.transform), "from", 0f, "to", 1f, "duration", 0.5f);
			logo.enabled = fairy.enabled = false;
			cleargui = Make.Obj("ClearGUI", go.transform);
			resultscreen = Make.Add<Result>(go, "toolbar", UIScene.toolbar, "textwindow", UIScene.textwindow, "clearlogo", logo, "fairy", fairy, "cleargui", cleargui);
		}

		[Fact]
		public void TheResultTellsTheEndingShowsTheLogoAndTakesAReview()
		{
			// Registers one dialogue line under the key ed before the run, so the result's ending
			// talk has exactly one line to play.
			Dialogue.Add(UIScene.Text, "ed", "エンディング", "少女|またね。");
			Run.Scenes["Result"] = ResultScene;
			Run.Start("Home");
			Assert.True(Host.RunUntil(() => HomeScene.title.activeSelf));
			SceneManagerLoad("Result");
			// At 0.9 seconds the text window is still hidden. Once the single line has played, the
			// logo has not started yet, but it fades fully in within 10 seconds.
			Host.RunFor(0.9f);
			Assert.False(UIScene.textwindow.IsActive);
			Assert.Equal(1, Player.Dialogue());
			Assert.False(logo.enabled);
			Assert.True(Host.RunUntil(() => logo.tweenFactor >= 1f, 10f));
			// Review hides the clear GUI, starts the fairy fade, stores レビュー as 1, sets the
			// interstitial exclusion and opens the review page.
			resultscreen.OnReview();
			Assert.False(cleargui.activeSelf);
			Assert.True(fairy.enabled);
			Assert.Equal(1, PlayerPrefs.GetInt("レビュー"));
			Assert.True(AdInterstitial.IsExclusion);
			Assert.Equal("https://store.example/review", Host.OpenedURLs.Last());
			resultscreen.OnMail();
			Assert.StartsWith("mailto:support@mail.example?subject=", Host.OpenedURLs.Last());
			// Select and then Home are called at once. The wait ends on either load, and Home
			// having loaded only once shows that Select was the one taken.
			resultscreen.OnSelect();
			resultscreen.OnHome();
			Assert.True(Host.RunUntil(() => Run.Loads.Contains("Select") || Run.Loads.Count(l => l == "Home") > 1, 20f));
			Assert.Equal(1, Run.Loads.Count(l => l == "Home"));
		}
	}
}
