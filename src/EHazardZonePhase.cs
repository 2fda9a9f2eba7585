using UnityEngine;

/// <summary>
/// Hazard zone phases. Invalid is 0 and so the default, and Max equals 15, one past Crate (14).
/// </summary>
public enum EHazardZonePhase
{
    Invalid,

    CarEasy,
    CarHard,
    CopterEasy,
    CopterHard,
    Pillar,
    RoadBlock,
    TrainFront,
    TrainBack,
    Interceptor1,
    Interceptor2,
    Interceptor3,
    Chaser,
    Orb,
    Crate,

    Max
}
