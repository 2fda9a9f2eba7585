/*
 * Sets the color of one shared material each frame, choosing between a short flash, a timed
 * transition and the level or credits palette. Update steps the flash, then the transition, then
 * checks the overdrive beat, and finally UpdateColor picks which result to show and writes it
 * through SetColor. Flashes and transitions interpolate Vector3 values on a 0 to 255 scale and
 * divide by 255 when storing them into Color fields. m_CurrentColor is both the color on screen
 * and the start point that the public Set methods copy, so each new transition begins from
 * whatever was last shown.
 */
using UnityEngine;

public class MaterialScript : MonoBehaviour
{
    [SerializeField]
    private Material chosenMaterial;
    [SerializeField]
    private EMaterialColor colorType;

    //-----

    static private float COLOR_BLACK = 50f;
    /// <summary>
    /// Together with COLOR_BLACK these are channel levels on the 0 to 255 scale: 235/255 is about
    /// 0.92 and 50/255 is about 0.196 once converted.
    /// </summary>
    static private float COLOR_WHITE = 235f;

    public Material ChosenMaterial { get { return chosenMaterial; } }

    /// <summary>
    /// Which extreme the last overdrive flip aimed at; only Start sets it to None, so after the
    /// first beat it keeps alternating between Black and White.
    /// </summary>
    private EOverDriveColor m_OverdriveColor;

    private Vector3 m_TempVector;
    private Vector3 m_StartColor;
    private Vector3 m_GoalColor;
    private Vector3 m_FlashStartColor;
    private Vector3 m_FlashGoalColor;
    private Color m_CurrentColor;
    private Color m_FlashColor;
    private Color m_TempColor;
    private float m_ColorTimer;
    private float m_ColorTime;
    private float m_FlashTimer;
    private float m_FlashTime;
    /// <summary>
    /// Flash target level on the 0 to 255 scale, or -1, which SetFlashIn and SetFlashOut read as
    /// full white (255).
    /// </summary>
    private float m_FlashAlpa;
    private bool m_ColorChanging;
    private bool m_FlashingIn;
    private bool m_FlashingOut;
    /// <summary>
    /// True when a CreditsManager object was found at Start; the palette then comes from it, and
    /// CanUpdate skips the game and pause checks.
    /// </summary>
    private bool m_Credits;
    private CreditsManager m_CreditsManager;

    //-----

    private enum EOverDriveColor
    {
        None,
        White,
        Black,
    };

    //-----

    void Start()
    {
        m_TempVector = new Vector3();

        m_StartColor = new Vector3();
        m_GoalColor = new Vector3();
        m_FlashStartColor = new Vector3();
        m_FlashGoalColor = new Vector3();

        m_CurrentColor = new Color();
        m_FlashColor = new Color();
        m_TempColor = new Color();

        //-----

        m_Credits = false;
        GameObject credits = GameObject.Find("CreditsManager");
        if (credits != null)
        {
            m_CreditsManager = credits.GetComponent<CreditsManager>();
            m_Credits = true;
        }

        m_OverdriveColor = EOverDriveColor.None;
    }

    //-----

    bool Update()
    {
        if (!CanUpdate())
            return false;

        // The timed steps advance before UpdateColor so this frame's values are shown, and the
        // overdrive check can restart the transition that UpdateColorChange has just stepped.
        UpdateFlashColor();
        UpdateColorChange();
        UpdateOverdrive();
        UpdateColor();

        return true;
    }

    //-----

    public void SetFlash()
    {
        m_FlashAlpa = -1f;
        SetFlashIn();
    }

    //-----

    public void SetFlash(float alpha)
    {
        // alpha is used as a grey level for all three channels on the 0 to 255 scale, so 128
        // flashes to about half grey (128/255 is about 0.5).
        m_FlashAlpa = alpha;
        SetFlashIn();
    }

    //-----

    public void SetBombActivationColor(bool random)
    {
        // Copies the color on screen onto the 0 to 255 scale, e.g. r 0.5 becomes 127.5.
        m_StartColor.x = m_CurrentColor.r * 255f;
        m_StartColor.y = m_CurrentColor.g * 255f;
        m_StartColor.z = m_CurrentColor.b * 255f;
        if (random)
        {
            // Integer Random.Range excludes its upper bound, so index is 0 or 1 and black and
            // white are equally likely.
            int index = Random.Range(0, 2);
            switch (index)
            {
                case 0:
                    m_GoalColor.x = COLOR_BLACK;
                    m_GoalColor.y = COLOR_BLACK;
                    m_GoalColor.z = COLOR_BLACK;
                    break;
                case 1:
                    m_GoalColor.x = COLOR_WHITE;
                    m_GoalColor.y = COLOR_WHITE;
                    m_GoalColor.z = COLOR_WHITE;
                    break;
            }
        }
        else
        {
            m_GoalColor.x = COLOR_WHITE;
            m_GoalColor.y = COLOR_WHITE;
            m_GoalColor.z = COLOR_WHITE;
        }

        m_ColorTimer = 0f;
        // The timer restarts at zero, so UpdateColorChange runs the full duration from the copied
        // start color.
        m_ColorTime = Tuner.BombActivationTime;
        m_ColorChanging = true;
    }

    //-----

    public void SetBombBlastColor()
    {
        m_StartColor.x = m_CurrentColor.r * 255f;
        m_StartColor.y = m_CurrentColor.g * 255f;
        m_StartColor.z = m_CurrentColor.b * 255f;

        // The goal is the level foreground, so a blast fades from the activation black or white
        // back to the normal palette.
        Color foregroundColor = Game.Level.ForegroundColor;
        m_GoalColor.x = foregroundColor.r * 255f;
        m_GoalColor.y = foregroundColor.g * 255f;
        m_GoalColor.z = foregroundColor.b * 255f;

        m_ColorTimer = 0f;
        m_ColorTime = Tuner.BombBlastTime;
        m_ColorChanging = true;
    }

    //-----

    public void SetOverdriveColor()
    {
        switch (m_OverdriveColor)
        {
            case EOverDriveColor.None:
                // The first flip starts from the level foreground rather than the color on screen,
                // then picks black or white at random.
                m_CurrentColor = Game.Level.ForegroundColor;
                m_StartColor.x = m_CurrentColor.r * 255f;
                m_StartColor.y = m_CurrentColor.g * 255f;
                m_StartColor.z = m_CurrentColor.b * 255f;

                m_OverdriveColor = (Random.Range(0, 2) == 0) ? EOverDriveColor.Black : EOverDriveColor.White;
                if (m_OverdriveColor == EOverDriveColor.Black)
                {
                    m_GoalColor.x = COLOR_BLACK;
                    m_GoalColor.y = COLOR_BLACK;
                    m_GoalColor.z = COLOR_BLACK;
                }
                else
                {
                    m_GoalColor.x = COLOR_WHITE;
                    m_GoalColor.y = COLOR_WHITE;
                    m_GoalColor.z = COLOR_WHITE;
                }
                break;
            // Later flips alternate and start from the color on screen, so a flip that interrupts
            // an unfinished one continues without a jump.
            case EOverDriveColor.Black:
                m_OverdriveColor = EOverDriveColor.White;
                m_StartColor.x = m_CurrentColor.r * 255f;
                m_StartColor.y = m_CurrentColor.g * 255f;
                m_StartColor.z = m_CurrentColor.b * 255f;
                m_GoalColor.x = COLOR_WHITE;
                m_GoalColor.y = COLOR_WHITE;
                m_GoalColor.z = COLOR_WHITE;
                break;
            case EOverDriveColor.White:
                m_OverdriveColor = EOverDriveColor.Black;
                m_StartColor.x = m_CurrentColor.r * 255f;
                m_StartColor.y = m_CurrentColor.g * 255f;
                m_StartColor.z = m_CurrentColor.b * 255f;
                m_GoalColor.x = COLOR_BLACK;
                m_GoalColor.y = COLOR_BLACK;
                m_GoalColor.z = COLOR_BLACK;
                break;
        }

        m_ColorTimer = 0f;
        // Every call restarts the timer, so beats that arrive faster than OverDriveFlipTime keep
        // retargeting before a flip completes.
        m_ColorTime = Tuner.OverDriveFlipTime;
        m_ColorChanging = true;
    }

    //-----

    private void SetFlashIn()
    {
        // Fades from the current foreground to the flash level over half of TunnelFlashTime;
        // UpdateFlashColor then chains SetFlashOut for the other half, e.g. 0.4 gives 0.2 in and
        // 0.2 out.
        m_FlashStartColor = Game.Level.ForegroundColorCurrent;
        if (m_FlashAlpa == -1f)
        {
            m_FlashGoalColor.x = 255f;
            m_FlashGoalColor.y = 255f;
            m_FlashGoalColor.z = 255f;
        }
        else
        {
            m_FlashGoalColor.x = m_FlashAlpa;
            m_FlashGoalColor.y = m_FlashAlpa;
            m_FlashGoalColor.z = m_FlashAlpa;
        }
        m_FlashTimer = 0f;
        m_FlashTime = Tuner.TunnelFlashTime / 2f;
        m_FlashingIn = true;
    }

    //-----

    private void SetFlashOut()
    {
        if (m_FlashAlpa == -1f)
        {
            m_FlashStartColor.x = 255f;
            m_FlashStartColor.y = 255f;
            m_FlashStartColor.z = 255f;
        } 
        else 
        {
            m_FlashStartColor.x = m_FlashAlpa;
            m_FlashStartColor.y = m_FlashAlpa;
            m_FlashStartColor.z = m_FlashAlpa;
        }
        // The return target is read again here, so the flash ends on the foreground as it is now,
        // even if it changed during the fade in.
        m_FlashGoalColor = Game.Level.ForegroundColorCurrent;
        m_FlashTimer = 0f;
        m_FlashTime = Tuner.TunnelFlashTime / 2f;
        m_FlashingOut = true;
    }

    //-----

    private void UpdateFlashColor()
    {
        if (!m_FlashingIn && !m_FlashingOut)
            return;

        m_FlashTimer += Time.deltaTime;
        // Clamping lets value reach exactly 1 and makes the equality check below succeed on the
        // last frame.
        if (m_FlashTimer > m_FlashTime)
            m_FlashTimer = m_FlashTime;
        float value = m_FlashTimer / m_FlashTime;

        m_TempVector = Vector3.Lerp(m_FlashStartColor, m_FlashGoalColor, value);
        m_FlashColor.r = m_TempVector.x / 255f;
        m_FlashColor.g = m_TempVector.y / 255f;
        m_FlashColor.b = m_TempVector.z / 255f;

        // When the in half ends, the out half starts in the same frame; the flash counts as over
        // only after the out half has finished.
        if (m_FlashTimer == m_FlashTime)
        {
            if (m_FlashingIn)
            {
                m_FlashingIn = false;
                SetFlashOut();
            }
            else
            {
                m_FlashingOut = false;
            }
        }
    }

    //-----

    private void UpdateColorChange()
    {
        if (!m_ColorChanging)
            return;
        
        // While a bomb is active, the transition advances by tk2dUITime.deltaTime instead of
        // Time.deltaTime.
        if (Game.BombManager.Active)
            m_ColorTimer += tk2dUITime.deltaTime;
        else
            m_ColorTimer += Time.deltaTime;
        
        if (m_ColorTimer > m_ColorTime)
            m_ColorTimer = m_ColorTime;
        float value = m_ColorTimer / m_ColorTime;
        
        m_TempVector = Vector3.Lerp(m_StartColor, m_GoalColor, value);
        m_CurrentColor.r = m_TempVector.x / 255f;
        m_CurrentColor.g = m_TempVector.y / 255f;
        m_CurrentColor.b = m_TempVector.z / 255f;
        
        if (m_ColorTimer == m_ColorTime)
            m_ColorChanging = false;
    }

    //-----

    private void UpdateOverdrive()
    {
        if (Game.Instance == null)
            return;

        if (!Game.PlayerManager.OverCharge)
            return;
        
        // The band volume is multiplied by 10 before it is compared with OverDriveSensitivity,
        // e.g. 0.08 becomes 0.8; at or above the threshold a new flip starts, which can happen on
        // every frame of a loud passage.
        float value = MusicBeatData.BandVol(100.0f, 500.0f);
        value *= 10f;

        if (value >= Tuner.OverDriveSensitivity)
            SetOverdriveColor();
    }

    //-----

    private bool UpdateColor()
    {
        // An active flash has priority; next, a running transition or overcharge shows
        // m_CurrentColor; otherwise the palette color for colorType is used, taken from the
        // credits manager or the level.
        if (m_FlashingIn || m_FlashingOut)
        {
            m_TempColor = m_FlashColor;
            SetColor();
        }
        else
        {
            if (Game.Instance != null && (m_ColorChanging || Game.PlayerManager.OverCharge))
            {
                m_TempColor = m_CurrentColor;
            }
            else
            {
                switch (colorType)
                {
                    case EMaterialColor.Foreground:
                        if (m_Credits)
                            m_TempColor = m_CreditsManager.ForegroundColor;
                        else
                            m_TempColor = Game.Level.ForegroundColor;
                        break;
                    case EMaterialColor.Background:
                        if (m_Credits)
                            m_TempColor = m_CreditsManager.BackgroundColor;
                        else
                            m_TempColor = Game.Level.BackgroundColor;
                        break;
                    case EMaterialColor.Structure:
                        if (m_Credits)
                            m_TempColor = m_CreditsManager.StructureColor;
                        else
                            m_TempColor = Game.Level.StructureColor;
                        break;
                }
            }
        }
        SetColor();

        return true;
    }

    //-----

    private void SetColor()
    {
        // The channels are clamped before they are stored, so m_CurrentColor and the material
        // always hold 0 to 1 channels with alpha forced to 1.
        ValidateColor();
        m_CurrentColor = m_TempColor;
        chosenMaterial.color = m_CurrentColor;
    }

    //-----

    private void ValidateColor()
    {
        if (m_TempColor.r < 0f)
            m_TempColor.r = 0f;
        else if (m_TempColor.r > 1f)
            m_TempColor.r = 1f;

        if (m_TempColor.g < 0f)
            m_TempColor.g = 0f;
        else if (m_TempColor.g > 1f)
            m_TempColor.g = 1f;

        if (m_TempColor.b < 0f)
            m_TempColor.b = 0f;
        else if (m_TempColor.b > 1f)
            m_TempColor.b = 1f;

        m_TempColor.a = 1f;
    }

    //-----

    private bool CanUpdate()
    {
        // Outside the credits, the game singleton and the level must exist and the game must not
        // be paused; in the credits, updating never stops.
        if (!m_Credits)
        {
            if (Game.Instance == null || Game.Level == null)
                return false;
        }
        if (!m_Credits && Game.Paused)
            return false;
        
        return true;
    }
}
