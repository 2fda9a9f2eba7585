/*
 * Pairs a consumable type with a single icon object, both assigned in the Inspector and read-only.
 */
using UnityEngine;

public class SimpleConsumableLookup : MonoBehaviour
{
    [SerializeField] EConsumableType consumableType;
    [SerializeField] GameObject icon;

    public EConsumableType ConsumableType { get { return consumableType; } }
    public GameObject Icon { get { return icon; } }
}
