using UnityEngine;

/// <summary>
/// Level paths. Count equals 3 for Left, Middle and Right, and Rand follows it as 4.
/// </summary>
public enum ELevelPath
{
    Left,
    Middle,
    Right,
    Count,
    Rand
}
