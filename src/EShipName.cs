using UnityEngine;

/// <summary>
/// Ship names. Rusty is 5 here but 0 in EShipHull, so the same number names different ships in the
/// two enums. Count equals 10.
/// </summary>
public enum EShipName
{
	Aries,
	Leo,
	Pisces,
	Sagittarius,
	Taurus,
	Rusty,
	Ghost,
	Glider,
	Overlord,
	Regent,
	Count
}
