/*
 * Moves a pooled decorative background object toward the camera along negative z and spins it.
 * With scaleFade set, it grows in from zero scale or shrinks out before it goes back to
 * PrefabBackgroundObjects. Init must run first: it finds the TunnelSegments and BackgroundObjects
 * scene objects and sets the scale range, and Activate then places, sizes and randomly orients the
 * object on each reuse. Each Update first checks CanUpdate, then starts removal when the tunnel
 * state no longer suits the type: asteroids leave while the tunnel is active, crystals while it is
 * not. It then runs the scale fade, movement and rotation, and finally CheckRemove. Removal either
 * returns the object at once or starts a fade-out, and the end of that fade in UpdateScaleFade
 * returns the object.
 */
using System;

using UnityEngine;

public class BackgroundObject : MonoBehaviour
{
    /// <summary>
    /// Centre of the random intro cut-off range; Activate draws each object's cut-off z between
    /// -1500 and 1000.
    /// </summary>
    private static float INTRO_REMOVE_OBJECT_MARGIN = -1000f;
    /// <summary>
    /// Outside the intro, including credits, an object is removed once its z reaches this value or
    /// lower.
    /// </summary>
    private static float REMOVE_OBJECT_MARGIN = -100f;

    private static float ROTATION_MULTIPLIER = 15f;
    private static float DEFAULT_SPEED = 15f;
    public static float TUNNEL_MARGIN_TO_REMOVE = 300f;

    [SerializeField]
    private EBackgroundObjectType m_Type;

    [SerializeField]
    private bool scaleFade;
    [SerializeField]
    private float scaleFadeTime;
    [SerializeField]
    private AnimationCurve fadeSpeedCurve;

    private TunnelSegments m_TunnelSegments;
    private PrefabBackgroundObjects m_PrefabBackgroundObjects;
    private Transform m_MyTransform;
    private Vector3 m_RotationVector;

    private float m_ScaleFadeTimer;
    private float m_ScaleMin;
    private float m_ScaleMax;
    private Vector3 m_ScaleFadeStart;
    private Vector3 m_ScaleFadeEnd;
    private bool m_ScaleFadeIn;
    private bool m_ScaleFadeOut;

    private bool m_Remove;
    private float m_IntroFadeOutZ;

    /// <summary>
    /// True when a CreditsManager object exists at Init; in that mode speed comes from
    /// Tuner.CreditsTunnelSpeed, and the Game pause, level and intro state are not read.
    /// </summary>
    private bool m_Credits;

    public EBackgroundObjectType ObjectType
    {
        get
        {
            return m_Type;
        }
    }

    public void Init()
    {
        m_Credits = false;
        GameObject credits = GameObject.Find("CreditsManager");
        if (credits != null){
            m_Credits = true;
        }

        // Both named scene objects must exist when Init runs, or GetComponent is called on a null
        // result and throws.
        m_TunnelSegments = GameObject.Find("TunnelSegments").GetComponent<TunnelSegments>();
        m_PrefabBackgroundObjects = GameObject.Find("BackgroundObjects").GetComponent<PrefabBackgroundObjects>();
        m_MyTransform = gameObject.transform;

        SetScaleValues();
    }

    void Update()
    {
        if (!CanUpdate())
        {
            return;
        }

        // Equivalent to !scaleFade || !m_ScaleFadeOut, so the tunnel check is skipped while a
        // fade-out is already running.
        if (!scaleFade || (scaleFade && !m_ScaleFadeOut))
        {
            if (m_TunnelSegments.Active && m_Type == EBackgroundObjectType.Asteroid)
            {
                SetRemove();
            }
            else if (!m_TunnelSegments.Active && m_Type == EBackgroundObjectType.Crystal)
            {
                SetRemove();
            }
        }

        UpdateScaleFade();
        UpdateVelocity();
        UpdateRotation();

        // m_Remove already set means removal has begun, so the position checks are not repeated.
        if (!m_Remove)
        {
            if (!scaleFade || (scaleFade && !m_ScaleFadeOut))
            {
                CheckRemove();
            }
        }
    }

    public void Activate(Vector3 pos, bool fadeIn)
    {
        // Flags are reset because pooled objects come back here with state left over from their
        // last use.
        m_Remove = false;
        m_ScaleFadeOut = false;

        m_MyTransform.position = pos;
        
        if (!m_Credits)
        {
            if (Game.Intro)
            {
                m_IntroFadeOutZ = UnityEngine.Random.Range(INTRO_REMOVE_OBJECT_MARGIN - 500f, INTRO_REMOVE_OBJECT_MARGIN + 2000f);
            }
        }

        // A fade-in starts at zero scale and grows toward a random uniform scale in [m_ScaleMin,
        // m_ScaleMax]; otherwise the random scale is applied at once.
        if (scaleFade && fadeIn)
        {
            m_ScaleFadeStart = Vector3.zero;
            float scale = UnityEngine.Random.Range(m_ScaleMin, m_ScaleMax);
            m_ScaleFadeEnd = new Vector3(scale, scale, scale);

            m_MyTransform.localScale = m_ScaleFadeStart;

            m_ScaleFadeTimer = 0f;
            m_ScaleFadeIn = true;
        }
        else
        {
            SetScale();
        }

        // Crystals get half the spin range and spin only about x.
        float angularVelocity = 10f;
        if (m_Type == EBackgroundObjectType.Crystal)
        {
            angularVelocity = 5f;
        }

        // For any other type, m_RotationVector keeps its value from the previous activation.
        switch (m_Type)
        {
            case EBackgroundObjectType.Asteroid:
                m_RotationVector = new Vector3(UnityEngine.Random.Range(-angularVelocity, angularVelocity), UnityEngine.Random.Range(-angularVelocity, angularVelocity), UnityEngine.Random.Range(-angularVelocity, angularVelocity));
                break;

            case EBackgroundObjectType.Crystal:
                m_RotationVector = new Vector3(UnityEngine.Random.Range(-angularVelocity, angularVelocity), 0f, 0f);
                break;
        }

        // Rotating by a random multiple (1 to 100000) of each axis rate gives a random start
        // orientation, added on top of the rotation the pooled transform already has.
        float time = UnityEngine.Random.Range(1f, 100000.0f);
        m_MyTransform.Rotate(Vector3.right, time * m_RotationVector.x);
        time = UnityEngine.Random.Range(1f, 100000.0f);
        m_MyTransform.Rotate(Vector3.up, time * m_RotationVector.y);
        time = UnityEngine.Random.Range(1f, 100000.0f);
        m_MyTransform.Rotate(Vector3.forward, time * m_RotationVector.z);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Setting m_Remove first stops Update from calling CheckRemove again while the removal runs.
    /// </summary>
    public void SetRemoveBeforeSwitch()
    {
        m_Remove = true;
        SetRemove();
    }

    /// <summary>
    /// With scaleFade, a shrink from the current scale to zero starts only once, and repeat calls
    /// during the fade-out do nothing; without scaleFade, the object goes back to the pool
    /// immediately.
    /// </summary>
    private void SetRemove()
    {
        if (scaleFade)
        {
            if (!m_ScaleFadeOut)
            {
                m_ScaleFadeStart = m_MyTransform.localScale;
                m_ScaleFadeEnd = Vector3.zero;

                m_ScaleFadeTimer = 0f;
                m_ScaleFadeIn = false;
                m_ScaleFadeOut = true;
            }
        }
        else
        {
            ReturnObject();
        }
    }

    private void SetScaleValues()
    {
        if (m_Type == EBackgroundObjectType.Asteroid)
        {
            m_ScaleMin = 0.25f;
            m_ScaleMax = 0.4f;
        }
        else if (m_Type == EBackgroundObjectType.Crystal)
        {
            m_ScaleMin = 0.16f;
            m_ScaleMax = 0.20f;
        }
    }

    private void SetScale()
    {
        float scale = UnityEngine.Random.Range(m_ScaleMin, m_ScaleMax);
        m_MyTransform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// The timer advances by frame time times scroll speed and is clamped to scaleFadeTime, so the
    /// lerp fraction ends at exactly 1. For example, scaleFadeTime 2, SpeedPercentage 0.5 and
    /// deltaTime 0.02 add 0.01 per frame, so the fade lasts 200 frames.
    /// </summary>
    private void UpdateScaleFade()
    {
        if (!m_ScaleFadeIn && !m_ScaleFadeOut)
        {
            return;
        }

        float scrollSpeed = 1f;
        if (m_Credits)
        {
            scrollSpeed = Tuner.CreditsTunnelSpeed;
        }
        else
        {
            scrollSpeed = Game.SpeedManager.SpeedPercentage;

            // In intro states other than Normal, the fade runs at real time whatever the game
            // speed.
            if (Game.Intro && Game.Level.IntroState != EIntroState.Normal)
            {
                scrollSpeed = 1f;
            }
        }

        m_ScaleFadeTimer += Time.deltaTime * scrollSpeed;
        if (m_ScaleFadeTimer >= scaleFadeTime)
        {
            m_ScaleFadeTimer = scaleFadeTime;
        }

        Vector3 scale = Vector3.Lerp(m_ScaleFadeStart, m_ScaleFadeEnd, m_ScaleFadeTimer / scaleFadeTime);
        m_MyTransform.localScale = scale;

        // Exact equality holds because of the clamp above. Finishing a fade-out returns the
        // object, and both flags are cleared either way.
        if (m_ScaleFadeTimer == scaleFadeTime)
        {
            if (m_ScaleFadeOut)
            {
                ReturnObject();
            }

            m_ScaleFadeIn = false;
            m_ScaleFadeOut = false;
        }
    }

    private void UpdateVelocity()
    {
        float scrollSpeed = 1f;
        if (m_Credits)
        {
            scrollSpeed = Tuner.CreditsTunnelSpeed;
        }
        else
        {
            scrollSpeed = Game.SpeedManager.SpeedPercentage;
        }
        
        // Base step per frame. With TunnelSpeedMultiplier 1, deltaTime 0.02 and scroll speed 1, it
        // is 1 × 0.02 × 15 × 1 = 0.3 units.
        float velocity = Tuner.TunnelSpeedMultiplier * (Time.deltaTime * DEFAULT_SPEED * scrollSpeed);

        float extraVelocity = 0f;
        float fade = 1f;

        // In credits, normal play or the Normal intro state, an extra share is added: outside
        // fades fade stays 1, so the speed doubles. A fade-out reads the curve at the remaining
        // time, so it mirrors the fade-in.
        if (m_Credits ||
            !Game.Intro ||
            (Game.Intro && Game.Level.IntroState == EIntroState.Normal))
        {
            if (m_ScaleFadeIn)
            {
                fade = fadeSpeedCurve.Evaluate(m_ScaleFadeTimer);
            }
            else if (m_ScaleFadeOut)
            {
                float time = scaleFadeTime - m_ScaleFadeTimer;
                fade = fadeSpeedCurve.Evaluate(time);
            }

            extraVelocity = velocity * fade;
            velocity += extraVelocity;
        }

        m_MyTransform.position += Vector3.back * velocity;
    }

    /// <summary>
    /// Outside fades, the spin is m_RotationVector degrees per second. During a fade-in, the factor
    /// 15 × remaining fraction × curve replaces 1: it starts near 15 times (if the curve gives 1 at
    /// 0) and falls to 0. A fade-out grows it the other way.
    /// </summary>
    private void UpdateRotation()
    {
        float rotationMultiplier = Time.deltaTime;
        float fade = 1f;

        if (m_ScaleFadeIn)
        {
            float speedToAdd = ROTATION_MULTIPLIER * ((scaleFadeTime - m_ScaleFadeTimer) / scaleFadeTime);
            fade = fadeSpeedCurve.Evaluate(m_ScaleFadeTimer) * speedToAdd;
        }
        else if (m_ScaleFadeOut)
        {
            float speedToAdd = ROTATION_MULTIPLIER * (m_ScaleFadeTimer / scaleFadeTime);
            float time = scaleFadeTime - m_ScaleFadeTimer;
            fade = fadeSpeedCurve.Evaluate(time) * speedToAdd;
        }

        rotationMultiplier *= fade;

        m_MyTransform.Rotate(Vector3.right, rotationMultiplier * m_RotationVector.x);
        m_MyTransform.Rotate(Vector3.up, rotationMultiplier * m_RotationVector.y);
        m_MyTransform.Rotate(Vector3.forward, rotationMultiplier * m_RotationVector.z);
    }

    /// <summary>
    /// The tunnel rule is applied again here. Position limits apply only when no fade is running,
    /// so an object still growing in is not cut early; the intro uses the per-activation random z.
    /// </summary>
    private void CheckRemove()
    {
        if (m_Type == EBackgroundObjectType.Asteroid)
        {
            if (m_TunnelSegments.Active)
            {
                m_Remove = true;
            }
        }
        else if (m_Type == EBackgroundObjectType.Crystal)
        {
            if (!m_TunnelSegments.Active)
            {
                m_Remove = true;
            }
        }

        if (!m_ScaleFadeIn && !m_ScaleFadeOut)
        {
            if (m_Credits)
            {
                if (m_MyTransform.position.z <= REMOVE_OBJECT_MARGIN)
                {
                    m_Remove = true;
                }
            }
            else if (Game.Intro)
            {
                if (m_MyTransform.position.z <= m_IntroFadeOutZ)
                {
                    m_Remove = true;
                }
            }
            else
            {
                if (m_MyTransform.position.z <= REMOVE_OBJECT_MARGIN)
                {
                    m_Remove = true;
                }
            }
        }

        if (m_Remove)
        {
            SetRemove();
        }
    }

    public void ReturnObject()
    {
        m_PrefabBackgroundObjects.ReturnObject(m_Type, gameObject);
    }

    /// <summary>
    /// Credits objects always update; otherwise updating needs Game.Instance and Game.Level to be
    /// set and the game not to be paused.
    /// </summary>
    private bool CanUpdate()
    {
        if (!m_Credits)
        {
            if (Game.Instance == null ||
                Game.Level == null)
            {
                return false;
            }
        }

        if (!m_Credits)
        {
            if (Game.Paused)
            {
                return false;
            }
        }
        
        return true;
    }
}
