using UnityEngine;

/// <summary>
/// Sprite types. Invalid is 0 and Flash is 1.
/// </summary>
public enum ESpriteType
{
    Invalid,

    Flash
}
