using UnityEngine;

/// <summary>
/// Ship slots from Weapon through Shield. Max equals 8, their count.
/// </summary>
public enum EShipSlot
{
    Weapon,
    Dodge,
    Bomb,
    Boost,
    Drone,
    Magnet,
    Multiplier,
    Shield,
    Max
}
