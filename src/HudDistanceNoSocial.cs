using UnityEngine;

/// <summary>
/// Plain distance readout shown when no friend data is in use.
/// </summary>
public class HudDistanceNoSocial : HudDistanceBase
{
	protected override bool UpdateDistance()
	{
		if ( !base.UpdateDistance() )
		{
			return false;
		}

		int distance = Game.Level.TraveledDistance;

		// SetValue ignores unchanged values, so calling it every frame costs little.
		counter.SetValue( distance );

		return true;
	}

	// Used by the older HudDistances; this readout does not fade.
	public void SetFade( bool fadeIn, bool immediate )
	{
	}
}
