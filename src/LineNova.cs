/*
 * Draws a radial spectrum visualizer of 32 line renderers fanned around a fixed point, seen
 * through an effect camera that the Active setter switches on and off. The lines are created in
 * Start only when the beat visualizer is enabled. On each active frame with music on, the first
 * half of the lines rotate one way and the second half mirror them, both driven by the first 16
 * spectrum values. Widths follow the capped spectrum with a limited decay, quiet lines move to a
 * hidden layer, and each line's texture is picked from a level-specific set by its strength.
 */
using UnityEngine;

public class LineNova : MonoBehaviour
{
    static int lineCount = 32;
    static float lineWidth = 14f;
    static float lineLength = 10f;
    /// <summary>
    /// The most a falling value can drop per second; e.g. at 60 fps a line falls at most about
    /// 0.0033 per frame.
    /// </summary>
    static float alphaRelaySpeed = 0.2f;
    /// <summary>
    /// Caps the spectrum value, so a line's width never exceeds 0.1 × 14 = 1.4.
    /// </summary>
    static float maxAlpha = 0.1f;

    [SerializeField]
    private Camera effectCamera;
    [SerializeField]
    private LineRenderer prefabLine;
    [SerializeField]
    private Material prefabMaterial;
    [SerializeField]
    private TextureBeatLine[] lineTextures;

    private LineRenderer[] lines;
    private Material[] materials;
    private int[] materialLevels;
    private int[] materialColors;
    private bool m_Hide;
    private bool m_Hidden;
    private bool m_Active;

    Vector3 fix = new Vector3(3000f, 0f, 10f);
    /// <summary>
    /// Each line's value from the last frame, used for the decay and to skip unchanged material
    /// updates.
    /// </summary>
    float[] alphas = new float[lineCount];

    public bool Active
    {
        set
        {
            m_Active = value;
            if (m_Active)
            {
                effectCamera.gameObject.SetActive(true);
            }
            else
            {
                effectCamera.gameObject.SetActive(false);
            }
        }
    }

    public bool Hide
    {
        set
        {
            m_Hide = value;
            // Resets m_Hidden so the next update applies the hidden layer once more.
            m_Hidden = false;
        }
    }

    void Start()
    {
        if (!Tuner.EnableBeatVisualizer)
        {
            return;
        }
        lines = new LineRenderer[lineCount];
        materials = new Material[lineCount];
        materialLevels = new int[lineCount];
        materialColors = new int[lineCount];
        for (int i = 0; i < lineCount; i++)
        {
            int a = i + 1;
            materials[i] = (Material)Instantiate(prefabMaterial);
            materials[i].name = "LineMaterial_" + a.ToString();
            lines[i] = (LineRenderer)Instantiate(prefabLine);
            lines[i].name = "BeatLine_" + a.ToString();
            lines[i].material = materials[i];
            lines[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
            materialLevels[i] = -1;
            materialColors[i] = -1;
        }
    }

    void Update()
    {
        if (!SaveManager.Music)
            return;

        if (!m_Active)
        {
            return;
        }
        UpdateLines();
    }

    private void UpdateLines()
    {
        if (m_Hide)
        {
            if (!m_Hidden)
            {
                for (int i = 0; i < lineCount; i++)
                {
                    lines[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
                }
                m_Hidden = true;
            }
            return;
        }

        float[] spectrum = MusicBeatData.GetSpectrum();
        for (int i = 0; i < lineCount/2; i++)
        {
            lines[i].SetVertexCount(2);
            lines[i].SetPosition(0, fix + new Vector3(0, 0, 0));
            Vector3 direction = Quaternion.Euler(0f, 0f, 360f / lineCount * i) * new Vector3(0, lineLength, 0);
            lines[i].SetPosition(1, (fix + direction));

            float alpha = spectrum[i];
            alpha = Mathf.Min(alpha, maxAlpha);
            if (alphas[i] > alpha)
            {
                // A falling value may drop by at most alphaRelaySpeed per second, while a rising
                // value jumps straight up.
                alpha = Mathf.Max(alpha, alphas[i] - alphaRelaySpeed * Time.deltaTime);
            }
            // Width is 0 at the center point and alpha × 14 at the tip.
            lines[i].SetWidth(0, alpha * lineWidth);
            if (alpha < 0.01f)
            {
                lines[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
            }
            else
            {
                lines[i].gameObject.layer = LayerUtils.LAYER_ID_BACKGROUND_EFFECT;
                if (alpha != alphas[i])
                {
                    UpdateLineMaterial(i, alpha);
                }
            }
            alphas[i] = alpha;
        }
        for (int i = lineCount / 2; i < lineCount; i++)
        {
            lines[i].SetVertexCount(2);
            lines[i].SetPosition(0, fix + new Vector3(0, 0, 0));
            Vector3 direction = Quaternion.Euler(0f, 0f, -360f / lineCount * (i - lineCount / 2)) * new Vector3(0, lineLength, 0);
            lines[i].SetPosition(1, (fix + direction));

            float alpha = spectrum[i - lineCount / 2];
            alpha = Mathf.Min(alpha, maxAlpha);
            if (alphas[i] > alpha)
            {
                alpha = Mathf.Max(alpha, alphas[i] - alphaRelaySpeed * Time.deltaTime);
            }
            lines[i].SetWidth(0, alpha * lineWidth);
            if (alpha < 0.01f)
            {
                lines[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
            }
            else
            {
                lines[i].gameObject.layer = LayerUtils.LAYER_ID_BACKGROUND_EFFECT;
                if (alpha != alphas[i])
                {
                    UpdateLineMaterial(i, alpha);
                }
            }
            alphas[i] = alpha;
        }
    }

    private void UpdateLineMaterial(int lineIndex, float alpha)
    {
        // Scaling by 5 maps the 0.1 cap to 0.5 on the 0 to 1 texture scale.
        alpha = alpha * 5f;
        int level = Game.Level.CurrentLevel;
        // Level 0 is treated as level 1 for the color pocket lookup.
        if (level == 0)
        {
            level = 1;
        }
        int pocket = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetGamePocketIndex(level);
        int data = pocket + 1;
        for (int i = 0; i < lineTextures.Length; i++)
        {
            if (lineTextures[i].IsLevel(data))
            {
                int texture = 1;
                int numOfTextures = lineTextures[i].MaxTextures;
                float textureAlpha = 1.0f / (float)numOfTextures;
                float count = 0f;
                while (count < 1f)
                {
                    if (alpha <= count)
                    {
                        break;
                    }
                    texture++;
                    count += textureAlpha;
                }
                // Keeps the index below MaxTextures.
                if (texture >= numOfTextures)
                {
                    texture = numOfTextures - 1;
                }

                //Check cache
                if (data != materialLevels[lineIndex] || texture != materialColors[lineIndex])
                {
                    materials[lineIndex].SetTexture("_MainTex", lineTextures[i].GetTexture(texture));
                    materialLevels[lineIndex] = data;
                    materialColors[lineIndex] = texture;
                }
                break;
            }
        }
    }
}
