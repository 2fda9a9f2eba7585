/*
 * Shows the current mission on the HUD as a slider element. Open resets completion, sets the
 * action text, uses the centre counter for Distance missions and the side counter for all other
 * types, and turns on the target's icon, plus a forbid sign for NoCollect and NoUse. Progress
 * arrives by two routes. Update recomputes the remaining distance for Distance, NoCollect and
 * NoUse missions from the distance traveled since Open, while callers use DecreaseCount for
 * counted missions. Both routes clamp at 0 and set IsCompleted when the value reaches 0.
 */
using UnityEngine;

public class HudMissionStatus : SliderElement
{
	[SerializeField]
	private GameObject iconOrb;

	[SerializeField]
	private GameObject iconCar;

	[SerializeField]
	private GameObject iconCopter;

	[SerializeField]
	private GameObject iconChaser;

	[SerializeField]
	private GameObject iconInterceptor;

	[SerializeField]
	private GameObject iconTrain;

	[SerializeField]
	private GameObject iconBomb;

	[SerializeField]
	private GameObject iconBoost;

	[SerializeField]
	private GameObject iconDrone;

	[SerializeField]
	private GameObject iconMagnet;

	[SerializeField]
	private GameObject iconMultiplier;

	[SerializeField]
	private GameObject iconShield;

	[SerializeField]
	private GameObject forbidSignIcon;

	[SerializeField]
	private tk2dTextMesh textAction;

	[SerializeField]
	private SysFontText textSysAction;

	[SerializeField]
	private HudCounter counterCenter;

	[SerializeField]
	private HudCounter counterSide;

	private EMissionType m_MissionType;

	/// <summary>
	/// The distance traveled when Open ran; subtracting it means only distance covered since then
	/// counts toward the mission.
	/// </summary>
	private int m_PlayerStartDistance;

	private GameObject[] m_ObjectDistanceCenter;

	private GameObject[] m_ObjectDistanceSide;

	/// <summary>
	/// The amount remaining for counted missions. For the distance-based types it stays at the
	/// mission total, and Update derives the remaining value from it.
	/// </summary>
	private int m_Count;

	private bool m_Completed;

	public bool IsCompleted => m_Completed;

	protected override void Start()
	{
		textAction.gameObject.SetActive(value: false);
		base.Start();
		// Hidden until a mission opens (MissionManager.Activate, which promo mode never calls, hides it too).
		SetFade(false, true);
	}

	protected override void Update()
	{
		if (Visible)
		{
			switch (m_MissionType)
			{
			case EMissionType.Distance:
			case EMissionType.NoCollect:
			case EMissionType.NoUse:
			{
				// Example: count 1000, opened at 200 and now at 700 gives traveled 500 and
				// remaining 500.
				int traveled = (int)Game.Level.TraveledDistance - m_PlayerStartDistance;
				int remaining = m_Count - traveled;
				if (remaining < 0)
				{
					remaining = 0;
				}
				UpdateValue(remaining);
				if (remaining == 0)
				{
					m_Completed = true;
				}
				break;
			}
			}
		}
		base.Update();
	}

	/// <summary>
	/// Ignored once the count is 0, so extra calls change nothing.
	/// </summary>
	public void DecreaseCount()
	{
		if (m_Count > 0)
		{
			m_Count--;
			UpdateValue(m_Count);
			if (m_Count == 0)
			{
				m_Completed = true;
			}
		}
	}

	/// <summary>
	/// Subtracts a batch and clamps the result: 3 left minus 5 gives 0, which marks the mission
	/// completed.
	/// </summary>
	public void DecreaseCount(int decrease)
	{
		if (m_Count > 0)
		{
			m_Count -= decrease;
			if (m_Count < 0)
			{
				m_Count = 0;
			}
			UpdateValue(m_Count);
			if (m_Count == 0)
			{
				m_Completed = true;
			}
		}
	}

	public void Open(Mission mission)
	{
		m_Completed = false;
		EMissionType type = mission.type;
		EMissionTarget target = mission.target;
		int count = mission.count;
		m_MissionType = type;
		m_Count = count;
		string actionText = type switch
		{
			EMissionType.Collect => TextData.GetText("TID_COLLECT"), 
			EMissionType.Use => TextData.GetText("TID_USE"), 
			EMissionType.Distance => TextData.GetText("TID_TRAVEL"), 
			EMissionType.Dodge => TextData.GetText("TID_DODGE"), 
			EMissionType.Kill => TextData.GetText("TID_DESTROY"), 
			EMissionType.NoCollect => TextData.GetText("TID_NO_COLLECT"), 
			EMissionType.NoUse => TextData.GetText("TID_NO_USE"), 
			_ => string.Empty, 
		};
		textSysAction.Text = actionText;
		m_PlayerStartDistance = (int)Game.Level.TraveledDistance;
		// Both counters are hidden before one is enabled, because UpdateValue picks its target by
		// whichever counter is active.
		HideCounters();
		switch (type)
		{
		case EMissionType.Distance:
			counterCenter.gameObject.SetActive(value: true);
			break;
		default:
			counterSide.gameObject.SetActive(value: true);
			break;
		}
		UpdateValue(count);
		// Clears every icon and the forbid sign left over from a previous mission.
		HideIcons();
		if (type == EMissionType.NoCollect || type == EMissionType.NoUse)
		{
			forbidSignIcon.SetActive(value: true);
		}
		switch (target)
		{
		case EMissionTarget.Orb:
			iconOrb.SetActive(value: true);
			break;
		case EMissionTarget.Car:
			iconCar.SetActive(value: true);
			break;
		case EMissionTarget.Copter:
			iconCopter.SetActive(value: true);
			break;
		case EMissionTarget.Chaser:
			iconChaser.SetActive(value: true);
			break;
		case EMissionTarget.Interceptor:
			iconInterceptor.SetActive(value: true);
			break;
		case EMissionTarget.Train:
			iconTrain.SetActive(value: true);
			break;
		case EMissionTarget.Powerup:
		{
			EConsumableType powerUp = mission.powerUp;
			switch (powerUp)
			{
			case EConsumableType.Bomb:
				iconBomb.SetActive(value: true);
				break;
			case EConsumableType.Boost:
				iconBoost.SetActive(value: true);
				break;
			case EConsumableType.Drone:
				iconDrone.SetActive(value: true);
				break;
			case EConsumableType.Magnet:
				iconMagnet.SetActive(value: true);
				break;
			case EConsumableType.Multiplier:
				iconMultiplier.SetActive(value: true);
				break;
			// Shield is matched here in the default branch; any other power-up type leaves no
			// target icon shown.
			default:
				if (powerUp == EConsumableType.Shield)
				{
					iconShield.SetActive(value: true);
				}
				break;
			}
			break;
		}
		}
		SetFade(fadeIn: true);
	}

	private void HideIcons()
	{
		iconOrb.SetActive(value: false);
		iconCar.SetActive(value: false);
		iconCopter.SetActive(value: false);
		iconChaser.SetActive(value: false);
		iconInterceptor.SetActive(value: false);
		iconTrain.SetActive(value: false);
		iconBomb.SetActive(value: false);
		iconBoost.SetActive(value: false);
		iconDrone.SetActive(value: false);
		iconMagnet.SetActive(value: false);
		iconMultiplier.SetActive(value: false);
		iconShield.SetActive(value: false);
		forbidSignIcon.SetActive(value: false);
	}

	private void HideCounters()
	{
		counterCenter.gameObject.SetActive(value: false);
		counterSide.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Writes to whichever counter is active, checking the centre counter first. The side counter
	/// plays its scale effect only when its SetValue returns true, the value is above 0, and the
	/// mission is not Distance, NoCollect or NoUse.
	/// </summary>
	private void UpdateValue(int value)
	{
		if (counterCenter.gameObject.activeSelf)
		{
			counterCenter.SetValue(value);
		}
		else if (counterSide.gameObject.activeSelf && counterSide.SetValue(value) && value > 0 && m_MissionType != EMissionType.Distance && m_MissionType != EMissionType.NoCollect && m_MissionType != EMissionType.NoUse)
		{
			counterSide.ShowScale();
		}
	}
}
