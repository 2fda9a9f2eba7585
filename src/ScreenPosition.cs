/*
 * Eleven screen positions, from UpperLeft (0) to LowerRight (10).
 */
using UnityEngine;

public enum ScreenPosition
{
    UpperLeft,
    UpperMiddle,
    UpperRight,
    Left,
    MiddleLeft,
    Middle,
    MiddleRight,
    Right,
    LowerLeft,
    LowerMiddle,
    LowerRight
}
