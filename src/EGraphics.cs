using UnityEngine;

/// <summary>
/// Four graphics quality levels, rising from Low (0) to VeryHigh (3).
/// </summary>
public enum EGraphics
{
	Low,
	Medium,
	High,
	VeryHigh
}
