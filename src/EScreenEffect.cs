using UnityEngine;

/// <summary>
/// Three screen effects: BoosterActivation, Shield and RiskyDodge.
/// </summary>
public enum EScreenEffect
{
    BoosterActivation,
    Shield,
    RiskyDodge
}
