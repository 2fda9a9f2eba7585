/*
 * A consumable pickup held in a cage or bubble. It stays where its parent puts it and ignores
 * damage until SetFree detaches it. Once free, it follows curveZ from its release position and is
 * removed beyond z 1480 or below z -60. A hit while free credits the consumable through the HUD,
 * drops it as a player target, plays the bubble sound unless silent, and returns it to the pool.
 * DestroyAfterFree lets a caller ask for collection as soon as the pickup is freed.
 */
using UnityEngine;

public class Pickup : ObstacleScript
{
    [SerializeField]
    private EConsumableType consumableType;
    [SerializeField]
    private AnimationCurve curveZ;
    [SerializeField]
    private Vector3 thiefChildPos;
    [SerializeField]
    private GameObject bubble;
    [SerializeField]
    private GameObject cage;

    [SerializeField]
    private Vector3 cageScale;

    private Vector3 m_StartPos;

    private bool m_FreeBubble;
    private bool m_DestroyAfterFree;

    public EConsumableType ConsumableType
    {
        get
        {
            return consumableType;
        }
    }
    public Vector3 ThiefChildPos
    {
        get
        {
            return thiefChildPos;
        }
    }
    public bool FreeBubble
    {
        get
        {
            return m_FreeBubble;
        }
    }
    public bool DestroyAfterFree
    {
        set
        {
            m_DestroyAfterFree = value;
        }
    }

    override public void Init()
    {
        base.Init();
        
        if (m_Animation)
        {
            m_Animation.wrapMode = WrapMode.Loop;
        }
    }

    override protected bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        // The flag is cleared before the call, so the deferred collection happens only once.
        if (m_DestroyAfterFree)
        {
            if(m_FreeBubble)
            {
                m_DestroyAfterFree = false;
                AddDamage(1f, false);
            }
        }

        if (m_FreeBubble)
        {
            if (m_MyTransform.position.z >= 1480f)
            {
                SetRemove();
            }
            else if (m_MyTransform.position.z <= -60f)
            {
                SetRemove();
            }
        }

        return true;
    }

    /// <summary>
    /// Before freeing, curves do not move the pickup at all. The curve value is an offset from
    /// m_StartPos, not a per-frame step, and LevelReward types advance at real time instead of game
    /// speed.
    /// </summary>
    override protected void UpdateCurves(bool advance)
    {
        if (!m_FreeBubble)
        {
            return;
        }

        if (advance)
        {
            float speedMult = 1f;
            if (m_Type != EObstacleType.LevelReward)
            {
                speedMult = Game.SpeedManager.SpeedPercentage;
            }

            m_CurveTimeZ += Time.deltaTime * speedMult;
        }

        Vector3 pos = m_StartPos;

        if (m_SelectedCurveZ != null)
        {
            pos.z += m_SelectedCurveZ.Evaluate(m_CurveTimeZ);
        }

        m_MyTransform.localPosition = pos;
    }

    override public void Activate()
    {
        base.Activate();

        m_FreeBubble = false;
        m_DestroyAfterFree = false;

        // The cage layer is reset on every reuse of the pooled object.
        cage.layer = LayerUtils.LAYER_ID_PICKUP;

        // With transparency, the cage is shrunk by 0.05 per axis and the bubble is shown;
        // otherwise the cage is full size and the bubble hidden.
        if (Tuner.EnableTransparency)
        {
            cage.gameObject.transform.localScale = cageScale - new Vector3(0.05f, 0.05f, 0.05f);
            LayerUtils.SetLayerRecursively(bubble, LayerUtils.LAYER_NAME_DEFAULT);
        }
        else
        {
            cage.gameObject.transform.localScale = cageScale;
            LayerUtils.SetLayerRecursively(bubble, LayerUtils.LAYER_NAME_HIDDEN);
        }
    }

    override protected void SetCurves()
    {
        m_SelectedCurveX = null;
        m_SelectedCurveY = null;
        m_SelectedCurveZ = curveZ;
    }

    /// <summary>
    /// Left empty so the base class does not place the pickup; its position comes from its parent
    /// and SetFree.
    /// </summary>
    override protected void SetStartingPosition()
    {
    }

    /// <summary>
    /// Returns false until the pickup is free; once free, any call collects it, and neither damage
    /// nor giveReward is read.
    /// </summary>
    override public bool AddDamage(float damage, bool giveReward)
    {
        if (!m_FreeBubble)
        {
            return false;
        }

        Game.HudConsumableAdder.CollectConsumable(consumableType, m_MyTransform.position);

        Game.PlayerManager.Player.RemoveTarget(gameObject);

        if (!m_SilentExplosion)
        {
            Game.SoundManager.PlayBubble();
        }

        ReturnObject();
        return true;
    }

    override public void ReturnObject()
    {
        base.ReturnObject();

        Game.PickupManager.RemoveActivePickup(this);
        Game.PrefabPickups.ReturnPickup(gameObject, consumableType);
    }

    /// <summary>
    /// The start position is captured only when this call detaches the pickup; after unparenting,
    /// localPosition equals world position. An already-unparented pickup keeps its previous
    /// m_StartPos.
    /// </summary>
    public void SetFree()
    {
        if (m_MyTransform.parent != null)
        {
            m_MyTransform.parent = null;
            m_StartPos = m_MyTransform.localPosition;
        }

        m_FreeBubble = true;
    }
}
