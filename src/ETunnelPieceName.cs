using UnityEngine;

/// <summary>
/// Tunnel piece names, from PathMarker (0) through C_Rail (11).
/// </summary>
public enum ETunnelPieceName
{
	PathMarker,
	FloowConnector,
	FloorTrain1,

	WallCircle1,
	WallCircle2,
	WallCircle3,

	C_Fence_1,
	C_Fence_2,
	C_Fence_3,
	C_Fence_4,
	C_Fence_connector,

	C_Rail
}
