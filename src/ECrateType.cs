/*
 * Two crate types, Orbs and Cubes. Max equals 2, their count.
 */
using UnityEngine;

public enum ECrateType
{
    Orbs,
    Cubes,
    Max
}
