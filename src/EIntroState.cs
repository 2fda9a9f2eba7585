using UnityEngine;

/// <summary>
/// Intro states. Invalid is 0, followed by Chasing, Swooping, Back and Normal.
/// </summary>
public enum EIntroState
{
    Invalid,

    Chasing,
	Swooping,
    Back,
    Normal
}
