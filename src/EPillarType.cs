using UnityEngine;

/// <summary>
/// Pillar piece types: five horizontal pieces with values 0 to 4, then five vertical pieces with
/// values 5 to 9.
/// </summary>
public enum EPillarType
{
    HorizontalFirst,
    HorizontalMiddle,
    HorizontalLeft,
    HorizontalRight,
    HorizontalLast,
    VerticalFirst,
    VerticalMiddle,
    VerticalLeft,
    VerticalRight,
    VerticalLast,
}
