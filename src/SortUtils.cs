/*
 * Comparison functions over friends, upgrades, hulls, pockets, obstacles and premiums. Each
 * returns a negative, zero or positive value to order its first argument before, with or after the
 * second.
 */
using UnityEngine;

/// <summary>
/// Default utils class to sort objects in ascending or descending order, using static methods.
/// </summary>
public class SortUtils {
	
	/// <summary>
	/// string.CompareTo orders names culture-sensitively rather than by raw character codes.
	/// </summary>
	public static int SortByName(SocialNetworking.FacebookUser o1, SocialNetworking.FacebookUser o2) {
		return o1.name.CompareTo(o2.name);
	}
	
	public static int SortByName(FriendWithScore o1, FriendWithScore o2) {
		return o1.friend.name.CompareTo(o2.friend.name);
	}
	
	public static int SortByName(FriendItemPanel o1, FriendItemPanel o2) {
		return o1.Name.CompareTo(o2.Name);
	}
	
	/// <summary>
	/// The reversed result puts higher scores first, e.g. 90 before 70; equal scores compare as
	/// zero.
	/// </summary>
	public static int SortByScore(FriendWithScore o1, FriendWithScore o2) {
		if(o1.score < o2.score){
			return 1;
		} else if (o1.score > o2.score){
			return -1;
		}
		return 0;		
	}
	
	public static int SortByFriendScore(FriendItemPanel o1, FriendItemPanel o2) {
		if(o1.Score < o2.Score){
			return 1;
		} else if (o1.Score > o2.Score){
			return -1;
		}
		return 0;		
	}
	
	/// <summary>
	/// Sorts ascending by price; SortByLevel and SortByEffectValue below sort ascending in the same
	/// way.
	/// </summary>
	public static int SortByPrice(ShipUpgrade o1, ShipUpgrade o2) {
		return o1.Price.CompareTo(o2.Price);
	}
	
	public static int SortByLevel(ShipUpgrade o1, ShipUpgrade o2) {
		return o1.Level.CompareTo(o2.Level);
	}
	
	public static int SortByEffectValue(ShipUpgrade o1, ShipUpgrade o2) {
		return o1.EffectValue.CompareTo(o2.EffectValue);
	}
	
	/// <summary>
	/// The operands are swapped, so higher fire rates sort first.
	/// </summary>
	public static int SortByFireRate(ShipUpgrade o1, ShipUpgrade o2) {
		return o2.FireRate.CompareTo(o1.FireRate);
	}
	
	public static int SortByMinDistance(Pocket o1, Pocket o2) {
		return o1.DistanceMin.CompareTo(o2.DistanceMin);
	}
	
	/// <summary>
	/// Orders obstacles by ascending world z position.
	/// </summary>
	public static int SortByDistance(ObstacleScript o1, ObstacleScript o2) {
        Vector3 position = o1.gameObject.transform.position;
		return position.z.CompareTo(o2.gameObject.transform.position.z);
	}
    
    public static int SortByDistance(FriendDistanceData o1, FriendDistanceData o2) {
        return o1.distance.CompareTo(o2.distance);
    }
	
	/// <summary>
	/// Sorts ascending by Value, lowest first.
	/// </summary>
	public static int SortByPremiumValue(Premium o1, Premium o2) {
		if(o1.Value < o2.Value)
            return -1;
		
        if(o1.Value > o2.Value)
            return 1;
		
        return 0;
	}
    
	/// <summary>
	/// Lower priority indexes from Tuner sort first.
	/// </summary>
	public static int SortByEnemyPriorityOrder(ObstacleScript o1, ObstacleScript o2) {
		int p1 = Tuner.GetEnemyPriorityIndex(o1);
		int p2 = Tuner.GetEnemyPriorityIndex(o2);
		
		return p1.CompareTo(p2);
	}
	
	public static int SortByShipHullPriceValue(ShipHull o1, ShipHull o2) {
		return o1.Price.CompareTo(o2.Price);
	}
}
