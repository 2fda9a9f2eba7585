/*
 * Slowly cycles the skybox tint between menu colors given as 0–255 vectors. Each transition lerps
 * from the previous color to a newly fetched one over colorTime seconds, then immediately starts
 * the next. The static color is readable by others, and the static Pause flag freezes updates;
 * Start clears that flag.
 */
using UnityEngine;

public class MenuBackgroundColor : MonoBehaviour
{
    [SerializeField]
    private float        colorTime;

    private Vector3      m_ColorPrevious;
    private Vector3      m_ColorCurrent;
    private Vector3      m_ColorFrom;
    private Vector3      m_ColorTo;
    private float        m_ColorTimer;

    private static Color s_Color;
    private static bool  s_Pause;

    public static Color CurrentColor
    {
        get { return s_Color; }
    }

    public static bool Pause
    {
        set { s_Pause = value; }
    }

    private void Start()
    {
        s_Pause = false;
        
        m_ColorPrevious = ColorData.Instance.GetMenuColor(true);
        // Channels are stored on a 0–255 scale and divided by 255 here, so (255, 128, 0) becomes
        // about (1, 0.5, 0).
        s_Color = new Color(m_ColorPrevious.x / 255f, m_ColorPrevious.y / 255f, m_ColorPrevious.z / 255f);
        RenderSettings.skybox.SetColor("_Tint", s_Color);
        SetColorChange();
    }

    private void Update()
    {
        if(s_Pause)
            return;

        UpdateColors();
    }

    private void SetColorChange()
    {
        m_ColorFrom = m_ColorPrevious;
        Vector3 colorToGet = ColorData.Instance.GetMenuColor(false);
        m_ColorPrevious = colorToGet;
        m_ColorTo = colorToGet;
        m_ColorTimer = 0f;
    }

    private void UpdateColors()
    {
        m_ColorTimer += Time.deltaTime;
        if(m_ColorTimer > colorTime)
            m_ColorTimer = colorTime;

        // With colorTime 4 and the timer at 1, t is 0.25, so going from (0, 100, 200) to (200,
        // 100, 0) gives (50, 100, 150).
        m_ColorCurrent = Vector3.Lerp(m_ColorFrom, m_ColorTo, (m_ColorTimer/colorTime));
        s_Color.r = m_ColorCurrent.x / 255f;
        s_Color.g = m_ColorCurrent.y / 255f;
        s_Color.b = m_ColorCurrent.z / 255f;
        RenderSettings.skybox.SetColor("_Tint", s_Color);

        // Exact equality works here because the timer was clamped to colorTime above. The reached
        // target becomes the next transition's start.
        if(m_ColorTimer == colorTime)
            SetColorChange();
    }
}
