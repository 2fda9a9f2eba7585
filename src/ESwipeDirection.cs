using UnityEngine;

/// <summary>
/// Swipe directions. None is 0, followed by Up, Down, Left and Right.
/// </summary>
public enum ESwipeDirection
{
    None,
    Up,
    Down,
    Left,
    Right
}
