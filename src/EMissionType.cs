using UnityEngine;

/// <summary>
/// Mission types. Count equals 7, the number of types before it.
/// </summary>
public enum EMissionType
{
	Kill,
	Collect,
	NoUse,
	Dodge,
	Distance,
	NoCollect,
	Use,

	Count
}
