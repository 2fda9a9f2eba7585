/*
 * Keeps a carousel of menu ship models, one per saved hull priced in orbs or cubes, each with a
 * plus icon at the same list index. The icon marks a ship whose cheapest next upgrade the player
 * can afford. CreateShips builds both lists from SaveManager.PlayerShips. Update drives every
 * MenuShip and MenuIcon each frame and copies each ship's position and hover timer into parallel
 * lists, which a rebuild on the Options menu uses to carry on the hover. Most queries and commands
 * act only on the ship at ShipHullData.MenuShipIndex, so that index must lie inside the list
 * CreateShips last built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerShips : MonoBehaviour
{
	[SerializeField]
	private MenuHub menuHub;
	[SerializeField]
	private ShipLookup[] shipPrefabs;
	[SerializeField]
	private GameObject plusIconPrefab;
	[SerializeField]
	private Vector3 defaultRotation;
	[SerializeField]
	private Vector3 zoomRotation;
	[SerializeField]
	private Vector3 launchRotation;
	[SerializeField]
	private AnimationCurve hoverCurve;
	[SerializeField]
	private AnimationCurve launchMoveCurve;
	[SerializeField]
	private AnimationCurve launchDustCurve;
	[SerializeField]
	private AnimationCurve launchDustEmissionCurve;
	[SerializeField]
	private ParticleSystem launchRotationSystem;
	[SerializeField]
	private ParticleSystem[] launchDustSystem;
	[SerializeField]
	private float plusIconMarginZ;
	/// <summary>
	/// Ships in display order: orb-priced hulls first, then cube-priced ones, each group sorted
	/// with SortUtils.SortByShipHullPriceValue; ShipHullData.MenuShipIndex indexes this list.
	/// </summary>
	private List<MenuShip> m_AvailableShips;
	/// <summary>
	/// Icon j belongs to ship j; CreateShips adds both in the same step, so the two lists keep the
	/// same length and order.
	/// </summary>
	private List<MenuIcon> m_PlusIcons;
	/// <summary>
	/// Each ship's last position and hover timer, written by Update by index and kept across
	/// CreateShips so rebuilt ships can take up the same hover pose.
	/// </summary>
	private List<Vector3> m_ShipPositions;
	private List<float> m_HoverTimes;
	/// <summary>
	/// Buffer of 3000 particles, allocated once in Start and exposed through LaunchDustParticles.
	/// </summary>
	private ParticleSystem.Particle[] m_LaunchDustParticles;
	private bool m_PlayLaunchSound;
	/// <summary>
	/// Last seen value of Tuner.EnablePlayerReflections; when the tuner value differs, Update
	/// rebuilds the ships from the other prefab variant.
	/// </summary>
	private bool m_EnablePlayerReflections;
	private bool m_Initialized;

	public bool Initialized
	{
		get
		{
			return m_Initialized;
		}
	}

	/// <summary>
	/// Reads the hull of the ship at ShipHullData.MenuShipIndex, so the index must be inside the
	/// current list or the list indexer throws.
	/// </summary>
	public EShipHull CurrentHullType
	{
		get
		{
			int menuShipIndex = ShipHullData.MenuShipIndex;
			return m_AvailableShips[menuShipIndex].HullType;
		}
	}

	public Vector3 DefaultRotation
	{
		get
		{
			return defaultRotation;
		}
	}

	public Vector3 ZoomRotation
	{
		get
		{
			return zoomRotation;
		}
	}

	public Vector3 LaunchRotation
	{
		get
		{
			return launchRotation;
		}
	}

	public AnimationCurve HoverCurve
	{
		get
		{
			return hoverCurve;
		}
	}

	public AnimationCurve LaunchMoveCurve
	{
		get
		{
			return launchMoveCurve;
		}
	}

	public AnimationCurve LaunchDustCurve
	{
		get
		{
			return launchDustCurve;
		}
	}

	public AnimationCurve LaunchDustEmissionCurve
	{
		get
		{
			return launchDustEmissionCurve;
		}
	}

	public MenuHub MenuHub
	{
		get
		{
			return menuHub;
		}
	}

	public ParticleSystem[] LaunchDustEffect
	{
		get
		{
			return launchDustSystem;
		}
	}

	public ParticleSystem.Particle[] LaunchDustParticles
	{
		get
		{
			return m_LaunchDustParticles;
		}
	}

	public bool PlayLaunchSound
	{
		get
		{
			return m_PlayLaunchSound;
		}
		set
		{
			m_PlayLaunchSound = value;
		}
	}

	/// <summary>
	/// The lists must exist before CreateShips, which reads their counts. The dust systems and the
	/// launch rotation effect start hidden by moving them to the hidden layer, not by stopping
	/// them.
	/// </summary>
	private void Start()
	{
		m_AvailableShips = new List<MenuShip>();
		m_ShipPositions = new List<Vector3>();
		m_HoverTimes = new List<float>();
		m_PlusIcons = new List<MenuIcon>();
		m_EnablePlayerReflections = Tuner.EnablePlayerReflections;
		for (int i = 0; i < launchDustSystem.Length; i++)
		{
			LayerUtils.SetLayerRecursively(launchDustSystem[i].gameObject, LayerUtils.LAYER_NAME_HIDDEN);
		}
		m_LaunchDustParticles = new ParticleSystem.Particle[3000];
		CreateShips();
		ShowShipLaunchRotationEffect(false);
		m_PlayLaunchSound = true;
		m_Initialized = true;
	}

	private void Update()
	{
		// Icon visibility is refreshed first; then each ship's position and hover timer are stored
		// at its index for CreateShips to restore.
		UpdatePlusIcons();
		for (int i = 0; i < m_AvailableShips.Count; i++)
		{
			MenuShip menuShip = m_AvailableShips[i];
			menuShip.Update();
			m_ShipPositions[i] = menuShip.Position;
			m_HoverTimes[i] = menuShip.HoverTimer;
		}
		for (int j = 0; j < m_PlusIcons.Count; j++)
		{
			m_PlusIcons[j].Update();
		}
		// Toggling reflections at run time destroys every ship and icon object and builds new
		// ones.
		if (m_EnablePlayerReflections != Tuner.EnablePlayerReflections)
		{
			m_EnablePlayerReflections = Tuner.EnablePlayerReflections;
			CreateShips();
		}
	}

	/// <summary>
	/// Looks at ships of the given hull in list order. Hidden or MovingOut ends the search with
	/// false, and Visible gives true. MovingIn gives true only once its transition has stopped; a
	/// MovingIn ship still in transition lets the search go on, and false comes back when no ship
	/// qualifies.
	/// </summary>
	public bool CanBeTapped(EShipHull type)
	{
		for (int i = 0; i < m_AvailableShips.Count; i++)
		{
			if (m_AvailableShips[i].HullType == type)
			{
				if (m_AvailableShips[i].State == ETransitionState.Hidden || m_AvailableShips[i].State == ETransitionState.MovingOut)
				{
					break;
				}
				if (m_AvailableShips[i].State == ETransitionState.MovingIn)
				{
					if (!m_AvailableShips[i].IsTransitionGoing())
					{
						return true;
					}
				}
				else if (m_AvailableShips[i].State == ETransitionState.Visible)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Visibility is switched by moving the effect between the HUD layer and the hidden layer; the
	/// particle system is not started or stopped here.
	/// </summary>
	public void ShowShipLaunchRotationEffect(bool enable)
	{
		if (enable)
		{
			LayerUtils.SetLayerRecursively(launchRotationSystem.gameObject, LayerUtils.LAYER_NAME_HUD);
		}
		else
		{
			LayerUtils.SetLayerRecursively(launchRotationSystem.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
		}
	}

	/// <summary>
	/// Shows icon j only when ship j is purchased, has a non-bomb slot below its maximum level, and
	/// the orbs cover the cheapest next-level upgrade among those slots; every other case hides it
	/// by layer.
	/// </summary>
	private void UpdatePlusIcons()
	{
		if (m_AvailableShips.Count == 0 || m_PlusIcons.Count == 0)
		{
			return;
		}
		// In Options, Play, the main menu's Perks equip mode, or while the biography is open, all
		// icons are hidden and no per-ship check runs.
		if (menuHub.CurrentMenu == EMenuType.Options || menuHub.CurrentMenu == EMenuType.Play || (menuHub.CurrentMenu == EMenuType.Main && menuHub.ShipEquipMode == EShipEquipMode.Perks) || menuHub.ShipBiography.Active)
		{
			for (int i = 0; i < m_PlusIcons.Count; i++)
			{
				LayerUtils.SetLayerRecursively(m_PlusIcons[i].IconObject, LayerUtils.LAYER_NAME_HIDDEN);
			}
			return;
		}
		for (int j = 0; j < m_PlusIcons.Count; j++)
		{
			// Relies on icon j and ship j describing the same hull, which CreateShips sets up.
			EShipHull hullType = m_AvailableShips[j].HullType;
			ShipHull ship = SaveManager.GetShip(hullType);
			if (ship.Purchased)
			{
				bool hasUpgradableSlot = false;
				// Starting value that the first upgradable slot's price replaces, as long as that
				// price is below ten million.
				int cheapestPrice = 10000000;
				// Walks slot values 0 to 7 as EShipSlot, skipping Bomb; the weapon slot's level is
				// taken for the ship's current weapon type, other slots use their own level.
				for (int k = 0; k < 8; k++)
				{
					EShipSlot slotType = (EShipSlot)k;
					if (slotType != EShipSlot.Bomb)
					{
						EWeaponType weaponType = ship.WeaponType;
						int slotLevelMax = ship.GetSlotLevelMax(slotType);
						int slotLevel = 0;
						if (slotType == EShipSlot.Weapon)
						{
							slotLevel = ship.GetWeaponLevel(weaponType);
						}
						else
						{
							slotLevel = ship.GetSlotLevel(slotType);
						}
						// A slot with max 0 is never upgradable; otherwise the price of level+1
						// counts. Example: a weapon at 2 of 5 costing 400 for level 3 and another
						// slot at 1 of 3 costing 250 for level 2 give 250, so 300 orbs show the
						// icon and 200 hide it.
						if (slotLevelMax > 0 && slotLevel < slotLevelMax)
						{
							hasUpgradableSlot = true;
							int level = slotLevel + 1;
							ShipUpgrade shipUpgrade = null;
							if (slotType == EShipSlot.Weapon)
							{
								shipUpgrade = ShipUpgradeData.GetUpgradeItem(weaponType, level);
							}
							else
							{
								shipUpgrade = ShipUpgradeData.GetUpgradeItem(slotType, level);
							}
							if (shipUpgrade.Price < cheapestPrice)
							{
								cheapestPrice = shipUpgrade.Price;
							}
						}
					}
				}
				if (hasUpgradableSlot)
				{
					int orbs = SaveManager.GetOrbs();
					if (orbs >= cheapestPrice)
					{
						LayerUtils.SetLayerRecursively(m_PlusIcons[j].IconObject, LayerUtils.LAYER_NAME_PLAYER);
					}
					else
					{
						LayerUtils.SetLayerRecursively(m_PlusIcons[j].IconObject, LayerUtils.LAYER_NAME_HIDDEN);
					}
				}
				else
				{
					LayerUtils.SetLayerRecursively(m_PlusIcons[j].IconObject, LayerUtils.LAYER_NAME_HIDDEN);
				}
			}
			else
			{
				LayerUtils.SetLayerRecursively(m_PlusIcons[j].IconObject, LayerUtils.LAYER_NAME_HIDDEN);
			}
		}
	}

	/// <summary>
	/// True while the selected ship's scale state is anything other than Wait.
	/// </summary>
	public bool IsZooming()
	{
		int menuShipIndex = ShipHullData.MenuShipIndex;
		return m_AvailableShips[menuShipIndex].ScaleState != EShipZoomState.Wait;
	}

	public bool IsHalfPastZoom()
	{
		int menuShipIndex = ShipHullData.MenuShipIndex;
		return m_AvailableShips[menuShipIndex].HalfPastZoom;
	}

	public void SetZooming(EShipZoomState state, bool instant = false)
	{
		int menuShipIndex = ShipHullData.MenuShipIndex;
		m_AvailableShips[menuShipIndex].SetZoom(state, instant);
	}

	/// <summary>
	/// Unlike SetZooming, applies the zoom state to every ship, not just the selected one.
	/// </summary>
	public void SetZoomingToAll(EShipZoomState state, bool instant = false)
	{
		for (int i = 0; i < m_AvailableShips.Count; i++)
		{
			m_AvailableShips[i].SetZoom(state, instant);
		}
	}

	public void StartShipLaunch()
	{
		int menuShipIndex = ShipHullData.MenuShipIndex;
		m_AvailableShips[menuShipIndex].StartLaunch();
	}

	/// <summary>
	/// Both the rotate-and-center phase and the launch phase count as launching; Finished is
	/// reported by IsShipLaunched instead.
	/// </summary>
	public bool IsShipLaunching()
	{
		int menuShipIndex = ShipHullData.MenuShipIndex;
		return m_AvailableShips[menuShipIndex].LaunchState == EShipLaunchState.RotateAndCenter || m_AvailableShips[menuShipIndex].LaunchState == EShipLaunchState.Launch;
	}

	public bool IsShipLaunched()
	{
		int menuShipIndex = ShipHullData.MenuShipIndex;
		return m_AvailableShips[menuShipIndex].LaunchState == EShipLaunchState.Finished;
	}

	public bool IsPurchasedSelected()
	{
		int menuShipIndex = ShipHullData.MenuShipIndex;
		EShipHull hullType = m_AvailableShips[menuShipIndex].HullType;
		ShipHull ship = SaveManager.GetShip(hullType);
		return ship.Purchased;
	}

	public void Hide()
	{
		foreach (MenuShip availableShip in m_AvailableShips)
		{
			availableShip.Hide();
		}
		foreach (MenuIcon plusIcon in m_PlusIcons)
		{
			plusIcon.Hide();
		}
	}

	/// <summary>
	/// Forwarded to every ship and icon, not only the selected pair, as RaiseUp is.
	/// </summary>
	public void PressDown()
	{
		for (int i = 0; i < m_AvailableShips.Count; i++)
		{
			m_AvailableShips[i].PressDown();
		}
		for (int j = 0; j < m_PlusIcons.Count; j++)
		{
			m_PlusIcons[j].PressDown();
		}
	}

	public void RaiseUp()
	{
		for (int i = 0; i < m_AvailableShips.Count; i++)
		{
			m_AvailableShips[i].RaiseUp();
		}
		for (int j = 0; j < m_PlusIcons.Count; j++)
		{
			m_PlusIcons[j].RaiseUp();
		}
	}

	public bool IsTransitionGoing()
	{
		int menuShipIndex = ShipHullData.MenuShipIndex;
		return m_AvailableShips[menuShipIndex].IsTransitionGoing();
	}

	/// <summary>
	/// Acts on whatever index is current when called. A full appearance, not a nudge, of a
	/// purchased ship also makes it the selected ship, so passing unpurchased ships leaves the last
	/// purchased choice selected.
	/// </summary>
	public void Appear(ESwipeDirection swipeDirection, bool nudge = false)
	{
		int menuShipIndex = ShipHullData.MenuShipIndex;
		m_AvailableShips[menuShipIndex].Appear(swipeDirection, nudge);
		m_PlusIcons[menuShipIndex].Appear(swipeDirection, nudge);
		if (!nudge)
		{
			EShipHull hullType = m_AvailableShips[menuShipIndex].HullType;
			ShipHull ship = SaveManager.GetShip(hullType);
			if (ship.Purchased)
			{
				ShipHullData.SelectedShip = hullType;
			}
		}
	}

	/// <summary>
	/// Counterpart of Appear for the current index; it leaves ShipHullData.SelectedShip unchanged.
	/// </summary>
	public void GoAway(ESwipeDirection swipeDirection, bool nudge = false)
	{
		int menuShipIndex = ShipHullData.MenuShipIndex;
		m_AvailableShips[menuShipIndex].GoAway(swipeDirection, nudge);
		m_PlusIcons[menuShipIndex].GoAway(swipeDirection, nudge);
	}

	public Transform GetActiveShipTransform()
	{
		int menuShipIndex = ShipHullData.MenuShipIndex;
		return m_AvailableShips[menuShipIndex].ShipObject.transform;
	}

	/// <summary>
	/// Rebuilds both lists from save data; DestroyImmediate removes the old objects at once, so
	/// they are gone before the new ones are created in the same call.
	/// </summary>
	public void CreateShips()
	{
		if (m_AvailableShips.Count > 0)
		{
			for (int i = 0; i < m_AvailableShips.Count; i++)
			{
				UnityEngine.Object.DestroyImmediate(m_AvailableShips[i].ShipObject);
			}
			m_AvailableShips.Clear();
		}
		if (m_PlusIcons.Count > 0)
		{
			for (int j = 0; j < m_PlusIcons.Count; j++)
			{
				UnityEngine.Object.DestroyImmediate(m_PlusIcons[j].IconObject);
			}
			m_PlusIcons.Clear();
		}
		// Hulls whose price type is neither Orbs nor Cubes are left out of the carousel.
		List<ShipHull> playerShips = SaveManager.PlayerShips;
		List<ShipHull> orbShips = new List<ShipHull>();
		List<ShipHull> cubeShips = new List<ShipHull>();
		for (int k = 0; k < playerShips.Count; k++)
		{
			if (playerShips[k].PriceType == EPriceType.Orbs)
			{
				orbShips.Add(playerShips[k]);
			}
			else if (playerShips[k].PriceType == EPriceType.Cubes)
			{
				cubeShips.Add(playerShips[k]);
			}
		}
		orbShips.Sort(SortUtils.SortByShipHullPriceValue);
		cubeShips.Sort(SortUtils.SortByShipHullPriceValue);
		// The saved position and hover lists only grow, so stored values survive a rebuild and
		// every index below the saved ship count can be read.
		if (m_ShipPositions.Count < playerShips.Count)
		{
			for (int l = m_ShipPositions.Count; l < playerShips.Count; l++)
			{
				m_ShipPositions.Add(Vector3.zero);
			}
		}
		if (m_HoverTimes.Count < playerShips.Count)
		{
			for (int m = m_HoverTimes.Count; m < playerShips.Count; m++)
			{
				m_HoverTimes.Add(0f);
			}
		}
		for (int n = 0; n < orbShips.Count; n++)
		{
			for (int p = 0; p < shipPrefabs.Length; p++)
			{
				// Each prefab entry with a matching hull yields one ship and one icon. Purchase
				// state picks the normal or grey variant, and the reflection setting picks the
				// reflection or diffuse one.
				if (shipPrefabs[p].ShipHull == orbShips[n].HullType)
				{
					GameObject shipObject = null;
					if (orbShips[n].Purchased)
					{
						if (Tuner.EnablePlayerReflections)
						{
							shipObject = (GameObject)UnityEngine.Object.Instantiate(shipPrefabs[p].NormalReflection, Vector3.zero, Quaternion.Euler(defaultRotation));
						}
						else
						{
							shipObject = (GameObject)UnityEngine.Object.Instantiate(shipPrefabs[p].NormalDiffuse, Vector3.zero, Quaternion.Euler(defaultRotation));
						}
					}
					else if (Tuner.EnablePlayerReflections)
					{
						shipObject = (GameObject)UnityEngine.Object.Instantiate(shipPrefabs[p].GreyReflection, Vector3.zero, Quaternion.Euler(defaultRotation));
					}
					else
					{
						shipObject = (GameObject)UnityEngine.Object.Instantiate(shipPrefabs[p].GreyDiffuse, Vector3.zero, Quaternion.Euler(defaultRotation));
					}
					shipObject.layer = LayerUtils.LAYER_ID_PLAYER;
					MenuShip menuShip = new MenuShip(this, shipPrefabs[p].DefaultScale, shipPrefabs[p].AfterburnScale);
					menuShip.HullType = shipPrefabs[p].ShipHull;
					menuShip.ShipObject = shipObject;
					menuShip.SoundManager = menuHub.SoundManager;
					menuShip.Hide();
					m_AvailableShips.Add(menuShip);
					GameObject iconObject = (GameObject)UnityEngine.Object.Instantiate(plusIconPrefab);
					iconObject.layer = LayerUtils.LAYER_ID_PLAYER;
					MenuIcon menuIcon = new MenuIcon(new Vector3(0f, -180f, 0f), new Vector3(15f, 15f, 15f), new Vector3(0f, 0f, plusIconMarginZ));
					menuIcon.IconObject = iconObject;
					menuIcon.HoverCurve = hoverCurve;
					// Ships and icons are built hidden; only the selected pair is shown at the
					// end, and only outside Options.
					menuIcon.Hide();
					m_PlusIcons.Add(menuIcon);
				}
			}
		}
		// Cube-priced hulls follow all orb-priced ones and are built the same way.
		for (int n = 0; n < cubeShips.Count; n++)
		{
			for (int p = 0; p < shipPrefabs.Length; p++)
			{
				if (shipPrefabs[p].ShipHull == cubeShips[n].HullType)
				{
					GameObject shipObject = null;
					if (cubeShips[n].Purchased)
					{
						if (Tuner.EnablePlayerReflections)
						{
							shipObject = (GameObject)UnityEngine.Object.Instantiate(shipPrefabs[p].NormalReflection, Vector3.zero, Quaternion.Euler(defaultRotation));
						}
						else
						{
							shipObject = (GameObject)UnityEngine.Object.Instantiate(shipPrefabs[p].NormalDiffuse, Vector3.zero, Quaternion.Euler(defaultRotation));
						}
					}
					else if (Tuner.EnablePlayerReflections)
					{
						shipObject = (GameObject)UnityEngine.Object.Instantiate(shipPrefabs[p].GreyReflection, Vector3.zero, Quaternion.Euler(defaultRotation));
					}
					else
					{
						shipObject = (GameObject)UnityEngine.Object.Instantiate(shipPrefabs[p].GreyDiffuse, Vector3.zero, Quaternion.Euler(defaultRotation));
					}
					shipObject.layer = LayerUtils.LAYER_ID_PLAYER;
					MenuShip menuShip = new MenuShip(this, shipPrefabs[p].DefaultScale, shipPrefabs[p].AfterburnScale);
					menuShip.HullType = shipPrefabs[p].ShipHull;
					menuShip.ShipObject = shipObject;
					menuShip.SoundManager = menuHub.SoundManager;
					menuShip.Hide();
					m_AvailableShips.Add(menuShip);
					GameObject iconObject = (GameObject)UnityEngine.Object.Instantiate(plusIconPrefab);
					iconObject.layer = LayerUtils.LAYER_ID_PLAYER;
					MenuIcon menuIcon = new MenuIcon(new Vector3(0f, -180f, 0f), new Vector3(15f, 15f, 15f), new Vector3(0f, 0f, plusIconMarginZ));
					menuIcon.IconObject = iconObject;
					menuIcon.HoverCurve = hoverCurve;
					menuIcon.Hide();
					m_PlusIcons.Add(menuIcon);
				}
			}
		}
		// Outside Options, the selected hull's index becomes MenuShipIndex and that pair is shown;
		// if the selected hull is not in the list, the previous index is kept.
		EMenuType currentMenu = menuHub.CurrentMenu;
		if (currentMenu != EMenuType.Options)
		{
			for (int i = 0; i < m_AvailableShips.Count; i++)
			{
				if (m_AvailableShips[i].HullType == ShipHullData.SelectedShip)
				{
					ShipHullData.MenuShipIndex = i;
					break;
				}
			}
			m_AvailableShips[ShipHullData.MenuShipIndex].Show();
			m_PlusIcons[ShipHullData.MenuShipIndex].Show();
		}
		else
		{
			// In Options the current pair stays hidden. Every ship and icon takes the position and
			// hover timer saved by Update, so a rebuild caused by the reflection toggle carries on
			// from the old models' values.
			m_AvailableShips[ShipHullData.MenuShipIndex].State = ETransitionState.Hidden;
			m_PlusIcons[ShipHullData.MenuShipIndex].State = MenuIcon.ETransitionState.Hidden;
			for (int i = 0; i < m_AvailableShips.Count; i++)
			{
				MenuShip menuShip = m_AvailableShips[i];
				menuShip.Position = m_ShipPositions[i];
				menuShip.HoverTimer = m_HoverTimes[i];
				menuShip.UpdateHover(false);
				MenuIcon menuIcon = m_PlusIcons[i];
				menuIcon.Position = m_ShipPositions[i];
				menuIcon.HoverTimer = m_HoverTimes[i];
				menuIcon.UpdateHover(false);
			}
		}
		// Icon visibility is set at once rather than on the next Update.
		UpdatePlusIcons();
	}
}
