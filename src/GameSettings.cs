/*
 * Holds the game's tuning numbers as constants and static fields on a MonoBehaviour that has no
 * behaviour of its own. The static fields that read Application.platform and Screen are set by the
 * static initializer when the class is first used. They therefore capture the platform and screen
 * size at that moment and are not updated afterwards.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
    //################################################################################
    #region CONSTANTS

    // SCREEN (HEART)
    public static bool AndroidDevice = Application.platform == RuntimePlatform.Android;
    /// <summary>
    /// Together with AndroidDevice, this flag comes from a read of Application.platform, so at most
    /// one of the two is true, and both are false in the editor or on any other platform.
    /// </summary>
    public static bool IPhoneDevice = Application.platform == RuntimePlatform.IPhonePlayer;

    public const float MinDeviceTilt = 0f;
    public const float MinDeviceTiltToStrafeAngle = 0.15f;

    /// <summary>
    /// These are the reference sizes for the scale fields below. Static field initializers run in
    /// textual order, so these values must stay above AndroidScale and IPhoneScale or those would
    /// divide by zero.
    /// </summary>
    private static float DEFAULT_ANDROID_WIDTH = 800f;
    private static float DEFAULT_ANDROID_HEIGHT = 1232f;
    public static float DEFAULT_ANDROID_FONT = 25f;

    private static float DEFAULT_IPHONE_WIDTH = 1536f;
    private static float DEFAULT_IPHONE_HEIGHT = 2048f;
    public static float DEFAULT_IPHONE_FONT = 55f;

    /// <summary>
    /// This is a ratio of pixel area, not of width. An 800x1232 screen gives 1, while a 1600x2464
    /// screen gives 3942400 / 985600 = 4. The width*height product is computed as an int before the
    /// float division.
    /// </summary>
    public static float AndroidScale = Screen.width * Screen.height / (DEFAULT_ANDROID_WIDTH * DEFAULT_ANDROID_HEIGHT);
    /// <summary>
    /// The same area ratio is taken against a 1536x2048 reference, so a 768x1024 screen gives
    /// 786432 / 3145728 = 0.25.
    /// </summary>
    public static float IPhoneScale = Screen.width * Screen.height / (DEFAULT_IPHONE_WIDTH * DEFAULT_IPHONE_HEIGHT);

    public const float ScreenBorder = 10F;

    public const float MainMenuScrollingSpeed = 20f;


    // FOREGROUND (HEART)
	public const float SceneDepthTop = 15f;
	public const float SceneDepthMiddle = 0.0f;

    public static Vector3 CameraPanInLevelChange = new Vector3(0f, -13f, 33f);
    public static Vector3 CameraPanOutLevelChange = new Vector3(0f, 1.5f, -18f);

    public const float CameraPanInTimeLevelChange = 0.5f;
    public const float CameraPanOutTimeLevelChange = 0.75f;
    public const float CameraPanResetTime = 2f;


    // BACKGROUND (HEART)
    public const float BackgroundAsteroidRotationMax = 10f;
    public const float BackgroundCrystalRotationMax = 5f;

    public const float BackgroundAsteroidScaleMin = 0.25f;
    public const float BackgroundAsteroidScaleMax = 0.4f;
    public const float BackgroundCrystalScaleMin = 0.16f;
    public const float BackgroundCrystalScaleMax = 0.2f;

    public const float BackgroundAsteroidTimeMin = 0.15f;
    public const float BackgroundAsteroidTimeMax = 0.6f;
    public const float BackgroundCrystalTimeMin = 3f;
    public const float BackgroundCrystalTimeMax = 6f;


    // TUNNEL (HEART)
    public const int TunnelPiecesRepeatMin = 4;
    public const int TunnelPiecesRepeatMax = 10;


    // STRUCTURE (ARCCADE)
    public const float StructureEndZ = -500f;
    public const int DistanceToNextStructureMin = 400;
    public const int DistanceToNextStructureMax = 600;
    public const float StructureRotationMax = 3.5f;


    // OBSTACLE (ARCCADE)
    public const float ObstacleEndX = 250f;
    public const float ObstacleEndY = 800f;
    public const float ObstacleEndZ = 10f;


    // PLAYER (ARCCADE)
    public const float PlayerTiltVelocityMax = 0.7f;

    public const float PlayerTiltSpeed = 250f;

    public const float PlayerStrafeAngleTime = 1.5f;
    public const float PlayerStraightenAngleTime = 2f;

    public const float ShipRotateYTime = 2f;

    public const float CuttingLaserShootTime = 0.3f;

	public const float WeaponDronePosX = 3f;
	public const float WeaponDronePosY = 2.8f;
	public const float WeaponDronePosZ = 1.809f;

    public static int RAM_LIMIT_TO_ENABLE_ASYNC = 512;

    #endregion
    //################################################################################
}
