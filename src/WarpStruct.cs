/*
 * A serializable warp entry made of a level number, a price value and a price type.
 */
using UnityEngine;

[System.Serializable]
public struct WarpStruct
{
    public int level;
    public int priceValue;
    public EPriceType priceType;
}
