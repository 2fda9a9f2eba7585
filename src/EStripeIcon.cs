using UnityEngine;

/// <summary>
/// Stripe icons. None is 0, and Max equals 14, one past Shield.
/// </summary>
public enum EStripeIcon
{
    None,

    Orb,
    Cube,

    Car,
    Copter,
    Chaser,
    Interceptor,
    Train,

    Bomb,
    Boost,
    Drone,
    Magnet,
    Multiplier,
    Shield,


    Max
}
