/*
 * Distance kinds. Invalid is 0, the value an unset field holds.
 */
using UnityEngine;

public enum EDistanceType
{
    Invalid,
    Player,
    Closest,
    Best
}
