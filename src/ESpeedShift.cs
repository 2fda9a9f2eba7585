using UnityEngine;

/// <summary>
/// Speed shift causes. None is 0 and so the default.
/// </summary>
public enum ESpeedShift
{
    None,

    BoosterActivation,
    PlayerExplosion,
    ShieldLevelMusicUp,
    ShieldLevelMusicDown,
    RiskyDodge
}
