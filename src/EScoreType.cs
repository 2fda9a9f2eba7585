using UnityEngine;

/// <summary>
/// Score kinds Collect, Evade and Destroy, numbered 0 to 2.
/// </summary>
public enum EScoreType
{
    Collect,
    Evade,
    Destroy
}
