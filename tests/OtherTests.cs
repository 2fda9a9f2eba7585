using System.IO;
using System.Linq;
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
			p.Run(MenuTests.TO_OPTIONS);
			return p.Run("tap ButtonCredits", "wait 6", "screen");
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
				// A background structure rose half a second after the credits began; at their tunnel speed (0.5) it stays up for seconds.
				Object structure = Object.FindObjectsOfType(typeof(StructureScript)).Single();
				p.Run("wait 2");
				Assert.Contains(structure, Object.FindObjectsOfType(typeof(StructureScript)));
				p.Run("wait 3");
				Assert.DoesNotContain(structure, Object.FindObjectsOfType(typeof(StructureScript)));
				p.Run("wait 20");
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
	
		/// <summary>The first frame runs before any command (as on a device), so a pause or quit first saves without a fault.</summary>
		[Fact]
		public void PauseOrQuitAsTheFirstCommandSaves()
		{
			using (Play p = new Play())
			{
				p.Run("pause on", "quit");
				Assert.True(File.Exists(Path.Combine(p.SaveFolder, PlayerPrefs.FileName)));
				p.NoExceptions();
			}
		}

		/// <summary>A returning player's timed launch: its scene for waitTime (3 s), the loading screen, the intro, and a tap starts
		/// stage 1 with all lives still there.</summary>
		[Fact]
		public void TimedLaunchPlaysTheIntroThenTheLevelWithoutCostingALife()
		{
			string folder = Path.Combine(Path.GetTempPath(), "tunnel-test-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, PlayerPrefs.FileName), "{\"tutorials\":\"0,0,0,0\"}");
			using (Play p = new Play(Scenes.TIMED_LAUNCH, folder))
			{
				Assert.Contains("scene: TimedLaunchInGame", p.Run("wait 2", "screen"));
				Assert.Contains("textSysHint: ", p.Run("wait 1.5", "screen"));
				Assert.Contains("textSys: Get ready", p.Run("wait 4.5", "screen"));
				Assert.Contains("text: Stage 1", p.Run("touch 400 600", "wait 4", "screen"));
				p.Run("wait 4");
				Assert.True(Game.Level.CurrentLevel == 1 && Game.Level.DistanceValue > 0);
				Assert.Equal(SaveManager.PlayerLivesMax, SaveManager.PlayerLives);
				p.NoExceptions();
			}
		}
	}
}
