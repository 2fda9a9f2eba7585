/*
 * A pooled reward crate that follows a z approach curve and, when not magnetized, drifts back to
 * its lane's x. SetNextValue must be called before collection to pick the amount from the assigned
 * CrateContent. Collect pays it, shows floating text and plays sounds. ReturnObject then
 * unregisters the crate from EnemyManager and returns it to the PrefabPickups pool.
 */
using System;

using UnityEngine;

public class Crate : ObstacleScript
{
    [SerializeField]
    private ECrateType crateType;
    [SerializeField]
    private AnimationCurve approachCurve;

    private CrateContent m_Content;
    private int m_NextValue;

    public CrateContent Content
    {
        get
        {
            return m_Content;
        }
        set
        {
            m_Content = value;
        }
    }
    public int NextValue
    {
        get
        {
            return m_NextValue;
        }
    }

    public override void Init()
    {
        base.Init();
        
        // Crates without a legacy Animation component skip the looping setup.
        if (animation)
        {
            animation.wrapMode = WrapMode.Loop;
        }
    }

    public override void Activate()
    {
        base.Activate();

        if(animation)
        {
            animation.Play();
        }
    }

    override protected bool Update()
    {
        // When the base update does not run this frame, the crate's own checks are skipped too.
        if (!base.Update())
        {
            return false;
        }

        if (m_MyTransform.position.z <= -100f)
        {
            SetRemove();
        }

        return true;
    }

    /// <summary>
    /// With valueMin above 0, the amount is random. The integer Random.Range excludes its upper
    /// bound, so +1 lets valueMax occur: min 5 and max 10 gives 5 to 10. Otherwise the fixed value
    /// is used.
    /// </summary>
    public void SetNextValue()
    {
        m_NextValue = 0;

        if (m_Content.valueMin > 0)
        {
            m_NextValue = UnityEngine.Random.Range(m_Content.valueMin, m_Content.valueMax + 1);
        }
        else
        {
            m_NextValue = m_Content.value;
        }
    }

    override protected void Collect()
    {
        // PerkBooster grants nothing in this switch; only orbs and cubes change the player's
        // totals.
        ECrateReward reward = m_Content.type;

        switch(reward)
        {
            case ECrateReward.Orbs:
                Game.PlayerManager.IncreaseOrbs(m_NextValue);
                break;

            case ECrateReward.Cubes:
                Game.PlayerManager.IncreaseCubes(m_NextValue);
                break;

            case ECrateReward.PerkBooster:
                break;
        }

        string text = CrateData.GetFloatingText(this);

        // The crate's own visual type, not the reward type, chooses the floating text flags.
        switch (crateType)
        {
            case ECrateType.Orbs:
                Game.FloatingText.ShowText(text, gameObject, true, false);
                break;

            case ECrateType.Cubes:
                Game.FloatingText.ShowText(text, gameObject, false, true);
                break;

            default:
                Game.FloatingText.ShowText(text, gameObject);
                break;
        }

        Game.SoundManager.PlayCrateValue(reward);
        Game.SoundManager.PlayCollectCrate();

        ReturnObject();
    }

    public override void ReturnObject()
    {
        base.ReturnObject();

        Game.EnemyManager.RemoveActiveCrate(this);
        Game.PrefabPickups.ReturnCrate(gameObject, crateType);
    }

    override protected void SetCurves()
    {
        m_SelectedCurveX = null;
        m_SelectedCurveY = null;
        m_SelectedCurveZ = approachCurve;
    }

    /// <summary>
    /// When not magnetized, x moves toward the lane at SpeedPercentage ×
    /// MAGNETIZED_RECOVERY_MULTIPLIER units per second and is clamped so it never overshoots. For
    /// example, x 2, lane 0, rate 10 and deltaTime 0.02 give 1.8.
    /// </summary>
    override protected void UpdateCurves(bool advance)
    {
        base.UpdateCurves(advance);
        
        if (!m_Magnetized)
        {
            float recoveryMultiplier = Game.SpeedManager.SpeedPercentage;
            recoveryMultiplier *= ObstacleScript.MAGNETIZED_RECOVERY_MULTIPLIER;
            
            float recoverySpeed = Time.deltaTime * recoveryMultiplier;

            float xPos = Game.Level.GetLevelPathX(m_ObjectPath);

            Vector3 pos = m_MyTransform.localPosition;
            if (pos.x < xPos)
            {
                pos.x += recoverySpeed;
                if (pos.x > xPos)
                {
                    pos.x = xPos;
                }
            }
            else if (pos.x > xPos)
            {
                pos.x -= recoverySpeed;
                if (pos.x < xPos)
                {
                    pos.x = xPos;
                }
            }

            m_MyTransform.localPosition = pos;
        }
    }
}
