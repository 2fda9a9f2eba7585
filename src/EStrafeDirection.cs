using UnityEngine;

/// <summary>
/// Strafe directions. None is 0, followed by Left and Right.
/// </summary>
public enum EStrafeDirection
{
    None,
    Left,
    Right
}
