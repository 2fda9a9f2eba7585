using UnityEngine;

/// <summary>
/// Ship hulls from Rusty (0) to Overlord (9). Max equals 10.
/// </summary>
public enum EShipHull
{
	Rusty,

    Aries,
    Leo,
    Pisces,
    Sagittarius,
    Taurus,

	Ghost,
	Glider,

	Regent,
	Overlord,

    Max
}
