/*
 * Keeps pools of asteroid and crystal background objects, built once from serialized prefab arrays
 * and counts, and hands them out or takes them back by enum type. Initialize fills both pools.
 * Init then gives every pooled item the chosen background material and runs its BackgroundObject
 * setup. GetObject and ReturnObject route each request to the matching pool, and Clear empties
 * both. The m_Initialize flag makes setup a one-time step; when background objects are turned off
 * in the tuner the pools stay unset, so IsAvailable reports false.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

/// <summary>
/// Prefab background objects.
/// </summary>
public class PrefabBackgroundObjects : PrefabsCoreScript
{
	[SerializeField]
	private int asteroidCount = 0;
	[SerializeField]
	private int crystalCount = 0;

	[SerializeField]
	private GameObject[] asteroidPrefabs = null;
	[SerializeField]
	private GameObject[] crystalPrefabs = null;

	private List<List<Container>> asteroidList;
	private List<List<Container>> crystalList;

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public override void Initialize()
	{
		// Setup runs only while the flag is still set; it is cleared at the end, so repeat calls
		// return here.
		if (m_Initialize == false)
		{
			return;
		}

		// Returning here leaves m_Initialize set and both lists null.
		if (Tuner.EnableBackgroundObjects == false)
		{
			return;
		}

		asteroidList = CreatePool(asteroidPrefabs, asteroidCount);
		crystalList = CreatePool(crystalPrefabs, crystalCount);
		Init();
		m_Initialize = false;
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear()
	{
		// Both the asteroid pool and the crystal pool are cleared here.
		ClearList(asteroidList);
		ClearList(crystalList);
	}

	/// <summary>
	/// Gets a free background object of the specified type.
	/// </summary>
	public BackgroundObject GetObject(EBackgroundObject objectType)
	{
		// The enum's integer value is passed to GetItem together with the chosen pool.
		int index = (int) objectType;

		GameObject go = null;

		// Only the three big asteroid values and the three data block values map to a pool; any
		// other value leaves go null, and the method returns null.
		if (objectType == EBackgroundObject.BigAsteroid1 || objectType == EBackgroundObject.BigAsteroid2 ||
			objectType == EBackgroundObject.BigAsteroid3)
		{
			go = GetItem(asteroidList, index);
		}
		else if (objectType == EBackgroundObject.Datablock1 || objectType == EBackgroundObject.Datablock2 ||
		         objectType == EBackgroundObject.Datablock3)
		{
			go = GetItem(crystalList, index);
		}

		if (go != null)
		{
			return go.GetComponent<BackgroundObject>();
		}

		return null;
	}

	/// <summary>
	/// Returns the background object to pool.
	/// </summary>
	public void ReturnObject(EBackgroundObjectType type, GameObject item)
	{
		if (type == EBackgroundObjectType.Asteroid)
		{
			ReturnItem(asteroidList, item);
		}
		else if (type == EBackgroundObjectType.Crystal)
		{
			ReturnItem(crystalList, item);
		}
	}

	/// <summary>
	/// Checks if there are Objects available.
	/// </summary>
	public bool IsAvailable()
	{
		// Only the crystal pool is checked; it counts as available once it has been created with
		// at least one entry.
		if (crystalList != null && crystalList.Count > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Initializes the poolitems.
	/// </summary>
	private void Init()
	{
		// A CreditsManager found by name in the scene supplies the material; otherwise the global
		// Game background material is used.
		GameObject creditsManager = GameObject.Find("CreditsManager");
		CreditsManager credMngr = null;

		if (creditsManager != null)
		{
			credMngr = creditsManager.GetComponent<CreditsManager>();
		}

		foreach (List<Container> list in asteroidList)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				Container container = list[i];
				GameObject item = container.item;
				// Reading renderer.material gives the item its own material instance, which is
				// destroyed before the shared chosen material is assigned.
				Material material = item.renderer.material;
				Object.Destroy(material);

				if (credMngr)
				{
					item.renderer.material = credMngr.BackgroundMaterial.ChosenMaterial;
				}
				else
				{
					item.renderer.material = Game.BackgroundMaterial.ChosenMaterial;
				}

				BackgroundObject script = item.GetComponent<BackgroundObject>();

				script.Init();

				// The container copy is stored back into its list slot after setup.
				container.item = item;
				list[i] = container;
			}
		}

		foreach (List<Container> list in crystalList)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				Container container = list[i];
				GameObject item = container.item;
				Material material = item.renderer.material;
				Object.Destroy(material);

				if (credMngr)
				{
					item.renderer.material = credMngr.BackgroundMaterial.ChosenMaterial;
				}
				else
				{
					item.renderer.material = Game.BackgroundMaterial.ChosenMaterial;
				}

				BackgroundObject script = item.GetComponent<BackgroundObject>();

				script.Init();

				container.item = item;
				list[i] = container;
			}
		}
	}
}
