using UnityEngine;

/// <summary>
/// Ship zoom states, from Wait (0) to LaunchFar (4).
/// </summary>
public enum EShipZoomState
{
	Wait,
	Normal,
	CloseUp,
	LaunchClose,
	LaunchFar
}
