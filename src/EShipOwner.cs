using UnityEngine;

/// <summary>
/// Three ship owners: Player, Enemy and Boss.
/// </summary>
public enum EShipOwner
{
    Player,
    Enemy,
    Boss
}
