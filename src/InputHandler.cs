using UnityEngine;

/// <summary>
/// Reads the touches and the tilt each frame. Every finger's begin, move and end goes to the
/// in-game touch script (Game.TouchControlScript) and to the level, which uses taps in the intro;
/// its phase goes to the debug controls overlay.
/// </summary>
public class InputHandler : MonoBehaviour
{
	#region Type Definitions
	/// <summary>
	/// Length of every per-finger array; fingers with a higher id are ignored.
	/// </summary>
	public const int MAX_TOUCH_COUNT = 10;

	/// <summary>
	/// One finger as the touch scripts see it: screen position, movement since its last event and
	/// whether this event lifts it.
	/// </summary>
	public class TouchE
	{
		public int fingerID;
		public Vector3 position;
		public Vector2 delta;
		public bool isEnded;
	}
	#endregion

	#region Member data
	private TouchE[] m_Touches;
	private bool[] m_Down;
	private bool[] m_Seen;
	private float m_TiltX;
	private Vector3 m_TiltDirection;
	#endregion

	#region Properties
	/// <summary>
	/// Unit x direction of the tilt (zero when level), scaled by |GetTiltX()| by the player.
	/// </summary>
	public Vector3 TiltDirection
	{
		get { return m_TiltDirection; }
	}
	#endregion

	#region Unity Methods
	private void Awake()
	{
		m_Touches = new TouchE[MAX_TOUCH_COUNT];
		m_Down = new bool[MAX_TOUCH_COUNT];
		m_Seen = new bool[MAX_TOUCH_COUNT];

		for (int i = 0; i < MAX_TOUCH_COUNT; ++i)
		{
			m_Touches[i] = new TouchE();
			m_Touches[i].fingerID = i;
		}

		m_TiltDirection = Vector3.zero;
	}

	private void Update()
	{
		UpdateTilt();

		// Only the Game's own handler dispatches, so a second handler in the scene (or one in a
		// scene without Game) never doubles the touches.
		if (Game.Instance == null || Game.InputHandler != this || Game.Level == null)
		{
			return;
		}

		for (int i = 0; i < MAX_TOUCH_COUNT; ++i)
		{
			m_Seen[i] = false;
		}

		Touch[] touches = Input.touches;
		for (int i = 0; i < touches.Length; ++i)
		{
			int id = touches[i].fingerId;
			if (id < 0 || id >= MAX_TOUCH_COUNT)
			{
				continue;
			}

			m_Seen[id] = true;
			TouchPhase phase = touches[i].phase;
			bool ended = phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
			ProcessTouch(id, new Vector3(touches[i].position.x, touches[i].position.y, 0f), ended);
		}

		// A finger that vanished from the list without an end event is lifted where it was last.
		for (int i = 0; i < MAX_TOUCH_COUNT; ++i)
		{
			if (m_Down[i] && !m_Seen[i])
			{
				ProcessTouch(i, m_Touches[i].position, true);
			}
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Accelerometer x from -1 (tilted left) to 1 (tilted right).
	/// </summary>
	public float GetTiltX()
	{
		return m_TiltX;
	}
	#endregion

	#region Private Methods
	private void UpdateTilt()
	{
		m_TiltX = Mathf.Clamp(Input.acceleration.x, -1f, 1f);

		m_TiltDirection = Vector3.zero;
		if (m_TiltX > 0f)
		{
			m_TiltDirection.x = 1f;
		}
		else if (m_TiltX < 0f)
		{
			m_TiltDirection.x = -1f;
		}
	}

	/// <summary>
	/// A begin for a finger already down counts as a move, and an end for a finger not down is
	/// dropped, so held or repeated phases never start or end a touch twice. A finger that moved
	/// since its last event gets an update before its end.
	/// </summary>
	private void ProcessTouch(int id, Vector3 position, bool ended)
	{
		TouchE touch = m_Touches[id];
		TouchControlScript touchScript = Game.TouchControlScript;

		if (!m_Down[id])
		{
			if (ended)
			{
				return;
			}

			m_Down[id] = true;
			touch.position = position;
			touch.delta = Vector2.zero;
			touch.isEnded = false;

			Game.DebugControls.SetTouch(EDebugControlsTouch.Down);
			if (touchScript != null)
			{
				touchScript.StartTouch(touch);
			}
			Game.Level.UpdateTouch(touch);
			return;
		}

		touch.delta = new Vector2(position.x - touch.position.x, position.y - touch.position.y);
		touch.position = position;
		touch.isEnded = false;

		if (touch.delta.x != 0f || touch.delta.y != 0f)
		{
			Game.DebugControls.SetTouch(EDebugControlsTouch.Move);
			if (touchScript != null)
			{
				touchScript.UpdateTouch(touch);
			}
			Game.Level.UpdateTouch(touch);
		}

		if (ended)
		{
			m_Down[id] = false;
			touch.delta = Vector2.zero;
			touch.isEnded = true;

			Game.DebugControls.SetTouch(EDebugControlsTouch.Release);
			if (touchScript != null)
			{
				touchScript.EndTouch(touch);
			}
			Game.Level.UpdateTouch(touch);
		}
	}
	#endregion
}
