/*
 * Animates one menu icon on three layers each frame: a slide in or out along a swipe axis, a hover
 * bob from an animation curve, and a press squash. Setting IconObject wraps the icon in a new
 * parent transform. Slide position and press scale act on that parent, while hover moves the
 * child, so the three don't write the same property. Appear/GoAway and PressDown/RaiseUp only set
 * start, goal and timers, and Update does the motion. Both animations pair a raw timer with an
 * eased timer, and reversing mid-way mirrors the raw timer.
 */
using UnityEngine;

public class MenuIcon {
	/// <summary>
	/// Up and Down are rest states. Pressing and Raising animate toward Down and Up, and
	/// UpdatePressDownScale only runs in those two states.
	/// </summary>
	private enum EPressState {
		Up,
		Down,
		Pressing,
		Raising
	}
	public enum ETransitionState {
		Visible,
		Hidden,
		MovingIn,
		MovingOut
	}
	private GameObject m_IconObject;
	private Transform m_MyTransform;
	private Transform m_IconTransform;
	private Vector3	m_DefaultScale;
	private Vector3 m_TransitionStart;
	private Vector3 m_TransitionGoal;
	/// <summary>
	/// Timer1 is raw elapsed time toward MenuTransitionTime. Timer2 is the eased time used for
	/// interpolation, and the transition ends only when Timer2 reaches the limit.
	/// </summary>
	private float	m_TransitionTimer1;
	private float	m_TransitionTimer2;
	private Vector3 m_StartingPos;
	private Vector3 m_TempVector;
	/// <summary>
	/// Only the z components of the press start and goal are changed. x and y stay 1, so the Slerp
	/// in UpdatePressDownScale carries the scale in z.
	/// </summary>
	private Vector3 m_PressDownStart;
	private Vector3 m_PressDownGoal;
	private float m_PressDownTimer1;
	private float m_PressDownTimer2;
	private float m_PressDownScale;
	private float m_HoverTimer;
	private AnimationCurve m_HoverCurve;
	private ETransitionState m_TransitionState;
	private EPressState m_PressState;
	
	/// <summary>
	/// The starting position is the Tuner ship start plus posCorrection, and it is the rest point
	/// for Show and for every Appear/GoAway path. IconObject must be assigned before anything
	/// touches the transforms.
	/// </summary>
	public MenuIcon(Vector3 defaultRotation, Vector3 defaultScale, Vector3 posCorrection) {
		m_DefaultScale = defaultScale;
		m_TempVector = new Vector3();
		m_StartingPos = Vector3.zero;
		m_StartingPos.x = Tuner.MenuShipStartX;
		m_StartingPos.y = Tuner.MenuShipStartY;
		m_StartingPos.z = Tuner.MenuShipStartZ;
		m_StartingPos += posCorrection;
		m_PressDownStart = Vector3.one;
		m_PressDownGoal = Vector3.one;
		m_PressDownTimer1 = Tuner.MenuTransitionTime;
		m_PressDownTimer2 = m_PressDownTimer1;
		m_PressDownScale = 1.0f;
		m_PressState = EPressState.Up;
		m_TransitionState = ETransitionState.Visible;
	}
	
	public GameObject IconObject {
		get { return m_IconObject; }
		// Each assignment creates a new GameObject named after the icon plus "_parent". It
		// reparents the icon under that object at local zero, scaled by defaultScale times
		// MenuShipScaleMultiplier.
		set { 
			m_IconObject = value;
			GameObject parentObject = new GameObject(m_IconObject.name + "_parent");
			m_MyTransform = parentObject.transform;
			m_IconTransform = m_IconObject.transform;
			m_IconTransform.parent = m_MyTransform;
			m_IconTransform.localPosition = Vector3.zero;
			m_IconTransform.localScale = m_DefaultScale * Tuner.MenuShipScaleMultiplier;
		}
	}
	
	/// <summary>
	/// Reads and writes the parent rather than the icon, so the hover offset on the child is kept.
	/// </summary>
	public Vector3 Position {
		get { return m_MyTransform.position; }
		set { m_MyTransform.position = value; }
	}
	
	public float HoverTimer {
		get { return m_HoverTimer; }
		set { m_HoverTimer = value; }
	}
	
	public AnimationCurve HoverCurve {
		set { m_HoverCurve = value; }
	}

	public ETransitionState State {
		set { m_TransitionState = value; }
	}
	
	/// <summary>
	/// HoverCurve must be set before this runs, because UpdateHover evaluates it on every call.
	/// </summary>
	public void Update() {
		UpdateTransition();
		UpdateHover();
		UpdatePressDownScale();
	}
	
	/// <summary>
	/// Ignored while already Down or Pressing. From Up the press starts at zero. From Raising the
	/// raw timer is mirrored: with MenuPressTime 0.2 and 0.05 into a raise, it becomes 0.15, so the
	/// squash resumes near the current scale.
	/// </summary>
	public void PressDown() {
		if (m_PressState == EPressState.Down || m_PressState == EPressState.Pressing)
			return;
		m_PressDownStart.z = 1.0f;
		m_PressDownGoal.z = Tuner.MenuPressScale;
		switch (m_PressState) {
		case EPressState.Up:
			m_PressDownTimer1 = 0.0f;
			break;
		case EPressState.Raising:
			m_PressDownTimer1 = Tuner.MenuPressTime - m_PressDownTimer1;
			break;
		}
		// The eased timer restarts from the raw timer, and the two drift apart again once easing
		// begins.
		m_PressDownTimer2 = m_PressDownTimer1;
		m_PressState = EPressState.Pressing;
	}
	
	/// <summary>
	/// Mirrors PressDown, with the same guard and timer reversal, animating from MenuPressScale
	/// back to 1.
	/// </summary>
	public void RaiseUp() {
		if (m_PressState == EPressState.Up || m_PressState == EPressState.Raising)
			return;
		m_PressDownStart.z = Tuner.MenuPressScale;
		m_PressDownGoal.z = 1.0f;
		switch (m_PressState) {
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
	
	private void UpdatePressDownScale() {
		if (m_PressState == EPressState.Pressing || m_PressState == EPressState.Raising) {
			m_PressDownTimer1 += Time.deltaTime;
			if (m_PressDownTimer1 > Tuner.MenuPressTime)
				m_PressDownTimer1 = Tuner.MenuPressTime;
			// After 60% of MenuPressTime the eased timer slows in proportion to what remains. With
			// MenuPressTime 1 and Timer2 at 0.6, percent is 0.4, so a 0.1 s frame adds 0.04. The
			// 0.005 floor keeps it moving toward the clamp.
			if (m_PressDownTimer1 >= Tuner.MenuPressTime * 0.6f) {
				float percent = 1.0f - (m_PressDownTimer2 / Tuner.MenuPressTime);
				if (percent < 0.005f)
					percent = 0.005f;
				m_PressDownTimer2 += Time.deltaTime * percent;
			} else
				m_PressDownTimer2 += Time.deltaTime;
			if (m_PressDownTimer2 > Tuner.MenuPressTime)
				m_PressDownTimer2 = Tuner.MenuPressTime;
			// Slerp runs between (1,1,1) and (1,1,MenuPressScale). Only the result's z is used: it
			// is copied into x and y, and the z scale stays 1.
			m_TempVector = Vector3.Slerp(m_PressDownStart, m_PressDownGoal, m_PressDownTimer2 / Tuner.MenuPressTime);
			m_PressDownScale = m_TempVector.z;
			m_TempVector.x = m_PressDownScale;
			m_TempVector.y = m_PressDownScale;
			m_TempVector.z = 1.0f;
			m_MyTransform.localScale = m_TempVector;
			// Exact equality works because the clamp above assigns MenuPressTime itself.
			if (m_PressDownTimer2 == Tuner.MenuPressTime) {
				if (m_PressState == EPressState.Pressing)
					m_PressState = EPressState.Down;
				else if (m_PressState == EPressState.Raising)
					m_PressState = EPressState.Up;
			}
		}
	}
	
	public void Show() {
		// Snaps straight to the starting position with no animation and no timer or press changes.
		m_MyTransform.position = m_StartingPos;
		m_TransitionState = ETransitionState.Visible;
	}
	
	public void Hide() {
		// Parks the parent at (2000, 0, 0) and marks it Hidden, so a later Appear animates in from
		// its swipe start.
		m_TempVector = Vector3.zero;
		m_TempVector.x = 2000.0f;
		m_MyTransform.position = m_TempVector;
		m_TransitionState = ETransitionState.Hidden;
	}
	
	public void Appear(ESwipeDirection swipeDirection, bool nudge) {
		Appear(swipeDirection, nudge, false);
	}
	
	/// <summary>
	/// Ignored when Visible or MovingIn. The slide length is MenuTransitionLength, or
	/// MenuShipNudgeY/X on the swipe's axis when nudging.
	/// </summary>
	public void Appear(ESwipeDirection swipeDirection, bool nudge, bool instant) {
		if (m_TransitionState == ETransitionState.Visible || m_TransitionState == ETransitionState.MovingIn)
			return;
		m_TransitionGoal = m_StartingPos;
		m_TransitionStart = m_StartingPos;
		
		float transitionLength = Tuner.MenuTransitionLength;
		if (nudge) {
			switch (swipeDirection) {
			case ESwipeDirection.Up:
			case ESwipeDirection.Down:
				transitionLength = Tuner.MenuShipNudgeY;
				break;
			case ESwipeDirection.Right:
			case ESwipeDirection.Left:
				transitionLength = Tuner.MenuShipNudgeX;
				break;
			}
		}
		// The coordinate is set outright, not added to the starting position. A Down swipe starts
		// at y = +length, Up at y = -length, Right at x = -length and Left at x = +length.
		switch (swipeDirection) {
		case ESwipeDirection.Down:
			m_TransitionStart.y = transitionLength;
			break;
		case ESwipeDirection.Up:
			m_TransitionStart.y = -transitionLength;
			break;
		case ESwipeDirection.Right:
			m_TransitionStart.x = -transitionLength;
			break;
		case ESwipeDirection.Left:
			m_TransitionStart.x = transitionLength;
			break;
		}
		if (instant)
		{
			// Instant jumps to the goal. Both timers are left as they were, apart from Timer2
			// copying Timer1 below.
			m_MyTransform.position = m_TransitionGoal;
			m_TransitionState = ETransitionState.Visible;
		}
		else
		{
			// From Hidden the parent snaps to the start and runs the full slide. From MovingOut
			// the raw timer is mirrored, so the return begins near where the exit stopped.
			if (m_TransitionState == ETransitionState.Hidden)
			{
				m_MyTransform.position = m_TransitionStart;
				m_TransitionTimer1 = 0;
			}
			else if (m_TransitionState == ETransitionState.MovingOut)
			{
				m_TransitionTimer1 = Tuner.MenuTransitionTime - m_TransitionTimer1;
			}
				
			m_TransitionState = ETransitionState.MovingIn;
		}
		m_TransitionTimer2 = m_TransitionTimer1;
	}
	
	public void GoAway(ESwipeDirection swipeDirection, bool nudge) {
		GoAway(swipeDirection, nudge, false);
	}
	
	/// <summary>
	/// Inverse of Appear: it starts at the starting position and ends at ±length in the swipe's
	/// direction, so Up ends at y = +length. Ignored when Hidden or MovingOut.
	/// </summary>
	public void GoAway(ESwipeDirection swipeDirection, bool nudge, bool instant) {
		if (m_TransitionState == ETransitionState.Hidden || m_TransitionState == ETransitionState.MovingOut)
			return;
		m_TransitionStart = m_StartingPos;
		m_TransitionGoal = m_StartingPos;
		
		float transitionLength = Tuner.MenuTransitionLength;
		if (nudge) {
			switch (swipeDirection) {
			case ESwipeDirection.Up:
			case ESwipeDirection.Down:
				transitionLength = Tuner.MenuShipNudgeY;
				break;
			case ESwipeDirection.Right:
			case ESwipeDirection.Left:
				transitionLength = Tuner.MenuShipNudgeX;
				break;
			}
		}
		switch (swipeDirection) {
		case ESwipeDirection.Up:
			m_TransitionGoal.y = transitionLength;
			break;
		case ESwipeDirection.Down:
			m_TransitionGoal.y = -transitionLength;
			break;
		case ESwipeDirection.Right:
			m_TransitionGoal.x = transitionLength;
			break;
		case ESwipeDirection.Left:
			m_TransitionGoal.x = -transitionLength;
			break;
		}
		if (instant)
		{
			m_MyTransform.position = m_TransitionGoal;
			m_TransitionState = ETransitionState.Hidden;
		}
		else
		{
			// From Visible the parent snaps to the starting position and the timer restarts. From
			// MovingIn the raw timer is mirrored, as in Appear.
			if (m_TransitionState == ETransitionState.Visible)
			{
				m_MyTransform.position = m_TransitionStart;
				m_TransitionTimer1 = 0;
			}
			else if (m_TransitionState == ETransitionState.MovingIn)
			{
				m_TransitionTimer1 = Tuner.MenuTransitionTime - m_TransitionTimer1;
			}
			
			m_TransitionState = ETransitionState.MovingOut;
		}
		m_TransitionTimer2 = m_TransitionTimer1;
	}
	
	private void UpdateTransition() {
		switch (m_TransitionState) {
		case ETransitionState.MovingIn:
		case ETransitionState.MovingOut:
			m_TransitionTimer1 += Time.deltaTime;
			if (m_TransitionTimer1 > Tuner.MenuTransitionTime)
				m_TransitionTimer1 = Tuner.MenuTransitionTime;
			// Eases out in the second half. As with the press easing, the 0.005 floor on percent
			// keeps Timer2 creeping forward, so it reaches MenuTransitionTime and the
			// Visible/Hidden switch happens once the clamp is reached.
			if (m_TransitionTimer1 >= Tuner.MenuTransitionTime * 0.5f) {
				float percent = 1.0f - (m_TransitionTimer2 / Tuner.MenuTransitionTime);
				if (percent < 0.005f)
					percent = 0.005f;
				m_TransitionTimer2 += Time.deltaTime * percent;
			} else
				m_TransitionTimer2 += Time.deltaTime;
			if (m_TransitionTimer2 > Tuner.MenuTransitionTime)
				m_TransitionTimer2 = Tuner.MenuTransitionTime;
			// The interpolation is linear in the eased timer, so all easing comes from how Timer2
			// advances. The equality below holds because the clamp assigns MenuTransitionTime
			// exactly.
			m_MyTransform.position = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2 / Tuner.MenuTransitionTime);
			if (m_TransitionTimer2 == Tuner.MenuTransitionTime) {
				switch (m_TransitionState) {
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
	
	private void UpdateHover() {
		UpdateHover(true);
	}
	
	/// <summary>
	/// Passing false reapplies the curve at the current time without advancing it. The child's
	/// local y becomes the starting y plus the curve value, and x and z are untouched.
	/// </summary>
	public void UpdateHover(bool advance) {
		if (advance)
			m_HoverTimer += Time.deltaTime;
		float height = m_HoverCurve.Evaluate(m_HoverTimer);
		m_TempVector = m_IconTransform.localPosition;
		m_TempVector.y = m_StartingPos.y + height;
		m_IconTransform.localPosition = m_TempVector;
	}
}
