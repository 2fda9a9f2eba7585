using UnityEngine;

/// <summary>
/// Flies collected orbs from where they were collected to the HUD orb counter and credits them
/// (PlayerManager.IncreaseOrbs) when each flight lands. The orb counterpart of HudConsumableAdder.
/// </summary>
public class HudOrbAdder : MonoBehaviour
{
	#region Constants
	/// <summary>
	/// How long a landed flight still counts as an active increase sound.
	/// </summary>
	private const float INCREASE_SOUND_TIME = 0.25f;
	#endregion

	#region Serialized
	/// <summary>
	/// Sprite flown to the counter; without one the orbs are credited at once.
	/// </summary>
	[SerializeField]
	private GameObject orbPrefab;

	[SerializeField]
	private int poolCount = 20;

	[SerializeField]
	private float flightTime = 0.5f;
	#endregion

	#region Private
	private Flight[] m_Flights;
	private Vector3 m_TempVector;
	private bool m_Initialized;

	private class Flight
	{
		public GameObject sprite;
		public Vector3 start;
		public float value;
		public float timer;
		public bool flying;
		public float increaseTimer;
	}
	#endregion

	#region Properties
	/// <summary>
	/// True while any orb is still on its way to the counter.
	/// </summary>
	public bool Active
	{
		get { return ActiveCollectSounds() > 0; }
	}
	#endregion

	#region Public Methods
	public void Init()
	{
		if (m_Initialized)
		{
			return;
		}

		m_TempVector = new Vector3();
		m_Flights = new Flight[orbPrefab != null ? poolCount : 0];
		for (int i = 0; i < m_Flights.Length; i++)
		{
			m_Flights[i] = new Flight();
			m_Flights[i].sprite = (GameObject)Instantiate(orbPrefab);
			m_Flights[i].sprite.SetActive(false);
		}

		m_Initialized = true;
	}

	/// <summary>
	/// Reports the orbs to the missions and starts a flight of value orbs from the world point
	/// source. When no flight can be shown (no pool, all in flight, no player) the orbs are
	/// credited at once, so none are lost.
	/// </summary>
	public void CollectOrbs(float value, Vector3 source, bool enemySource)
	{
		Game.MissionManager.OrbCollected(value, enemySource);

		Flight flight = GetIdleFlight();
		if (flight == null || Game.PlayerManager.Player == null || Game.HudOrbs == null)
		{
			Game.PlayerManager.IncreaseOrbs(value);
			return;
		}

		// World point to the same screen spot in HUD space, at the HUD depth.
		m_TempVector = Game.SceneCameraMain.WorldToScreenPoint(source);
		m_TempVector = Game.HudCamera.ScreenToWorldPoint(m_TempVector);
		m_TempVector.z = HudConsumableAdder.DEPTH_MARGIN;

		flight.start = m_TempVector;
		flight.value = value;
		flight.timer = 0f;
		flight.flying = true;
		flight.sprite.transform.position = m_TempVector;
		flight.sprite.SetActive(true);
	}

	/// <summary>
	/// Lands every orb still in flight at once, so the crash banks them (PlayerScript.SetDestroyed).
	/// </summary>
	public void LandAll()
	{
		for (int i = 0; m_Flights != null && i < m_Flights.Length; i++)
		{
			if (m_Flights[i].flying)
			{
				Land(m_Flights[i]);
			}
		}
	}

	/// <summary>
	/// Orbs still flying; the collect sound gets quieter the more there are.
	/// </summary>
	public int ActiveCollectSounds()
	{
		int count = 0;
		for (int i = 0; m_Flights != null && i < m_Flights.Length; i++)
		{
			if (m_Flights[i].flying)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Flights that landed in the last INCREASE_SOUND_TIME seconds.
	/// </summary>
	public int ActiveIncreaseSounds()
	{
		int count = 0;
		for (int i = 0; m_Flights != null && i < m_Flights.Length; i++)
		{
			if (m_Flights[i].increaseTimer > 0f)
			{
				count++;
			}
		}
		return count;
	}
	#endregion

	#region Private Methods
	private void Update()
	{
		if (!m_Initialized || Game.Instance == null || Game.Paused)
		{
			return;
		}

		for (int i = 0; i < m_Flights.Length; i++)
		{
			Flight flight = m_Flights[i];
			if (flight.increaseTimer > 0f)
			{
				flight.increaseTimer -= Time.deltaTime;
			}

			if (!flight.flying)
			{
				continue;
			}

			flight.timer += Time.deltaTime;
			m_TempVector = Game.HudOrbs.transform.position;
			m_TempVector.z = HudConsumableAdder.DEPTH_MARGIN;
			float t = flightTime > 0f ? Mathf.Min(flight.timer / flightTime, 1f) : 1f;
			flight.sprite.transform.position = Vector3.Lerp(flight.start, m_TempVector, t);

			if (t >= 1f)
			{
				Land(flight);
			}
		}
	}

	private void Land(Flight flight)
	{
		flight.flying = false;
		flight.sprite.SetActive(false);

		// Counted among the increase sounds before the sound itself is played.
		flight.increaseTimer = INCREASE_SOUND_TIME;
		Game.PlayerManager.IncreaseOrbs(flight.value);
		Game.SoundManager.PlayOrbsIncrease();

		ParticleSystem effect = Game.PrefabParticles.GetOrbCollect();
		if (effect != null)
		{
			effect.transform.position = flight.sprite.transform.position;
			effect.randomSeed = (uint)Random.Range(0, int.MaxValue);
			effect.Play();
		}
	}

	private Flight GetIdleFlight()
	{
		for (int i = 0; m_Flights != null && i < m_Flights.Length; i++)
		{
			if (!m_Flights[i].flying)
			{
				return m_Flights[i];
			}
		}
		return null;
	}
	#endregion
}
