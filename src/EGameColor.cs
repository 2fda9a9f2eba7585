using UnityEngine;

/// <summary>
/// Seven game color roles, from Background (0) through Text2 (6).
/// </summary>
public enum EGameColor
{
    Background,
    Foreground,
    Structure,
    Effect,
    Tunnel,
    Text1,
    Text2
}
