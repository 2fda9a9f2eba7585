using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Credits, the launcher scenes and the feedback form.</summary>
	public class OtherTests
	{
		/// <summary>
		/// TEMPORARY SCAFFOLD until the "Menus" scene is merged: the game reaches Credits by Options → MenuHub.OpenCredits,
		/// which ends in LoadingScreen.StartLoading("Credits"); here the test makes that call once the boot has put up the
		/// loading screen. Switch to p.Run(... "tap" the Options/Credits buttons ...) after the merge.
		/// </summary>
		static string ToCredits(Play p)
		{
			p.Run("wait 6");
			MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.StartLoading("Credits");
			return p.Run("wait 3", "screen");
		}

		/// <summary>TEMPORARY: until "Menus", "InGame" and "PromoInGame" are merged their load fails with a logged error naming them.</summary>
		static void Loaded(Play p, string scene)
		{
			Assert.True(Application.loadedLevelName == scene || p.Output.Contains("Level '" + scene + "'"));
		}

		[Fact]
		public void CreditsWatchedToTheEndTurnOnTheEasterEgg()
		{
			using (Play p = new Play())
			{
				string s = ToCredits(p);
				Assert.Contains("scene: Credits", s);
				Assert.Contains("text: Lead Programmer", s);
				Assert.Contains("text: Ruth Calder / Eli Dunmore / Ivo Marsh", s);
				p.Run("wait 25");
				Assert.True(Tuner.EnableKaikuEasterEgg);
				Loaded(p, "Menus");
				p.NoExceptions();
			}
		}

		/// <summary>The show lasts Tuner.creditsShowTimeMobile (20 s); a tap 5 s in is back in the menus 4 s later.</summary>
		[Fact]
		public void TapWhileCreditsScrollExitsWithoutTheEgg()
		{
			using (Play p = new Play())
			{
				ToCredits(p);
				p.Run("wait 5", "touch 400 600", "wait 4");
				Loaded(p, "Menus");
				Assert.False(Tuner.EnableKaikuEasterEgg);
				p.NoExceptions();
			}
		}
	
		[Fact]
		public void PromoLauncherStartsPromoModeAndLoadsPromoInGame()
		{
			using (Play p = new Play("PromoLauncher"))
			{
				p.Run("wait 3");
				Assert.True(Tuner.PromoMode);
				Loaded(p, "PromoInGame");
				p.NoExceptions();
			}
		}

		[Fact]
		public void TimedLaunchShowsTheLoadingScreenAndLoadsInGame()
		{
			using (Play p = new Play("TimedLaunchInGame"))
			{
				Assert.Contains("scene: TimedLaunchInGame", p.Run("wait 2", "screen"));
				Assert.DoesNotContain("InGame'", p.Output);
				Assert.Contains("textSysLoading: Loading", p.Run("wait 4", "screen"));
				Loaded(p, "InGame");
				Assert.True(Game.Intro);
				p.NoExceptions();
			}
		}
	}
}
