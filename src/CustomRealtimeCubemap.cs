/*
 * Renders the surroundings of this object into a cubemap through a hidden camera, either all six
 * faces every frame or one face per frame in turn.
 */
using UnityEngine;

public class CustomRealtimeCubemap : MonoBehaviour
{
    public bool oneFacePerFrame;
    public Cubemap cubemap;
    public int cubemapSize = 32;
    private Camera cam;
    private GameObject go;

    [ExecuteInEditMode]
    void Start()
    {
        UpdateCubemap(63);
    }

    void LateUpdate()
    {
        if (oneFacePerFrame)
        {
            // Rotates through faces 0 to 5 by frame number: frame 14 gives face 2 and mask 4,
            // while 63 sets all six face bits.
            var faceToRender = Time.frameCount % 6;
            var faceMask = 1 << faceToRender;
            UpdateCubemap(faceMask);
        }
        else
        {
            UpdateCubemap(63);
        }
    }

    void UpdateCubemap(int faceMask)
    {
        if (!cam)
        {
            go = new GameObject("CubemapCamera");
            go.AddComponent(typeof(Camera));
            go.hideFlags = HideFlags.HideAndDontSave;
            go.transform.position = transform.position;
            go.transform.rotation = Quaternion.identity;
            cam = go.camera;

            cam.farClipPlane = 100.0f; // don't render very far into cubemap
            // Disabled so that it renders only through RenderToCubemap, and it culls everything
            // but layer 0.
            cam.enabled = false;
            cam.cullingMask = (1 << 0);
        }

        cam.transform.position = transform.position;
        cam.RenderToCubemap(cubemap, faceMask);
    }

    void OnDisable()
    {
        // The next update then finds no camera and builds a new one.
        DestroyImmediate(cam);
    }
}
