using UnityEngine;

/// <summary>
/// Three tunnel piece types: PathMarker, Floor and Wall.
/// </summary>
public enum ETunnelPieceType
{
	PathMarker,
	Floor,
	Wall
}
