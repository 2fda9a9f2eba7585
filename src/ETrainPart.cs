using UnityEngine;

/// <summary>
/// Train parts Engine, FirstCargo, OtherCargo and LastCargo, with values 0 to 3.
/// </summary>
public enum ETrainPart
{
	Engine,
	FirstCargo,
	OtherCargo,
	LastCargo
}
