/*
 * Drives a menu panel's slide-in and slide-out movement and a squash effect on chosen child
 * objects. Update first waits until placement is done: 0.25 s when an autoPosition array is
 * assigned, one frame when it is not. It then switches those ScreenPlacement components off,
 * remembers the panel's z, and either shows the Main menu or parks any other type at x 10000.
 * After that, each frame advances the slide, then the press scale, then writes that scale to the
 * cached child transforms; that order matters because the last step reads the scale the second one
 * computes. Appear and GoAway start slides, and PressDown and RaiseUp start press animations; each
 * ignores a request already underway and mirrors the clock when it reverses one.
 */
using UnityEngine;

//  ---    Core Object     --- \\
public class MenuBase : MonoBehaviour {

    [SerializeField]
    protected EMenuType menuType;
	[SerializeField]
	protected MenuHub menuHub;
    [SerializeField]
    protected ScreenPlacement[] autoPosition;
    [SerializeField]
    GameObject[] scalableObjects;
    /// <summary>
    /// Cached transforms of scalableObjects, built in Start and rebuilt by AddScalableObject; it
    /// stays null when no objects are set.
    /// </summary>
    Transform[] m_ScalableObjectTransforms;

    /// <summary>
    /// Countdown before placement ends, used only when autoPosition is not null.
    /// </summary>
    float m_AutoPositionTimer;
	Vector3 m_TransitionStart;
	Vector3 m_TransitionGoal;
	/// <summary>
	/// Timer1 is the linear clock of a slide and timer2 the eased progress fed to Lerp; both run
	/// from 0 up to Tuner.MenuTransitionTime.
	/// </summary>
	float m_TransitionTimer1 = 0.0f;
    float m_TransitionTimer2 = 0.0f;
    Vector3 m_PressDownStart;
    Vector3 m_PressDownGoal;
    /// <summary>
    /// The same pair of clocks for the press animation, bounded by Tuner.MenuPressTime.
    /// </summary>
    float m_PressDownTimer1;
    float m_PressDownTimer2;
    /// <summary>
    /// Current press scale, taken from the z of the slerped vector and applied to x and y of the
    /// children.
    /// </summary>
    float m_PressDownScale;

    /// <summary>
    /// Scratch vector shared by Show, Hide and the press code, so its contents are not kept between
    /// calls.
    /// </summary>
    protected Vector3 m_TempVector;

    Transform m_MyTransform;
    EPressState m_PressState;
    /// <summary>
    /// Depth captured once placement finishes; every slide, Show and Hide keeps it, so only x and y
    /// move.
    /// </summary>
    float m_MyPosZ;
    ETransitionState m_TransitionState;

    /// <summary>
    /// Set when placement is done; until then no transition or press code runs.
    /// </summary>
    protected bool m_Positioned;
    protected bool m_Initialized;

    enum EPressState
    {
        Up,Down,Pressing,Raising
    }
    //  --- Accessors --- \\
    public bool Initialized
    {
        get
        {
            return m_Initialized;
        }
    }

    public EMenuType MenuType
    {
        get
        {
            return menuType;
        }
    }

    /// <summary>
    /// True when fully visible, or when sliding in with eased progress at 70% or more of the
    /// transition time, e.g. at least 0.35 of a 0.5 s transition.
    /// </summary>
    protected bool AlmostMovedIn()
    {
        return (m_TransitionState == ETransitionState.Visible || (m_TransitionState == ETransitionState.MovingIn
            && m_TransitionTimer2 >= Tuner.MenuTransitionTime * 0.7f));
    }
    //  --- Monobehaviour --- \\
	protected virtual void Start () 
    {
        m_TempVector = new Vector3();
		m_MyTransform = gameObject.transform;
		// Press vectors keep x and y at 1 so only z changes; the press timers start full, matching
		// the resting Up state.
		m_PressDownStart = Vector3.one;
        m_PressDownGoal = Vector3.one;
        m_PressDownTimer1 = Tuner.MenuTransitionTime;
        m_PressDownTimer2 = m_PressDownTimer1;
        m_PressDownScale = 1.0f;
		m_PressState = EPressState.Up;
        m_AutoPositionTimer = 0.25f;
        if (scalableObjects != null && scalableObjects.Length > 0)
        {
            m_ScalableObjectTransforms = new Transform[scalableObjects.Length];
            for (int i = 0; i < scalableObjects.Length; i++)
            {
                m_ScalableObjectTransforms[i] = scalableObjects[i].transform;
            }
        }
	}

	protected virtual void Update () 
    {
        // Placement phase: with autoPosition set it lasts until the 0.25 s countdown runs out;
        // without it, it ends on the first frame.
        if (!m_Positioned)
        {
            if (autoPosition != null)
            {
                m_AutoPositionTimer -= Time.deltaTime;
                if (m_AutoPositionTimer <= 0.0f)
                {
                    m_Positioned = true;
                }
            }
            else
            {
                m_Positioned = true;
            }

            if (m_Positioned)
            {
                if (autoPosition != null)
                {
                    for (int i = 0; i < autoPosition.Length; i++)
                    {
                        if (autoPosition[i] != null)
                        {
                            autoPosition[i].Active = false;
                        }
                    }
                }
                // Depth is read only now, after placement, and reused by every later move.
                m_MyPosZ = m_MyTransform.position.z;
                if (menuType == EMenuType.Main)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }
        else
        {
		    // Slide first, then press scale, then applying it, since UpdatePressDownObjects uses
		    // m_PressDownScale from the step before.
		    UpdateTransition();
		    UpdatePressDownScale();
		    UpdatePressDownObjects();
        }
	}

    public void AddScalableObject(GameObject obj)
    {
        // Each call grows the array by one with a full copy and rebuilds the whole transform
        // cache; obj must not be null, since its transform is read at once.
        int arraySize = 1;
        if (scalableObjects != null)
        {
            arraySize += scalableObjects.Length;
        }
        GameObject[] newArray = new GameObject[arraySize];
        if (scalableObjects != null)
        {
            for (int i = 0; i < scalableObjects.Length; i++)
            {
                newArray[i] = scalableObjects[i];
            }
        }
        newArray[arraySize - 1] = obj;
        scalableObjects = newArray;
        m_ScalableObjectTransforms = new Transform[scalableObjects.Length];
        for (int i = 0; i < scalableObjects.Length; i++)
        {
            m_ScalableObjectTransforms[i] = scalableObjects[i].transform;
        }
    }
    //  --- Interface --- \\
	public void PressDown()
	{
		// Ignored while already down or going down.
		if (m_PressState == EPressState.Down || m_PressState == EPressState.Pressing)
        {
            return;
        }

		m_PressDownStart.z = 1.0f; 
		m_PressDownGoal.z = Tuner.MenuPressScale;
		// From Up the press starts at 0; from Raising the clock is mirrored, e.g. 0.15 s into a
		// 0.2 s raise gives 0.05 s, so the squash picks up from a comparable point.
		if (m_PressState == EPressState.Up)
        {
            m_PressDownTimer1 = 0.0f;
        }
		else if (m_PressState == EPressState.Raising)
        {
			m_PressDownTimer1 = Tuner.MenuPressTime - m_PressDownTimer1;
        }
		// The eased clock restarts from the linear one, dropping any easing lag.
		m_PressDownTimer2 = m_PressDownTimer1;
		m_PressState = EPressState.Pressing;
	}

	public void RaiseUp()
	{
		if (m_PressState == EPressState.Up || m_PressState == EPressState.Raising)
		{
			return;
		}
		
		// Mirror of PressDown: the scale runs from the press scale back to 1, with the same timer
		// mirroring when it interrupts a press.
		m_PressDownStart.z = Tuner.MenuPressScale;
		m_PressDownGoal.z = 1.0f;
		
		if (m_PressState == EPressState.Down)
		{
			m_PressDownTimer1 = 0.0f;
		}
		else if (m_PressState == EPressState.Pressing)
		{
			m_PressDownTimer1 = Tuner.MenuPressTime - m_PressDownTimer1;
		}
		
		m_PressDownTimer2 = m_PressDownTimer1;
		m_PressState = EPressState.Raising;
	}
	
	//Menu Transitions
	public bool Appear(EMenuDirection fromDirection)
	{
		return Appear(fromDirection,false);
	}
	
    /// <summary>
    /// Returns false when already visible or sliding in; otherwise returns true and begins a slide
    /// from an offset of Tuner.MenuTransitionLength toward the origin at the stored z.
    /// </summary>
    public virtual bool Appear(EMenuDirection fromDirection, bool instant)
    {
        if (m_TransitionState == ETransitionState.Visible || m_TransitionState == ETransitionState.MovingIn)
        {
            return false;
        }
        m_TransitionGoal = Vector3.zero;
        m_TransitionStart = Vector3.zero;
        m_TransitionStart.z = m_MyPosZ;
  	    m_TransitionGoal.z = m_MyPosZ;
	    float screenMoveSize = Tuner.MenuTransitionLength;
        // Up starts the panel above, Down below, Left to the left and Right to the right; an
        // unmatched direction leaves the start at the origin.
        switch (fromDirection)
        {
            case EMenuDirection.Up:
                m_TransitionStart.y = screenMoveSize;
            break;
            case EMenuDirection.Down:
                m_TransitionStart.y = -screenMoveSize;
            break;
            case EMenuDirection.Left:
                m_TransitionStart.x = -screenMoveSize;
            break;
            case EMenuDirection.Right:
                m_TransitionStart.x = screenMoveSize;
            break;
        }
        // From Hidden the panel jumps to the start point and the clock starts at 0; from MovingOut
        // the clock is mirrored so the slide reverses partway.
        if (m_TransitionState == ETransitionState.Hidden)
        {
	        m_MyTransform.position = m_TransitionStart;
	        m_TransitionTimer1 = 0;
        }
        else if (m_TransitionState == ETransitionState.MovingOut)
        {
	        m_TransitionTimer1 = Tuner.MenuTransitionTime - m_TransitionTimer1;
        }
	    m_TransitionTimer2 = m_TransitionTimer1;

        // Full timers make the next UpdateTransition reach the end, place the panel and mark it
        // Visible in one frame.
        if (instant)
        {
            m_TransitionTimer1 = Tuner.MenuTransitionTime;
            m_TransitionTimer2 = Tuner.MenuTransitionTime;
        }
	    m_TransitionState = ETransitionState.MovingIn;

        return true;
    }
	
    public bool GoAway(ESwipeDirection toDirection)
    {
        return GoAway(toDirection,false);
    }
    /// <summary>
    /// Opposite of Appear: the slide starts at the origin and ends offset toward toDirection; it is
    /// refused when hidden or already sliding out.
    /// </summary>
    public virtual bool GoAway(ESwipeDirection toDirection, bool instant)
    {
        if (m_TransitionState == ETransitionState.Hidden || m_TransitionState == ETransitionState.MovingOut)
        {
            return false;
        }
        m_TransitionStart = Vector3.zero;
        m_TransitionGoal = Vector3.zero;
        m_TransitionStart.z = m_MyPosZ;
        m_TransitionGoal.z = m_MyPosZ;
  		
	    float screenMoveSize = Tuner.MenuTransitionLength;

        switch (toDirection)
        {
            case ESwipeDirection.Up:
                m_TransitionGoal.y = screenMoveSize;
                break;
            case ESwipeDirection.Down:
                m_TransitionGoal.y = -screenMoveSize;
                break;
            case ESwipeDirection.Left:
                m_TransitionGoal.x = -screenMoveSize;
                break;
            case ESwipeDirection.Right:
                m_TransitionGoal.x = screenMoveSize;
                break;
        }
        // From Visible the panel snaps to the origin and the clock starts at 0; from MovingIn the
        // clock is mirrored.
        if (m_TransitionState ==  ETransitionState.Visible)
        {
	        m_MyTransform.position = m_TransitionStart;
	        m_TransitionTimer1 = 0;
        }
        else if (m_TransitionState == ETransitionState.MovingIn)
        {
	        m_TransitionTimer1 = Tuner.MenuTransitionTime - m_TransitionTimer1;
        }
	    m_TransitionTimer2 = m_TransitionTimer1;

        if (instant)
        {
            m_TransitionTimer1 = Tuner.MenuTransitionTime;
            m_TransitionTimer2 = Tuner.MenuTransitionTime;
        }
	    m_TransitionState = ETransitionState.MovingOut;

        return true;
    }
    //  --- Private ---\\
    void Show()
    {
        m_TempVector = Vector3.zero;
        m_TempVector.z = m_MyPosZ;
        m_MyTransform.position = m_TempVector;
        m_TransitionState = ETransitionState.Visible;
    }

    /// <summary>
    /// The panel stays active and is moved to x 10000, so its Update keeps running.
    /// </summary>
    void Hide()
    {
        m_TempVector = Vector3.zero;
        m_TempVector.x = 10000.0f;
        m_TempVector.z = m_MyPosZ;
        m_MyTransform.position = m_TempVector;
        m_TransitionState = ETransitionState.Hidden;
    }

    void UpdatePressDownScale()
    {
        if (m_PressState == EPressState.Pressing || m_PressState == EPressState.Raising)
        {
            // Timer1 runs linearly; after 60% of the press time, timer2 advances at (1 - progress)
            // of real time, at least 0.005, giving an ease-out. E.g. with a 0.2 s press and timer2
            // at 0.15, timer2 grows at a quarter of real speed.
            m_PressDownTimer1+= Time.deltaTime;
            if(m_PressDownTimer1 > Tuner.MenuPressTime)
            {
	            m_PressDownTimer1 = Tuner.MenuPressTime;
            }
            if(m_PressDownTimer1 >= Tuner.MenuPressTime * 0.6f)
            {
                float delta = 1.0f - m_PressDownTimer2 / Tuner.MenuPressTime;
                if(delta < 0.005f)
                {
                    delta = 0.005f;
                }
	            m_PressDownTimer2 += Time.deltaTime * delta;
            }
            else
            {
	            m_PressDownTimer2 += Time.deltaTime;
            }
	        if(m_PressDownTimer2 > Tuner.MenuPressTime)
            {
	            m_PressDownTimer2 = Tuner.MenuPressTime;
            }
	        // Start and goal differ only in z, and the z of the slerped vector is taken as the
	        // scale.
	        m_TempVector = Vector3.Slerp(m_PressDownStart,m_PressDownGoal,m_PressDownTimer2/Tuner.MenuPressTime);
	        m_PressDownScale = m_TempVector.z;
	
	        // The end is detected by exact equality, which the clamp above makes reachable.
	        if(m_PressDownTimer2 == Tuner.MenuPressTime)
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
	
	void UpdatePressDownObjects()
	{
        // Children get the scale only while an animation runs; their z stays 1.
        if (m_PressState == EPressState.Pressing || m_PressState == EPressState.Raising)
        {
	        // Overwrites the slerp result left in m_TempVector.
	        m_TempVector.x = m_PressDownScale;
	        m_TempVector.y = m_PressDownScale;
	        m_TempVector.z = 1.0f;
	
            if (m_ScalableObjectTransforms != null)
            {
		        for (int i = 0; i < m_ScalableObjectTransforms.Length; i++)
                {
			        m_ScalableObjectTransforms[i].localScale = m_TempVector;
                }
            }
        }
	}
	
	void UpdateTransition()
	{
		switch (m_TransitionState)
		{
		    // Same easing as the press, but the slowdown starts at half the transition time; the
		    // position is lerped from start to goal.
		    case ETransitionState.MovingIn:
			    {
				m_TransitionTimer1 += Time.deltaTime;
				if(m_TransitionTimer1 > Tuner.MenuTransitionTime)
                {
					m_TransitionTimer1 = Tuner.MenuTransitionTime;
                }
                if (m_TransitionTimer1 >= Tuner.MenuTransitionTime * 0.5f)
                {
                    float delta = 1.0f - m_TransitionTimer2 / Tuner.MenuTransitionTime;
                    if (delta < 0.005f)
                    {
                        delta = 0.005f;
                    }
					m_TransitionTimer2 += Time.deltaTime * delta;
                }
                else
                {
					m_TransitionTimer2 += Time.deltaTime;
                }
				if(m_TransitionTimer2 > Tuner.MenuTransitionTime)
                {
					m_TransitionTimer2 = Tuner.MenuTransitionTime;
                }
				m_MyTransform.position = Vector3.Lerp(m_TransitionStart,m_TransitionGoal,m_TransitionTimer2/Tuner.MenuTransitionTime);
				
				// Exact equality is reached through the clamp; Show ends the slide and snaps to
				// the exact origin.
				if(m_TransitionTimer2 == Tuner.MenuTransitionTime)
				{
					Show();
				}
			    break;
			}
		    case ETransitionState.MovingOut:
			    {
				m_TransitionTimer1 += Time.deltaTime;
				if(m_TransitionTimer1 > Tuner.MenuTransitionTime)
                {
					m_TransitionTimer1 = Tuner.MenuTransitionTime;
                }
                if (m_TransitionTimer1 >= Tuner.MenuTransitionTime * 0.5f)
                {
                    float delta = 1.0f - m_TransitionTimer2 / Tuner.MenuTransitionTime;
                    if (delta < 0.005f)
                    {
                        delta = 0.005f;
                    }
					m_TransitionTimer2 += Time.deltaTime * delta;
                }
                else
                {
					m_TransitionTimer2 += Time.deltaTime;
                }
				if(m_TransitionTimer2 > Tuner.MenuTransitionTime)
                {
					m_TransitionTimer2 = Tuner.MenuTransitionTime;
                }
				m_MyTransform.position = Vector3.Lerp(m_TransitionStart,m_TransitionGoal,m_TransitionTimer2/Tuner.MenuTransitionTime);
				
				// Hide then moves the panel from the goal to its parked spot.
				if(m_TransitionTimer2 == Tuner.MenuTransitionTime)
				{
					Hide();
				}
			    break;
			}
		}
	}
}
