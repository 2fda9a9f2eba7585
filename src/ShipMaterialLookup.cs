/*
 * Maps a hull type to a plain and a reflection material, all assigned in the Inspector and
 * read-only.
 */
using UnityEngine;

public class ShipMaterialLookup : MonoBehaviour
{
	[SerializeField] EShipHull shipHull;
	[SerializeField] Material materialPlain;
	[SerializeField] Material materialReflection;

	public EShipHull ShipHull  { get { return shipHull; } }
	public Material MaterialPlain  { get { return materialPlain; } }
	public Material MaterialReflection  { get { return materialReflection; } }
}
