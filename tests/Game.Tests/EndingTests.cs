/*
 * Runs the ending scene from start to finish for each ending type. The static constructor
 * registers the line sets, and Scene builds the scene objects and fills Ending's private fields.
 * Start writes the ending type and survey flag to PlayerPrefs and loads the scene. Play then
 * answers the text window and animation hooks frame by frame until a condition holds. Part keeps
 * each nested scene-data object under its type name, so Get can read its fields back during the
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EndingTests
	{
		static Ending ending;
		static SpriteRenderer paper, blood;
		static Dictionary<string, object> parts;
		static List<GameObject> contents;
		static UILabelTypewriter effect;

		static EndingTests()
		{
			var t = UIScene.Text;
			// Each line is its call name plus an index, giving scripts of known length: 22
			// bad-ending lines, 14 normal, and four true-ending calls of 8, 10, 4 and 1.
			Lines("Bad", "バッドエンド", 22);
			Lines("Normal", "ノーマルエンド", 14);
			Lines("True", "トゥルーエンド1", 8);
			Lines("True", "トゥルーエンド2", 10);
			Lines("True", "トゥルーエンド3", 4);
			Lines("True", "トゥルーエンド4", 1);
		}

		static void Lines(string level, string call, int count)
		{
			Dialogue.Add(UIScene.Text, level, call, Enumerable.Range(0, count).Select(i => call + i).ToArray());
		}

		/// <summary>One of Ending's scene-data classes, filled as the scene holds it.</summary>
		static object Part(string type, params object[] fields)
		{
			// The nested types are non-public, so the type is found with NonPublic binding and
			// created with nonPublic set to true.
			var part = Activator.CreateInstance(typeof(Ending).GetNestedType(type, BindingFlags.NonPublic), true);
			return parts[type] = Make.Fill(part, fields);
		}

		static TweenObj Slide(string name, Transform parent)
		{
			var go = Make.Obj(name, parent);
			// The body slides to y = 1 and fades in over 0.5 s. The tests treat y reaching 1 as
			// the panel being fully in.
			Make.Add<TweenPosition>(go, "to", new Vector3(0, 1, 0), "duration", 0.5f);
			Make.Add<TweenAlpha>(go, "from", 0f, "to", 1f, "duration", 0.5f);
			return Make.Fill(new TweenObj(), "body", go);
		}

		static SpriteRenderer Sprite(string name, Transform parent, bool enabled = false)
		{
			var sprite = Make.Obj(name, parent).AddComponent<SpriteRenderer>();
			// Sprites start hidden unless asked otherwise, so the tests can see which ones the
			// ending turns on.
			sprite.enabled = enabled;
			return sprite;
		}

		static void Scene()
		{
			// UIScene.Build makes the toolbar and text window that Ending's fields are pointed at
			// below.
			UIScene.Build();
			parts = new Dictionary<string, object>();
			var go = Make.Obj("Ending");
			var t = go.transform;
			ending = go.AddComponent<Ending>();
			paper = Sprite("paper", t, true);
			blood = Sprite("blood", t);
			var writer = Make.Obj("Effect", t);
			Make.Box(writer);
			var events = new UnityEngine.Events.UnityEvent();
			// The typewriter's event calls Ending.TypewriterFinish. Its second click on the
			// closing text fires that event and hands control back to Ending.
			events.AddListener(ending.TypewriterFinish);
			effect = Make.Add<UILabelTypewriter>(writer, "label", writer.AddComponent<UILabel>(), "content", "おわり", "unityevent", events);
			var hint = Make.Add<TweenAlpha>(Make.Obj("hint", t));
			// The hint tween starts disabled, so its becoming enabled marks the point where the
			// bad ending shows its hint.
			hint.enabled = false;
			Part("BadObj", "body", Make.Obj("bad", t, active: false), "result", Make.Obj("badresult", t, active: false),
				"eyes", new List<SpriteRenderer> { Sprite("eye0", t, true), Sprite("eye1", t) }, "kaho", Make.Obj("kaho", t, active: false),
				"uiresult", Slide("badui", t), "hint", hint);
			Part("NormalObj", "body", Make.Obj("normal", t, active: false), "result", Make.Obj("normalresult", t, active: false),
				"riko", Sprite("riko", t), "rei", Sprite("rei", t), "uiresult", Slide("normalui", t), "effect", effect);
			Part("TrueObj", "body", Make.Obj("true", t, active: false), "result", Make.Obj("trueresult", t, active: false),
				"riko", Sprite("triko", t), "rei", Sprite("trei", t), "bg", Sprite("bg", t, true), "uiresult", Slide("trueui", t), "effect", effect,
				"animas", Enumerable.Range(0, 3).Select(i => Make.Add<Animation>(Make.Obj("anima" + i, t, active: false), "length", 1f)).ToList());
			// There are four survey pages, with only the first active. The answer methods switch
			// which page is shown.
			contents = Enumerable.Range(0, 4).Select(i => Make.Obj("content" + i, t, active: i == 0)).ToList();
			Part("EnqueteObj", "body", Slide("enquete", t), "contents", contents, "buttons", new List<Collider2D> { Make.Box(Make.Obj("yes", t)) });
			var bg = Make.Add<TweenAlpha>(Make.Obj("uicommonbg", t), "duration", 0.5f);
			bg.enabled = false;
			// The shared background's finish calls Ending.UIBgTweenFinish.
			bg.onFinished = Make.Call(ending, "UIBgTweenFinish");
			Make.Fill(ending, "toolbar", UIScene.toolbar, "textwindow", UIScene.textwindow, "paper", paper, "blood", blood,
				"baded", parts["BadObj"], "normaled", parts["NormalObj"], "trueed", parts["TrueObj"], "uicommonbg", bg, "enquete", parts["EnqueteObj"]);
		}

		static T Get<T>(string part, string field) { return (T)Host.Get(parts[part], field); }

		static void Start(int type, int survey = 0)
		{
			Run.Scenes["Ending"] = Scene;
			Run.Start("Home");
			// In these tests type 1 is the bad ending, 2 the normal and 3 the true. A survey flag
			// of 1 marks the survey as already answered.
			PlayerPrefs.SetInt("EDタイプ", type);
			PlayerPrefs.SetInt("アンケート", survey);
			UnityEngine.SceneManagement.SceneManager.LoadScene("Ending");
			Host.Step(2);
		}

		/// <summary>Reads the lines as they come, firing each animation's end as its clip would, until done.</summary>
		static void Play(Func<bool> done)
		{
			var window = UIScene.textwindow;
			var animas = Get<List<Animation>>("TrueObj", "animas");
			Assert.True(Host.RunUntil(() =>
			{
				// Sends only when the window is showing and waiting and its send-button collider
				// is on, as a player tapping to advance would.
				if (window.IsActive && window.IsWait && window.IsSendButtonColl) window.OnSend();
				if (animas.Any(a => a.gameObject.activeSelf && !a.isPlaying)) ending.SendMessage("TrueAnimaFinish");
				// RunUntil gives up after 120 s of game time and returns false, which fails the
				// assertion.
				return done();
			}, 120f));
		}

		static TweenObj Ui(string part) { return Get<TweenObj>(part, "uiresult"); }

		[Fact]
		public void TheBadEndingRunsItsLineHooksThenTheResultAndItsHint()
		{
			Start(1);
			var eyes = Get<List<SpriteRenderer>>("BadObj", "eyes");
			var kaho = Get<GameObject>("BadObj", "kaho");
			bool flashed = false, kahoshown = false;
			// The blood flash and the character object show only for a while, so their flags are
			// OR-ed frame by frame.
			Play(() => { flashed |= blood.enabled; kahoshown |= kaho.activeSelf; return Get<GameObject>("BadObj", "result").activeSelf; });
			Assert.True(flashed && kahoshown);
			Assert.False(kaho.activeSelf || paper.enabled);
			// After the result appears, the second eye sprite has replaced the first.
			Assert.True(eyes[1].enabled && !eyes[0].enabled);
			Assert.True(Host.RunUntil(() => Get<TweenAlpha>("BadObj", "hint").enabled, 5f));
		}

		[Fact]
		public void TheNormalEndingHidesTheWindowAndEndsWithTheSurveyUntilItIsAnswered()
		{
			Start(2);
			var rei = Get<SpriteRenderer>("NormalObj", "rei");
			bool rikoshown = false, reishown = false;
			Play(() => { rikoshown |= Get<SpriteRenderer>("NormalObj", "riko").enabled; reishown |= rei.enabled; return Get<GameObject>("NormalObj", "result").activeSelf; });
			Assert.True(rikoshown && reishown && !rei.enabled);
			Assert.False(UIScene.textwindow.IsWindow);
			Assert.True(Host.RunUntil(() => effect.GetComponent<UILabel>().text == "おわり", 5f));
			// The first click completes the closing text. The second clears it and fires the event
			// that brings the survey in.
			effect.gameObject.SendMessage("OnClick");
			effect.gameObject.SendMessage("OnClick");
			var survey = Get<TweenObj>("EnqueteObj", "body");
			// The survey counts as in once it is active and its body has slid to y = 1.
			Assert.True(Host.RunUntil(() => survey.IsActive && ((GameObject)Host.Get(survey, "body")).transform.localPosition.y >= 1f, 10f));
			// Yes on the first page moves to page 1, OnReviewNo moves to page 3, and closing
			// stores 1 in the survey flag and hides the survey.
			ending.OnFirstYes();
			Assert.True(contents[1].activeSelf && !contents[0].activeSelf);
			ending.OnReviewNo();
			Assert.True(contents[3].activeSelf);
			ending.OnDialogClose();
			Assert.Equal(1, PlayerPrefs.GetInt("アンケート"));
			Assert.False(survey.IsActive);
			Host.RunFor(1f);
			// With the survey closed, the result panel slides in to y = 1.
			Assert.Equal(1f, ((GameObject)Host.Get(Ui("NormalObj"), "body")).transform.localPosition.y, 3);
			ending.OnHome();
			// Home was already loaded once by Start, so a second load shows that OnHome has
			// finished.
			Assert.True(Host.RunUntil(() => Run.Loads.Count(l => l == "Home") == 2, 10f));
		}

		[Fact]
		public void TheTrueEndingWaitsForItsAnimationsAndSkipsTheSurveyOnceAnswered()
		{
			// The survey flag is 1, so the survey should not appear.
			Start(3, 1);
			var animas = Get<List<Animation>>("TrueObj", "animas");
			var played = new HashSet<Animation>();
			Play(() => { played.UnionWith(animas.Where(a => a.gameObject.activeSelf)); return Get<GameObject>("TrueObj", "result").activeSelf; });
			// Each of the three animations was active at some point, and all are hidden by the
			// time the result shows.
			Assert.Equal(3, played.Count);
			Assert.All(animas, a => Assert.False(a.gameObject.activeSelf));
			// Carries on past the result until the text window is gone and the closing typewriter
			// has started.
			Play(() => !UIScene.textwindow.IsActive && effect.IsPlaying);
			Host.RunFor(1f);
			effect.gameObject.SendMessage("OnClick");
			effect.gameObject.SendMessage("OnClick");
			Host.RunFor(4f);
			// The answered survey stays out of view while the result panel reaches y = 1.
			Assert.False(Get<TweenObj>("EnqueteObj", "body").IsActive && ((GameObject)Host.Get(Get<TweenObj>("EnqueteObj", "body"), "body")).transform.localPosition.y > 0f);
			Assert.Equal(1f, ((GameObject)Host.Get(Ui("TrueObj"), "body")).transform.localPosition.y, 3);
		}
	}
}
