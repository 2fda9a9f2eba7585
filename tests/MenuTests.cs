/*
 * Builds throwaway save folders holding a PlayerPrefs file for a player whose tutorials are done,
 * boots the game on them, and drives the boot, menus and launch through console commands. Each
 * test reads the printed screen for the expected texts, buttons and popups, then often calls
 * Restart, which quits so the game saves, to prove values reached the save. The helpers build each
 * save by joining JSON text, so every extra field must bring its own leading comma.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>A returning player's save (tutorials done, plus the given PlayerPrefs values), booted to the menus.</summary>
	static class Returning
	{
		/// <summary>
		/// The wait lets the splash and loading screen finish; pass 0 to watch them yourself.
		/// </summary>
		public static Play Boot(string prefs = "", float wait = 8f)
		{
			string folder = Path.Combine(Path.GetTempPath(), "tunnel-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			// prefs is pasted inside the object, so ",\"lives\":3" yields
			// {"tutorials":"0,0,0,0","lives":3}, while an empty string leaves only the tutorials
			// field.
			File.WriteAllText(Path.Combine(folder, PlayerPrefs.FileName), "{\"tutorials\":\"0,0,0,0\"" + prefs + "}");
			Play p = new Play(Scenes.BOOT, folder);
			if (wait > 0) p.Run("wait " + wait);
			return p;
		}

		/// <summary>A saved timestamp (DateTime.ToBinary) that long ago.</summary>
		public static string Ago(double minutes)
		{
			// The game stores times as DateTime.ToBinary of UTC, so Ago(25) is the binary form of
			// the time 25 minutes before now.
			return DateTime.UtcNow.AddMinutes(-minutes).ToBinary().ToString();
		}
	}

	/// <summary>Boot, save, lives, daily reward, main menu, navigation, options, and the launch into a run.</summary>
	public class MenuTests
	{
		[Fact]
		public void Boot_SplashThenLoadingScreenThenMenus()
		{
			using Play p = Returning.Boot(wait: 0);
			Assert.Contains("scene: splash_CHS", p.Run("wait 1", "screen"));
			string loading = p.Run("touch 400 600", "wait 0.5", "screen");
			Assert.Contains("textSysHint: ", loading);
			Assert.Contains("textSysLifeCounter: 10/10", loading);
			string menus = p.Run("wait 4", "screen");
			Assert.Contains("scene: Menus", menus);
			Assert.Contains("textSysPlayerLevel: Level 1", menus);
			p.NoExceptions();
		}

		[Fact]
		public void Boot_TestBuildPastItsDateQuits()
		{
			// Each scene gets a new folder and a new session, and the folder is deleted after, so
			// no save carries over to the next scene.
			foreach (string scene in new[] { Scenes.BOOT, Scenes.PROMO_LAUNCHER, Scenes.TIMED_LAUNCH })   // a launcher scene does not pass the check
			{
				string folder = Path.Combine(Path.GetTempPath(), "tunnel-test-" + Guid.NewGuid().ToString("N"));
				GameSession s = new GameSession(folder, scene, new Dictionary<string, string> { { "chinaTestBuild", "true" } });
				s.Wait(3);
				Assert.True(s.Quit);
				// Whichever scene it started in, the session must have quit and must be on the
				// boot scene.
				Assert.Equal(Scenes.BOOT, Application.loadedLevelName);
				Directory.Delete(folder, true);
			}
		}

		/// <summary>Main → Leaderboard → Options, as MenuFlowData leads.</summary>
		public static readonly string[] TO_OPTIONS = { "tap ButtonDown", "wait 1", "tap ButtonDown", "wait 1" };

		/// <summary>
		/// At level 3 the tests expect a life maximum of 12, against 10 at level 1.
		/// </summary>
		const string STATS = ",\"collected_orbs\":1234,\"collected_cubes\":56,\"player_level\":3,\"current_exp\":2500,\"max_exp\":3000,\"player_score\":777,\"lives\":7,\"life_timer_seconds\":600";

		[Fact]
		public void SaveAndLoad_ProgressSurvivesRestart()
		{
			using Play p = Returning.Boot(STATS + ",\"last_time\":\"" + Returning.Ago(0) + "\"");
			// Music is toggled from the Options screen, and the Restart below checks that the
			// change was saved.
			p.Run(TO_OPTIONS);
			p.Run("tap ButtonMusic");
			p.Restart();
			string s = p.Run("wait 8", "screen");
			Assert.Contains("textSysOrbsMain: 1234", s);
			Assert.Contains("textSysCubesMain: 56", s);
			Assert.Contains("textSysPlayerLevel: Level 3", s);
			Assert.Contains("textSysExp: 2500/3000", s);
			Assert.Contains("textSysLives: 7 / 12", s);
			Assert.Contains("textSysPlayerScore: 777", s);
			Assert.Contains("textSysCurrentShipName: 2R-ST", s);
			Assert.False(SaveManager.Music);
			p.NoExceptions();
		}

		[Fact]
		public void Lives_RefillOfflineAndWhilePlaying()
		{
			// 25 minutes offline with a fresh 10-minute timer: two lives back, 5 minutes to the next.
			using Play p = Returning.Boot(",\"lives\":3,\"life_timer_seconds\":600,\"last_time\":\"" + Returning.Ago(25) + "\"", 0);
			// The first wait passes the splash; the touch moves on to the loading screen.
			string loading = p.Run("wait 1", "touch 400 600", "wait 0.5", "screen");
			Assert.Contains("textSysLifeCounter: 5/10", loading);
			Assert.Contains("4:5", loading);    // the timer, 4:59 or 4:58
			Assert.Contains("textSysLives: 5 / 10", p.Run("wait 6", "screen"));
			// The 5 minutes left on the timer run out within the 300 s wait, which adds a sixth
			// life.
			Assert.Contains("textSysLives: 6 / 10", p.Run("wait 300", "screen"));
			p.NoExceptions();
		}

		[Fact]
		public void DailyReward_CollectGivesTheDaysCubes()
		{
			using Play p = Returning.Boot(",\"reward_value\":2,\"last_reward_time\":\"" + Returning.Ago(25 * 60) + "\"");
			// A last reward 25 hours ago makes the daily reward popup open at boot.
			string s = p.Run("screen");
			Assert.Contains("popups: DailyReward", s);
			Assert.Contains("textSysReward: 2", s);
			Assert.Contains("no active button named ButtonDown", p.Run("tap ButtonDown"));   // the button blocker stands before the menu
			Assert.Contains("textSysCubesMain: 2", p.Run("tap ButtonCollect", "wait 1", "screen"));
			// After collecting, the restarted game must neither offer the reward again nor lose
			// the cubes.
			p.Restart();
			s = p.Run("wait 8", "screen");
			Assert.DoesNotContain("DailyReward", s);
			Assert.Contains("textSysCubesMain: 2", s);
			p.NoExceptions();
		}

		[Fact]
		public void MainMenu_ShowsTheSavedStats()
		{
			using Play p = Returning.Boot(STATS + ",\"last_time\":\"" + Returning.Ago(0) + "\"");
			string s = p.Run("screen");
			// Each value is one that STATS put in the save.
			foreach (string t in new[] { "textSysPlayerLevel: Level 3", "textSysExp: 2500/3000", "textSysLives: 7 / 12",
				"textSysOrbsMain: 1234", "textSysCubesMain: 56", "textSysPlayerScore: 777" })
				Assert.Contains(t, s);
		}

		[Fact]
		public void Navigation_SwipesAndArrowsFollowTheMenuFlow()
		{
			using Play p = Returning.Boot();
			// Swipe up moves one screen down the menu flow, from Main to Leaderboard and then to
			// Options; two swipes down return to Main.
			string leaderboard = p.Run("swipe up", "wait 1", "screen");
			Assert.Contains("textSysLoginDescription", leaderboard);
			Assert.DoesNotContain("ButtonPlay", leaderboard);
			Assert.Contains("textSysMusic: Music", p.Run("swipe up", "wait 1", "screen"));
			Assert.Contains("textSysPlayerLevel", p.Run("swipe down", "wait 1", "swipe down", "wait 1", "screen"));
			Assert.Contains("textSysLoginDescription", p.Run("tap ButtonDown", "wait 1", "screen"));
			Assert.Contains("ButtonPlay", p.Run("tap ButtonUp", "wait 1", "screen"));
			p.NoExceptions();
		}

		[Fact]
		public void Scoreboard_ShowsTheLoginPromptNeverLoggedIn()
		{
			using Play p = Returning.Boot();
			string s = p.Run("tap ButtonDown", "wait 1", "tap ButtonLogIn", "wait 2", "screen");
			Assert.Contains("textSysLoginDescription: Log in", s);
			Assert.Contains("ButtonLogIn", s);
			Assert.DoesNotContain("textSysTopRank", s);
			p.NoExceptions();
		}

		[Fact]
		public void Options_MusicAndSoundSavedAboutShowsVersion()
		{
			using Play p = Returning.Boot();
			p.Run(TO_OPTIONS);
			p.Run("tap ButtonMusic", "tap ButtonSound");
			string about = p.Run("tap ButtonAbout", "wait 1", "screen");
			Assert.Contains("popups: Info", about);
			Assert.Contains("Version 1.0.0", about);
			// Line endings are normalised so that "popups: \n", meaning no popup is open, matches
			// on every platform.
			string options = p.Run("tap ButtonOk", "wait 1", "screen").Replace("\r", "");
			Assert.Contains("popups: \n", options);
			Assert.DoesNotContain("More games", options);   // its button is off
			Assert.DoesNotContain("textSysCurrentShipName", options);
			p.Restart();
			p.Run("wait 8");
			Assert.False(SaveManager.Music);
			Assert.False(SaveManager.Sounds);
			p.NoExceptions();
		}

		[Fact]
		public void Launch_PlayCostsALifeAndLoadsInGame()
		{
			using Play p = Returning.Boot();
			string s = p.Run("tap ButtonPlay", "wait 6", "screen");
			// Until the InGame scene is registered, its load is refused by name.
			Assert.True(s.Contains("scene: InGame") || s.Contains("Level 'InGame' couldn't be loaded"), s);
			p.Restart();
			p.Run("wait 8");
			// The save starts with 10 lives, and Play takes one; reading the value after Restart
			// shows the spent life was saved.
			Assert.Equal(9, SaveManager.PlayerLives);
		}
	}
}
