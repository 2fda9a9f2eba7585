/*
 * Three enemy difficulty levels, ordered from Easy (0) to Hard (2).
 */
using UnityEngine;

public enum EEnemyDifficulty
{
	Easy,
	Normal,
	Hard
}
