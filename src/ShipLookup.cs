/*
 * Holds one hull's ship objects in four variants, normal and grey, each with diffuse and
 * reflection, plus a default and an afterburn scale. All are assigned in the Inspector, and only
 * the hull type can be changed from code.
 */
using UnityEngine;

public class ShipLookup : MonoBehaviour
{
    [SerializeField] EShipHull shipHull;
	[SerializeField] GameObject normalDiffuse;
	[SerializeField] GameObject normalReflection;
	[SerializeField] GameObject greyDiffuse;
	[SerializeField] GameObject greyReflection;
	/// <summary>
	/// Vector3 is a struct, so the scale getters return copies and changing a returned value leaves
	/// the stored one as it was.
	/// </summary>
	[SerializeField] Vector3 defaultScale;
	[SerializeField] Vector3 afterburnScale;

    public EShipHull ShipHull { get { return shipHull; } set { shipHull = value; } }
    public GameObject NormalDiffuse { get { return normalDiffuse; } }
    public GameObject NormalReflection { get { return normalReflection; } }
    public GameObject GreyDiffuse { get { return greyDiffuse; } }
    public GameObject GreyReflection { get { return greyReflection; } }
    public Vector3 DefaultScale { get { return defaultScale; } }
    public Vector3 AfterburnScale { get { return afterburnScale; } }
}
