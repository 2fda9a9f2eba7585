using UnityEngine;

/// <summary>
/// Obstacle types. Invalid is 0, and CopterThief is the last at 12.
/// </summary>
public enum EObstacleType
{
    Invalid,

    Car,
    Copter,
    Train,
    Interceptor,
    Chaser,
    Pillar,
    RoadBlock,
    Orb,
	Pickup,
    LevelReward,
    Crate,
    CopterThief
}
