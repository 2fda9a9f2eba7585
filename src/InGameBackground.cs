/*
 * Spawns pooled background objects around a background camera and rotates that camera by the
 * offsets passed to ApplyCameraRotation. Activate creates the lists through Init, picks the Tunnel
 * or Open area and spawns a first batch, so it has to run before Update reaches UpdateObjects or
 * before RemoveBeforeSwitch is used. Each frame, UpdateObjects notices when the area no longer
 * matches tunnelSegments.Active, waits, switches the area and spawns a new faded-in batch. It also
 * drops objects that have deactivated and spawns single objects on a timer scaled by speed.
 * SetRandomObjectPos places each object on an arc at a depth, drawing from shuffled lists of 11
 * evenly spaced steps so that no step repeats until the list is empty and refilled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps crystals (tunnel) and asteroids (open space) spawning around the track and turns the
/// background camera to follow the player's camera.
/// </summary>
public class InGameBackground : MonoBehaviour
{
    #region Enums

    /// <summary>
    /// Tunnel spawns the Datablock object types and Open spawns the BigAsteroid types, as chosen in
    /// AddObject.
    /// </summary>
    private enum EBackgroundArea
    {
        Tunnel = 0,
        Open = 1
    }

    #endregion

    #region Constants

    /// <summary>
    /// Sizes of the first batch spawned when an area starts; the intro counts apply only to the
    /// batch spawned during the intro.
    /// </summary>
    private static int INTRO_TUNNEL_AREA_OBJECT_COUNT = 3;
    private static int INTRO_OPEN_AREA_OBJECT_COUNT = 40;
    private static int TUNNEL_AREA_OBJECT_COUNT = 4;
    private static int OPEN_AREA_OBJECT_COUNT = 80;

    /// <summary>
    /// Depth ranges, each split into 11 evenly spaced values by SetRandomObjectPos; intro objects
    /// use -600 up to the asteroid maximum of 1100.
    /// </summary>
    private static float INTRO_OBJECT_MIN_POS_Z = -600f;
    private static float ASTEROID_MIN_POS_Z = 100f;
    private static float ASTEROID_MAX_POS_Z = 1100f;
    private static float CRYSTAL_MIN_POS_Z = 150f;
    private static float CRYSTAL_MAX_POS_Z = 600f;

	private static float POPULATE_WAIT_TIME;

    #endregion

    #region Serialized variables

	[SerializeField]
    private bool credits = false;

	[SerializeField]
    private TunnelSegments tunnelSegments = null;

	[SerializeField]
    private PrefabBackgroundObjects prefabBackgroundObjects = null;

	[SerializeField]
	private Camera m_BackgroundCamera = null;

	[SerializeField]
	private Vector3 m_OriginalCameraAngle = Vector3.zero;

    #endregion

    #region Private variables

    /// <summary>
    /// True until Init has created the lists, so repeated Activate calls reuse the same lists.
    /// </summary>
    private bool m_Init = true;
	/// <summary>
	/// Area whose objects are currently being spawned; it can lag behind tunnelSegments.Active
	/// while a switch is pending.
	/// </summary>
	private EBackgroundArea m_CurrentBackgroundArea = EBackgroundArea.Tunnel;
	private List<BackgroundObject> m_ActiveObjects = null;
	private Transform m_CameraTransform = null;
	/// <summary>
	/// Last Euler angles written to the camera, used to skip rewriting an unchanged rotation.
	/// </summary>
	private Vector3 m_PreviousAngle = Vector3.zero;
	/// <summary>
	/// Scratch vector that also carries the spawn position from SetRandomObjectPos to AddObject, so
	/// it must not be changed between those two calls.
	/// </summary>
	private Vector3 m_TempVector = Vector3.zero;
	private Vector3 m_PosVector1 = Vector3.zero;
	private Vector3 m_PosVector2 = Vector3.zero;
	/// <summary>
	/// Shuffled pools of remaining steps; an entry is removed when used and the pool is refilled
	/// once it is empty.
	/// </summary>
	private List<float> m_RandomPosIntroZ = null;
	private List<float> m_RandomPosAsteroidZ = null;
	private List<float> m_RandomPosCrystalZ = null;
	private List<int> m_RandomPosMargin = null;
	private List<int> m_RandomSlerpFraction = null;
    private List<int> m_RandomTypes = null;
    private float m_ObjectTimer = 0f;
	private float m_PopulateWaitTimer = 0f;
	/// <summary>
	/// Set on the first frame the area and the tunnel state disagree; while it is set,
	/// m_PopulateWaitTimer counts down to the switch.
	/// </summary>
	private bool m_PopulateAreaObjects = false;
	/// <summary>
	/// True only for the first batch of an intro; AddInitialAreaObjects clears it once that batch
	/// is spawned.
	/// </summary>
	private bool m_SpawnIntroObjects = false;
	/// <summary>
	/// Alternates on every spawn while the tunnel is inactive, so objects switch between the upper
	/// arc and the mirrored lower arc.
	/// </summary>
	private bool m_AsteroidTopPos = false;

    #endregion

    #region Public methods

    public void Activate()
    {
		if (!Tuner.EnableBackgroundObjects)
		{
			gameObject.SetActive(false);
			return;
		}

        Init();

		// Credits take precedence over the intro, and the intro takes precedence over the live
		// tunnel state.
		if (credits)
		{
			m_CurrentBackgroundArea = EBackgroundArea.Tunnel;
			m_SpawnIntroObjects = false;
		}
		else if (Game.Intro)
		{
			m_CurrentBackgroundArea = EBackgroundArea.Open;
			m_SpawnIntroObjects = true;
		}
		else if (tunnelSegments.Active)
		{
			m_CurrentBackgroundArea = EBackgroundArea.Tunnel;
			m_SpawnIntroObjects = false;
		}
		else
		{ 
			m_CurrentBackgroundArea = EBackgroundArea.Open;
			m_SpawnIntroObjects = false;
		}

		// The first spawn in open space uses the upper arc.
		m_AsteroidTopPos = true;
		AddInitialAreaObjects(false);
    }

    #endregion

    #region Unity methods

	private void Init()
	{
		if (m_Init)
		{
			m_CameraTransform = m_BackgroundCamera.transform;
			m_ActiveObjects = new List<BackgroundObject>();
			m_PreviousAngle = new Vector3();
			m_TempVector = new Vector3();
			m_PosVector1 = new Vector3();
			m_PosVector2 = new Vector3();
			m_RandomPosIntroZ = new List<float>();
			m_RandomPosAsteroidZ = new List<float>();
			m_RandomPosCrystalZ = new List<float>();
			m_RandomPosMargin = new List<int>();
			m_RandomSlerpFraction = new List<int>();
			m_RandomTypes = new List<int>();

			m_RandomPosIntroZ.Clear();
			m_RandomPosAsteroidZ.Clear();
			m_RandomPosCrystalZ.Clear();
			m_RandomPosMargin.Clear();
			m_RandomSlerpFraction.Clear();

			m_PreviousAngle.x = m_OriginalCameraAngle.x;
			m_PreviousAngle.y = m_OriginalCameraAngle.y;
			m_PreviousAngle.z = m_OriginalCameraAngle.z;

			m_Init = false;
		}
	}

	public void RemoveBeforeSwitch()
	{
		if (!Tuner.EnableBackgroundObjects)
		{
			return;
		}

		// The tunnel state is read once, so every object is judged against the same state: Crystal
		// objects are flagged while the tunnel is active, Asteroid objects otherwise.
		bool tunnelActive = tunnelSegments.Active;

		foreach (BackgroundObject backgroundObject in m_ActiveObjects)
		{
			if (tunnelActive)
			{
				if(backgroundObject.ObjectType == EBackgroundObjectType.Crystal)
				{
					backgroundObject.SetRemoveBeforeSwitch();
				}
			}
			else if (backgroundObject.ObjectType == EBackgroundObjectType.Asteroid)
			{
				backgroundObject.SetRemoveBeforeSwitch();
			}
		}
	}

	public void ReturnAll()
	{
		if (!Tuner.EnableBackgroundObjects)
		{
			return;
		}

		if (m_ActiveObjects != null)
		{
			// Returns each object to its pool and empties the list, so nothing returned is left
			// tracked.
			while (m_ActiveObjects.Count > 0)
			{
				m_ActiveObjects[0].ReturnObject();
				m_ActiveObjects.RemoveAt(0);
			}
		}
	}

	private void Update()
	{
		if (!prefabBackgroundObjects.IsAvailable())
		{
			return;
		}

		if (!CanUpdate())
		{
			return;
		}

        UpdateObjects();
    }

    #endregion

    #region Support methods

	public void ApplyCameraRotation(float angleX, float angleY, float angleZ)
	{
		if (!Tuner.EnableBackgroundObjects)
		{
			return;
		}

		// The rotation is written only when original angle plus offset differs from the last
		// written value. Example: an original of (10, 0, 0) with offsets (0, 5, 0) gives Euler
		// (10, 5, 0).
		if ((m_PreviousAngle.x != (m_OriginalCameraAngle.x + angleX)) || (m_PreviousAngle.y != (m_OriginalCameraAngle.y + angleY)) || (m_PreviousAngle.z != (m_OriginalCameraAngle.z + angleZ)))
		{
			m_TempVector = m_OriginalCameraAngle;
			m_TempVector.x += angleX;
			m_TempVector.y += angleY;
			m_TempVector.z += angleZ;
			m_PreviousAngle = m_TempVector;

			m_CameraTransform.rotation = Quaternion.Euler(m_TempVector);
		}
	}

    private void UpdateObjects()
    {
		// On the first mismatched frame the wait is armed, and later frames count it down. When it
		// runs out, the area switches, a faded-in batch is spawned and the spawn timer is reset to
		// the new area's range.
		if (m_CurrentBackgroundArea == EBackgroundArea.Tunnel && !tunnelSegments.Active)
		{
			if (m_PopulateAreaObjects)
			{
				m_PopulateWaitTimer -= Time.deltaTime;
				if (m_PopulateWaitTimer <= 0f)
				{
					m_CurrentBackgroundArea = EBackgroundArea.Open;
					AddInitialAreaObjects(true);
					m_ObjectTimer = UnityEngine.Random.Range(0.15f, 0.6f);
					m_PopulateAreaObjects = false;
				}
			}
			else
			{
				m_PopulateAreaObjects = true;
				m_PopulateWaitTimer = POPULATE_WAIT_TIME;
			}
		}
		else if (m_CurrentBackgroundArea == EBackgroundArea.Open && tunnelSegments.Active)
		{
			if (m_PopulateAreaObjects)
			{
				m_PopulateWaitTimer -= Time.deltaTime;
				if (m_PopulateWaitTimer <= 0f)
				{
					m_CurrentBackgroundArea = EBackgroundArea.Tunnel;
					AddInitialAreaObjects(true);
					m_ObjectTimer = UnityEngine.Random.Range(3f, 6f);
					m_PopulateAreaObjects = false;
				}
			}
			else
			{
				m_PopulateAreaObjects = true;
				m_PopulateWaitTimer = POPULATE_WAIT_TIME;
			}
		}

        // Refresh the list of active background objects
        int count = 0;
        // The index only advances when an object is kept, because RemoveAt shifts the next object
        // into the current slot.
        while (count < m_ActiveObjects.Count)
        {
            BackgroundObject backgroundObject = m_ActiveObjects[count];
            if (!backgroundObject.gameObject.activeSelf)
            {
                m_ActiveObjects.RemoveAt(count);
            }
            else
            {
                ++count;
            }
        }
		        
		// Single spawns happen only while the area matches the tunnel state, so none are spawned
		// during a pending switch.
		if ((m_CurrentBackgroundArea == EBackgroundArea.Tunnel && tunnelSegments.Active) || (m_CurrentBackgroundArea == EBackgroundArea.Open && !tunnelSegments.Active))
		{
            if (credits)
            {
                m_ObjectTimer -= (Time.deltaTime * Tuner.CreditsTunnelSpeed);
            }
            else
            {
			    // The timer falls by deltaTime times the factor, so a factor of 0.5 makes a 4
			    // second timer last 8 seconds.
			    m_ObjectTimer -= (Time.deltaTime * Game.SpeedManager.SpeedPercentage);
            }

            // Tunnel spawns come every 3 to 6 timer seconds and open-space spawns every 0.15 to
            // 0.6.
            if (m_ObjectTimer <= 0f)
			{
				if (tunnelSegments.Active)
				{
					m_ObjectTimer = UnityEngine.Random.Range(3f, 6f);
				}
				else
				{
					m_ObjectTimer = UnityEngine.Random.Range(0.15f, 0.6f);
				}
				AddObject(true, false);
			}
		}
    }

    private void AddInitialAreaObjects(bool fadeIn)
    {
        int areaObjectCount = 0;

        if (credits)
        {
            areaObjectCount = TUNNEL_AREA_OBJECT_COUNT;
        }
        else if (m_CurrentBackgroundArea == EBackgroundArea.Tunnel)
        {
            if (Game.Intro && m_SpawnIntroObjects)
            {
                areaObjectCount = INTRO_TUNNEL_AREA_OBJECT_COUNT;
            }
            else
            {
                areaObjectCount = TUNNEL_AREA_OBJECT_COUNT;
            }
        }
        else if (m_CurrentBackgroundArea == EBackgroundArea.Open)
        {
            if (Game.Intro && m_SpawnIntroObjects)
            {
                areaObjectCount = INTRO_OPEN_AREA_OBJECT_COUNT;
            }
            else
            {
                areaObjectCount = OPEN_AREA_OBJECT_COUNT;
            }
        }

        // AddObject can spawn nothing when the pool has no free object, so a batch may come out
        // smaller than the count.
        for (int index = 0; index < areaObjectCount; ++index)
        {
            AddObject(fadeIn, true);
        }

        m_SpawnIntroObjects = false;
    }

    private void AddObject(bool fadeIn, bool areaStart)
    {
        // Determine list of types to randomly select from, according to the background area
        m_RandomTypes.Clear();
		if (m_CurrentBackgroundArea == EBackgroundArea.Tunnel)
		{
            // Every integer from the first to the last member is added, so these enum members must
            // be contiguous.
            for (int index = (int)EBackgroundObject.Datablock1; index <= (int)EBackgroundObject.Datablock3; ++index)
			{
                m_RandomTypes.Add(index);
			}
		}
		else
		{
            for (int index = (int)EBackgroundObject.BigAsteroid1; index <= (int)EBackgroundObject.BigAsteroid3; ++index)
            {
                m_RandomTypes.Add(index);
            }
		}

        // Select and retrieve an unavailable object to process
        BackgroundObject randomBackgroundObject = null;
        // Candidate types are drawn without replacement, so each type is asked of the pool at most
        // once. If no type has a free object, nothing is spawned.
        for(int index = 0; index < m_RandomTypes.Count; ++index)
        {
            int add = UnityEngine.Random.Range(0, m_RandomTypes.Count);
            EBackgroundObject type = (EBackgroundObject) m_RandomTypes[add];
            m_RandomTypes.RemoveAt(add);

            randomBackgroundObject = prefabBackgroundObjects.GetObject(type);
            if (randomBackgroundObject != null)
            {
                break;
            }
        }

        if(randomBackgroundObject != null)
		{
            // The position is written to m_TempVector, which Activate then receives.
            SetRandomObjectPos(fadeIn, areaStart);
            randomBackgroundObject.Activate(m_TempVector, fadeIn);
            m_ActiveObjects.Add(randomBackgroundObject);
        }
    }

	private void SetRandomObjectPos(bool fadeIn, bool areaStart)
	{
		float interval = 0f;
		float pos = 0f;
		int key = 0;
		float randomPosZ = 0f;
		bool introObject = false;

		// Intro placement applies only to first-batch spawns during the intro outside the credits.
		if (!credits && Game.Intro && areaStart && m_SpawnIntroObjects)
		{
			introObject = true;
		}

		// Find random Z position
		if (introObject)
		{
			// The pool holds 11 values from -600 to 1100 in steps of 170.
			if (m_RandomPosIntroZ.Count == 0)
			{
				float minPos = INTRO_OBJECT_MIN_POS_Z;
				float maxPos = ASTEROID_MAX_POS_Z;
				interval = maxPos - minPos;
				pos = interval / 10f;

				for (int index = 0; index <= 10; ++index)
				{
					float value = minPos + (index * pos);
					m_RandomPosIntroZ.Add(value);
				}

				ShuffleFloat(m_RandomPosIntroZ);
			}

			if (m_RandomPosIntroZ.Count == 1)
			{
				key = 0;
			}
			else
			{
				key = UnityEngine.Random.Range(0, m_RandomPosIntroZ.Count);
			}
			randomPosZ = m_RandomPosIntroZ[key];
			m_RandomPosIntroZ.RemoveAt(key);
		}
		else if (tunnelSegments.Active)
		{
			// The pool holds 11 values from 150 to 600 in steps of 45.
			if (m_RandomPosCrystalZ.Count == 0)
			{
				float minPos = CRYSTAL_MIN_POS_Z;
				float maxPos = CRYSTAL_MAX_POS_Z;
				interval = maxPos - minPos;
				pos = interval / 10f;

				for (int index = 0; index <= 10; ++index)
				{
					float value = minPos + (index * pos);
					m_RandomPosCrystalZ.Add(value);
				}

				ShuffleFloat(m_RandomPosCrystalZ);
			}

			key = 0;
			if (m_RandomPosCrystalZ.Count == 1)
			{
				key = 0;
			}
			else
			{
				key = UnityEngine.Random.Range(0, m_RandomPosCrystalZ.Count);
			}
			randomPosZ = m_RandomPosCrystalZ[key];
			m_RandomPosCrystalZ.RemoveAt(key);
		}
		else
		{
			// The pool holds 11 values from 100 to 1100 in steps of 100.
			if (m_RandomPosAsteroidZ.Count == 0)
			{
				float minPos = ASTEROID_MIN_POS_Z;
				float maxPos = ASTEROID_MAX_POS_Z;
				interval = maxPos - minPos;
				pos = interval / 10f;

				for (int index = 0; index <= 10; ++index)
				{
					float value = minPos + (index * pos);
					m_RandomPosAsteroidZ.Add(value);
				}

				ShuffleFloat(m_RandomPosAsteroidZ);
			}

			key = 0;
			if (m_RandomPosAsteroidZ.Count == 1)
			{
				key = 0;
			}
			else
			{
				key = UnityEngine.Random.Range(0, m_RandomPosAsteroidZ.Count);
			}
			randomPosZ = m_RandomPosAsteroidZ[key];
			m_RandomPosAsteroidZ.RemoveAt(key);
		}

		// Faded-in objects start farther out at positive depths (300 becomes 600) and closer to
		// zero at negative ones (-600 becomes -300); zero is unchanged.
		if (fadeIn)
		{
			if (randomPosZ > 0f)
			{
				randomPosZ *= 2;
			}
			else if (randomPosZ < 0f)
			{
				randomPosZ /= 2;
			}
		}

		// Set Vector1 and Vector2
		float xPos = 0f;
		float yPos = 0f;
		float zPos = 0f;
		if (tunnelSegments.Active)
		{
			xPos = 26f;
			yPos = 30f;
			zPos = 45f;
		}
		else
		{
			xPos = 26f;
			yPos = 15f;
			zPos = 100f;

			if (!tunnelSegments.Active && (!m_AsteroidTopPos))
			{
				xPos = 60f;
			}
		}
		// zPos here is only the top of the margin range: the step is (zPos - yPos) / 10, which is
		// 1.5 in the tunnel and 8.5 in open space.
		interval = zPos - yPos;
		pos = interval / 10;

		// Suffle pos margin
		if (m_RandomPosMargin.Count == 0)
		{
			for (int posIndex = 0; posIndex <= 10; ++posIndex)
			{
				m_RandomPosMargin.Add(posIndex);
			}
			ShuffleInt(m_RandomPosMargin);
		}

		key = 0;
		if (m_RandomPosMargin.Count == 1)
		{
			key = 0;
		}
		else
		{
			key = UnityEngine.Random.Range(0, m_RandomPosMargin.Count);
		}
		int randomPos = m_RandomPosMargin[key];
		m_RandomPosMargin.RemoveAt(key);

		interval = randomPos * pos;

		// The same margin widens both x and y. Example: open space, upper arc, step index 4 gives
		// 34, so distX = 60 and distY = 49.
		float distX = xPos + interval;
		float distY = yPos + interval;

		m_PosVector1.x = -distX;
		m_PosVector1.y = distY;
		m_PosVector1.z = 0f;

		m_PosVector2.x = distX;
		m_PosVector2.y = distY;
		m_PosVector2.z = 0f;

		Vector3 centerVec = (m_PosVector1 + m_PosVector2) * 0.5f;

		// Both endpoints share a y value, so lowering the centre by 1 makes start and end almost
		// opposite vectors. The slerp then sweeps an arc above the centre instead of a straight
		// line: with distX = 60 the centre is (0, 48), and a fraction of 0.5 lands near (0, 108).
		centerVec -= new Vector3(0f, 1f, 0f);

		Vector3 startVec = m_PosVector1 - centerVec;
		Vector3 endVec = m_PosVector2 - centerVec;

		// Suffle slerp fraction
		interval = 1f;
		if (tunnelSegments.Active)
		{
			interval = 0.6f;
		}
		// Open space uses fractions 0 to 1 in steps of 0.1. The tunnel uses 0 to 0.6 in steps of
		// 0.06, shifted by 0.2 below to 0.2 to 0.8, which keeps crystals away from the arc's ends.
		pos = interval / 10f;

		if (m_RandomSlerpFraction.Count == 0)
		{
			for (int slerpIndex = 0; slerpIndex <= 10; ++slerpIndex)
			{
				m_RandomSlerpFraction.Add(slerpIndex);
			}
			ShuffleInt(m_RandomSlerpFraction);
		}

		key = 0;
		if (m_RandomSlerpFraction.Count == 1)
		{
			key = 0;
		}
		else
		{
			key = UnityEngine.Random.Range(0, m_RandomSlerpFraction.Count);
		}
		randomPos = m_RandomSlerpFraction[key];
		m_RandomSlerpFraction.RemoveAt(key);

		interval = randomPos * pos;
		if (tunnelSegments.Active)
		{
			interval += 0.2f;
		}

		m_TempVector = Vector3.Slerp(startVec, endVec, interval);
		m_TempVector += centerVec;

		m_TempVector.z = randomPosZ;

		// Lower-arc spawns mirror y and lift it by 15, with xPos widened to 60 above. The flag
		// flips on every non-tunnel spawn.
		if (!tunnelSegments.Active)
		{
			if (!m_AsteroidTopPos)
			{
				m_TempVector.y = -m_TempVector.y;
				m_TempVector.y += 15f;
			}
			m_AsteroidTopPos = !m_AsteroidTopPos;
		}
	}

	private void ShuffleInt(List<int> list)
	{
		// Fisher-Yates shuffle: the integer Random.Range excludes its maximum, so each slot swaps
		// with a random slot from itself to the end.
		for (int i = 0; i < list.Count; ++i)
		{
			int temp = list[i];
			int rand = UnityEngine.Random.Range(i, list.Count);
			list[i] = list[rand];
			list[rand] = temp;
		}
	}

	private void ShuffleFloat(List<float> list)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			float temp = list[i];
			int rand = UnityEngine.Random.Range(i, list.Count);
			list[i] = list[rand];
			list[rand] = temp;
		}
	}

	/// <summary>
	/// Credits skip both the tuner switch and the pause, enter and exit checks.
	/// </summary>
	private bool CanUpdate()
    {
        if (credits)
        {
            return true;
        }

		if (!Tuner.EnableBackgroundObjects)
		{
			return false;
		}

        if (Game.Paused || Game.Entering || Game.Exiting)
        {
            return false;
        }

        return true;
    }

    #endregion
}
