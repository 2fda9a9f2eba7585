using UnityEngine;

/// <summary>
/// Three price kinds: Orbs, Cubes or IAP.
/// </summary>
public enum EPriceType
{
    Orbs,
    Cubes,
	IAP
}
