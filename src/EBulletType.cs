/// <summary>
/// Names the two bullet kinds, Plasma and TopDrone.
/// </summary>
public enum EBulletType {
    Plasma, TopDrone
}
