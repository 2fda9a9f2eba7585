using UnityEngine;

/// <summary>
/// Music fade speeds from VeryFast (0) to VerySlow (4), followed by PromoSpeed (5).
/// </summary>
public enum EMusicFade
{
	VeryFast,
	Fast, 
	Normal,
	Slow,
	VerySlow,
    PromoSpeed
}
