/*
 * Two float directions, with Up as 0 and Down as 1.
 */
using UnityEngine;

public enum EFloatDirection
{
	Up,
	Down
}
