/*
 * Pairs a hull type with a ship object, both set in the Inspector and read-only.
 */
using UnityEngine;

public class MenuShipLookup : MonoBehaviour
{
	[SerializeField] EShipHull hullType;
	[SerializeField] GameObject shipObject;

	public EShipHull HullType  { get { return hullType; } }
	public GameObject ShipObject  { get { return shipObject; } }
}
