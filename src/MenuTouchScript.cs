using UnityEngine;

/// <summary>
/// Menu swipe detection. A finger that travels far enough from where it went down sends one swipe
/// to the MenuHub; while such a finger stays down the swipe is alive and taps are ignored. Fed by
/// MenuInputHandler. Works without a MenuHub too (the credits scene).
/// </summary>
public class MenuTouchScript : MonoBehaviour
{
	#region Serialized
	/// <summary>
	/// Distance a finger must travel to count as a swipe, as a fraction of the screen width.
	/// </summary>
	[SerializeField]
	private float swipeDistance = 0.08f;
	#endregion

	#region Member data
	private MenuHub m_MenuHub;
	private Vector3[] m_StartPos;
	private bool[] m_Down;
	private bool[] m_Swiped;
	#endregion

	#region Unity Methods
	private void Awake()
	{
		m_StartPos = new Vector3[InputHandler.MAX_TOUCH_COUNT];
		m_Down = new bool[InputHandler.MAX_TOUCH_COUNT];
		m_Swiped = new bool[InputHandler.MAX_TOUCH_COUNT];
	}

	private void Start()
	{
		GameObject menuHub = GameObject.Find("MenuHub");
		if (menuHub != null)
		{
			m_MenuHub = menuHub.GetComponent<MenuHub>();
		}
	}
	#endregion

	#region Public Methods
	public bool IsSwipeAlive()
	{
		for (int i = 0; i < m_Down.Length; i++)
		{
			if (m_Down[i] && m_Swiped[i])
			{
				return true;
			}
		}
		return false;
	}

	public void StartTouch(int finger, Vector3 screenPoint)
	{
		m_Down[finger] = true;
		m_Swiped[finger] = false;
		m_StartPos[finger] = screenPoint;

		// The menus squash while a finger is down.
		if (m_MenuHub != null)
		{
			m_MenuHub.PressMenuDown = true;
		}
	}

	/// <summary>
	/// The first time the finger is swipeDistance away from its start, the dominant axis of the
	/// travel gives the swipe direction, sent with the start point.
	/// </summary>
	public void UpdateTouch(int finger, Vector3 screenPoint, Vector2 delta)
	{
		if (!m_Down[finger])
		{
			return;
		}

		if (m_MenuHub != null)
		{
			m_MenuHub.DeltaX(delta.x);
			m_MenuHub.DeltaY(delta.y);
		}

		if (m_Swiped[finger])
		{
			return;
		}

		float moveX = screenPoint.x - m_StartPos[finger].x;
		float moveY = screenPoint.y - m_StartPos[finger].y;
		if (Mathf.Max(Mathf.Abs(moveX), Mathf.Abs(moveY)) < swipeDistance * Screen.width)
		{
			return;
		}

		m_Swiped[finger] = true;

		ESwipeDirection direction;
		if (Mathf.Abs(moveX) >= Mathf.Abs(moveY))
		{
			direction = moveX > 0f ? ESwipeDirection.Right : ESwipeDirection.Left;
		}
		else
		{
			direction = moveY > 0f ? ESwipeDirection.Up : ESwipeDirection.Down;
		}

		if (m_MenuHub != null)
		{
			m_MenuHub.Swipe(direction, m_StartPos[finger]);
		}
	}

	public void EndTouch(int finger)
	{
		m_Down[finger] = false;
		m_Swiped[finger] = false;

		// The menus rise again once the last finger is up.
		if (m_MenuHub != null && !IsAnyDown())
		{
			m_MenuHub.RaiseMenuUp = true;
		}
	}
	#endregion

	#region Private Methods
	private bool IsAnyDown()
	{
		for (int i = 0; i < m_Down.Length; i++)
		{
			if (m_Down[i])
			{
				return true;
			}
		}
		return false;
	}
	#endregion
}
