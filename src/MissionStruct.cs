/*
 * A serializable mission template that gives a type, a target and min/max ranges for the count and
 * the reward.
 */
using UnityEngine;

[System.Serializable]
public struct MissionStruct
{
	public EMissionType type;
	public EMissionTarget target;

	public int countMin;
	public int countMax;

	public int rewardMin;
	public int rewardMax;
}
