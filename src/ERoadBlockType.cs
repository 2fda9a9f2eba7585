using UnityEngine;

/// <summary>
/// Three small road block layouts: middle, left and right.
/// </summary>
public enum ERoadBlockType
{
    SmallMiddle,
    SmallLeft,
    SmallRight
}
