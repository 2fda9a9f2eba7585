/*
 * Declares consumable kinds and a crate entry holding reward type, probability, values, consumable
 * and upgrade.
 */
using UnityEngine;

public enum  EConsumableType{
	Bomb, Boost, Drone, Magnet, Multiplier, Shield, Max
}

public struct CrateContent{
	
	public ECrateReward type;
	public float probability;
	public int value;
	public int valueMin;
	public int valueMax;
	public EConsumableType consumable;
	public ShipUpgrade upgrade;
}
