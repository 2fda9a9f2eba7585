using UnityEngine;

/// <summary>
/// Weapon slots Left, Right and Top. Count equals 3.
/// </summary>
public enum EWeaponSlot
{
	Left,
	Right,
	Top,
	Count
}
