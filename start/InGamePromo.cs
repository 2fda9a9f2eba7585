using System.Collections.Generic;

namespace Start
{
	/// <summary>"PromoInGame": the InGame scene as the promo build held it (Game and Level take their promo branches from Tuner.PromoMode).</summary>
	public static partial class Scenes
	{
		public const string PROMO_INGAME = "PromoInGame";

		/// <summary>The promo scene holds what InGame holds: the promo branches (no HUD, input, score, missions) are the code's, from
		/// Tuner.PromoMode, so nothing differs here.</summary>
		static partial void PromoValues(Dictionary<string, object> v, bool promo)
		{
		}
	}
}
