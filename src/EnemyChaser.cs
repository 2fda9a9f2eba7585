/*
 * An enemy that flies in on curves, wobbles sideways above a lane, then strikes in a straight line
 * at the lane the player held when it was activated. Activate picks the target lane, scales the
 * wobble and strike durations by the game speed and starts the Enter state. Each frame Update runs
 * the base update, then UpdateMovement advances m_MoveTimer and steps Enter to Wobble to Strike to
 * SetRemove each time the timer reaches m_MoveTime. The UpdateCurves override positions it during
 * Enter and Wobble, while UpdateMovement positions it during Strike and Leave. On game over it
 * switches to Leave and keeps flying forward.
 */
using UnityEngine;

public class EnemyChaser : ObstacleScript
{
    public enum EState
    {
        Enter,
        Wobble,
        Strike,
        Leave
    }

    [SerializeField]
    private float enterDuration;

    [SerializeField]
    private float strikeDuration;

    [SerializeField]
    private AnimationCurve leftSideCurve;

    [SerializeField]
    private AnimationCurve rightSideCurve;

    [SerializeField]
    private AnimationCurve approachCurve;

    [SerializeField]
    private AnimationCurve wobbleCurve;

    [SerializeField]
    private LayerMask endPointLayer;

    /// <summary>
    /// Returned by the lane warning manager when Wobble starts; hidden on Leave and faded out on
    /// explosion.
    /// </summary>
    private WarningFader m_LaneWarning;
    
    private float m_WobbleTime;
    private float m_WobbleDuration;
    private float m_StrikeDuration;

    // wobble time is randomised per Activate() from these two values.
    private static float WOBBLE_TIME_MIN = 3.0f;
    private static float WOBBLE_TIME_MAX = 4.0f;

    private EState m_State;
    private EChaserHeight m_Height;

    private ELevelPath m_AttackLane;
    private Vector3 m_AttackTarget;

    /// <summary>
    /// Wobble anchor (local position at Wobble start), the strike interpolation result, and the
    /// position advanced during Leave.
    /// </summary>
    private Vector3 m_CurrentPos;
    private Vector3 m_StartPos;
    private Vector3 m_EndPos;
    /// <summary>
    /// Counts up from 0 to m_MoveTime; reaching exactly m_MoveTime ends the current state.
    /// </summary>
    private float m_MoveTimer;
    private float m_MoveTime;

    public EState State
    {
        get { return m_State; }
    }

    /// <summary>
    /// True only while the player is still in the lane chosen in SetTargets.
    /// </summary>
    public bool ValidTargetHit
    {
        get
        {
            return m_AttackLane == Game.PlayerManager.Player.CurrentPath;
        }
    }

    public override void Init()
    {
        base.Init();

        m_AttackTarget = new Vector3();
        m_StartPos = new Vector3();
        m_EndPos = new Vector3();
    }

    protected override bool Update()
    {
        // On game over the base update still runs for evade scoring, but its result is ignored so
        // movement keeps running and the Leave flight plays out.
        if (Game.IsGameOver())
        {
            // Base update is called to update evade scores.
            base.Update();

            // ASAP leave maneuver.
            if(!m_AutoDestroy && m_State != EState.Leave)
                SwitchState(EState.Leave);
        }
        else
        {
            // A false base result skips movement for this frame.
            if (!base.Update())
                return false;
        }

        UpdateMovement();

        return true;
    }

    // To be called via the CullArea trigger.
    public override void ReturnObject()
    {
        base.ReturnObject();

        // Releases this chaser's path and height slot; the same slot is also freed when Strike
        // begins.
        Game.ChaserManager.FreePlace(m_ObjectPath, m_Height);
        Game.ChaserManager.RemoveActiveChaser(this);
        Game.PrefabChasers.ReturnChaser(gameObject);
    }

    public override void Activate()
    {
        gameObject.transform.rotation = Quaternion.identity;
        base.Activate();
        m_ShakeStrength = 0.4f;

        SetCrosshair();
        SetTargets();

        // Example: a random 3.5 s wobble at a speed percentage of 1.4 becomes 2.5 s, so faster
        // play shortens the wobble.
        m_WobbleDuration = Random.Range(WOBBLE_TIME_MIN, WOBBLE_TIME_MAX);
        m_WobbleDuration /= Game.SpeedManager.SpeedPercentage;

        // The inspector strike time is scaled the same way, e.g. 1.0 s at 1.25 becomes 0.8 s.
        m_StrikeDuration = strikeDuration / Game.SpeedManager.SpeedPercentage;

        // Must come after SetTargets and the duration setup, since the states read the target lane
        // and durations.
        SwitchState(EState.Enter);
    }

    private void SetTargets()
    {
        if (Game.PlayerManager.Player != null)
        {
            // Only x and y are set here; z keeps whatever value it already held.
            m_AttackTarget.y = 0;

            ELevelPath lane = Game.PlayerManager.Player.CurrentPath;
            
            // The lane is fixed now; later lane changes by the player do not retarget the strike.
            m_AttackLane = lane;

            switch (lane)
            {
                case ELevelPath.Middle:
                    m_AttackTarget.x = 0;
                    break;

                case ELevelPath.Left:
                    m_AttackTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left);
                    break;

                case ELevelPath.Right:
                    m_AttackTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right);
                    break;
            }
        }
        else
        {
            // With no player, the target is the chaser's own x and y at z 10.
            m_AttackTarget = m_MyTransform.position;
            m_AttackTarget.z = 10;
        }
    }

    public void SetHeight(EChaserHeight height)
    {
        m_Height = height;
    }

    /// <summary>
    /// Example: Middle height places it at the player's position plus (0, 17.5, -50). The player
    /// must exist, since its transform is read directly.
    /// </summary>
    protected override void SetStartingPosition()
    {
        float posX = 0;
        float posY = 0;
        float posZ = -50;

        switch(m_Height)
        {
            case EChaserHeight.Top:
                posY = 22;
                break;

            case EChaserHeight.Middle:
                posY = 17.5f;
                break;

            case EChaserHeight.Bottom:
                posY = 13.0f;
                break;
        }

        Transform playerTransform = Game.PlayerManager.Player.GetTransform();
        m_MyTransform.position = playerTransform.position;

        Vector3 finalPos = new Vector3(posX, posY, posZ);
        m_MyTransform.position += finalPos;
    }

    protected override void SetCurves()
    {
        // The Middle lane falls through to the left curve.
        if (m_ObjectPath == ELevelPath.Right)
            m_SelectedCurveX = rightSideCurve;
        else
            m_SelectedCurveX = leftSideCurve;

        m_SelectedCurveZ = approachCurve;
    }

    protected override void DestroyWithExplosion()
    {
        base.DestroyWithExplosion();

        int rewardOrbs = Tuner.GetOrbReward(this);
        Game.PlayerManager.OrbsCollected(rewardOrbs, m_MyTransform.position, true);
        Game.ParticleManager.PlayExplosionSmall(gameObject);
        Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);

        // if lane warning is playing, fade it out so it doesn't appear throughout gameover.
        if (m_LaneWarning != null && m_LaneWarning.gameObject.activeSelf)
        {
            m_LaneWarning.FadeOut();
        }

        SetRemove();
    }

    protected override void UpdateEvadeScore()
    {
        // The evade score is awarded once, during Strike, when the chaser drops below y -4 while a
        // player exists.
        if (m_EvadeScore == 0 && Game.PlayerManager.Player && m_State == EState.Strike)
        {
            if (m_MyTransform.position.y < -4f)
                m_EvadeScore = Game.ScoreManager.AddScore(m_Type, EScoreType.Evade);
        }
    }

    private void SwitchState(EState state)
    {
        switch(state)
        {
            case EState.Enter:
                m_MoveTime = enterDuration;
                Game.SoundManager.PlayChaserEnter();
                break;
            case EState.Wobble:
                m_CurrentPos = m_MyTransform.localPosition;
                m_WobbleTime = 0.0f;
                m_MoveTime = m_WobbleDuration;
                // The warning lasts for the wobble plus a quarter of the strike, e.g. 2.5 + 1.0 /
                // 4 = 2.75 s.
                float warningTime = m_WobbleDuration + m_StrikeDuration / 4;
                m_LaneWarning = Game.LaneWarningManager.ShowLaneWarning(m_AttackLane, warningTime);
                break;

            case EState.Strike:
                // The strike starts from the current position; SetStrikeEndPos then casts from
                // that same point.
                m_StartPos = m_MyTransform.position;
                m_MoveTime = m_StrikeDuration;
                SetStrikeEndPos();
                Game.ChaserManager.FreePlace(m_ObjectPath, m_Height);
                break;

            case EState.Leave:
                if (m_LaneWarning != null)
                {
                    m_LaneWarning.gameObject.SetActive(false);
                }
                break;
        }
        

        // Every state restarts the timer. Leave keeps the previous m_MoveTime, but it has no end
        // transition.
        m_MoveTimer = 0;
        m_State = state;
    }

    protected override void UpdateCrossHair()
    {
        if (m_State != EState.Strike)
        {
            // Outside Strike, the crosshair is skipped when the chaser is more than 1 unit beyond
            // the outer lanes.
            if(m_MyTransform.position.x < Game.Level.GetLevelPathX(ELevelPath.Left) - 1f
                || m_MyTransform.position.x > Game.Level.GetLevelPathX(ELevelPath.Right) + 1f )
            {
                return;
            }
        }

        base.UpdateCrossHair();
    }

    protected override void UpdateCurves()
    {
        switch(m_State)
        {
            case EState.Enter:
                base.UpdateCurves();
                break;

            case EState.Wobble:
                UpdateWobbleCurve();
                break;
        }
    }

    private void UpdateWobbleCurve()
    {
        // The wobble clock speeds up as the state runs: at 1x speed at the start and 6x at the
        // end, since m_MoveTimer / m_MoveTime rises from 0 to 1.
        m_WobbleTime += Time.deltaTime * (1.0f + (m_MoveTimer / m_MoveTime) * 5.0f);
        Vector3 wobbleOffset = m_CurrentPos;
        // The curve value is only an x offset from the position captured when Wobble started.
        wobbleOffset.x += wobbleCurve.Evaluate(m_WobbleTime);
        m_MyTransform.localPosition = wobbleOffset;
    }

    private void UpdateMovement()
    {
        if (m_MoveTimer < m_MoveTime)
        {
            // Once m_MoveTimer reaches m_MoveTime it stops growing; the clamp below makes the
            // equality check further down succeed.
            m_MoveTimer += Time.deltaTime;
            if (m_MoveTimer > m_MoveTime)
            {
                // without this we are constantly overshooting.
                m_MoveTimer = m_MoveTime;
            }
        }

        switch (m_State)
        {
            case EState.Strike:
                // Linear travel from the strike start to the raycast end point over m_MoveTime.
                m_CurrentPos = Vector3.Lerp(m_StartPos, m_EndPos, m_MoveTimer / m_MoveTime);
                m_MyTransform.position = m_CurrentPos;
                break;

            case EState.Leave:
                // Leave moves 40 units per second along +z and has no end of its own here.
                m_CurrentPos += Vector3.forward * Time.deltaTime * 40.0f;
                m_MyTransform.position = m_CurrentPos;
                break;
        }

        // Exact equality works only because of the clamp above.
        if (m_MoveTimer == m_MoveTime)
        {
            switch (m_State)
            {
                case EState.Enter:
                    SwitchState(EState.Wobble);
                    break;

                case EState.Wobble:
                    SwitchState(EState.Strike);
                    break;

                case EState.Strike:
                    SetRemove();
                    break;
            }
        }
    }

    private void SetStrikeEndPos()
    {
        // The cast goes from the current position toward the attack target and is not limited to
        // that point.
        Vector3 dir = (m_AttackTarget - m_MyTransform.position).normalized;

        Vector3 origin = m_MyTransform.position;

        // Only colliders on endPointLayer within 2000 units count; with no hit, m_EndPos keeps its
        // previous value.
        RaycastHit[] hits = Physics.RaycastAll(origin, dir, 2000.0f, (int)endPointLayer);
        if (hits != null && hits.Length > 0)
            m_EndPos = hits[0].point;
    }

    /// <summary>
    /// During Enter the chaser cannot be targeted while more than 3 units outside the outer lanes;
    /// the base check must also pass.
    /// </summary>
    public override bool CanBeTargeted()
    {
        if (base.CanBeTargeted())
        {
            if (m_State == EState.Enter)
            {
                if (m_MyTransform.position.x < Game.Level.GetLevelPathX(ELevelPath.Left) - 3
                    || m_MyTransform.position.x > Game.Level.GetLevelPathX(ELevelPath.Right) + 3)
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the same 3-unit Enter margin, but is gated by showCrossHair instead of the base
    /// targeting check.
    /// </summary>
    protected override bool CanShowCrosshair()
    {
        if (showCrossHair)
        {
            if (m_State == EState.Enter)
            {
                if (m_MyTransform.position.x < Game.Level.GetLevelPathX(ELevelPath.Left) - 3
                    || m_MyTransform.position.x > Game.Level.GetLevelPathX(ELevelPath.Right) + 3)
                {
                    return false;
                }
            }

            return true;
        }
        return false;
    }
}
