/*
 * Drives one ship model in a menu. It slides the ship in and out along swipe directions, bobs it
 * on a hover curve, squashes it while pressed, blends it between zoom poses and plays a two-stage
 * launch. Setting ShipObject wraps the model in a new parent object. Position, slides and press
 * squash act on that parent, while hover, rotation, zoom scale and launch movement act on the
 * child model, so the two groups don't overwrite each other. Update must run every frame. Most
 * animations use a pair of timers: one counts real seconds and the other gives eased progress.
 * Reversing an animation partway mirrors its elapsed time. Once a launch starts, slides and hover
 * stop responding.
 */
using System;

public class MenuShip
{
    /// <summary>
    /// Shared source of the hover and launch curves, the rotation poses, the dust effects and their
    /// particle buffer, and the one-shot launch-sound flag.
    /// </summary>
    private PlayerShips m_MenuShips;
    private SoundManager m_SoundManager;

    private UnityEngine.GameObject m_ShipObject;
    /// <summary>
    /// Child objects named for afterburn, found when ShipObject is set; they are shown or hidden
    /// only by switching their layer.
    /// </summary>
    private System.Collections.Generic.List<UnityEngine.GameObject> m_AfterburnObject;

    /// <summary>
    /// Parent transform created in the ShipObject setter. It is null until then, so Position, Show,
    /// Hide, slides and press squash all need ShipObject assigned first.
    /// </summary>
    private UnityEngine.Transform m_MyTransform;
    private  UnityEngine.Transform m_ShipTransform;
    private  System.Collections.Generic.List<UnityEngine.Transform> m_AfterburnTransform;

    private  UnityEngine.Vector3 m_DefaultScale;
    private UnityEngine.Vector3 m_AfterburnScale;

     /// <summary>
     /// Slide state. Timer1 counts real seconds up to MenuTransitionTime, and Timer2 is the eased
     /// fraction source fed to Lerp. The two advance together until half the time has passed; after
     /// that Timer2 gains only deltaTime times the fraction still left, so the ship slows as it
     /// nears the goal.
     /// </summary>
     private UnityEngine.Vector3 m_TransitionStart;
     private UnityEngine.Vector3 m_TransitionGoal;
     private float m_TransitionTimer1;
     private float m_TransitionTimer2;

    /// <summary>
    /// Rotation and scale timers start at -1. That sentinel makes UpdateRotation and UpdateScaling
    /// do nothing until SwitchZoomState first runs.
    /// </summary>
    private UnityEngine.Vector3 m_RotationStart;
    private UnityEngine.Vector3 m_RotationGoal;
    private float m_RotationTimer1;
    private float m_RotationTimer2;
    private float m_MaxRotationTime;

     private UnityEngine.Vector3 m_ScaleStart;
     private UnityEngine.Vector3 m_ScaleGoal;
    private float m_ScaleTimer1;
    private float m_ScaleTimer2;
    private float m_MaxScaleTime;

     /// <summary>
     /// Home position of the parent, read once from Tuner; slides start or end here, and hover
     /// offsets the child from its y.
     /// </summary>
     private UnityEngine.Vector3 m_StartingPos;

     /// <summary>
     /// Scratch vector shared by most methods; every use writes it before reading, so no value
     /// carries between calls.
     /// </summary>
     private UnityEngine.Vector3 m_TempVector;

     /// <summary>
     /// Press squash uses only the z of these vectors; the z is copied into the parent's x and y
     /// scale.
     /// </summary>
     private UnityEngine.Vector3 m_PressDownStart;
     private UnityEngine.Vector3 m_PressDownGoal;
     private float m_PressDownTimer1;
     private float m_PressDownTimer2;
    private float m_PressDownScale;

     private float m_HoverTimer;

     /// <summary>
     /// Launch flight clock, plus dust start size and emission captured as the baseline when the
     /// Launch stage begins.
     /// </summary>
     private float m_LaunchMoveTimer;
     private float m_LaunchDustSize;
    private float m_LaunchDustEmission;

     private ETransitionState m_TransitionState;
     private EPressState m_PressState;
    private EShipHull m_HullType;
     private EShipLaunchState m_LaunchState;
     private EShipZoomState m_ZoomState;


    public MenuShip(PlayerShips menuShips, UnityEngine.Vector3 defaultScale, UnityEngine.Vector3 afterburnScale)
    {
        m_MenuShips = menuShips;
        m_DefaultScale = defaultScale;
        m_AfterburnScale = afterburnScale;

       // Start state: visible at no particular place, press Up, no launch and no zoom running.
       m_TempVector = new  UnityEngine.Vector3();

        m_StartingPos = new  UnityEngine.Vector3();
        m_StartingPos.x = Tuner.MenuShipStartX;
        m_StartingPos.y = Tuner.MenuShipStartY;
        m_StartingPos.z = Tuner.MenuShipStartZ;

        m_PressDownStart = new  UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
        m_PressDownGoal = new  UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
        m_PressDownTimer1 = Tuner.MenuTransitionTime;
        m_PressDownTimer2 = m_PressDownTimer1;
        m_PressDownScale = 1.0f;

        m_PressState = EPressState.Up;
        m_TransitionState = ETransitionState.Visible;
        m_LaunchState = EShipLaunchState.Wait;
        m_ZoomState = EShipZoomState.Wait;

        // -1 marks rotation and scaling idle; the first SwitchZoomState overwrites these timers.
        m_RotationTimer1 = -1.0f;
        m_RotationTimer2 = -1.0f;

        m_ScaleTimer1 = -1.0f;
        m_ScaleTimer2 = -1.0f;
    }

    public EShipZoomState ScaleState
    {
        get
        {
            return m_ZoomState;
        }
    }

    /// <summary>
    /// True once the scale timer passes half of MenuTransitionTime, even for launch zooms that have
    /// other lengths; false while the timer still holds -1.
    /// </summary>
    public  Boolean HalfPastZoom
    {
        get
        {
            return m_ScaleTimer2 >= Tuner.MenuTransitionTime * 0.5f;
        }
    }

    public  EShipLaunchState LaunchState
    {
        get
        {
            return m_LaunchState;
        }
    }

    public EShipHull HullType
    {
        get
        {
            return m_HullType;
        }
        set
        {
            m_HullType = value;
        }
    }

    public  UnityEngine.GameObject ShipObject
    {
        get
        {
            return m_ShipObject;
        }
        // Builds the two-level hierarchy and must run before any movement call.
        set
        {
            m_ShipObject = value;

            // The new parent gets the model's name plus a suffix. The model is placed at the
            // parent's origin and given its default menu scale, so zoom scaling later starts from
            // that size.
            UnityEngine.GameObject temp = new UnityEngine.GameObject(m_ShipObject.name + "_parent");
            m_MyTransform = temp.transform;
            m_ShipTransform = m_ShipObject.transform;
            m_ShipTransform.parent = m_MyTransform;
            m_ShipTransform.localPosition = UnityEngine.Vector3.zero;
            m_ShipTransform.localScale = m_DefaultScale  * Tuner.MenuShipScaleMultiplier;

            m_AfterburnObject = new System.Collections.Generic.List<UnityEngine.GameObject>();
            m_AfterburnTransform = new System.Collections.Generic.List<UnityEngine.Transform>();
            // Afterburn children are copied into the lists and hidden. If there are none, both
            // lists stay empty and the afterburn loops elsewhere do nothing.
            System.Collections.Generic.List<UnityEngine.GameObject> afterburnObj = ObjectUtils.GetChildObjects(m_ShipObject, "Afterburn");
            if (afterburnObj.Count > 0)
            {
                for (int i = 0; i < afterburnObj.Count; i++)
                {
                    UnityEngine.GameObject go = afterburnObj[i];
                    m_AfterburnObject.Add(go);
                }

                m_AfterburnTransform = new System.Collections.Generic.List<UnityEngine.Transform>();

                foreach(UnityEngine.GameObject burnObject in m_AfterburnObject)
                {
                    m_AfterburnTransform.Add(burnObject.transform);
                }

                ShowAfterburn(false);
            }
        }
    }

    /// <summary>
    /// World position of the parent, not of the model; hover and launch offsets on the child are
    /// not included.
    /// </summary>
    public UnityEngine.Vector3 Position
    {
        get
        {
            return m_MyTransform.position;
        }
        set
        {
            m_MyTransform.position = value;
        }
    }

    /// <summary>
    /// Hover phase. Setting it and then calling UpdateHover(false) applies the new phase at once
    /// without advancing time.
    /// </summary>
    public float HoverTimer
    {
        get
        {
            return m_HoverTimer;
        }
        set
        {
            m_HoverTimer = value;
        }
    }

    public ETransitionState State
    {
        get
        {
            return m_TransitionState;
        }
        set
        {
            m_TransitionState = value;
        }
    }

    public SoundManager SoundManager
    {
        set
        {
            m_SoundManager = value;
        }
    }

    /// <summary>
    /// Order matters. Zoom and launch states are checked after rotation and scaling, so they see
    /// the timers those steps just finished in the same frame.
    /// </summary>
    public void Update()
    {
        UpdateTransition();
        UpdateHover();
        UpdatePressDownScale();
        UpdateRotation();
        UpdateScaling();
        UpdateZoomState();
        UpdateLaunchState();
    }

    /// <summary>
    /// True only while sliding in with eased progress at or below 85% of the slide time; this lets
    /// the last part of an entrance count as settled.
    /// </summary>
    public Boolean IsTransitionGoing()
    {
        if (m_TransitionState == ETransitionState.MovingIn)
        {
            return m_TransitionTimer2 <= Tuner.MenuTransitionTime * 0.85f;
        }

        return false;
    }

    public void PressDown()
    {
        // Repeated presses are ignored while already pressed or pressing.
        if (m_PressState == EPressState.Down || m_PressState == EPressState.Pressing)
        {
            return;
        }

        // Squash runs from full size toward MenuPressScale.
        m_PressDownStart.z = 1.0f;
        m_PressDownGoal.z = Tuner.MenuPressScale;

        switch (m_PressState)
        {
            case EPressState.Up:
                m_PressDownTimer1 = 0.0f;
                break;

            // Reversal mirrors the elapsed time. With MenuPressTime 0.2 and 0.05 s spent raising,
            // pressing resumes at 0.15, which is 75% along the press path.
            case EPressState.Raising:
                m_PressDownTimer1 = Tuner.MenuPressTime - m_PressDownTimer1;
                break;
        }

        m_PressDownTimer2 = m_PressDownTimer1;

        m_PressState = EPressState.Pressing;
    }

    public void RaiseUp()
    {
        // Mirror of PressDown: it ignores calls while already up or raising, and reverses a press
        // that is still in progress.
        if (m_PressState == EPressState.Up || m_PressState == EPressState.Raising)
        {
            return;
        }

        m_PressDownStart.z = Tuner.MenuPressScale;
        m_PressDownGoal.z = 1.0f;

        switch (m_PressState)
        {
            case EPressState.Down:
                m_PressDownTimer1 = 0.0f;
                break;

            case EPressState.Pressing:
                m_PressDownTimer1 = Tuner.MenuPressTime - m_PressDownTimer1;
                break;
        }

        m_PressDownTimer2 = m_PressDownTimer1;

        m_PressState = EPressState.Raising;
    }

     private void UpdatePressDownScale()
    {
        // Only the two moving press states animate; Up and Down leave the parent's scale alone.
        if (m_PressState == EPressState.Pressing || m_PressState == EPressState.Raising)
        {
            m_PressDownTimer1 += UnityEngine.Time.deltaTime;
            if (m_PressDownTimer1 > Tuner.MenuPressTime)
            {
                m_PressDownTimer1 = Tuner.MenuPressTime;
            }

            // Easing starts at 60% of the press time. The 0.005 floor keeps Timer2 moving, because
            // unlike the other animations there is no margin snap here, and only the clamp below
            // can end the press.
            if (m_PressDownTimer1 >= Tuner.MenuPressTime * 0.6f)
            {
                float weight = 1.0f - (m_PressDownTimer2 / Tuner.MenuPressTime);
                if (weight < 0.005f)
                {
                    weight = 0.005f;
                }
                m_PressDownTimer2 += UnityEngine.Time.deltaTime * weight;
            }
            else
            {
                m_PressDownTimer2 += UnityEngine.Time.deltaTime;
            }

            if (m_PressDownTimer2 > Tuner.MenuPressTime)
            {
                m_PressDownTimer2 = Tuner.MenuPressTime;
            }

            // Slerp between the unit vector and the squashed vector; only the z of the result is
            // kept as the squash factor.
            m_TempVector = UnityEngine.Vector3.Slerp(m_PressDownStart, m_PressDownGoal, m_PressDownTimer2 / Tuner.MenuPressTime);

            m_PressDownScale = m_TempVector.z;

            // Squash goes to the parent's x and y, with z held at 1. This replaces the parent's
            // whole local scale.
            m_TempVector.x = m_PressDownScale;
            m_TempVector.y = m_PressDownScale;
            m_TempVector.z = 1.0f;

            m_MyTransform.localScale = m_TempVector;

            // An exact comparison is reliable because the clamp above sets Timer2 to exactly
            // MenuPressTime.
            if (m_PressDownTimer2 == Tuner.MenuPressTime)
            {
                if (m_PressState == EPressState.Pressing)
                {
                    m_PressState = EPressState.Down;
                }
                else if (m_PressState == EPressState.Raising)
                {
                    m_PressState = EPressState.Up;
                }
            }
        }
    }

    /// <summary>
    /// Jumps straight home and marks the ship Visible without touching slide timers, so any slide
    /// in progress is dropped.
    /// </summary>
    public void Show()
    {
        m_MyTransform.position = m_StartingPos;

        m_TransitionState = ETransitionState.Visible;
    }

    public void Hide()
    {
        // Parks the parent at x 2000 with y and z at zero, and marks it Hidden.
        m_TempVector = UnityEngine.Vector3.zero;
        m_TempVector.x =  2000.0f;
        m_MyTransform.position = m_TempVector;

        m_TransitionState = ETransitionState.Hidden;
    }

    public void SetZoom(EShipZoomState state, Boolean instant)
    {
        SwitchZoomState(state, instant);
    }

    public void StartLaunch()
    {
        SwitchLaunchState(EShipLaunchState.RotateAndCenter);
    }

    //////// ENTRANCE / EXIT METHODS  //////////

    public void Appear(ESwipeDirection swipeDirection, Boolean nudge)
    {
        Appear(swipeDirection, nudge, false);
    }

    public void Appear(ESwipeDirection swipeDirection, Boolean nudge, Boolean instant)
    {
        // Slides are refused once a launch has begun.
        if (m_LaunchState != EShipLaunchState.Wait)
        {
            return;
        }

        // Already visible or entering: a second Appear is ignored.
        if (m_TransitionState == ETransitionState.Visible || m_TransitionState == ETransitionState.MovingIn)
        {
            return;
        }

        // Entering always ends at home; the start copies home and then has one axis replaced
        // below.
        m_TransitionGoal = m_StartingPos;

        m_TransitionStart = m_StartingPos;

        // Full slide length, or a shorter nudge distance chosen by the swipe's axis.
        float offset = Tuner.ShipTransitionLength;
        if(nudge)
        {
            switch (swipeDirection) {
                case ESwipeDirection.Up:
                case ESwipeDirection.Down:
                    offset = Tuner.MenuShipNudgeY;
                    break;
                case ESwipeDirection.Left:
                case ESwipeDirection.Right:
                    offset = Tuner.MenuShipNudgeX;
                    break;
            }
        }

        // The ship enters from the side the swipe comes from: a Down swipe starts it at +offset on
        // y. The offset replaces that coordinate instead of being added to home.
        switch (swipeDirection)
        {
            case ESwipeDirection.Down:
                m_TransitionStart.y = offset;
                break;

            case ESwipeDirection.Up:
                m_TransitionStart.y = -offset;
                break;

            case ESwipeDirection.Right:
                m_TransitionStart.x = -offset;
                break;

            case ESwipeDirection.Left:
                m_TransitionStart.x = offset;
                break;
        }

        // Instant places the ship at home and marks it Visible.
        if (instant)
        {
            m_MyTransform.position = m_TransitionGoal;

            m_TransitionState = ETransitionState.Visible;
        }
        else
        {
            // From Hidden the slide starts at the offset point from zero time. From MovingOut it
            // mirrors the time: with MenuTransitionTime 1 and 0.3 s spent leaving, entry resumes
            // at 0.7.
            if (m_TransitionState == ETransitionState.Hidden)
            {
                m_MyTransform.position = m_TransitionStart;
                m_TransitionTimer1 = 0.0f;
            }
            else if (m_TransitionState == ETransitionState.MovingOut)
            {
                m_TransitionTimer1 = Tuner.MenuTransitionTime - m_TransitionTimer1;
            }

            m_TransitionState = ETransitionState.MovingIn;
        }

        // The eased timer restarts from the raw timer, so a reversed slide resumes at the mirrored
        // fraction.
        m_TransitionTimer2 = m_TransitionTimer1;
    }

    public void GoAway(ESwipeDirection swipeDirection, Boolean nudge)
    {
        GoAway(swipeDirection, nudge, false);
    }

    public void GoAway(ESwipeDirection swipeDirection, Boolean nudge, Boolean instant)
    {
        // Same launch and state guards as Appear, with Hidden and MovingOut as the states that
        // ignore the call.
        if (m_LaunchState != EShipLaunchState.Wait)
        {
            return;
        }

        if (m_TransitionState == ETransitionState.Hidden || m_TransitionState == ETransitionState.MovingOut)
        {
            return;
        }

        m_TransitionStart = m_StartingPos;

        m_TransitionGoal = m_StartingPos;

        float offset = Tuner.ShipTransitionLength;
        if(nudge)
        {
            switch (swipeDirection) {
                case ESwipeDirection.Up:
                case ESwipeDirection.Down:
                    offset = Tuner.MenuShipNudgeY;
                    break;
                case ESwipeDirection.Left:
                case ESwipeDirection.Right:
                    offset = Tuner.MenuShipNudgeX;
                    break;
            }
        }

        // The ship leaves toward the swipe direction: an Up swipe ends at +offset on y.
        switch (swipeDirection)
        {
            case ESwipeDirection.Up:
                m_TransitionGoal.y = offset;
                break;

            case ESwipeDirection.Down:
                m_TransitionGoal.y = -offset;
                break;

            case ESwipeDirection.Left:
                m_TransitionGoal.x = -offset;
                break;

            case ESwipeDirection.Right:
                m_TransitionGoal.x = offset;
                break;
        }

        if (instant)
        {
            m_MyTransform.position = m_TransitionGoal;

            m_TransitionState = ETransitionState.Hidden;
        }
        else
        {
            // From Visible the ship is first put exactly at home; from MovingIn the elapsed time
            // is mirrored, as in Appear.
            if (m_TransitionState == ETransitionState.Visible)
            {
                m_MyTransform.position = m_TransitionStart;
                m_TransitionTimer1 = 0.0f;
            }
            else if (m_TransitionState == ETransitionState.MovingIn)
            {
                m_TransitionTimer1 = Tuner.MenuTransitionTime - m_TransitionTimer1;
            }

            m_TransitionState = ETransitionState.MovingOut;
        }

        m_TransitionTimer2 = m_TransitionTimer1;
    }

    private  void UpdateTransition()
    {
        // Slides freeze while a launch runs; the launch moves the child instead.
        if (m_LaunchState != EShipLaunchState.Wait)
        {
            return;
        }

        switch (m_TransitionState)
        {
            case ETransitionState.MovingIn:
            case ETransitionState.MovingOut:

                m_TransitionTimer1 += UnityEngine.Time.deltaTime;
                if (m_TransitionTimer1 > Tuner.MenuTransitionTime)
                {
                    m_TransitionTimer1 = Tuner.MenuTransitionTime;
                }

                if (m_TransitionTimer1 >=  (Tuner.MenuTransitionTime * 0.5f))
                {
                    float weight = 1.0f - (m_TransitionTimer2 / Tuner.MenuTransitionTime);
                    m_TransitionTimer2 += UnityEngine.Time.deltaTime * weight;
                }
                else
                {
                    m_TransitionTimer2 += UnityEngine.Time.deltaTime;
                }

                // The snap is what lets a slide finish. With time 1 and 0.1 s frames, Timer2 sits
                // at 0.5 at the halfway mark, then 0.55, then 0.595, each frame closing only 10%
                // of the remaining gap.
                if (m_TransitionTimer2 >= Tuner.MenuTransitionTime - Tuner.MENU_TRANSITION_TIMER_MARGIN)
                {
                    m_TransitionTimer2 = Tuner.MenuTransitionTime;
                }

                m_MyTransform.position = UnityEngine.Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2 / Tuner.MenuTransitionTime);

                // Exact equality holds only after the snap above; it then settles the state to
                // Visible or Hidden.
                if (m_TransitionTimer2 == Tuner.MenuTransitionTime)
                {
                    switch (m_TransitionState)
                    {
                        case ETransitionState.MovingIn:
                            m_TransitionState = ETransitionState.Visible;
                            break;

                        case ETransitionState.MovingOut:
                            m_TransitionState = ETransitionState.Hidden;
                            break;
                    }
                }
                break;
        }
    }

    private  void UpdateHover()
    {
        // The per-frame path always advances the hover clock.
        UpdateHover(true);
    }

     public  void UpdateHover(Boolean advance)
    {
        // Hover stops during a launch, leaving the child where the launch places it.
        if (m_LaunchState != EShipLaunchState.Wait)
        {
            return;
        }

        if (advance)
        {
            m_HoverTimer += UnityEngine.Time.deltaTime;
        }

        // The curve value at the current phase is added to the home y and written as the child's
        // local y; x and z are kept.
        float hoverPos = m_MenuShips.HoverCurve.Evaluate(m_HoverTimer);

        m_TempVector = m_ShipTransform.localPosition;
        m_TempVector.y = m_StartingPos.y + hoverPos;
        m_ShipTransform.localPosition = m_TempVector;
    }

    /////  ZOOM /////
     private  void SwitchZoomState(EShipZoomState state, Boolean instant)
    {
        // Each case sets a start and goal for rotation and scale plus their durations. Scale
        // starts from the current scale, so an interrupted zoom continues smoothly, while rotation
        // starts from a fixed pose.
        switch (state)
        {
            case EShipZoomState.Normal:
                m_RotationStart = m_MenuShips.ZoomRotation;
                m_RotationGoal = m_MenuShips.DefaultRotation;

                m_ScaleStart = m_ShipTransform.localScale;
                m_ScaleGoal = m_DefaultScale * Tuner.MenuShipScaleMultiplier;

                m_MaxRotationTime = Tuner.MenuTransitionTime;
                m_MaxScaleTime = Tuner.MenuTransitionTime;

                // Instant sets both timers to their ends, so the next Update applies the goal pose
                // directly.
                if (instant)
                {
                    m_RotationTimer1 = m_MaxRotationTime;
                    m_RotationTimer2 = m_MaxRotationTime;

                    m_ScaleTimer1 = m_MaxScaleTime;
                    m_ScaleTimer2 = m_MaxScaleTime;
                }
                else
                {
                    m_RotationTimer1 = 0.0f;
                    m_RotationTimer2 = 0.0f;

                    m_ScaleTimer1 = 0.0f;
                    m_ScaleTimer2 = 0.0f;
                }
                break;

            case EShipZoomState.CloseUp:
                m_RotationStart = m_MenuShips.DefaultRotation;
                m_RotationGoal = m_MenuShips.ZoomRotation;

                m_ScaleStart = m_ShipTransform.localScale;
                // Close-up is 1.45 times the normal menu scale.
                m_ScaleGoal = m_DefaultScale * Tuner.MenuShipScaleMultiplier * 1.45f;

                m_MaxRotationTime = Tuner.MenuTransitionTime;
                m_MaxScaleTime = Tuner.MenuTransitionTime;

                if (instant)
                {
                    m_RotationTimer1 = m_MaxRotationTime;
                    m_RotationTimer2 = m_MaxRotationTime;

                    m_ScaleTimer1 = m_MaxScaleTime;
                    m_ScaleTimer2 = m_MaxScaleTime;
                }
                else
                {
                    m_RotationTimer1 = 0.0f;
                    m_RotationTimer2 = 0.0f;

                    m_ScaleTimer1 = 0.0f;
                    m_ScaleTimer2 = 0.0f;
                }
                break;

            // Launch close-up ignores instant, always animates over the launch rotation time, and
            // grows to three times the menu scale.
            case EShipZoomState.LaunchClose:
                m_RotationStart = m_MenuShips.DefaultRotation;
                m_RotationGoal = m_MenuShips.LaunchRotation;

                m_ScaleStart = m_ShipTransform.localScale;
                m_ScaleGoal = m_DefaultScale * Tuner.MenuShipScaleMultiplier * 3.0f;

                m_MaxRotationTime = Tuner.MenuShipLaunchRotationTime;
                m_MaxScaleTime = Tuner.MenuShipLaunchRotationTime;

                m_RotationTimer1 = 0.0f;
                m_RotationTimer2 = 0.0f;

                m_ScaleTimer1 = 0.0f;
                m_ScaleTimer2 = 0.0f;
                break;

            // The far stage changes only scale, shrinking to a seventieth of the default over the
            // flight time. Rotation fields are left as the close stage set them.
            case EShipZoomState.LaunchFar:
                m_ScaleStart = m_ShipTransform.localScale;
                m_ScaleGoal.x = m_DefaultScale.x / 70.0f;
                m_ScaleGoal.y = m_DefaultScale.y / 70.0f;
                m_ScaleGoal.z = m_DefaultScale.z / 70.0f;

                m_MaxScaleTime = Tuner.MenuShipLaunchMoveTime;

                m_ScaleTimer1 = 0.0f;
                m_ScaleTimer2 = 0.0f;
                break;
        }

        // The requested state is stored even when no case matched it.
        m_ZoomState = state;
    }

     private  void SwitchLaunchState(EShipLaunchState state)
    {
        // Enters a launch stage and prepares its visuals; the per-frame work for that stage is
        // done in UpdateLaunchState.
        switch (state)
        {
            case EShipLaunchState.RotateAndCenter:
                SwitchZoomState(EShipZoomState.LaunchClose, false);

                m_TransitionStart = m_ShipTransform.localPosition;
                m_TransitionGoal = m_ShipTransform.localPosition;
                m_TransitionGoal.y = 0.0f;

                // During the rotate stage the afterburn shows at 35% of its full scale.
                m_TempVector = m_AfterburnScale * 0.35f;

                foreach (UnityEngine.Transform t in m_AfterburnTransform)
                {
                    t.localScale = m_TempVector;
                }

                ShowAfterburn(true);
                m_MenuShips.ShowShipLaunchRotationEffect(true);
                break;

            case EShipLaunchState.Launch:
                SwitchZoomState(EShipZoomState.LaunchFar, false);
                // Starts the far zoom, then shakes the hub as the ship departs.
                m_MenuShips.MenuHub.LaunchShake();

                m_TransitionStart = m_ShipTransform.localPosition;
                m_TransitionGoal = m_ShipTransform.localPosition;
                // The flight goal is 250 units along the model's forward direction from its
                // current local position.
                m_TransitionGoal += m_ShipTransform.TransformDirection(UnityEngine.Vector3.forward)  * 250.0f;
                m_TransitionGoal.z = m_RotationStart.z;

                m_TempVector = m_AfterburnScale;
                foreach (UnityEngine.Transform t in m_AfterburnTransform)
                {
                    t.localScale = m_TempVector;
                }

                // The first dust effect's start size and emission are used as the baseline for
                // every dust effect during the flight.
                m_LaunchDustSize = m_MenuShips.LaunchDustEffect[0].startSize;
                m_LaunchDustEmission = m_MenuShips.LaunchDustEffect[0].emissionRate;
                for (int i = 0; i < m_MenuShips.LaunchDustEffect.Length; i++)
                {
                    LayerUtils.SetLayerRecursively(m_MenuShips.LaunchDustEffect[i].gameObject, LayerUtils.LAYER_NAME_BACKGROUND_EFFECTS);
                }

                m_MenuShips.ShowShipLaunchRotationEffect(false);
                break;
        }

        m_LaunchState = state;
    }

     private void UpdateRotation()
    {
        // Rotation holds still in flight, keeping the launch pose.
        if (m_LaunchState == EShipLaunchState.Launch)
        {
            return;
        }

        // Sentinel: no zoom has been requested yet.
        if (m_RotationTimer2 == -1.0f)
        {
            return;
        }

        // Launch close-up rotation is linear, so the clamp below lands it exactly on the maximum;
        // UpdateLaunchState's equality test depends on that.
        if (m_ZoomState != EShipZoomState.LaunchClose)
        {
            m_RotationTimer1 += UnityEngine.Time.deltaTime;
            if (m_RotationTimer1 > m_MaxRotationTime)
            {
                m_RotationTimer1 = m_MaxRotationTime;
            }

            if (m_RotationTimer1 >=  (m_MaxRotationTime * 0.15f))
            {
                float weight = 1.0f - (m_RotationTimer2 / m_MaxRotationTime);
                m_RotationTimer2 += UnityEngine.Time.deltaTime * weight;
            }
            else
            {
                m_RotationTimer2 += UnityEngine.Time.deltaTime;
            }

            if (m_RotationTimer2 >= m_MaxRotationTime - Tuner.MENU_TRANSITION_TIMER_MARGIN)
            {
                m_RotationTimer2 = m_MaxRotationTime;
            }
        }
        else
        {
            m_RotationTimer2 += UnityEngine.Time.deltaTime;
        }

        if (m_RotationTimer2 > m_MaxRotationTime)
        {
            m_RotationTimer2 = m_MaxRotationTime;
        }

        // Euler angles are interpolated component by component and then converted, not blended as
        // quaternions.
        m_TempVector = UnityEngine.Vector3.Lerp(m_RotationStart, m_RotationGoal, m_RotationTimer2 / m_MaxRotationTime);
        m_ShipTransform.localRotation = UnityEngine.Quaternion.Euler(m_TempVector);
    }

     private  void UpdateScaling()
    {
        // Scaling has no launch guard, so the far-stage shrink runs while the ship flies.
        if (m_ScaleTimer2 == -1.0f)
        {
            return;
        }

        m_ScaleTimer1 += UnityEngine.Time.deltaTime;
        if (m_ScaleTimer1 > m_MaxScaleTime)
        {
            m_ScaleTimer1 = m_MaxScaleTime;
        }

        // Easing begins at 15% of the time for menu zooms and at 50% for launch zooms.
        float percent = 0.15f;
        if (m_ZoomState == EShipZoomState.LaunchClose || m_ZoomState == EShipZoomState.LaunchFar)
        {
            percent = 0.5f;
        }

        if (m_ScaleTimer1 >=  (m_MaxScaleTime * percent))
        {
            float weight = 1.0f - (m_ScaleTimer2 / m_MaxScaleTime);
            m_ScaleTimer2 += UnityEngine.Time.deltaTime * weight;
        }
        else
        {
            m_ScaleTimer2 += UnityEngine.Time.deltaTime;
        }

        // Margin snap as for slides. The clamp after it limits overshoot from a large frame step.
        if (m_ScaleTimer2 >= m_MaxScaleTime - Tuner.MENU_TRANSITION_TIMER_MARGIN)
        {
            m_ScaleTimer2 = m_MaxScaleTime;
        }

        if (m_ScaleTimer2 > m_MaxScaleTime)
        {
            m_ScaleTimer2 = m_MaxScaleTime;
        }

        m_TempVector = UnityEngine.Vector3.Lerp(m_ScaleStart, m_ScaleGoal, m_ScaleTimer2 / m_MaxScaleTime);
        m_ShipTransform.localScale = m_TempVector;
    }

     private void UpdateZoomState()
    {
        // Wait means no zoom is running.
        if (m_ZoomState == EShipZoomState.Wait)
        {
            return;
        }

        // Both timers must reach their ends. During the far stage the rotation timer already sits
        // at its maximum, so only scale decides.
        if (m_RotationTimer2 >= m_MaxRotationTime && m_ScaleTimer2 >= m_MaxScaleTime)
        {
            m_ZoomState = EShipZoomState.Wait;
        }
    }

    private void UpdateLaunchState()
    {
        if (m_LaunchState == EShipLaunchState.RotateAndCenter)
        {
            // At 75% of the launch rotation the afterburn sound plays once. Clearing the shared
            // flag stops repeats, and no sound plays during a game fade-out.
            if (m_RotationTimer2 >= (m_MaxRotationTime * 0.75f))
            {
                if(!m_MenuShips.MenuHub.GameFadeOut && m_MenuShips.PlayLaunchSound)
                {
                    m_SoundManager.PlayAfterburnPlayer(false);
                    m_MenuShips.PlayLaunchSound = false;
                }
            }

            // Rotation finished exactly, so the flight stage starts.
            if ( m_RotationTimer2 == m_MaxRotationTime)
            {
                 SwitchLaunchState(EShipLaunchState.Launch);
            }
        }
        else if (m_LaunchState == EShipLaunchState.Launch)
        {
            // The flight clock is clamped so the curve is never read past the flight time.
            m_LaunchMoveTimer += UnityEngine.Time.deltaTime;
            if (m_LaunchMoveTimer > Tuner.MenuShipLaunchMoveTime)
            {
                m_LaunchMoveTimer = Tuner.MenuShipLaunchMoveTime;
            }

            // The curve value is divided by the flight time to get the Lerp fraction. With a 2 s
            // flight, a curve value of 1 places the ship halfway.
            float launchDistance = m_MenuShips.LaunchMoveCurve.Evaluate(m_LaunchMoveTimer);
            float launchWeight = launchDistance / Tuner.MenuShipLaunchMoveTime;
            m_TempVector = UnityEngine.Vector3.Lerp(m_TransitionStart, m_TransitionGoal, launchWeight);

            m_ShipTransform.localPosition = m_TempVector;

            // Dust tracks zoom progress: at halfway, particle size is 0.9 times the baseline and
            // emission is 1.5 times.
            float zoomWeight = m_ScaleTimer2 / m_MaxScaleTime;
            float currentDustSize = m_LaunchDustSize * (1.4f - zoomWeight);
            float currentDustEmission = m_LaunchDustEmission * (1.0f + zoomWeight);
            for (int i = 0; i < m_MenuShips.LaunchDustEffect.Length; i++)
            {
                // Live particles are read into the shared buffer, resized and written back.
                // Effects with no particles keep their current settings.
                int partCount = m_MenuShips.LaunchDustEffect[i].GetParticles(m_MenuShips.LaunchDustParticles);
                if (partCount > 0)
                {
                    for (int j = 0; j < partCount; j++)
                    {
                        m_MenuShips.LaunchDustParticles[j].size = currentDustSize;
                    }
                    m_MenuShips.LaunchDustEffect[i].SetParticles(m_MenuShips.LaunchDustParticles, partCount);

                    m_MenuShips.LaunchDustEffect[i].startSize = currentDustSize;
                    m_MenuShips.LaunchDustEffect[i].emissionRate = currentDustEmission;
                }
            }

            // The launch finishes only when the curve returns exactly the flight time.
            if (launchDistance == Tuner.MenuShipLaunchMoveTime)
            {
                SwitchLaunchState(EShipLaunchState.Finished);
            }
        }
    }

    private void ShowAfterburn(Boolean enable)
    {
        // Afterburn visibility is switched by moving each object and its children between the
        // player layer and the hidden layer.
        foreach (UnityEngine.GameObject burnObj in m_AfterburnObject)
        {
            if (enable)
            {
                LayerUtils.SetLayerRecursively(burnObj, LayerUtils.LAYER_NAME_PLAYER);
            }
            else
            {
                LayerUtils.SetLayerRecursively(burnObj, LayerUtils.LAYER_NAME_HIDDEN);
            }
        }
    }

    // Enums
    private enum EPressState
    {
        /// <summary>
        /// Up and Down are resting states; Pressing and Raising animate toward them in
        /// UpdatePressDownScale.
        /// </summary>
        Up,
        Down,
        Pressing,
        Raising
    };
}
