using UnityEngine;

/// <summary>
/// Tutorial steps. Invalid is 0, and Restart is the last at 13.
/// </summary>
public enum ETutorialStep
{
	Invalid,

	WelcomeText,
	EndingText,

	OrbLeft,
	OrbRight,
	OrbFinished,

	Weapon,
	WeaponFinished,

	Train,
	TrainFinished,

	Gate,
	GateFinished,

	GameOver,
	Restart
}
