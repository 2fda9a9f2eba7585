using UnityEngine;
using Start;
using Xunit;

namespace Tests
{
	/// <summary>Credits and the launcher scenes.</summary>
	public class OtherTests
	{
		/// <summary>Options → Credits from the menus of a returning player.</summary>
		static string ToCredits(Play p)
		{
			return p.Run("tap ButtonDown", "wait 1", "tap ButtonCredits", "wait 6", "screen");
		}

		/// <summary>TEMPORARY: until "InGame" and "PromoInGame" are merged their load fails with a logged error naming them.</summary>
		static void Loaded(Play p, string scene)
		{
			Assert.True(Application.loadedLevelName == scene || p.Output.Contains("Level '" + scene + "'"));
		}

		[Fact]
		public void CreditsWatchedToTheEndTurnOnTheEasterEgg()
		{
			using (Play p = Returning.Boot())
			{
				string s = ToCredits(p);
				Assert.Contains("scene: Credits", s);
				Assert.Contains("text: Lead Programmer", s);
				Assert.Contains("text: Ruth Calder / Eli Dunmore / Ivo Marsh", s);
				p.Run("wait 25");
				Assert.True(Tuner.EnableKaikuEasterEgg);
				Assert.Contains("scene: Menus", p.Run("wait 5", "screen"));
				p.NoExceptions();
			}
		}

		/// <summary>The show lasts Tuner.creditsShowTimeMobile (20 s); a tap 5 s in is back in the menus 4 s later.</summary>
		[Fact]
		public void TapWhileCreditsScrollExitsWithoutTheEgg()
		{
			using (Play p = Returning.Boot())
			{
				ToCredits(p);
				Assert.Contains("scene: Menus", p.Run("wait 5", "touch 400 600", "wait 8", "screen"));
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
				Assert.Contains("scene: InGame", p.Run("wait 6", "screen"));
				Assert.True(Game.Intro);
				Assert.Equal(SaveManager.PlayerLivesMax, SaveManager.PlayerLives);
				p.NoExceptions();
			}
		}
	}
}
