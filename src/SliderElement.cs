using UnityEngine;

/// <summary>
/// HUD element that slides between its placed (shown) position and a hidden position off screen.
/// Start records both; until then SettingPositions is true and callers wait for it.
/// </summary>
public class SliderElement : MonoBehaviour
{
	#region Serialized
	/// <summary>
	/// Offset from the shown to the hidden position. Its y is mirrored for elements placed below
	/// the screen centre, so top parts leave upwards and bottom parts downwards.
	/// </summary>
	[SerializeField]
	private Vector3 hiddenOffset = new Vector3(0f, 400f, 0f);

	[SerializeField]
	private float slideTime = 0.3f;
	#endregion

	#region Member data
	private Transform m_MyTransform;
	private Vector3 m_ShownPosition;
	private Vector3 m_HiddenPosition;
	private Vector3 m_SlideStart;
	private Vector3 m_SlideGoal;
	private float m_SlideTimer;
	private bool m_SettingPositions = true;
	private ETransitionState m_State = ETransitionState.Visible;
	#endregion

	#region Properties
	public bool SettingPositions
	{
		get { return m_SettingPositions; }
	}

	public ETransitionState State
	{
		get { return m_State; }
	}

	/// <summary>
	/// True unless fully hidden, so also while sliding in or out.
	/// </summary>
	public bool Visible
	{
		get { return m_State != ETransitionState.Hidden; }
	}
	#endregion

	#region Unity Methods
	protected virtual void Start()
	{
		SetPositions();
	}

	protected virtual void Update()
	{
		if (m_State != ETransitionState.MovingIn && m_State != ETransitionState.MovingOut)
		{
			return;
		}

		m_SlideTimer += Time.deltaTime;
		if (m_SlideTimer >= slideTime)
		{
			m_SlideTimer = slideTime;
		}

		float t = slideTime > 0f ? m_SlideTimer / slideTime : 1f;
		m_MyTransform.localPosition = Vector3.Lerp(m_SlideStart, m_SlideGoal, t);

		if (t >= 1f)
		{
			m_State = (m_State == ETransitionState.MovingIn) ? ETransitionState.Visible : ETransitionState.Hidden;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Slides in (fadeIn) or out from wherever the element is now; immediate jumps to the end.
	/// A request for the state already reached or being reached is ignored.
	/// </summary>
	public void SetFade(bool fadeIn, bool immediate = false)
	{
		SetPositions();

		if (immediate)
		{
			m_MyTransform.localPosition = fadeIn ? m_ShownPosition : m_HiddenPosition;
			m_State = fadeIn ? ETransitionState.Visible : ETransitionState.Hidden;
			return;
		}

		if (fadeIn && (m_State == ETransitionState.Visible || m_State == ETransitionState.MovingIn))
		{
			return;
		}
		if (!fadeIn && (m_State == ETransitionState.Hidden || m_State == ETransitionState.MovingOut))
		{
			return;
		}

		m_SlideStart = m_MyTransform.localPosition;
		m_SlideGoal = fadeIn ? m_ShownPosition : m_HiddenPosition;
		m_SlideTimer = 0f;
		m_State = fadeIn ? ETransitionState.MovingIn : ETransitionState.MovingOut;
	}
	#endregion

	#region Private Methods
	private void SetPositions()
	{
		if (!m_SettingPositions)
		{
			return;
		}

		m_MyTransform = gameObject.transform;
		m_ShownPosition = m_MyTransform.localPosition;
		m_HiddenPosition = m_ShownPosition + hiddenOffset;
		if (m_ShownPosition.y < 0f)
		{
			m_HiddenPosition.y = m_ShownPosition.y - hiddenOffset.y;
		}

		m_SettingPositions = false;
	}
	#endregion
}
