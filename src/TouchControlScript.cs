/*
 * Abstract touch controller keeping per-finger state in arrays indexed by fingerID and sized by
 * InputHandler.MAX_TOUCH_COUNT. Activate must run before any touch is accepted, because
 * CanUpdateControls refuses input while m_Init is still true. StartTouch records a stroke.
 * UpdateTouch sorts each frame's delta into a direction, reports horizontal swipes and per-axis
 * deltas through the abstract hooks, and traces vertical strokes as points for trail particles and
 * pillar checks. EndTouch treats a stroke with no direction as a tap at its start position;
 * otherwise it calls CheckSwipe. OverChargeBerserk is cleared while a finger is down and set again
 * on release.
 */
using UnityEngine;

public abstract class TouchControlScript : MonoBehaviour 
{
    #region Type Definitions
    protected enum ESwipeDirection
    {
        None,
        Up,
        Down,
        Left,
        Right

    }
    #endregion

    #region UResource References
    [SerializeField]
    private InputHandler inputHandler;
    #endregion

    #region Unity References
    protected Camera m_MenuCamera;
    protected Camera m_SceneCamera;
    #endregion

    #region Member data
    /// <summary>
    /// True until Init allocates the arrays; while it is true, CanUpdateControls rejects every
    /// touch.
    /// </summary>
    protected bool m_Init = true;

    // Touch averaging
    protected ESwipeDirection[] m_SwipeDirection;
    /// <summary>
    /// Where the stroke began, the previous frame's position and this frame's position, per finger;
    /// the last two bound each traced segment.
    /// </summary>
    protected Vector3[] m_StartPos;
    protected Vector3[] m_LatestPos;
    protected Vector3[] m_CurrentPos;
    protected float[] m_SwipeAngle;
    private bool[] m_TouchStarted;

    /// <summary>
    /// Whether the current stroke may slice pillars; worked out at stroke start and again on a
    /// vertical reversal.
    /// </summary>
    private bool[] m_ValidPillarSliceStart;
    protected bool[] m_PillarFound;
    protected Pillar[] m_CollisionPillar;

    protected Vector3 m_TempVector;

    /// <summary>
    /// Reused Point objects that carry positions to the abstract collision hooks without
    /// allocating.
    /// </summary>
    private Point m_TempSwipeStartPoint;
    private Point m_TempSwipeEndPoint;
    #endregion

    #region Virtual
    /// <summary>
    /// Init only allocates on the first call; Reset clears every finger slot each time.
    /// </summary>
    public virtual void Activate()
    {
        Init();
        Reset();
    }

    #endregion

    #region Abstract Methods
    protected abstract void CheckPillarCollision(Point point, int index);
    protected abstract Pillar GetCollisionPillar(Point point, int index);
    protected abstract void CheckSwipe(int index);
    protected abstract void SwipeUp();
    protected abstract void SwipeDown();
    protected abstract void SwipeLeft();
    protected abstract void SwipeRight();
    protected abstract void DeltaX(float deltaX);
    protected abstract void DeltaY(float deltaY);
    protected abstract void StopDeltaX();
    protected abstract void StopDeltaY();
    #endregion

    #region Initialization and Reset
    protected virtual void Init()
    {
        if (m_Init)
        {
            // Both CameraOrtho and CameraScene must exist in the scene; the lookups are not
            // null-checked.
            m_MenuCamera = GameObject.Find("CameraOrtho").GetComponent<Camera>();
            m_SceneCamera = GameObject.Find("CameraScene").GetComponent<Camera>();

            // InputHandler contains sizes
            int maxTouches = 0;
            // Every fingerID passed to the touch handlers must be below this count, since it
            // indexes these arrays directly.
            maxTouches = InputHandler.MAX_TOUCH_COUNT;

            // Touch Averaging
            m_SwipeDirection = new ESwipeDirection[maxTouches];
            m_StartPos = new Vector3[maxTouches];
            m_LatestPos = new Vector3[maxTouches];
            m_CurrentPos = new Vector3[maxTouches];
            m_SwipeAngle = new float[maxTouches];
            m_TouchStarted = new bool[maxTouches];

            m_ValidPillarSliceStart = new bool[maxTouches];
            m_PillarFound = new bool[maxTouches];
            m_CollisionPillar = new Pillar[maxTouches];

            for (int i = 0; i < maxTouches; ++i)
            {
                m_StartPos[i] = new Vector3();
                m_LatestPos[i] = new Vector3();
                m_CurrentPos[i] = new Vector3();
            }

            m_TempVector = new Vector3();

            m_TempSwipeStartPoint = new Point();
            m_TempSwipeEndPoint = new Point();
            m_Init = false;
        }
    }

    protected virtual void Reset()
    {
        for (int i = 0; i < m_SwipeDirection.Length; ++i)
        {
            Reset(i);
        }
    }

    /// <summary>
    /// Clears one finger's stroke state; m_CollisionPillar is left as it was.
    /// </summary>
    private void Reset(int index)
    {
        // Touch
        m_SwipeDirection[index] = ESwipeDirection.None;
        m_StartPos[index] = Vector3.zero;
        m_LatestPos[index] = Vector3.zero;
        m_CurrentPos[index] = Vector3.zero;
        m_SwipeAngle[index] = 0.0f;
        m_TouchStarted[index] = false;

        m_ValidPillarSliceStart[index] = false;
        m_PillarFound[index] = false;
    }
    #endregion

    #region Touch Events
    public void StartTouch(InputHandler.TouchE touch)
    {
        if (!CanUpdateControls())
        {
            return;
        }

        Game.DebugControls.SetLogic(EDebugControlsLogic.Start);

        int index = touch.fingerID;

        m_SwipeDirection[index] = ESwipeDirection.None;
        m_StartPos[index] = touch.position;
        m_LatestPos[index] = touch.position;
        m_CurrentPos[index] = touch.position;
        m_SwipeAngle[index] = 0.0f;
        m_TouchStarted[index] = true;
        // Evaluated against the start position just stored, so it must follow that assignment.
        m_ValidPillarSliceStart[index] = IsValidPillarSliceStart(index);

        if (!Game.PlayerManager.PlayerKilled)
        {
            // The player leaves this state while any finger is down; EndTouch sets it back.
            Game.PlayerManager.Player.OverChargeBerserk = false;
        }
    }

    public void EndTouch(InputHandler.TouchE touch)
    {
        if (!CanUpdateControls())
        {
            return;
        }

        int index = touch.fingerID;

        Game.DebugControls.SetLogic(EDebugControlsLogic.End);

        if (Game.Instance != null && !Game.PlayerManager.PlayerKilled)
        {
            // A stroke that never settled on a direction counts as a tap at its start position.
            if (m_SwipeDirection[index] == ESwipeDirection.None)
            {
                Game.PlayerManager.Player.CheckTargets(m_StartPos[index]);
            }
            else
            {
                CheckSwipe(index);
            }
        }

        // Runs whatever the branch above did, so the finger slot is ready for its next touch.
        Reset(index);

        if (!Game.PlayerManager.PlayerKilled)
        {
            Game.PlayerManager.Player.OverChargeBerserk = true;
        }
    }

    public void UpdateTouch(InputHandler.TouchE touch)
    {
        if (!CanUpdateControls())
        {
            return;
        }

        int index = touch.fingerID;

        // A move for a finger with no recorded start begins a stroke instead; that frame's delta
        // is not processed.
        if (!m_TouchStarted[index])
        {
            StartTouch(touch);
        }
        else
        {
            Game.DebugControls.SetLogic(EDebugControlsLogic.Process);

            // Shifts positions so the segment traced this frame runs from last frame's point to
            // this one.
            m_LatestPos[index] = m_CurrentPos[index];
            m_CurrentPos[index] = touch.position;

            // Deltas go out on the axis of the direction fixed so far, before this frame's angle
            // is classified.
            if (m_SwipeDirection[index] != ESwipeDirection.None)
            {
                if (m_SwipeDirection[index] == ESwipeDirection.Left || m_SwipeDirection[index] == ESwipeDirection.Right)
                {
                    DeltaX(touch.delta.x);
                }
                else if (m_SwipeDirection[index] == ESwipeDirection.Up || m_SwipeDirection[index] == ESwipeDirection.Down)
                {
                    DeltaY(touch.delta.y);
                }
            }

            m_SwipeAngle[index] = AngleUtils.AngleBetweenPoints(touch.delta.x, touch.delta.y);

            ESwipeDirection currentDirection = ESwipeDirection.None;
            // The bands leave small gaps. An angle of 44.95, for example, gives None. Since a None
            // result is never allowed to replace a set direction, the stroke keeps its current
            // direction.
            if (m_SwipeAngle[index] <= 44.9f && m_SwipeAngle[index] >= -44.9f)
            {
                currentDirection = ESwipeDirection.Right;
            }
            else if (m_SwipeAngle[index] >= 135.1f && m_SwipeAngle[index] <= 180f)
            {
                currentDirection = ESwipeDirection.Left;
            }
            else if (m_SwipeAngle[index] <= -135.1f && m_SwipeAngle[index] >= -180f)
            {
                currentDirection = ESwipeDirection.Left;
            }
            else if (m_SwipeAngle[index] >= 45f && m_SwipeAngle[index] <= 135f)
            {
                currentDirection = ESwipeDirection.Up;
            }
            else if (m_SwipeAngle[index] <= -45f && m_SwipeAngle[index] >= -135f)
            {
                currentDirection = ESwipeDirection.Down;
            }

            // From None any direction is taken. After that only a reversal on the same axis is
            // taken: Left with Right, or Up with Down. A stroke locked to horizontal therefore
            // ignores vertical frames, and the reverse.
            if (currentDirection != m_SwipeDirection[index])
            {
                bool allowSwipe = false;
                if (m_SwipeDirection[index] == ESwipeDirection.None)
                {
                    allowSwipe = true;
                }
                else if (currentDirection == ESwipeDirection.Right && (m_SwipeDirection[index] == ESwipeDirection.None || m_SwipeDirection[index] == ESwipeDirection.Left) ||
                         currentDirection == ESwipeDirection.Left && (m_SwipeDirection[index] == ESwipeDirection.None || m_SwipeDirection[index] == ESwipeDirection.Right))
                {
                    allowSwipe = true;
                }
                else if (currentDirection == ESwipeDirection.Up && (m_SwipeDirection[index] == ESwipeDirection.None || m_SwipeDirection[index] == ESwipeDirection.Down) ||
                         currentDirection == ESwipeDirection.Down && (m_SwipeDirection[index] == ESwipeDirection.None || m_SwipeDirection[index] == ESwipeDirection.Up))
                {
                    allowSwipe = true;
                }

                if (allowSwipe)
                {
                    switch (currentDirection)
                    {
                        case ESwipeDirection.Left:
                            SwipeLeft();
                            break;

                        case ESwipeDirection.Right:
                            SwipeRight();
                            break;

                        case ESwipeDirection.Up:
                        case ESwipeDirection.Down:
                            // On a vertical reversal the stroke restarts at the current position,
                            // pillar tracking is cleared and slice validity is checked again. The
                            // first vertical direction taken from None keeps the original start.
                            if (m_SwipeDirection[index] != ESwipeDirection.None)
                            {
                                m_StartPos[index] = touch.position;
                                m_LatestPos[index] = touch.position;
                                m_CurrentPos[index] = touch.position;
                                m_PillarFound[index] = false;
                                m_ValidPillarSliceStart[index] = IsValidPillarSliceStart(index);
                            }
                            break;
                    }

                    m_SwipeDirection[index] = currentDirection;
                }
            }

            UpdateSwipe(index);
        }
    }

    private void UpdateSwipe(int index)
    {
        UpdateSwipePoints(index);
    }

    /// <summary>
    /// Traces only strokes that began validly, while pillars are active and the stroke is not
    /// horizontal, so None and vertical strokes are traced.
    /// </summary>
    private void UpdateSwipePoints(int index)
    {
        if (!m_ValidPillarSliceStart[index])
        {
            return;
        }

        if (Game.EnemyManager.ActiveCount(EHazardZonePhase.Pillar) == 0)
        {
            return;
        }

        if (m_SwipeDirection[index] == ESwipeDirection.Left || m_SwipeDirection[index] == ESwipeDirection.Right)
        {
            return;
        }

        m_TempSwipeStartPoint.X = m_LatestPos[index].x;
        m_TempSwipeStartPoint.Y = m_LatestPos[index].y;
        m_TempSwipeEndPoint.X = m_CurrentPos[index].x;
        m_TempSwipeEndPoint.Y = m_CurrentPos[index].y;

        // A result of zero or more is used as the last valid index, inclusive, into the shared
        // VectorUtils.TempPoints buffer, which is read straight away.
        int remainder = VectorUtils.GetPointsBetween(
            m_TempSwipeStartPoint, m_TempSwipeEndPoint,
            10);

        if (remainder >= 0)
        {
            Point[] points = VectorUtils.TempPoints;

            for (int i = 0; i <= remainder; ++i)
            {
                Point point = points[i];

                ShowSwipeParticle(point);

                CheckPillarCollision(point, index);
            }
        }
        else
        {
            // A negative result means no points were generated, so only the segment's end point is
            // shown and checked.
            ShowSwipeParticle(m_TempSwipeEndPoint);

            CheckPillarCollision(m_TempSwipeEndPoint, index);
        }
    }

    private void ShowSwipeParticle(Point point)
    {
        ParticleSystem trailEffect = Game.PrefabTouchEffects.GetTrailEffect();

        if (trailEffect != null)
        {
            m_TempVector.x = (float)point.X;
            m_TempVector.y = (float)point.Y;
            // Depth of 1 in front of the menu camera, where the trail is placed.
            m_TempVector.z = 1f;

            Vector3 trailPos = m_MenuCamera.ScreenToWorldPoint(m_TempVector);

            trailEffect.gameObject.transform.position = trailPos;
            trailEffect.gameObject.SetActive(true);
            trailEffect.Play();
        }
    }

    /// <summary>
    /// Valid only while pillars are active and the start point hits either no pillar or a pillar
    /// other than the first active one. A stroke starting on ActivePillars[0] cannot slice.
    /// </summary>
    private bool IsValidPillarSliceStart(int index)
    {
        bool valid = false;

        if (Game.EnemyManager.ActiveCount(EHazardZonePhase.Pillar) > 0)
        {
            m_TempSwipeStartPoint.X = m_StartPos[index].x;
            m_TempSwipeStartPoint.Y = m_StartPos[index].y;
            Pillar pillar = GetCollisionPillar(m_TempSwipeStartPoint, index);

            if (pillar == null)
            {
                valid = true;
            }
            else
            {
                var pillars = Game.EnemyManager.ActivePillars;

                if (pillar != pillars[0])
                {
                    valid = true;
                }
            }
        }

        return valid;
    }

    /// <summary>
    /// Input is refused with no game or level, during the intro phase, while paused, before Init
    /// has run, or after the player is killed.
    /// </summary>
    private bool CanUpdateControls()
    {
        if (Game.Instance == null)
        {
            return false;
        }

        if (Game.Level == null)
        {
            return false;
        }

        if (Game.Level.IntroPhase)
        {
            return false;
        }

        if (Game.Paused)
        {
            return false;
        }

        if (m_Init)
        {
            return false;
        }

        if (Game.Instance != null)
        {
            if (Game.PlayerManager.PlayerKilled)
            {
                return false;
            }
        }

        return true;
    }
    #endregion
}
