/*
 * Lists crate content sets. Max equals 2, the number of members before it.
 */
using UnityEngine;

public enum ECrateContentIndex
{
    Normal,
    NoRareMods,
    Max
}
