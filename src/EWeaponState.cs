using UnityEngine;

/// <summary>
/// Weapon states, from Idle (0) to LockedOn (3).
/// </summary>
public enum EWeaponState
{
    Idle,
    WaitToTarget,
    Targeting,
    LockedOn
}
