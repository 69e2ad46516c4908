/*
 * Tests for the colour and visual-effect components. Each test builds a small scene through
 * Run.Scene and Make, drives time with Host.RunFor or Host.Step, and asserts on the resulting
 * colours, label text, sprite state and flags. The ambient-light tests share the Ambient fixture,
 * whose two options sit at hue 0 and hue 2/3. The HSV and colour-extension tests pin down the
 * conversion rules by worked values rather than by scene state.
 */
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using Example;
using GameExtention;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EffectTests
	{
		/// <summary>
		/// Compares only the red, green and blue channels, each within the tolerance. Alpha is
		/// ignored, so light colours built from HSV pass whatever their alpha is.
		/// </summary>
		static void Near(Color expected, Color actual, float tolerance = 0.02f)
		{
			Assert.True(Mathf.Abs(expected.r - actual.r) < tolerance && Mathf.Abs(expected.g - actual.g) < tolerance
				&& Mathf.Abs(expected.b - actual.b) < tolerance, "expected " + expected + " but was " + actual);
		}

		static AmbienteLight.LightOption Option(string tag, float hue)
		{
			// Fills the option's private fields by name. Hue 0 with full saturation and value is
			// pure red, and hue 2/3 is pure blue.
			return Make.Fill(new AmbienteLight.LightOption(), "searchtag", tag, "lightcolor", new HSV(hue, 1f, 1f));
		}

		/// <summary>A light with a red and a blue option.</summary>
		static AmbienteLight Ambient(out Light light)
		{
			AmbienteLight ambient = null;
			Light made = null;
			// The objects are made inside the scene callback, so they are caught in locals and
			// handed out only after the scene has been built.
			Run.Scene(() =>
			{
				made = Make.Obj("Light").AddComponent<Light>();
				ambient = Make.Add<AmbienteLight>(Make.Obj("Ambient"), "light", made,
					"lightoptions", new List<AmbienteLight.LightOption> { Option("赤", 0f), Option("青", 2f / 3f) });
			});
			light = made;
			return ambient;
		}

		[Fact]
		public void AmbienteLightBlendsTowardEachOptionInTurnAndWraps()
		{
			Light light;
			var ambient = Ambient(out light);
			// With a 1 s blend per option, each check lands just before a whole second: red by
			// 0.95 s, blue by 1.95 s and red again by 2.95 s. After the last option the cycle
			// returns to the first.
			ambient.LerpLight(1f);
			Host.RunFor(0.95f);
			Near(Color.red, light.color);
			Host.RunFor(1f);
			Near(new Color(0, 0, 1), light.color);
			Host.RunFor(1f);
			Near(Color.red, light.color);
		}

		[Fact]
		public void AmbienteLightSetsByTagAndThroughHsv()
		{
			Light light;
			var ambient = Ambient(out light);
			ambient.SetLightColor("青");
			Near(new Color(0, 0, 1), light.color);
			// A tag that no option carries leaves the colour as it was, both for the instant set
			// here and for the blend below.
			ambient.SetLightColor("緑");
			Near(new Color(0, 0, 1), light.color);
			// A blend factor of 0.5 from blue towards red gives the channel midpoint (0.5, 0,
			// 0.5).
			ambient.LerpLightColor("赤", 0.5f);
			Near(new Color(0.5f, 0, 0.5f), light.color);
			ambient.LerpLightColor("緑", 1f);
			Near(new Color(0.5f, 0, 0.5f), light.color);
			ambient.SetLightIntensity(0.3f);
			Assert.Equal(0.3f, light.intensity);
			ambient.SetLightColor("赤");
			ambient.SetColorValue(0.5f);
			Assert.Equal(0.5f, ambient.GetValue(), 3);
			ambient.AddColorValue(0.25f);
			Assert.Equal(0.75f, ambient.GetValue(), 3);
			// Saturation here acts as the gap between the largest and smallest channel. Value 0.75
			// with saturation 0.25 leaves green and blue at 0.5, and raising saturation to 0.5
			// drops them to 0.25.
			ambient.SetColorSaturation(0.25f);
			Near(new Color(0.75f, 0.5f, 0.5f), light.color);
			ambient.AddColorSaturation(0.25f);
			Near(new Color(0.75f, 0.25f, 0.25f), light.color);
		}

		[Fact]
		public void HsvRoundTripsEachHueSectorAndFloorsNegativeHues()
		{
			var colors = new[] { Color.red, new Color(1, 1, 0), Color.green, new Color(0, 1, 1), new Color(0, 0, 1), new Color(1, 0, 1), new Color(0.8f, 0.4f, 0.2f) };
			foreach (var c in colors)
			{
				// Both routes into HSV, the constructor and the ToHSV extension, must give back
				// the original colour to within 0.001. This is checked for all six hue sectors and
				// one mixed colour.
				Near(c, new HSV(c).ToColor, 0.001f);
				Near(c, c.ToHSV().ToColor, 0.001f);
			}
			Assert.Equal(1f / 6f, new Color(1, 1, 0).ToHue(), 4);
			Assert.Equal(0.5f, new Color(0, 1, 1).ToHue(), 4);
			// Hues outside 0 to 1 wrap: -1/6 lands on magenta at 5/6, and 7/6 lands on yellow at
			// 1/6.
			Near(new Color(1, 0, 1), new HSV(-1f / 6f, 1f, 1f).ToColor, 0.001f);
			Near(new Color(1, 1, 0), new HSV(7f / 6f, 1f, 1f).ToColor, 0.001f);
			// A grey has no saturation, and its value equals its shared channel level, 0.5.
			Assert.Equal(0f, Color.gray.ToSaturation());
			Assert.Equal(0.5f, Color.gray.ToValue());
		}

		[Fact]
		public void ColorExtentionSettersChangeTheCallersColour()
		{
			var color = Color.red;
			// Color is a struct, so these checks pass only if the setters write back into the
			// caller's variable rather than a copy.
			color.SetHue(1f / 3f);
			Near(Color.green, color, 0.001f);
			color = Color.gray;
			// Grey has saturation 0, so raising its value keeps it grey. The saturation step that
			// follows then uses hue 0 and pulls green and blue down to 0.8 - 0.25 = 0.55.
			color.SetValue(0.8f);
			Near(new Color(0.8f, 0.8f, 0.8f), color, 0.001f);
			color.SetSaturation(0.25f);
			Near(new Color(0.8f, 0.55f, 0.55f), color, 0.001f);
		}

		[Fact]
		public void SpriteGroupTweenAlphaFadesHidesAtZeroAndFinishes()
		{
			SpriteGroupTweenAlpha group = null;
			List<SpriteRenderer> sprites = null;
			Run.Scene(() =>
			{
				group = Make.Obj("Group").AddComponent<SpriteGroupTweenAlpha>();
				sprites = Enumerable.Range(0, 2).Select(i => Make.Obj("s" + i, group.transform).AddComponent<SpriteRenderer>()).ToList();
				// Fades every grouped sprite from alpha 1 to 0 over 1 s.
				Make.Fill(group, "_from", 1f, "_to", 0f, "_interval", 1f, "tween_groups", sprites);
			});
			int finished = 0;
			group.OnFinished = () => finished++;
			group.Play();
			Host.RunFor(0.5f);
			// Halfway through, alpha is near 0.5 and the sprites stay enabled. Just past the end,
			// alpha is exactly 0, the sprites are disabled and OnFinished has run once.
			Assert.InRange(sprites[0].color.a, 0.45f, 0.55f);
			Assert.True(sprites[1].enabled);
			Host.RunFor(0.6f);
			Assert.Equal(0f, sprites[1].color.a);
			Assert.False(sprites[0].enabled);
			Assert.Equal(1, finished);
			// A replay with explicit arguments fades back up to 1 within 0.6 s, enables the
			// sprites again and fires OnFinished a second time.
			group.Play(0.5f, 0f, 1f);
			Host.RunFor(0.6f);
			Assert.Equal(1f, sprites[0].color.a);
			Assert.True(sprites[0].enabled);
			Assert.Equal(2, finished);
		}

		[Fact]
		public void TypewriterTypesThenTheFirstClickShowsAllAndTheNextClearsAndFires()
		{
			UILabelTypewriter writer = null;
			UILabel label = null;
			var unityevent = new UnityEngine.Events.UnityEvent();
			int fired = 0;
			unityevent.AddListener(() => fired++);
			Run.Scene(() =>
			{
				var go = Make.Obj("Typewriter");
				Make.Box(go);
				label = go.AddComponent<UILabel>();
				// Typing waits 0.1 s per character and 1 s after a newline. By 0.15 s "ab" is
				// shown, and by 0.65 s the newline has been added but its delay still holds back
				// "c".
				writer = Make.Add<UILabelTypewriter>(go, "label", label, "content", "ab\ncd", "delaychars", 0.1f, "delaynewline", 1f, "unityevent", unityevent);
			});
			writer.Play();
			Host.RunFor(0.15f);
			Assert.Equal("ab", label.text);
			Host.RunFor(0.5f);
			Assert.Equal("ab\n", label.text);
			// The first click completes the text and stops typing without firing the event. Time
			// passing afterwards changes nothing.
			writer.gameObject.SendMessage("OnClick");
			Assert.Equal("ab\ncd", label.text);
			Assert.False(writer.IsPlaying);
			Host.RunFor(2f);
			Assert.Equal("ab\ncd", label.text);
			Assert.Equal(0, fired);
			// The second click clears the label, fires the event once and turns off the collider.
			// Play then types from the start again.
			writer.gameObject.SendMessage("OnClick");
			Assert.Equal(string.Empty, label.text);
			Assert.Equal(1, fired);
			Assert.False(writer.GetComponent<Collider2D>().enabled);
			writer.Play();
			Host.RunFor(0.15f);
			Assert.Equal("ab", label.text);
		}

		[Fact]
		public void TypewriterFadesOut()
		{
			UILabelTypewriter writer = null;
			UILabel label = null;
			Run.Scene(() =>
			{
				var go = Make.Obj("Typewriter");
				Make.Box(go);
				label = go.AddComponent<UILabel>();
				writer = Make.Add<UILabelTypewriter>(go, "label", label, "content", "a");
			});
			// The fade coroutine drives the label's alpha from 1 to 0 over the given seconds:
			// about half at 0.5 s and exactly 0 after 1.1 s.
			writer.StartCoroutine(writer.IFadeout(1f));
			Host.RunFor(0.5f);
			Assert.InRange(label.alpha, 0.4f, 0.6f);
			Host.RunFor(0.6f);
			Assert.Equal(0f, label.alpha);
		}

		[Fact]
		public void LabelCopyCopiesWhenItDiffersOnceWhenRunOnce()
		{
			UILabel source = null, copy = null, always = null;
			Run.Scene(() =>
			{
				source = Make.Label("source", null);
				copy = Make.Label("copy", null);
				always = Make.Label("always", null);
				// The first copier keeps its default run-once setting, while the second is built
				// with runonce false.
				Make.Add<UILabelCopy>(copy.gameObject, "label", copy, "copybase", source);
				Make.Add<UILabelCopy>(always.gameObject, "label", always, "copybase", source, "runonce", false);
			});
			source.text = "一";
			Host.Step();
			Assert.Equal("一", copy.text);
			// After a second change only the copier with runonce false follows it. The run-once
			// copier keeps the first text.
			source.text = "二";
			Host.Step();
			Assert.Equal("一", copy.text);
			Assert.Equal("二", always.text);
		}

		[Fact]
		public void PrisonEffectShowsTheStageDigitsAndPlaysTheChainsAfterTheLoadingText()
		{
			PrisonEffect prison = null;
			Animation chains = null;
			List<UnityEngine.UI.Image> digits = null;
			var numbers = Enumerable.Range(0, 10).Select(i => Host.Sprite(i.ToString())).ToList();
			Run.Scene(() =>
			{
				chains = Make.Add<Animation>(Make.Obj("Chains", null, active: false), "length", 1f);
				digits = Enumerable.Range(0, 2).Select(i => Make.Obj("d" + i).AddComponent<UnityEngine.UI.Image>()).ToList();
				prison = Make.Add<PrisonEffect>(Make.Obj("Prison"), "chains", chains, "stageid", digits, "numbers", numbers);
			}, "Stage13");
			// The scene is named Stage13, and Init shows that stage number: digits[0] gets the
			// ones digit 3 and digits[1] the tens digit 1.
			prison.Init();
			Assert.Same(numbers[3], digits[0].sprite);
			Assert.Same(numbers[1], digits[1].sprite);
			// AnimaEffect shows the chains at once but does not play them while the loading-text
			// flag is set. Within 0.15 s the flag is cleared and the chains play, and once the 1 s
			// clip has run they are hidden.
			CameraFade.IsLoadingTextShow = true;
			prison.AnimaEffect();
			Assert.True(chains.gameObject.activeSelf);
			Assert.False(chains.isPlaying);
			Host.RunFor(0.15f);
			Assert.False(CameraFade.IsLoadingTextShow);
			Assert.True(chains.isPlaying);
			Host.RunFor(1f);
			Assert.False(chains.gameObject.activeSelf);
		}

		[Fact]
		public void ParticleBufferRestartsWheneverEnabled()
		{
			GameObject go = null;
			Run.Scene(() => { go = Make.Obj("Particles"); go.AddComponent<ParticleSystem>(); go.AddComponent<ParticleBuffer>(); });
			// One play comes from the enable when the scene is built, and a second from making the
			// object active again.
			go.SetActive(false);
			go.SetActive(true);
			Assert.Equal(2, go.GetComponent<ParticleSystem>().plays);
		}

		[Fact]
		public void AssetBundlesLoadOnceWithoutAServerAndTheProgressBarFollows()
		{
			GameObject bar = null;
			DLProgressBar progress = null;
			UILabel label = null;
			UI2DSprite fill = null;
			AssetBundleData data = ScriptableObject.CreateInstance<AssetBundleData>();
			data.SetABData("桜", "sakura01");
			Run.Scene(() =>
			{
				bar = Make.Obj("Bar", null, active: false);
				label = Make.Label("label", null);
				fill = Make.Obj("fill").AddComponent<UI2DSprite>();
				// With waittime 0.25, the bar is expected to be hidden again by the 0.3 s check
				// below.
				progress = Make.Add<DLProgressBar>(Make.Obj("Progress"), "body", bar, "progresslabel", label, "progressbar", fill, "waittime", 0.25f);
				Make.Add<AssetBundleUtility>(Make.Obj("AB"), "dlprogressbar", progress, "data", data);
			});
			var logs = new List<object>();
			// Log messages are collected so that the repeat call's notice can be checked. The hook
			// is cleared before asserting.
			Host.OnLog = (kind, message) => logs.Add(message);
			// ProgressUpdate(2, 5) is expected to fill half the bar and to print that fraction
			// with the "0.00%" format. The label therefore matches the current culture's
			// percentage text.
			progress.ProgressUpdate(2, 5);
			Assert.Equal(0.5f, fill.fillAmount);
			Assert.Equal((0.5f).ToString("0.00%"), label.text);
			// With no server to reach, loading finishes at once: the bar is shown and IsLoaded is
			// already true.
			AssetBundleUtility.AsyncLoad();
			Assert.True(bar.activeSelf);
			Assert.True(AssetBundleUtility.IsLoaded);
			Host.RunFor(0.3f);
			Assert.False(bar.activeSelf);
			// A second call does not load again; it only logs the already-finished message.
			AssetBundleUtility.AsyncLoad();
			Host.OnLog = null;
			Assert.Contains("アセットバンドルの読み込みは既に終了しています。", logs);
			// Lookup goes from bundle name to tag, and a name not in the data gives an empty
			// string.
			Assert.Equal("桜", AssetBundleUtility.GetAssetBundleTag("sakura01"));
			Assert.Equal(string.Empty, AssetBundleUtility.GetAssetBundleTag("none"));
		}

		[Fact]
		public void SystemTimeSinceLaunchGrowsWithTheDeviceClock()
		{
			var before = SystemTime.timeSinceLaunch;
			// The loop waits until the wall clock has truly moved 20 ms. The bounds treat
			// timeSinceLaunch as seconds: at least 0.02 and at most 10.
			var clock = System.DateTime.Now;
			while (System.DateTime.Now - clock < System.TimeSpan.FromMilliseconds(20)) System.Threading.Thread.Sleep(5);
			Assert.InRange(SystemTime.timeSinceLaunch - before, 0.02, 10);
		}
	}
}
