/// <summary>
/// Names six background objects ending in Count, plus two object kinds.
/// </summary>
public enum EBackgroundObject
{
    BigAsteroid1,
    BigAsteroid2,
    BigAsteroid3,
    Datablock1,
    Datablock2,
    Datablock3,
    Count
}

public enum EBackgroundObjectType
{
    Asteroid,
    Crystal
}
