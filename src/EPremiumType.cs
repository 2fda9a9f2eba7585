using UnityEngine;

/// <summary>
/// Four premium purchase types: Orbs, Cubes, ExtraLife and FullLives.
/// </summary>
public enum EPremiumType
{
    Orbs,
    Cubes,
    ExtraLife,
    FullLives
}
