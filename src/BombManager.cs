/*
 * Runs the bomb power-up as a timed sequence. SetBomb starts an activation phase that slows
 * Time.timeScale toward zero while the skybox tint fades to black. A blast phase follows, which
 * raises timeScale back to 1 while the tint fades back to the level background color. The manager
 * then goes idle and reports the bomb as used. Activate must run before SetPlayer or SetBomb,
 * because its Init creates the particle objects both of them use. Each Update advances a state
 * timer and a separate color timer by the same tk2dUITime.deltaTime.
 */
using UnityEngine;

public class BombManager : MonoBehaviour
{
    private enum EState
    {
        Invalid,
        Activating,
        Blasting
    }

    /// <summary>
    /// Black on the 0–255 scale that m_StartColor and m_GoalColor use.
    /// </summary>
    private const float COLOR_BLACK = 0.0f;

    [SerializeField] GameObject prefabBombGlow;
    [SerializeField] GameObject prefabBombBlast;

    ParticleSystem m_EffectBombGlow;
    ParticleSystem m_EffectBombBlast;
    Transform m_TransformGlow;
    Transform m_TransformBlast;

    EState m_State;
    /// <summary>
    /// Counts up from 0 on each state switch and is clamped to m_StateMaxTime, so the end of a
    /// phase can be detected by equality.
    /// </summary>
    float m_StateTimer;
    float m_StateMaxTime;

    /// <summary>
    /// Colors are held as 0–255 Vector3 values for Vector3.Lerp and divided by 255 when written
    /// into m_CurrentColor.
    /// </summary>
    Vector3 m_StartColor;
    Vector3 m_GoalColor;
    Color m_CurrentColor;
    Color m_TempColor;
    Vector3 m_TempVector;
    float m_ColorTimer;
    float m_ColorTime;
    bool m_ColorChanging;
    
    bool m_Active;
    /// <summary>
    /// Stays true until Init first runs, so repeated Activate calls reuse the same two effect
    /// objects.
    /// </summary>
    bool m_Initialize = true;

    public bool Active { get { return m_Active; } }

    /// <summary>
    /// Sets the state to idle directly rather than through SwitchState, so it neither clears
    /// m_Active nor disables invulnerability.
    /// </summary>
    public void Activate()
    {
        Init();

        m_State = EState.Invalid;
    }

    /// <summary>
    /// Requires Activate first, since the effect transforms are null until Init runs. Parenting at
    /// unit scale and zero local position makes both effects follow the player's origin.
    /// </summary>
    public void SetPlayer(GameObject player)
    {
        m_TransformGlow.parent = player.transform;
        m_TransformGlow.localScale = new Vector3(1f, 1f, 1f);
        m_TransformGlow.localPosition = new Vector3(0f, 0f, 0f);

        m_TransformBlast.parent = player.transform;
        m_TransformBlast.localScale = new Vector3(1f, 1f, 1f);
        m_TransformBlast.localPosition = new Vector3(0f, 0f, 0f);

        m_TempVector = new Vector3();
        m_StartColor = new Vector3();
        m_GoalColor = new Vector3();
        m_CurrentColor = new Color();
        m_TempColor = new Color();
    }
    
    void Init()
    {
        if(m_Initialize)
        {
            GameObject glow = Instantiate(prefabBombGlow) as GameObject;
            m_EffectBombGlow = glow.GetComponent<ParticleSystem>();
            m_TransformGlow = glow.transform;
            GameObject blast = Instantiate(prefabBombBlast) as GameObject;
            m_EffectBombBlast = blast.GetComponent<ParticleSystem>();
            m_TransformBlast = blast.transform;
            m_Initialize = false;
        }
    }

    void Update()
    {
        // While idle, no timers advance and timeScale is left at whatever the last phase set.
        if(m_State == EState.Invalid)
        {
            return;
        }

        UpdateColorChange();
        UpdateSkyboxColor();

        m_StateTimer += tk2dUITime.deltaTime;
        if(m_StateTimer > m_StateMaxTime)
        {
            m_StateTimer = m_StateMaxTime;
        }

        if(m_State == EState.Activating)
        {
            // Percent would reach 1 on the final activation frame and stop time completely.
            // Pulling the timer back 0.05 keeps it running: with a 1 s phase, 1 − 0.95/1 gives
            // timeScale 0.05.
            float actTimer = m_StateTimer;
            if(actTimer == m_StateMaxTime)
            {
                actTimer -= 0.05f;
            }
            float percent = actTimer / m_StateMaxTime;
            Time.timeScale = 1f - percent;
        }
        else if(m_State == EState.Blasting)
        {
            // The 0.05 floor keeps timeScale above zero at the start of the blast. With a 2 s
            // phase, timeScale starts at 0.025 and reaches 1 when the timer hits 2.
            float blsTimer = m_StateTimer;
            if(blsTimer < 0.05f)
            {
                blsTimer = 0.05f;
            }
            Time.timeScale = blsTimer / m_StateMaxTime;
        }

        // Checked after timeScale is set, so the blast's last frame leaves timeScale at exactly 1
        // before going idle.
        if(m_StateTimer >= m_StateMaxTime)
        {
            switch(m_State)
            {
                case EState.Activating : 
                    SwitchState(EState.Blasting);
                break;

                case EState.Blasting :
                    SwitchState(EState.Invalid);

                    // Reported only after the blast ends, not when the bomb is set.
                    Game.MissionManager.PowerUpUsed(EConsumableType.Bomb);
                break;
            }
        }
    }

    /// <summary>
    /// Entry point that starts the sequence; Init must already have created the glow effect.
    /// </summary>
    public void SetBomb()
    {
        SwitchState(EState.Activating);
    }
    
    /// <summary>
    /// m_Active is set true for every state and cleared again only for Invalid. The timer reset and
    /// state assignment come last, so Update starts the new phase from 0.
    /// </summary>
    void SwitchState(EState state)
    {
        m_Active = true;
        Color color = Game.Level.EffectColor;
        // The effect color is forced opaque before it is given to the particle systems.
        color.a = 1f;

        switch(state)
        {
            case EState.Activating :
                m_EffectBombGlow.startColor = color;
                m_EffectBombGlow.Play();
                Game.PlayerManager.Player.EnableInvulnerability();
                Game.ForegroundMaterial.SetBombActivationColor(false);
				Game.StructureMaterial.SetBombActivationColor(false);
                Game.SoundManager.PauseMusic();
                Game.SoundManager.PlayPlayerBomb();

                // The same tuner value sets the sky fade length in SetFadeSkyToBlackColor, so the
                // fade and the slowdown run over the same time.
                m_StateMaxTime = Tuner.BombActivationTime;

                SetFadeSkyToBlackColor();
            break;

            case EState.Blasting :
                m_EffectBombBlast.startColor = color;
                m_EffectBombBlast.Play();
                Game.PlayerManager.ShowBombFlash();
				Game.ForegroundMaterial.SetBombBlastColor();
				Game.StructureMaterial.SetBombBlastColor();
                Game.SoundManager.ResumeLevelMusic(true);
                Game.CameraShake.SetPlayerBombShake();

                Game.PlayerManager.Player.AutoDestroyHazards(true, true);

                m_StateMaxTime = Tuner.BombBlastTime;

                SetFadeSkyFromBlackColor();
            break;
        }

        if(state == EState.Invalid)
        {
            Game.PlayerManager.Player.DisableInvulnerability();
            m_Active = false;
        }

        m_StateTimer = 0f;
        m_State = state;
    }
    
    void SetFadeSkyToBlackColor()
    {
        Color color = Game.Level.BackgroundColor;

        // Converts the 0–1 background channels to 0–255, for example r 0.5 becomes 127.5.
        m_StartColor.x = (color.r * 255f);
        m_StartColor.y = (color.g * 255f);
        m_StartColor.z = (color.b * 255f);

        m_GoalColor.x = COLOR_BLACK;
        m_GoalColor.y = COLOR_BLACK;
        m_GoalColor.z = COLOR_BLACK;

        m_ColorTimer = 0f;
        m_ColorTime = Tuner.BombActivationTime;
        m_ColorChanging = true;
    }

    void SetFadeSkyFromBlackColor()
    {
        m_StartColor.x = COLOR_BLACK;
        m_StartColor.y = COLOR_BLACK;
        m_StartColor.z = COLOR_BLACK;

        Color color = Game.Level.BackgroundColor;

        m_GoalColor.x = (color.r * 255f);
        m_GoalColor.y = (color.g * 255f);
        m_GoalColor.z = (color.b * 255f);

        m_ColorTimer = 0f;
        m_ColorTime = Tuner.BombBlastTime;
        m_ColorChanging = true;
    }
    
    /// <summary>
    /// Interpolates from m_StartColor to m_GoalColor by m_ColorTimer / m_ColorTime. For example,
    /// start (200,100,50) at fraction 0.5 gives (100,50,25), and dividing by 255 makes r about
    /// 0.39.
    /// </summary>
    void UpdateColorChange()
    {
        if(m_ColorChanging == false)
        {
            return;
        }

        m_ColorTimer += tk2dUITime.deltaTime;
        // Clamping lets the fraction reach exactly 1, which the equality check below uses to end
        // the fade.
        if(m_ColorTimer > m_ColorTime)
        {
            m_ColorTimer = m_ColorTime;
        }

        float lerp = m_ColorTimer / m_ColorTime;

        m_TempVector = Vector3.Lerp(m_StartColor, m_GoalColor, lerp);

        m_CurrentColor.r = (m_TempVector.x / 255f);
        m_CurrentColor.g = (m_TempVector.y / 255f);
        m_CurrentColor.b = (m_TempVector.z / 255f);

        if(m_ColorTimer == m_ColorTime)
        {
            m_ColorChanging = false;
        }
    }
    
    void UpdateSkyboxColor()
    {
        if(m_ColorChanging == false)
        {
            return;
        }

        // Routes the color through m_TempColor because ValidateColor works only on that field.
        m_TempColor = m_CurrentColor;
        ValidateColor();
        m_CurrentColor = m_TempColor;

        // Writes the color to the "_Tint" property of the current skybox material.
        RenderSettings.skybox.SetColor("_Tint", m_CurrentColor);
    }

    /// <summary>
    /// Clamps each channel of m_TempColor to 0–1 and forces alpha to 1.
    /// </summary>
    void ValidateColor()
    {
        if(m_TempColor.r < 0f)
        {
            m_TempColor.r = 0f;
        }
        else if(m_TempColor.r > 1f)
        {
            m_TempColor.r = 1f;
        }

        if(m_TempColor.g < 0f)
        {
            m_TempColor.g = 0f;
        }
        else if(m_TempColor.g > 1f)
        {
            m_TempColor.g = 1f;
        }

        if(m_TempColor.b < 0f)
        {
            m_TempColor.b = 0f;
        }
        else if(m_TempColor.b > 1f)
        {
            m_TempColor.b = 1f;
        }

        m_TempColor.a = 1f;
    }
}
