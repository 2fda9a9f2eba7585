using UnityEngine;

/// <summary>
/// Weapon types. Max equals 2, and Missiles comes after it as 3.
/// </summary>
public enum EWeaponType
{
	Plasma,
	Laser,
	Max,
	Missiles
}
