/*
 * Drives a pillar obstacle that rises along riseCurve and approaches along approachCurve. It
 * carries a weak point and two halves. A first explosion slices it: the weak point hides, the
 * halves activate and the pillar moves from the active list to the sliced list. When an explosion
 * happens while it is waiting to explode, both halves are blasted and the pillar is removed. A
 * pillar that gets within the bottom margin of the camera is also removed, and ReturnObject clears
 * both lists and returns it to the pillar pool by type.
 */
using UnityEngine;

public class Pillar : ObstacleScript
{
    [SerializeField]
    private EPillarType pillarType;
    [SerializeField]
    private GameObject weakpointPart;
    [SerializeField]
    private PillarPiece topAndLeftPart;
    [SerializeField]
    private PillarPiece bottomAndRightPart;
    [SerializeField]
    private Vector3 weakpointPartMargin;
    [SerializeField]
    private Vector3 topAndLeftPartMargin;
    [SerializeField]
    private Vector3 bottomAndRightPartMargin;
    [SerializeField]
    private AnimationCurve approachCurve;
    [SerializeField]
    private AnimationCurve riseCurve;
    #region Properties
    public EPillarType PillarType
    {
        get
        {
            return pillarType;
        }
    }
    #endregion Properties
    #region Unity Overrides
    protected override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }

        // Removal starts once the pillar is within m_BottomDestroyPosZ (10 by default) of the
        // camera's z.
        if (m_MyTransform.position.z <= Game.SceneCameraTransform.position.z + m_BottomDestroyPosZ)
        {
            SetRemove();
        }

        return true;
    }
    #endregion Unity Overrides
    #region ObstacleScript
    public override void ReturnObject()
    {
        // Base unregistration runs before the pillar leaves the enemy lists and goes back to the
        // pool.
        base.ReturnObject();

        Game.EnemyManager.RemoveActivePillar(this);
        Game.EnemyManager.RemoveSlicedPillar(this);

        Game.PrefabPillars.ReturnPillar(pillarType, gameObject);
    }
    /// <summary>
    /// Destroyable only while the weak point is still shown, that is, before slicing.
    /// </summary>
    public override bool CanBeDestroyed()
    {
        return weakpointPart.activeSelf;
    }
    /// <summary>
    /// Uses a fixed 0.3 s delay instead of the base class's random one, and informs the tutorial's
    /// swipe gate.
    /// </summary>
    public override void SetAutoDestroy(bool immediate)
    {
        if (m_AutoDestroy == true)
        {
            return;
        }

        if (immediate == true)
        {
            m_AutoDestroyTimer = 0f;
        }
        else
        {
            m_AutoDestroyTimer = 0.3f;

            if (Game.Tutorial.Active == true)
            {
                Game.Tutorial.SwipeGate();
            }
        }
        m_AutoDestroy = true;
    }
    public override void Activate()
    {
        base.Activate();

        weakpointPart.SetActive(true);
        weakpointPart.transform.localPosition = weakpointPartMargin;
        // The weak point's rigidbody is frozen in position and rotation so it stays fixed to the
        // pillar.
        weakpointPart.rigidbody.constraints = RigidbodyConstraints.FreezePosition |
                                                RigidbodyConstraints.FreezeRotationX |
                                                RigidbodyConstraints.FreezeRotationY |
                                                RigidbodyConstraints.FreezeRotationZ;

        if (topAndLeftPart)
        {
            topAndLeftPart.Reset();
            topAndLeftPart.gameObject.SetActive(true);
            topAndLeftPart.gameObject.transform.localPosition = topAndLeftPartMargin;
        }

        if (bottomAndRightPart)
        {
            bottomAndRightPart.Reset();
            bottomAndRightPart.gameObject.SetActive(true);
            bottomAndRightPart.gameObject.transform.localPosition = bottomAndRightPartMargin;
        }
    }
    protected override void DestroyWithExplosion()
    {
        // Base scoring and reward run before the pillar's own explosion handling.
        base.DestroyWithExplosion();

        if (m_WaitingToExplode == true)
        {
            Game.ParticleManager.PlayExplosionPillar(topAndLeftPart.gameObject);
            Game.ParticleManager.PlayExplosionPillar(bottomAndRightPart.gameObject);

            SetRemove();
        }
        else
        {
            weakpointPart.SetActive(false);

            topAndLeftPart.SetActive();
            bottomAndRightPart.SetActive();

            Game.EnemyManager.AddSlicedPillar(this);
            Game.EnemyManager.RemoveActivePillar(this);
        }

        Game.ParticleManager.PlayExplosionPillar(weakpointPart);

        Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);
    }
    /// <summary>
    /// Both curve clocks advance together with no magnet boost. In the tutorial they run 1.5 times
    /// faster.
    /// </summary>
    protected override void UpdateCurves(bool advance)
    {
        if (advance == true)
        {
            float extraRise = Time.deltaTime;
            if (Game.Tutorial.Active == true)
            {
                extraRise *= 1.5f;
            }

            float speedPercentage = 1f;
            if (m_Type != EObstacleType.LevelReward)
            {
                speedPercentage = Game.SpeedManager.SpeedPercentage;
            }

            m_CurveTime += (extraRise * speedPercentage);
            m_CurveTimeZ += (extraRise * speedPercentage);
        }

        Vector3 newPosition = m_MyTransform.localPosition;
        if (m_SelectedCurveX != null)
        {
            newPosition.x = m_SelectedCurveX.Evaluate(m_CurveTime);
        }

        if (m_SelectedCurveY != null)
        {
            newPosition.y = m_SelectedCurveY.Evaluate(m_CurveTime);
        }

        if (m_SelectedCurveZ != null)
        {
            newPosition.z = m_SelectedCurveZ.Evaluate(m_CurveTimeZ);
        }

        m_MyTransform.localPosition = newPosition;
    }
    protected override void SetStartingPosition()
    {
        // Unlike the base class, no path x offset is applied.
        float yPos = 0f;

        Vector3 startingPos = new Vector3(0f, yPos, 0f);
        m_MyTransform.position += startingPos;
    }
    protected override void SetCurves()
    {
        m_SelectedCurveX = null;
        // x has no curve, so the pillar keeps its x while rising in y and approaching in z.
        m_SelectedCurveY = riseCurve;
        m_SelectedCurveZ = approachCurve;
    }
    #endregion ObstacleScript
}
