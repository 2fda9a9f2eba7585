/*
 * Base ship behaviour: Update does nothing until CanUpdate passes, then UpdateMovement runs a
 * fixed chain of virtual steps, most of them empty here so subclasses supply the movement. Y
 * rotation eases from a start to a goal over two seconds, and a strafe direction change sets a
 * banking goal and resets a timer for subclasses to use. The weapon arrays are indexed by
 * EWeaponSlot, and the clear, freeze and query helpers forward to each weapon script, several of
 * them skipping index 2. Init must run before Reset, which writes through the cached transform.
 */
using UnityEngine;

public class ShipObject : MonoBehaviour
{
	
	//-------------------------------------------------------------------------
	// VARS
	//-------------------------------------------------------------------------
	[SerializeField] float strafeAngleMax;

	[SerializeField] protected AnimationCurve strafeCurveY;	
	[SerializeField] protected AnimationCurve hoverCurveX;
	[SerializeField] protected AnimationCurve hoverCurveY;
	[SerializeField] protected AnimationCurve hoverCurveZ;
	
	protected float m_HoverTimerX = 0;
	protected float m_HoverTimerY = 0;
	protected float m_HoverTimeY = 0;
	protected float m_HoverTimerZ = 0;
	protected float m_HoverTimeZ = 0;
	
	protected Vector3 m_LocalPosition;
	protected bool m_EnableHoverX;

	protected EShipOwner m_ShipOwner;
	
	protected EStrafeDirection m_StrafeDirection;
	protected EStrafeDirection m_PreviousStrafeDirection;
	
	protected Transform m_MyTransform;
	
	// Rotation: Y
	protected Vector2 m_RotationYCurrent;
	/// <summary>
	/// Only the x component of these rotation vectors is written by SetRotateYGoal or read by
	/// GetRotationY, so y stays at the zero set by Reset.
	/// </summary>
	protected Vector2 m_RotationYStart;
	protected Vector2 m_RotationYGoal;
	private float m_RotationYTimer;
	
	// Strafe Angle
	protected Vector3 m_StrafeAnglePos;
	protected Vector3 m_StrafeAngleGoal;
	protected float m_StrafeAngleTimer;
	
	protected GameObject[] m_WeaponObject;
	protected WeaponScript[] m_WeaponScript;
	
	/// <summary>
	/// CanUpdate checks this first and this class only reads it, so a subclass has to set it before
	/// any movement runs.
	/// </summary>
	protected bool m_Initialized;
	
	//-------------------------------------------------------------------------
	// PROPERTIES
	//-------------------------------------------------------------------------
	public EStrafeDirection StrafeDirection
	{
		get{return m_StrafeDirection;}
	}

	//-------------------------------------------------------------------------
	// FUNC: Virtual
	//-------------------------------------------------------------------------	
	public virtual void Init()
	{
		m_MyTransform = gameObject.transform;
	}

	protected virtual void Reset()
	{	
		m_MyTransform.localRotation = Quaternion.identity;
					
		m_RotationYCurrent = Vector2.zero;
		m_RotationYStart = Vector2.zero;
		m_RotationYGoal = Vector2.zero;
		// Starting at the 2-second end means UpdateRotationYCurrent does no easing and holds the
		// zeroed goal until SetRotateYGoal restarts the timer.
		m_RotationYTimer = 2.0f;
		
		m_StrafeAnglePos = Vector3.zero;
		m_StrafeAngleGoal = Vector3.zero;
	}

	protected virtual bool Update()
	{		
		if (!CanUpdate()) {
			return false;
		}
		
		UpdateMovement();
		
		return true;
	}
	
	public virtual void Clear()
	{
		// Index 2 is skipped in both loops, so that slot's script is not cleared and its object is
		// not destroyed, though the array reference is still dropped afterwards.
		int invertedIndex = 2;

		if (m_WeaponScript != null) {
			for (int i=0; i<m_WeaponScript.Length; i++) {
				if (i == invertedIndex) {
					continue;
				}

				if (m_WeaponScript[i] != null) {
					m_WeaponScript[i].Clear();
				}
			}
		}
		
		if (m_WeaponObject != null) {
			for(int i=0; i<m_WeaponObject.Length; i++) {
				if (i == invertedIndex) {
					continue;
				}	
				if (m_WeaponObject[i] != null) {
					Destroy(m_WeaponObject[i]);
				}
			}
			
			m_WeaponObject = null;
		}
	}

	public Transform GetTransform()
	{
		return m_MyTransform;
	}

	public WeaponScript GetWeaponScript(EWeaponSlot slot)
	{
		// There is no null or range check, so slot must map to an index inside m_WeaponScript, and
		// the result is null for an empty slot.
		return m_WeaponScript[(int)slot];
	}

	public bool IsWeaponSlotOccupied(EWeaponSlot slot)
	{
		int index = (int)slot;
		if (m_WeaponScript[index] != null) {
			return true;
		}

		return false;
	}
	
	public bool IsValidTarget(EObstacleType type)
	{
		// Only slots 0 and 1 are asked. m_WeaponScript itself must be non-null, while a shorter
		// array or an empty slot simply fails the check.
		int index = 0;
		if (m_WeaponScript.Length > index && m_WeaponScript[index] != null && m_WeaponScript[index].IsValidTarget(type)) {
			return true;
		}
		
		index = 1;
		if (m_WeaponScript.Length > index && m_WeaponScript[index] != null && m_WeaponScript[index].IsValidTarget(type)) {
			return true;
		}
		
		return false;
	}
	
	public void FreezeBullets()
	{
		if (m_WeaponScript != null && m_WeaponScript.Length > 0) {
			for (int i=0; i<m_WeaponScript.Length; i++) {
				if (m_WeaponScript[i] != null) {
					m_WeaponScript[i].FreezeBullets();
				}
			}
		}
	}
	
	public void UnfreezeBullets()
	{
		if (m_WeaponScript != null && m_WeaponScript.Length > 0) {
			for (int i=0; i<m_WeaponScript.Length; i++) {
				if (m_WeaponScript[i] != null) {
					m_WeaponScript[i].UnfreezeBullets();
				}
			}
		}		
	}
	
	protected bool IsAnyWeaponIdle()
	{
		// Returns true as soon as any non-null weapon other than index 2 reports IsFree; a null or
		// empty array gives false.
		int invIndex = 2;
		if (m_WeaponScript != null && m_WeaponScript.Length > 0) {

			for (int i=0; i<m_WeaponScript.Length; i++) {
				if (i == invIndex) {
					continue;
				}

				if (m_WeaponScript[i] != null && m_WeaponScript[i].IsFree()) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	protected bool IsWeaponTargeting(GameObject obstacle)
	{
		int invIndex = 2;
		if (m_WeaponScript != null && m_WeaponScript.Length > 0) {
			for (int i=0; i<m_WeaponScript.Length; i++) {
				if (i == invIndex) {
					continue;
				}
				
				if (m_WeaponScript[i] != null && m_WeaponScript[i].IsTrackingTarget(obstacle)) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	//-------------------------------------------------------------------------
	// FUNC
	//-------------------------------------------------------------------------
	public float GetRotationY()
	{
		return m_RotationYCurrent.x;
	}

	//-------------------------------------------------------------------------
	// FUNC: Virtual
	//-------------------------------------------------------------------------
	protected virtual void UpdateMovement()
	{		
		// Rotation is eased before the virtual steps run, so any of them reading GetRotationY sees
		// this frame's value.
		UpdateRotationYCurrent();
 		CheckStrafe();
		CheckBorders();
		CheckAccelerate();
		CheckBreak();
		UpdateStrafeVelocity();
		UpdateStrafeAngle();
		UpdateStrafeHeight();
		UpdateHover();
	}

	protected virtual void CheckBorders()
	{}
	
	protected virtual void CheckStrafe()
	{}

	protected virtual void CheckAccelerate()
	{}
	
	protected virtual void CheckBreak()
	{}

	protected virtual void UpdateStrafeVelocity()
	{}

	protected virtual void UpdateStrafeAngle()
	{}

	protected virtual void UpdateStrafeHeight()
	{}

	protected virtual void UpdateHover()
	{}
	
	protected virtual void UpdateHoverX()
	{}

	protected virtual void UpdateHoverY()
	{}

	protected virtual void UpdateHoverZ()
	{}
		
	//-------------------------------------------------------------------------
	// FUNC
	//-------------------------------------------------------------------------
	
	protected void SetRotateYGoal(float angle)
	{
		// Repeating the current goal is ignored so that an ease already in progress is not
		// restarted from zero.
		if (angle == m_RotationYGoal.x) {
			return;
		}
				
		// Starting from the current value lets a goal change in mid-ease continue smoothly instead
		// of jumping back to the old start.
		m_RotationYStart.x = m_RotationYCurrent.x;
		m_RotationYGoal.x = angle;
		m_RotationYTimer = 0.0f;
	}

	//-------------------------------------------------------------------------
	protected void SwitchStrafeDirection(EStrafeDirection dir)
	{		
		// The banking goal and timer change only when the direction actually changes: the goal is
		// +strafeAngleMax for Left, its negative for Right and 0 for None.
		switch (dir) {
		case EStrafeDirection.Left:
			if (m_StrafeDirection != EStrafeDirection.Left) {
				m_StrafeAngleGoal.z = strafeAngleMax;
				m_StrafeAngleTimer = 0.0f;
			}
			break;
		case EStrafeDirection.Right:
			if (m_StrafeDirection != EStrafeDirection.Right) {
				m_StrafeAngleGoal.z = -strafeAngleMax;
				m_StrafeAngleTimer = 0.0f;
			}
			break;
		case EStrafeDirection.None:
			if (m_StrafeDirection != EStrafeDirection.None) {
				m_StrafeAngleGoal.z = 0;
				m_StrafeAngleTimer = 0.0f;
			}
			break;
		}

		// Previous is overwritten on every call, so calling twice with the same direction leaves
		// previous equal to current.
		m_PreviousStrafeDirection = m_StrafeDirection;
		
		m_StrafeDirection = dir;
	}

	//-------------------------------------------------------------------------
	private void UpdateRotationYCurrent()
	{
		// The timer runs from 0 to 2 seconds and is clamped there. Example: with start 0 and goal
		// 30, one second after SetRotateYGoal gives t = 0.5, so current is 15; from two seconds on
		// it stays at 30.
		if (m_RotationYTimer < 2.0f) {
			m_RotationYTimer += Time.deltaTime;
			if (m_RotationYTimer >= 2.0f) {
				m_RotationYTimer = 2.0f;
			}
		}
		
		m_RotationYCurrent = Vector2.Lerp(m_RotationYStart, m_RotationYGoal, m_RotationYTimer/2.0f);
	}

	//-------------------------------------------------------------------------
	protected bool CanUpdate()
	{
		if (!m_Initialized) {
			return false;
		}
		
		if (Tuner.PromoMode) {
			return false;
		}
		
		if (Game.Paused) {
			return false;
		}
		
		if (gameObject == null) {
			return false;
		}
		
		return true;
	}
	
}
