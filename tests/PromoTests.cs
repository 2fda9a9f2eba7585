using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Start;
using Xunit;

namespace Tests
{
	/// <summary>Promo mode, the debug switches and the cheats (Tuner switches set as the start's --tuner sets them).</summary>
	public class PromoTests
	{
		static Color Tint() { return RenderSettings.skybox.GetColor("_Tint"); }

		/// <summary>PromoLauncher → "PromoInGame": nothing on screen but the tunnel, its colours keep changing, input does nothing,
		/// and the music change (every 10-20 s) no longer hangs the game; the save folder stays empty.</summary>
		[Fact]
		public void PromoPlaysWithoutSaveHudOrInputCyclingColours()
		{
			using (Play p = new Play(Scenes.PROMO_LAUNCHER))
			{
				string s = p.Run("wait 5", "swipe left", "touch 400 600", "screen");
				Assert.Contains("scene: PromoInGame\npopups: \ntexts:\nbuttons: \n", s.Replace("\r", ""));
				Assert.True(Tuner.PromoMode);
				Color a = Tint();
				p.Run("wait 12");
				Color b = Tint();
				p.Run("wait 12", "quit");
				Assert.NotEqual(a, b);
				Assert.NotEqual(b, Tint());
				Assert.Empty(Directory.GetFiles(p.SaveFolder));
				p.NoExceptions();
			}
		}
	}
}
