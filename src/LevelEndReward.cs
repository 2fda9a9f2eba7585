/*
 * A single end-of-level reward, parked off-screen at x 1000 until Activate centres it at camera
 * depth in the middle lane, magnetizes it to the player and starts a one-second scale-up from
 * zero. Update does nothing while inactive. While the scale timer is below SCALE_TIME it only
 * scales, and after that ObstacleScript's Update moves it. Collect computes an orb amount from the
 * current level, passes it to the HUD, hides the reward and deactivates it.
 */
using System;

using UnityEngine;

public class LevelEndReward : ObstacleScript
{
    private const float SCALE_TIME = 1f;
    private const float REWARD_DEFAULT = 500f;
    private const float REWARD_MULTIPLIER = 0.25f;

    [SerializeField]
    private int valuePerOrb;
    [SerializeField]
    private float collectRate;

    [SerializeField]
    protected AnimationCurve approachCurve;

    private Vector3 m_ScaleStart;
    private Vector3 m_ScaleGoal;
    private float m_ScaleTimer;

    /// <summary>
    /// Holds the amount from the last collection; it is read through CollectedOrbs.
    /// </summary>
    private float m_CollectedOrbs;
    private bool m_Active;

    public bool Active
    {
        get
        {
            return m_Active;
        }
    }

    public float CollectedOrbs
    {
        get
        {
            return m_CollectedOrbs;
        }
    }

    public override void Init()
    {
        base.Init();

        m_ScaleStart = Vector3.zero;
        m_ScaleGoal = Vector3.one;

        m_Active = false;

        Hide();
    }

    override protected bool Update()
    {
        if (!m_Active)
        {
            return false;
        }

        if (!CanUpdate())
        {
            return false;
        }

        // Exact equality works because UpdateScale clamps the timer to SCALE_TIME.
        if (m_ScaleTimer == SCALE_TIME)
        {
            base.Update();
        }
        else
        {
            UpdateScale(true);
        }

        return true;
    }

    public override void Activate()
    {
        m_MyTransform.position = Vector3.zero;
        // Only the camera's z is taken; x and y stay 0.
        m_MyTransform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

        // Lane and depth are set before base.Activate runs.
        SetPathAndDepth(ELevelPath.Middle, ELevelDepth.MiddleLayer);
        base.Activate();

        SetMagnetized(Game.PlayerManager.Player.gameObject);

        m_ScaleTimer = 0f;
        // Passing false applies the zero starting scale now without advancing the timer.
        UpdateScale(false);

        m_Active = true;
    }

    override protected void Collect()
    {
        // 125 orbs per level, rounded: level 3 gives 375.
        m_CollectedOrbs = (float)Math.Round(125f * Game.Level.CurrentLevel);

        Game.HudLevelReward.Activate(m_CollectedOrbs);

        Game.SoundManager.PlayCrateValue(ECrateReward.PerkBooster);

        Hide();
        m_Active = false;
    }

    override protected void SetCurves()
    {
        m_SelectedCurveX = null;
        m_SelectedCurveY = null;
        m_SelectedCurveZ = approachCurve;
    }

    /// <summary>
    /// Moves the reward far along x instead of disabling it; m_Active is what stops the updates.
    /// </summary>
    private void Hide()
    {
        m_MyTransform.position = Vector3.zero;
        m_MyTransform.position += Vector3.right * 1000f;
    }

    private void UpdateScale(bool advance)
    {
        if (advance)
        {
            m_ScaleTimer += Time.deltaTime;
            if (m_ScaleTimer > SCALE_TIME)
            {
                m_ScaleTimer = SCALE_TIME;
            }
        }

        m_MyTransform.localScale = Vector3.Lerp(m_ScaleStart, m_ScaleGoal, m_ScaleTimer / SCALE_TIME);
    }
}
