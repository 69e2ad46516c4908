/*
 * Drives the home scene from its title screen. Title starts at Home, writes the stage-7 clear flag
 * and waits for the title; each test then calls a home button and checks Run.Loads, Session data
 * or the URLs the host recorded.
 */
using System;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HomeTests
	{
		static void Title(int stage7clear = 0)
		{
			Run.Start("Home");
			PlayerPrefs.SetInt("stage7_clear", stage7clear);
			Assert.True(Host.RunUntil(() => HomeScene.title.activeSelf));
		}

		[Fact]
		public void TheClearedBadgeShowsAfterTheLastStageAndStartLoadsStage01Once()
		{
			Title(1);
			Assert.True(HomeScene.clearobj.activeSelf);
			Title();
			Assert.False(HomeScene.clearobj.activeSelf);
			// Repeated start taps, two at once and one after 0.2 s, must still load Stage01 only
			// once, followed by its UI scene.
			HomeScene.home.OnGameStart();
			HomeScene.home.OnGameStart();
			Host.RunFor(0.2f);
			HomeScene.home.OnGameStart();
			Assert.True(Host.RunUntil(() => Stage01Scene.stage != null && Stage01Scene.stage.IsInit));
			Assert.Equal(new[] { "Home", "Stage01", "UI" }, Run.Loads);
		}

		[Fact]
		public void StageSelectLoadsSelect()
		{
			
			Title();
			HomeScene.home.OnStageSelect();
			Assert.True(Host.RunUntil(() => Run.Loads.Contains("Select")));
		}

		[Fact]
		public void ContinueYesClearsStage01DataAndStartsIt()
		{
			Title();
			// Yes on the continue prompt clears saved Stage01 data, checked here through one flag,
			// before that stage loads.
			Session.SetBool("コイン", true);
			HomeScene.home.OnYes();
			Assert.False(Session.GetBool("コイン"));
			Assert.True(Host.RunUntil(() => Run.Loads.Contains("Stage01")));
		}

		[Fact]
		public void MailPolicyAndOtherGamesOpenTheirAddressesAndOtherGamesStopsStart()
		{
			Title();
			HomeScene.home.OnMail();
			// The mail link carries a subject that starts with the platform and version and ends
			// with an escaped suffix.
			Assert.StartsWith("mailto:bugreport@escapegame.example?subject=android%201.0.0", Host.OpenedURLs[0]);
			Assert.EndsWith(Uri.EscapeDataString("：不具合報告"), Host.OpenedURLs[0]);
			HomeScene.home.OpenPolicy();
			HomeScene.home.OnOtherEscape();
			Assert.Equal(3, Host.OpenedURLs.Count);
			Assert.StartsWith("https://", Host.OpenedURLs[1]);
			Assert.StartsWith("https://", Host.OpenedURLs[2]);
			// After the other-games link, start taps load no scene within 2 s.
			HomeScene.home.OnGameStart();
			Host.RunFor(2f);
			Assert.Equal(new[] { "Home" }, Run.Loads);
		}
	}
}
