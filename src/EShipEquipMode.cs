using UnityEngine;

/// <summary>
/// Two ship equip modes: Consumables (0) and Perks (1).
/// </summary>
public enum EShipEquipMode
{
    Consumables,
	Perks
}
