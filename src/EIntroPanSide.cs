using UnityEngine;

/// <summary>
/// Intro pan sides Left and Right, with None as value 2.
/// </summary>
public enum EIntroPanSide
{
    Left,
    Right,
    None
}
