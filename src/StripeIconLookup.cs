/*
 * Pairs a stripe icon type with its icon object, both set in the Inspector and read-only.
 */
using UnityEngine;

public class StripeIconLookup : MonoBehaviour
{
	[SerializeField] EStripeIcon iconType;
	[SerializeField] GameObject iconObject;

	public EStripeIcon IconType  { get { return iconType; } }
	public GameObject IconObject { get { return iconObject; } }
}
