using UnityEngine;

/// <summary>
/// Seven text colors, from Golden (0) through Black (6).
/// </summary>
public enum TextColor
{
    Golden,
    Blue,
    Red,
    RedBright,
    Green,
    White,
    Black
}
