using UnityEngine;

/// <summary>
/// Tutorial types. Count equals 4, the number of types before it.
/// </summary>
public enum ETutorialType
{
	Orbs,
	Shoot,
	Dodge,
	Gate,
	Count
}
