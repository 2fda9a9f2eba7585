/*
 * Describes one mission by type, target, count, reward and consumable power-up, and is
 * serializable so Unity can store it.
 */
using UnityEngine;

[System.Serializable]
public struct Mission
{
	public EMissionType		type;
	public EMissionTarget	target;
	public int				count;
	public int				reward;
	public EConsumableType	powerUp;
}
