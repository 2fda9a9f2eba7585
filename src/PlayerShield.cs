/*
 * Owns the player's shield visual. Init instantiates the given prefab once, caches its materials
 * and glow particle system, and hides it. Activate shows the shield and starts an alpha animation
 * curve. Each Update then advances the curve timer at a rate that grows from 1 toward
 * speedMultiplierMax as traveled distance goes from startDistance to startDistance +
 * activeDistance. It writes that alpha to every cached material and, halved, to the glow
 * particles. The shield hides itself once the player is gone or reports no shield.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerShield : MonoBehaviour
{
    [SerializeField]
    private GameObject shieldPrefab;
    [SerializeField]
    private AnimationCurve shieldAlpha;
    [SerializeField]
    private float speedMultiplierMax;

    private float m_Multiplier;
    private float m_CurveTimer;

    private int m_StartDistance;
    private int m_ActiveDistance;

    private float m_Alpha;

    private Vector3 m_StartMultiplier;
    private Vector3 m_EndMultiplier;
    private GameObject m_ShieldObject;
    private List<Material> m_Materials;
    private ParticleSystem m_GlowParticleSystem;
    private ParticleSystem.Particle[] m_GlowParticles;
    private bool m_Active;
    /// <summary>
    /// True until the first Init, so later Init calls do nothing.
    /// </summary>
    private bool m_Init = true;

    public GameObject ShieldPrefab { get { return shieldPrefab; } } 
    public GameObject ShieldObject { get { return m_ShieldObject; } }
    public float CurveTimer { get { return m_CurveTimer; } set { m_CurveTimer = value; } }
    public int ActiveDistance { get { return m_ActiveDistance; } }
    public int StartDistance { get { return m_StartDistance; } }

    /// <summary>
    /// The parameter, not the serialized field, is the prefab instantiated.
    /// </summary>
    public void Init(GameObject shieldPrefab)
    {
        if (m_Init)
        {
            m_StartMultiplier = Vector3.one;
            m_EndMultiplier = new Vector3(speedMultiplierMax, 1f, 1f);
            m_ShieldObject = (GameObject)Instantiate(shieldPrefab);
            m_GlowParticleSystem = ObjectUtils.GetChildObject(m_ShieldObject, "particles").GetComponent<ParticleSystem>();
            // At most 100 glow particles get their alpha updated.
            m_GlowParticles = new ParticleSystem.Particle[100];
            SetMaterials();
            Disable();
            m_Init = false;
        }
    }

    public void SetParent(GameObject playerShip)
    {
        m_ShieldObject.transform.parent = playerShip.transform;
        m_ShieldObject.transform.localPosition = Vector3.zero;
    }

    void Update()
    {
        if (!m_Active)
        {
            return;
        }
        if (Game.PlayerManager.Player == null)
        {
            Disable();
            m_Active = false;
        }
        else if (!Game.PlayerManager.Player.ShieldActive)
        {
            Disable();
            m_Active = false;
        }
        if (m_Active)
        {
            UpdateCurve(true);
        }
    }

    public void Activate(int startDistance, int activeDistance)
    {
        m_StartDistance = startDistance;
        m_ActiveDistance = activeDistance;

        m_Multiplier = 1f;
        m_CurveTimer = 0f;

        LayerUtils.SetLayerRecursively(m_ShieldObject, LayerUtils.LAYER_NAME_DEFAULT);

        Game.SoundManager.PlayPlayerShieldUp();

        // Applies the curve's value at time 0 right away, without advancing it.
        UpdateCurve(false);

        m_Active = true;
    }

    public void Disable()
    {
        // The shield-down sound plays only when an active shield is turned off while the player
        // exists and the game is not exiting.
        if (m_Active && !Game.Exiting)
        {
            if (Game.PlayerManager.Player != null)
            {
                Game.SoundManager.PlayPlayerShieldDown();
            }
        }
        LayerUtils.SetLayerRecursively(m_ShieldObject, LayerUtils.LAYER_NAME_HIDDEN);
        m_Active = false;
    }

    public void UpdateCurve(bool advance)
    {
        if (advance)
        {
            m_CurveTimer += m_Multiplier * Time.deltaTime;
            int distance = Game.Level.TraveledDistance - m_StartDistance;
            // E.g. with start 100, active 200 and 200 traveled, lerp is 0.5, so the multiplier is
            // halfway from 1 to speedMultiplierMax; Vector3.Lerp clamps values past the end.
            float lerp = (float)distance / m_ActiveDistance;
            Vector3 e = Vector3.Lerp(m_StartMultiplier, m_EndMultiplier, lerp);
            m_Multiplier = e.x;
        }
        m_Alpha = shieldAlpha.Evaluate(m_CurveTimer);
        foreach (Material material in m_Materials)
        {
            Color color = material.color;
            color.a = m_Alpha;
            material.color = color;
        }
        UpdateGlow();
    }

    private void UpdateGlow()
    {
        int count = m_GlowParticleSystem.GetParticles(m_GlowParticles);
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Color c = m_GlowParticles[i].color;
                c.a = m_Alpha * 0.5f;
                m_GlowParticles[i].color = c;
            }
            m_GlowParticleSystem.SetParticles(m_GlowParticles, count);
        }
    }

    private void SetMaterials()
    {
        if (m_Materials == null)
        {
            m_Materials = new List<Material>();
        }
        else
        {
            m_Materials.Clear();
        }
        // Only the root object's renderer is read; its materials property yields instance
        // materials, whose alpha is then changed.
        if (m_ShieldObject.renderer)
        {
            Material[] mats = m_ShieldObject.renderer.materials;
            for (int i = 0; i < mats.Length; i++)
            {
                m_Materials.Add(mats[i]);
            }
        }
    }
}
