/*
 * Two move types: TypeTime (0) and TypeSpeed (1).
 */
using UnityEngine;

public enum MoveType
{
    TypeTime,
    TypeSpeed
}
