/*
 * Distance states. Invalid is value 0, so it is the default.
 */
using UnityEngine;

public enum EDistanceState
{
    Invalid,
    Active,
    Sparkling
}
