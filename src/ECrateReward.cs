/*
 * Four crate reward kinds, with Empty as the default zero value.
 */
using UnityEngine;

public enum ECrateReward
{
    Empty,
    Orbs,
    Cubes,
	PerkBooster
}
