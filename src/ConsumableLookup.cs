/*
 * Tags a GameObject with a consumable type set in the Inspector.
 */
using UnityEngine;

public class ConsumableLookup : MonoBehaviour
{
	[SerializeField] EConsumableType consumableType;

	public EConsumableType ConsumableType  { get { return consumableType; } }
}
