/*
 * Pairs a weapon type with a weapon object, both assigned in the Inspector and read-only.
 */
using UnityEngine;

public class MenuWeaponLookup : MonoBehaviour
{
	[SerializeField] EWeaponType weaponType;
	[SerializeField] GameObject weaponObject;

	public EWeaponType WeaponType { get { return weaponType; } }
	public GameObject WeaponObject  { get { return weaponObject; } }
}
