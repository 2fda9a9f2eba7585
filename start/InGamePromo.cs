using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	/// <summary>"PromoInGame": the InGame scene as the promo build held it (Game and Level take their promo branches from Tuner.PromoMode).</summary>
	public static partial class Scenes
	{
		public const string PROMO_INGAME = "PromoInGame";

		static partial void PromoValues(Dictionary<string, object> v, bool promo)
		{
		}
	}
}
