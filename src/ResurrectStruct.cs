/*
 * A serializable resurrect price made of a value, a price type and a percentage flag.
 */
using UnityEngine;

[System.Serializable]
public struct ResurrectStruct
{
	public bool				percentage;
	public int				priceValue;
	public EPriceType		priceType;
}
