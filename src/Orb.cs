/*
 * A pooled orb collectable built on LineObstacle. After each base update it switches between
 * normal and multiplier shine to match the player's MultiplierPercent. It removes itself once it
 * falls behind camera z plus m_BottomDestroyPosZ. Collect scales the colour's orb value by 1 +
 * MultiplierPercent and reports it to PlayerManager. When not magnetized, the orb drifts toward
 * its lane, or in the tutorial is pushed forward.
 */
using UnityEngine;

public class Orb : LineObstacle
{
    [SerializeField]
    private EOrbColor orbColor;
    [SerializeField]
    private GameObject multiplierStar;

    private ParticleSystem m_NormalShine;
    private ParticleSystem m_MultiplierShine;

    private bool m_Multiplier;

    public override void Init()
    {
        base.Init();

        // Both named children must exist and carry particle systems.
        m_NormalShine = ObjectUtils.GetChildObject(gameObject, "NormalShine").particleSystem;
        m_MultiplierShine = ObjectUtils.GetChildObject(gameObject, "MultiplierShine").particleSystem;
    }

    override protected bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        UpdateShine();

        if (m_MyTransform.position.z <= Game.SceneCameraTransform.position.z + m_BottomDestroyPosZ)
        {
            SetRemove();
        }

        return true;
    }

    /// <summary>
    /// Changes happen only on transitions, so Play and Stop are not called every frame. A missing
    /// player counts as no multiplier, and the star is hidden by moving it to the hidden layer.
    /// </summary>
    private void UpdateShine()
    {
        PlayerScript player = Game.PlayerManager.Player;
        if (m_Multiplier)
        {
            if (player == null ||
                (player != null && player.MultiplierPercent == 0f))
            {
                m_Multiplier = false;
                m_MultiplierShine.Stop();
                m_NormalShine.Play();

                LayerUtils.SetLayerRecursively(multiplierStar, LayerUtils.LAYER_NAME_HIDDEN);
            }
        }
        else if(player != null &&
                player.MultiplierPercent > 0f)
        {
            m_Multiplier = true;
            m_NormalShine.Stop();
            m_MultiplierShine.Play();

            LayerUtils.SetLayerRecursively(multiplierStar, LayerUtils.LAYER_NAME_DEFAULT);
        }
    }

    override protected void Collect()
    {
        float orbValue = DifficultyData.GetOrbValue(orbColor);
        // The player must exist here. For example, a value of 10 with MultiplierPercent 0.5 gives
        // 15.
        float multiplier = 1f + Game.PlayerManager.Player.MultiplierPercent;
        orbValue *= multiplier;

        Game.PlayerManager.OrbsCollected(orbValue);
        Game.SoundManager.PlayCollectOrb();
        ReturnObject();
    }

    public override void ReturnObject()
    {
        base.ReturnObject();

        Game.OrbManager.RemoveActiveOrb(this);
        Game.PrefabPickups.ReturnOrb(orbColor, gameObject);
    }

    public override void Activate()
    {
        base.Activate();
        
        // The orb is reset to the normal look, then UpdateShine matches it to the current
        // multiplier at once.
        m_Multiplier = false;
        LayerUtils.SetLayerRecursively(multiplierStar, LayerUtils.LAYER_NAME_HIDDEN);
        m_NormalShine.Play();
        m_MultiplierShine.Stop();

        UpdateShine();
    }

    override protected void UpdateCurves(bool advance)
    {
        base.UpdateCurves(advance);
 
        if (!m_Magnetized)
        {
            // In the tutorial, each call moves world z forward by Tuner.TutorialOrbMarginZ after
            // the base curve update, instead of the lane recovery.
            if (Game.Tutorial.Active)
            {
                m_MyTransform.position += Vector3.forward * Tuner.TutorialOrbMarginZ;
            }
            else
            {
                // The same clamped recovery toward the lane x as crates use, at SpeedPercentage ×
                // MAGNETIZED_RECOVERY_MULTIPLIER units per second.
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
}
