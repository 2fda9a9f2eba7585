using UnityEngine;

/// <summary>
/// Weapon level indices that pick the colour of laser-hit and plasma-shoot effects.
/// </summary>
public enum EWeaponLevelV1
{
    IndexYellow,
    IndexGreen,
    IndexBlue,
    IndexRed
}
