using UnityEngine;

/// <summary>
/// Ten text stripe positions, from ScreenTop (0) to MissionStripe2 (9).
/// </summary>
public enum ETextStripePosition
{
	ScreenTop,
	Top,
	Center,
	Bottom,

	ScreenBottom1,

	ScreenBottom2Center,
	ScreenBottom2Left,
	ScreenBottom2Right,

	MissionStripe1,
	MissionStripe2
}
