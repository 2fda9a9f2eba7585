using UnityEngine;

/// <summary>
/// Five structure types, from CenterStructure (0) to RightSideStructure (4).
/// </summary>
public enum EStructureType
{
    CenterStructure,
    SideStructure,
    SideStructureRotating,
    LeftSideStructure,
    RightSideStructure
}
