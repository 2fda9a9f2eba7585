using UnityEngine;

/// <summary>
/// Five level speed types, from IntroBreak (0) through PromoSpeed (4).
/// </summary>
public enum ELevelSpeedType
{
    IntroBreak,
    TutorialBreak,
    NextLevel,
    Warp,
    PromoSpeed
}
