/*
 * Holds a hull type with its small and big icon objects, assigned in the Inspector; all three
 * properties also have setters, so code can reassign them at runtime.
 */
using UnityEngine;

public class ShipIconLookup : MonoBehaviour
{
	[SerializeField] EShipHull shipHull;
	[SerializeField] GameObject iconSmall;
	[SerializeField] GameObject iconBig;

	public EShipHull ShipHull  { get { return shipHull; } set { shipHull = value; } }
	public GameObject IconSmall  { get { return iconSmall; } set { iconSmall = value; } }
	public GameObject IconBig  { get { return iconBig; } set { iconBig = value; } }
}
