using UnityEngine;

/// <summary>
/// Level depth layers. Count equals 2, the number of layers.
/// </summary>
public enum ELevelDepth
{
    TopLayer,
    MiddleLayer,
    Count
}
