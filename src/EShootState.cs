using UnityEngine;

/// <summary>
/// Six shoot states, from Waiting (0) through OverDriveSwitch (5).
/// </summary>
public enum EShootState
{
    Waiting,
    Shooting,
    CoolDownPause,
	CoolDownAction,
	OverDrivePause,
	OverDriveSwitch
}
