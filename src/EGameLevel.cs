using UnityEngine;

/// <summary>
/// Level.CurrentLevel is 0 before and during the intro and 1 for the first real level.
/// </summary>
public enum EGameLevel
{
    Intro,
    FirstLevel
}
