using UnityEngine;

/// <summary>
/// Eight mission targets, from Copter (0) to Player (7).
/// </summary>
public enum EMissionTarget
{
	Copter,
	Car,
	Chaser,
	Interceptor,
	Train,
	Powerup,
	Orb,
	Player
}
