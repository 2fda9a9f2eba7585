using UnityEngine;

/// <summary>
/// Four side warning positions: Left, Right, Up and Down.
/// </summary>
public enum ESideWarningPosition
{
    Left,
    Right,
    Up,
    Down
}
