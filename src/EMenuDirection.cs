using UnityEngine;

/// <summary>
/// Menu directions. Count equals 4, the number of directions.
/// </summary>
public enum EMenuDirection
{
	Up,
	Down,
	Left,
	Right,
	Count
}
