/*
 * Holds the tag and layer names used across the game, resolves the layer names to numeric IDs
 * once, and offers a helper that sets a layer on a whole object hierarchy.
 */
using UnityEngine;

public class LayerUtils
{
    public static string TAG_NAME_COLLECTABLE = "collectable";
    public static string TAG_NAME_OBSTACLE = "obstacle";
    public static string TAG_NAME_PLAYER = "Player";
    public static string TAG_NAME_TOP_DRONE = "topDrone";

    public static string LAYER_NAME_DEFAULT = "Default";
    public static string LAYER_NAME_HIDDEN = "hidden";
    public static string LAYER_NAME_HUD = "hud";
    public static string LAYER_NAME_FADER = "Fader";
    public static string LAYER_NAME_PLAYER = "player";
    public static string LAYER_NAME_BACKGROUND_EFFECTS = "backgroundEffects";

    /// <summary>
    /// These IDs are resolved once, when the class is first used. LayerMask.NameToLayer gives -1
    /// for any name not defined in the project's layer settings.
    /// </summary>
    public static int LAYER_ID_DEFAULT = LayerMask.NameToLayer(LAYER_NAME_DEFAULT);
    public static int LAYER_ID_HIDDEN = LayerMask.NameToLayer(LAYER_NAME_HIDDEN);
    public static int LAYER_ID_HUD = LayerMask.NameToLayer(LAYER_NAME_HUD);
    public static int LAYER_ID_FADER = LayerMask.NameToLayer(LAYER_NAME_FADER);
    public static int LAYER_ID_PILLAR = LayerMask.NameToLayer("pillar");
    public static int LAYER_ID_PILLAR_WEAKPOINT = LayerMask.NameToLayer("pillarWeakpoint");
    public static int LAYER_ID_ROADBLOCK = LayerMask.NameToLayer("roadblock");
    public static int LAYER_ID_PICKUP = LayerMask.NameToLayer("pickup");
    public static int LAYER_ID_PLAYER = LayerMask.NameToLayer(LAYER_NAME_PLAYER);
    public static int LAYER_ID_LOADING = LayerMask.NameToLayer("loadingScreen");
    public static int LAYER_ID_BACKGROUND_EFFECT = LayerMask.NameToLayer(LAYER_NAME_BACKGROUND_EFFECTS);

    /// <summary>
    /// GetComponentsInChildren with true includes the root object and inactive descendants at every
    /// depth. The layer name is resolved again for each object rather than cached.
    /// </summary>
    public static void SetLayerRecursively(GameObject gameObject, string layerName)
    {
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform transform in transforms)
        {
            // Objects named exactly "CounterDigit" keep their own layer, while their children are
            // still changed.
            if (transform.gameObject.name.Equals("CounterDigit"))
            {
                continue;
            }
            transform.gameObject.layer = LayerMask.NameToLayer(layerName);
        }
    }
}
