using UnityEngine;

/// <summary>
/// Zone phases. None is 0, followed by HazardZone and OrbField.
/// </summary>
public enum EZonePhase
{
    None,
    HazardZone,
    OrbField
}
