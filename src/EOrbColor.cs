using UnityEngine;

/// <summary>
/// Orb colors Blue, Green and Red. Max equals 3, their count.
/// </summary>
public enum EOrbColor
{
    Blue,
    Green,
    Red,
    Max
}
