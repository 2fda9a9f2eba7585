using UnityEngine;

/// <summary>
/// Screen shake types. Invalid is 0, and PlayerBomb is the last at 8.
/// </summary>
public enum EShakeType
{
    Invalid,

	KaikuIntroEnter,

	KaikuDefault,

	TrainPassing,

	PlayerShoot,

	PlayerExplosion,

	Explosion,
	WarpStop,
	PlayerBomb
}
