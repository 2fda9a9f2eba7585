using UnityEngine;

/// <summary>
/// Ship launch states in order: Wait, RotateAndCenter, Launch, Finished.
/// </summary>
public enum EShipLaunchState
{
	Wait,
	RotateAndCenter,
	Launch,
	Finished
}
