using UnityEngine;

/// <summary>
/// Five level dust modes, with Normal as 0 and the default.
/// </summary>
public enum ELevelDustMode
{
    Normal,
    BlackWarp,
    WhiteWarp,
    GameOver,
    Overdrive
}
