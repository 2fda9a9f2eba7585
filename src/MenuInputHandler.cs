using UnityEngine;

/// <summary>
/// Menu-scene input reader (menus and credits). Each frame it passes every finger to the
/// MenuTouchScript, turns a lifted finger into a MenuTap at its last point (ignored there while a
/// swipe is alive) and reports ScreenRelease when the last finger lifts.
/// </summary>
public class MenuInputHandler : MonoBehaviour
{
	#region Serialized
	[SerializeField]
	private MenuTouchScript touchScript;
	[SerializeField]
	private MenuResponderCollision responderCollision;
	#endregion

	#region Member data
	private Vector3[] m_Positions;
	private bool[] m_Down;
	private bool[] m_Seen;
	private bool m_Released = true;
	#endregion

	#region Unity Methods
	private void Awake()
	{
		m_Positions = new Vector3[InputHandler.MAX_TOUCH_COUNT];
		m_Down = new bool[InputHandler.MAX_TOUCH_COUNT];
		m_Seen = new bool[InputHandler.MAX_TOUCH_COUNT];
	}

	private void Update()
	{
		for (int i = 0; i < m_Seen.Length; ++i)
		{
			m_Seen[i] = false;
		}

		Touch[] touches = Input.touches;
		for (int i = 0; i < touches.Length; ++i)
		{
			int id = touches[i].fingerId;
			if (id < 0 || id >= m_Down.Length)
			{
				continue;
			}

			m_Seen[id] = true;
			TouchPhase phase = touches[i].phase;
			bool ended = phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
			ProcessTouch(id, new Vector3(touches[i].position.x, touches[i].position.y, 0f), ended);
		}

		// A finger that vanished from the list without an end event is lifted where it was last.
		bool anyDown = false;
		for (int i = 0; i < m_Down.Length; ++i)
		{
			if (m_Down[i] && !m_Seen[i])
			{
				ProcessTouch(i, m_Positions[i], true);
			}
			anyDown |= m_Down[i];
		}

		if (!anyDown && !m_Released && responderCollision != null)
		{
			responderCollision.ScreenRelease();
		}
		m_Released = !anyDown;
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// True while no finger is on the screen.
	/// </summary>
	public bool IsReleased()
	{
		return m_Released;
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// A begin for a finger already down counts as a move and an end for a finger not down is
	/// dropped, so held or repeated phases never start or end a touch twice.
	/// </summary>
	private void ProcessTouch(int id, Vector3 position, bool ended)
	{
		if (!m_Down[id])
		{
			if (ended)
			{
				return;
			}

			m_Down[id] = true;
			m_Positions[id] = position;
			if (touchScript != null)
			{
				touchScript.StartTouch(id, position);
			}
			return;
		}

		Vector2 delta = new Vector2(position.x - m_Positions[id].x, position.y - m_Positions[id].y);
		m_Positions[id] = position;
		if ((delta.x != 0f || delta.y != 0f) && touchScript != null)
		{
			touchScript.UpdateTouch(id, position, delta);
		}

		if (ended)
		{
			m_Down[id] = false;
			// The tap goes first, while the touch script still knows whether this finger swiped.
			if (responderCollision != null)
			{
				responderCollision.MenuTap(position);
			}
			if (touchScript != null)
			{
				touchScript.EndTouch(id);
			}
		}
	}
	#endregion
}
