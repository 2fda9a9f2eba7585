/*
 * Drives a particle effect for one lane. Activate places it on a path, starts playback and fades
 * its alpha in over the duration. It then fades out over fadeTime, stops emitting and waits a
 * cooldown before reporting inactive. A travel boost or level change jumps straight to the
 * fade-out. Alpha goes both to the system's start color and to every live particle. Init must run
 * first, since Activate and UpdateAlpha use the cached system and buffers.
 */
using UnityEngine;

public class LaneWarningParticles : MonoBehaviour
{
    /// <summary>
    /// Seconds between stopping emission and clearing Active.
    /// </summary>
    static float COOLDOWN_TIME = 2.0f;

    [SerializeField]
    private float alphaStart;
    [SerializeField]
    private float alphaMax;

    private ParticleSystem m_ParticleSystem;
    private ParticleSystem.Particle[] m_Particles;
    private Transform m_MyTransform;
    private float m_Timer;
    private float m_TimeMax;
    private float m_FadeTime;
    private float m_AlphaTimer;
    private float m_AlphaTime;
    private bool m_Active;
    private bool m_FadeOut;
    private bool m_Cooldown;
    private Vector3 m_PosVector;
    /// <summary>
    /// Only x is used: the vectors let Vector3.Lerp interpolate a single alpha value.
    /// </summary>
    private Vector3 m_AlphaStart;
    private Vector3 m_AlphaEnd;

    public bool Active { get { return m_Active; } }

    public void Init()
    {
        m_ParticleSystem = gameObject.GetComponent<ParticleSystem>();
        m_MyTransform = gameObject.transform;
        // The buffer is sized to maxParticles so GetParticles can return every live particle.
        m_Particles = new ParticleSystem.Particle[m_ParticleSystem.maxParticles];
        m_PosVector = new Vector3();
        m_PosVector.y = -2.0f;
        m_PosVector.z = -10.0f;
        m_AlphaStart = new Vector3();
        m_AlphaEnd = new Vector3();
        m_AlphaStart.x = alphaStart / 255f;
        m_AlphaEnd.x = alphaMax / 255f;
        m_Active = false;
        m_FadeOut = false;
        m_Cooldown = false;
    }

    void Update()
    {
        if (Game.Paused)
        {
            return;
        }
        if (m_Active)
        {
            if (Game.Level.TravelBoost || Game.Level.LevelChange)
            {
                // These guards stop the boost trigger from restarting a fade-out or cooldown
                // already under way.
                if (!m_FadeOut && !m_Cooldown)
                {
                    // The fade-out runs the alpha timer down from fadeTime, so alpha moves from
                    // alphaMax back toward alphaStart.
                    m_AlphaTime = m_FadeTime;
                    m_AlphaTimer = m_AlphaTime;
                    m_Timer = 0f;
                    m_FadeOut = true;
                }
            }
            m_Timer += Time.deltaTime;
            if (m_FadeOut)
            {
                m_AlphaTimer -= Time.deltaTime;
                if (m_AlphaTimer < 0f)
                {
                    m_AlphaTimer = 0f;
                }
                // Clamping to fadeTime makes the exact equality test below succeed on the frame
                // the time is passed.
                if (m_Timer > m_FadeTime)
                {
                    m_Timer = m_FadeTime;
                }
                if (m_Timer == m_FadeTime)
                {
                    m_Timer = 0f;
                    m_FadeOut = false;
                    m_Cooldown = true;
                    m_ParticleSystem.Stop();
                }
                UpdateAlpha();
            }
            else if (m_Cooldown)
            {
                if (m_Timer > COOLDOWN_TIME)
                {
                    m_Timer = COOLDOWN_TIME;
                }
                if (m_Timer == COOLDOWN_TIME)
                {
                    m_Cooldown = false;
                    m_Active = false;
                }
            }
            else
            {
                // Fade-in: alpha rises from alphaStart to alphaMax over the duration, e.g. with
                // duration 2, after 1 second the lerp factor is 0.5.
                m_AlphaTimer += Time.deltaTime;
                if (m_AlphaTimer > m_AlphaTime)
                {
                    m_AlphaTimer = m_AlphaTime;
                }
                if (m_Timer > m_TimeMax)
                {
                    m_Timer = m_TimeMax;
                }
                if (m_Timer == m_TimeMax)
                {
                    m_AlphaTime = m_FadeTime;
                    m_AlphaTimer = m_AlphaTime;
                    m_Timer = 0f;
                    m_FadeOut = true;
                }
                UpdateAlpha();
            }
        }
    }

    public void Clear()
    {
        if (m_ParticleSystem != null)
        {
            // Clears the renderer's material reference before the ParticleSystem component is
            // destroyed.
            m_ParticleSystem.renderer.material = null;
        }
        Destroy(m_ParticleSystem);
    }

    public void Activate(ELevelPath path, float duration, float fadeTime)
    {
        m_Timer = 0f;
        m_TimeMax = duration;
        m_FadeTime = fadeTime;
        m_AlphaTimer = 0f;
        // The alpha timer starts at zero against the full duration, so this first UpdateAlpha
        // applies alphaStart.
        m_AlphaTime = duration;
        UpdateAlpha();
        // Any other path value keeps the previous x position.
        switch (path)
        {
            case ELevelPath.Middle:
                m_PosVector.x = 0f;
                break;
            case ELevelPath.Left:
                m_PosVector.x = Game.Level.GetLevelPathX(ELevelPath.Left);
                break;
            case ELevelPath.Right:
                m_PosVector.x = Game.Level.GetLevelPathX(ELevelPath.Right);
                break;
        }
        m_MyTransform.position = m_PosVector;
        m_ParticleSystem.Play();
        m_Active = true;
    }

    public void SetColor(Color color)
    {
        m_ParticleSystem.startColor = color;
    }

    private void UpdateAlpha()
    {
        Vector3 a = Vector3.Lerp(m_AlphaStart, m_AlphaEnd, m_AlphaTimer / m_AlphaTime);
        Color c = m_ParticleSystem.startColor;
        c.a = a.x;
        m_ParticleSystem.startColor = c;
        int count = m_ParticleSystem.GetParticles(m_Particles);
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                c = m_Particles[i].color;
                c.a = a.x;
                m_Particles[i].color = c;
            }
            m_ParticleSystem.SetParticles(m_Particles, count);
        }
    }
}
