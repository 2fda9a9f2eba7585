/*
 * Runs the player side of a run: it spawns and respawns the ship, keeps the HUD and consumable
 * slots in step with the saved ship, and sends consumable use on to its effects. Activate resets
 * the run counters and sets m_GeneratePlayer. Update then counts down m_GenerateTimer and calls
 * GenerateShip, which builds the ship and weapons and clears m_PlayerKilled. ActivateSecondChance
 * reuses that spawn path after a 1.15 s beam effect, during which level speed is frozen, then
 * fades the music back. Slot taps reach the OnConsumable handlers through SendMessage names set in
 * SetEquipSlotAction, and ActivatePickup maps a consumable type to its effect method.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour
{
	// Hud

	[SerializeField] private SliderElement hudTop;
	[SerializeField] private SliderElement hudBottom;
	[SerializeField] private SliderElement hudOverheatLeft;
	[SerializeField] private SliderElement hudOverheatRight;
	[SerializeField] private HudOverCharge hudOverCharge;

	/// <summary>
	/// Overheat bars for each side. UpdateOverheat drives their clip height, and the cooldown
	/// sprites' alpha, from one percentage.
	/// </summary>
	[SerializeField] private tk2dClippedSprite overheatNormalLeft;
	[SerializeField] private tk2dClippedSprite overheatNormalRight;
	[SerializeField] private tk2dClippedSprite overheatCooldownLeft;
	[SerializeField] private tk2dClippedSprite overheatCooldownRight;

	// Pickup effect prefabs

	[SerializeField] private GameObject magnetEffectPrefab;
	/// <summary>
	/// Shield prefabs are instantiated only once, in GenerateShip, and the instances are kept
	/// across respawns.
	/// </summary>
	[SerializeField] private PlayerShield playerShieldEffectPrefab;
	[SerializeField] private PlayerShield droneShieldEffectPrefab;

	// Boost effect

	[SerializeField] private SpriteScale boosterFlash;
	[SerializeField] private SpriteScale bombFlash;
	[SerializeField] private SpriteScale backgroundFlash;

	// Player screen effect components

	[SerializeField] private ParticleSystem boosterScreenEffect;
	[SerializeField] private ParticleSystem shieldScreenEffect;
	[SerializeField] private ParticleSystem riskyDodgeScreenEffect;

	[SerializeField] private GameObject resurrectionBeamParent;
	[SerializeField] private ParticleSystem[] resurrectionBeam;

	[SerializeField] private GameObject buttonPause;
	/// <summary>
	/// slotsNormal and slotsGrey are parallel arrays that share an index. A slot shows in colour
	/// while any of that consumable is owned and in grey otherwise.
	/// </summary>
	[SerializeField] private GameObject[] slotsNormal;
	[SerializeField] private GameObject[] slotsGrey;

	[SerializeField] private DotLookup dotLookup;
	/// <summary>
	/// GetDotPos picks among these positions from a slot's maximum count: left/center/right for
	/// three, the close pair for two, center for one.
	/// </summary>
	[SerializeField] private Vector3 dotLeftPos;
	[SerializeField] private Vector3 dotCenterPos;
	[SerializeField] private Vector3 dotRightPos;
	[SerializeField] private Vector3 dotLeftClosePos;
	[SerializeField] private Vector3 dotRightClosePos;
	[SerializeField] private Vector3 slotIconScale;

	[SerializeField] private tk2dTextMesh textOverheat;
	[SerializeField] private SysFontText textSysOverheat;
	[SerializeField] private SpriteScale scalerOverHeatText;
	[SerializeField] private SpriteScale scalerOverHeatTextSys;

	/// <summary>
	/// Holds the consumables the equipped ship can carry, in the order SetEquipSlotType found them.
	/// Entry i uses slot i, or slot i+3 when there are exactly two.
	/// </summary>
	private EConsumableType[] m_ConsumableTypes;

	//Player vars

	private PlayerScript m_Player;
	private Transform m_PlayerTransform;
	/// <summary>
	/// Copied every frame while the player is alive, so it still holds the death position
	/// afterwards. OrbsCollected(value) uses it as the source point.
	/// </summary>
	private Vector3 m_LastPlayerPosition;
	/// <summary>
	/// While m_GeneratePlayer is set, Update spawns the ship once m_GenerateTimer runs out.
	/// m_Respawned marks that spawn as a second chance.
	/// </summary>
	private bool m_GeneratePlayer;
	private bool m_Respawned = false;
	private float m_GenerateTimer;
	private float m_ResurrectionTimer;
	private float m_ResurrectionMusicTimer;

	/// <summary>
	/// Holds the level speed saved while the resurrection beam freezes time, so that it can be
	/// restored afterwards.
	/// </summary>
	private float m_LevelSpeedPercentage;
	/// <summary>
	/// IncreaseOrbs and IncreaseCubes raise all three counters of a kind together, and Activate
	/// zeroes them. Only Total and PerRun have setters, so other code can reset those alone.
	/// </summary>
	private float m_OrbsForStats;
	private int m_CubesForStats;
	private float m_OrbsTotal;
	private int m_CubesTotal;
	private float m_OrbsPerRun;
	private int m_CubesPerRun;
	private int m_ResurrectCount;

	private string m_KilledBy;
	private bool m_PlayerKilled;

	private WeaponTopDrone m_TopDrone;
	private EWeaponType m_SideWeaponType;
	private PlayerShield m_PlayerShieldEffect;
	private PlayerShield m_DroneShieldEffect;

	/// <summary>
	/// These names become the SendMessage method of each slot button, so they must match the
	/// private handler names at the end of the class exactly.
	/// </summary>
	private const string FUNCTION_CONSUMABLE_SPEED = "OnConsumableBoost";
	private const string FUNCTION_CONSUMABLE_BOMB = "OnConsumableBomb";
	private const string FUNCTION_CONSUMABLE_DRONE = "OnConsumableDrone";
	private const string FUNCTION_CONSUMABLE_MAGNET = "OnConsumableMagnet";
	private const string FUNCTION_CONSUMABLE_MULTIPLIER = "OnConsumableMultiplier";
	private const string FUNCTION_CONSUMABLE_SHIELD = "OnConsumableShield";

	private bool m_Init = true;
	private bool m_ReadyToActivate = false;
	/// <summary>
	/// Set while the "both lasers overheated" warning is on screen. It is cleared on death so the
	/// next life starts without the warning.
	/// </summary>
	private bool m_TotalOverheat = false;
	private bool m_HudVisible = false;

	//Properties

	public PlayerShield PlayerShieldEffect
	{
		get{ return m_PlayerShieldEffect; }
	}

	public PlayerShield DroneShieldEffect
	{
		get{ return m_DroneShieldEffect; }
	}

	public EConsumableType[] ConsumableTypes
	{
		get{ return m_ConsumableTypes; }
	}

	public PlayerScript Player
	{
		get{ return m_Player; }
	}

	public Vector3 LastPlayerPosition
	{
		get{ return m_LastPlayerPosition; }
	}

	public int ResurrectCount
	{
		get{ return m_ResurrectCount; }
	}

	public string KilledBy
	{
		get{ return m_KilledBy; }
		set{ m_KilledBy = value; }
	}

	public bool PlayerKilled
	{
		get{ return m_PlayerKilled; }
		// Only setting true changes the HUD: it hides the over-charge bar and the overheat
		// warning. Setting false just stores the flag.
		set{
			m_PlayerKilled = value;
			if (value) {
				hudOverCharge.Disable(); 
				scalerOverHeatTextSys.Deactivate();
				textSysOverheat.gameObject.SetActive(false);
				m_TotalOverheat = false;
			}
		}
	}

	public float OrbsForStats 
	{ 
		get{ return m_OrbsForStats; } 
	}

	public int CubesForStats 
	{ 
		get{ return m_CubesForStats; } 
	}

	public float OrbsTotal
	{
		get{ return m_OrbsTotal; }
		set{ m_OrbsTotal = value; }
	}
	
	public int CubesTotal
	{
		get{ return m_CubesTotal; }
		set{ m_CubesTotal = value; }
	}
	
	public float OrbsPerRun
	{
		get{ return m_OrbsPerRun; }
		set{ m_OrbsPerRun = value; }
	}
	
	public int CubesPerRun
	{
		get{ return m_CubesPerRun; }
		set{ m_CubesPerRun = value; }
	}

	/// <summary>
	/// Returns the normal slot if it is active and the grey one otherwise, even when neither is
	/// active.
	/// </summary>
	public GameObject InventorySlot(int index) {
		if (slotsNormal[index].activeSelf)
			return slotsNormal[index];
		else
			return slotsGrey[index];
	}

	public ParticleSystem ShieldScreenEffect
	{
		get { return shieldScreenEffect; }
	}

	public ParticleSystem RiskyDodgeScreenEffect
	{
		get { return riskyDodgeScreenEffect; }
	}

	public WeaponTopDrone TopDrone
	{
		get{ return m_TopDrone; }
	}
	
	public bool ReadyToActivate
	{
		get
		{ 	
			return !hudTop.SettingPositions && 
				!hudBottom.SettingPositions && 
				!hudOverheatLeft.SettingPositions && 
				!hudOverheatRight.SettingPositions;
		}
	}

	public bool OverCharge
	{
		get
		{
			// Reports false whenever over-charge mode is off, whatever state the HUD is in.
			if(Tuner.EnableOverChargeMode)
				return hudOverCharge.Active;
			else
				return false;
		}
	}

	public bool HudVisible
	{
		get{ return m_HudVisible; }
	}

	// Public methods

	public void Activate()
	{
		textSysOverheat.Text = TextData.GetText("TID_WARNING_OVERHEAT");
		textOverheat.gameObject.SetActive(false);
		textSysOverheat.gameObject.SetActive(false);
		m_TotalOverheat = false;
		m_HudVisible = false;

		// In promo mode only the screen effects and beam are hidden. No spawn is scheduled, and
		// Update returns early in that mode anyway.
		if(Tuner.PromoMode)
		{
			shieldScreenEffect.gameObject.SetActive(false);
			riskyDodgeScreenEffect.gameObject.SetActive(false);
			resurrectionBeamParent.gameObject.SetActive(false);
			boosterScreenEffect.gameObject.SetActive(false);
		}
		else
		{
			// Init runs first so m_ConsumableTypes exists before any later ShowHud(true) calls
			// UpdateEquipSlots. ShowHud(false, true) then hides the HUD at once.
			Init();
			ShowHud(false, true);
			hudOverCharge.Disable();
			
			m_OrbsForStats = 0f;
			m_CubesForStats = 0;
			m_OrbsTotal = 0f;
			m_CubesTotal = 0;
			m_OrbsPerRun = 0f;
			m_CubesPerRun = 0;
			m_ResurrectCount = 0;
			
			m_ResurrectionMusicTimer = 0.0f;
	
			// The player counts as killed until GenerateShip clears this. That blocks the
			// per-frame tracking in Update and every consumable handler before a ship exists.
			m_PlayerKilled = true;
			m_GeneratePlayer = true;

			dotLookup.HideAll();

			// With over-charge mode off, the bar is moved to the hidden layer rather than
			// deactivated.
			if(Tuner.EnableOverChargeMode == false)
				LayerUtils.SetLayerRecursively(hudOverCharge.gameObject, LayerUtils.LAYER_NAME_HIDDEN);

			boosterFlash.gameObject.SetActive(false);
			bombFlash.gameObject.SetActive(false);
			backgroundFlash.gameObject.SetActive(false);

			// Screen effects are hidden by layer, not by deactivation. ActivateScreenEffect moves
			// them back to the HUD layer.
			riskyDodgeScreenEffect.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			boosterScreenEffect.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			shieldScreenEffect.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
	}

	private void Init()
	{
		// The body runs once for the component's lifetime. Later Activate calls keep the slot
		// layout and drone chosen from the ship equipped at that first call.
		if(m_Init)
		{
			dotLookup.Init();
			SetEquipSlotType();

			m_GenerateTimer = 0.0f;
			
			// The flash's scale time is half the tuned flash time, e.g. a tuned 0.4 gives 0.2.
			backgroundFlash.scaleTime = Tuner.BackgroundFlashTime / 2.0f;
			ActivateScreenEffect(EScreenEffect.BoosterActivation, false);
			ActivateScreenEffect(EScreenEffect.RiskyDodge, false);
			ActivateScreenEffect(EScreenEffect.Shield, false);

			ShipHull equippedShip = SaveManager.PlayerShip;
			int dronelevel = equippedShip.GetSlotLevel(EShipSlot.Drone);
			// The drone is chosen by the ship's Drone slot level, then hidden and kept. Each drone
			// activation reattaches this same instance.
			m_TopDrone = Game.PrefabWeapons.GetDrone(dronelevel).GetComponent<WeaponTopDrone>();
			m_TopDrone.Hidden();

			m_Init = false;
		}
	}

	private void Update()
	{
		if(Tuner.PromoMode)
			return;

		if(m_GeneratePlayer)
		{
			// Player resurrection effect
			if(m_ResurrectionTimer > 0.0f)
			{
				m_ResurrectionTimer -= Time.deltaTime;
				if(m_ResurrectionTimer <= 0.0f)
				{
					ShowResurrectionEffect(false);
				}
			}

			// Generate Player

			if(m_GenerateTimer > 0.0f)
			{
				m_GenerateTimer -= Time.deltaTime;
			}
			else
			{
				m_GeneratePlayer = false;
				GenerateShip();
			}
		}

		// Spawned player objects

		if(m_Player != null && !m_PlayerKilled)
		{
			// Keep last position of player
			if(m_PlayerTransform != null)
				m_LastPlayerPosition = m_PlayerTransform.position;

			UpdateOverheatWarning();
		}
		
		// Five seconds after the beam ends, the secondary music fades out, level music resumes and
		// is faded back in.
		if(m_ResurrectionMusicTimer > 0.0f)
		{
			m_ResurrectionMusicTimer -= Time.deltaTime;
			if(m_ResurrectionMusicTimer <= 0.0f)
			{
				// Fade back to level music
				if(!Game.SoundManager.IsFadingOutMusicSecondary())
					Game.SoundManager.SetFadeOutSecondary(EMusicFade.VerySlow);
				
				Game.SoundManager.ResumeLevelMusic(true);
				
				if(Game.SoundManager.IsFadingInMusic())
					Game.SoundManager.SetFadeInMain(EMusicFade.VerySlow);
			}
		}

		// Current color of Screen Effect
		riskyDodgeScreenEffect.startColor = Game.ParticleManager.GetScreenEffectColor();
		shieldScreenEffect.startColor = Game.ParticleManager.GetScreenEffectColor();
	}

	public void Clear()
	{
		if(m_Player != null)
			m_Player.Clear();
	}
	
	public bool ValidTouchPoint(Vector3 screenPoint)
	{
		// Touches near the HUD are rejected in world space: anything at or above 12 units below
		// the pause button, and anything in a 24-unit square around a normal slot. E.g. with a
		// slot at (40,-100), a touch at (50,-95) is rejected and one at (53,-95) is accepted.
		float esitmateTouchArea = 12.0f;
		Vector3 worldTouchPoint = Game.HudCamera.ScreenToWorldPoint(screenPoint);
		
		// Pause
		Vector3 pos = buttonPause.transform.position;
		if(pos.y - esitmateTouchArea <= worldTouchPoint.y)
		{
			return false;
		}
		
		// Slots
		for(int i = 0; i < slotsNormal.Length; i++)
		{
			pos = slotsNormal[i].transform.position;
			if(pos.x - esitmateTouchArea <= worldTouchPoint.x &&
			   pos.x + esitmateTouchArea >= worldTouchPoint.x &&
			   pos.y - esitmateTouchArea <= worldTouchPoint.y &&
			   pos.y + esitmateTouchArea >= worldTouchPoint.y)
			{
				return false;
			}
		}

		return true;
	}
	
	private void ShowResurrectionEffect(bool enable)
	{
		// Each true call must be followed by a false before the next true, because a second true
		// would save the near-zero speed in place of the level speed.
		if(enable)
		{
			for(int i = 0; i < resurrectionBeam.Length; i++)
				resurrectionBeam[i].Play();

			// Stop time
			m_LevelSpeedPercentage = Game.SpeedManager.SpeedPercentage;
			// Speed is set to a tiny nonzero value instead of zero, and the old value is stored
			// for the false branch.
			Game.SpeedManager.SpeedPercentage = 0.000001f;
		
			// Beam sound
			Game.SoundManager.PlayMusicMenuLaunch();
		}
		else
		{
			// Restore speed
			Game.SpeedManager.SpeedPercentage = m_LevelSpeedPercentage;
			m_ResurrectionMusicTimer = 5.0f;
		}
	}
	
	public void ShowHud(bool enable, bool immediate)
	{
		// Promo mode only blocks showing the HUD, so hiding still works. In the tutorial, the
		// bottom and overheat bars are hidden at once whatever was asked.
		if(Tuner.PromoMode && enable)
			return;

		m_HudVisible = enable;

		Game.MissionManager.ShowHud(enable);
		hudTop.SetFade(enable, immediate);

		if(Game.Tutorial.Active)
		{
			hudBottom.SetFade(false, true);
			hudOverheatLeft.SetFade(false, true);
			hudOverheatRight.SetFade(false, true);
		}
		else if(enable)
		{
			// The slots are rebuilt before they fade in, so their icons and dots match the saved
			// counts.
			UpdateEquipSlots();
			hudBottom.SetFade(true, immediate);
			hudOverheatLeft.SetFade(true, immediate);
			hudOverheatRight.SetFade(true, immediate);
		}
		else
		{
			hudBottom.SetFade(false, immediate);
			hudOverheatLeft.SetFade(false, immediate);
			hudOverheatRight.SetFade(false, immediate);
		}
	}
	
	public void OrbsCollected(float value)
	{
		OrbsCollected(value, m_LastPlayerPosition, false);
	}
	
	public void OrbsCollected(float value, Vector3 source, bool enemySource)
	{
		// Values of zero or less are dropped. This only starts the HUD collection, and this
		// class's counters change only through IncreaseOrbs.
		if(value <= 0)
			return;
		
		Game.HudOrbAdder.CollectOrbs(value, source, enemySource);
	}
	
	public void IncreaseOrbs(float value)
	{
		m_OrbsForStats += value;
		m_OrbsTotal += value;
		m_OrbsPerRun += value;
	}

	public void IncreaseCubes(int value)
	{
		m_CubesForStats += value;
		m_CubesTotal += value;
		m_CubesPerRun += value;
	}
	
	/// <summary>
	/// percent is used directly as a clip height and an alpha, so it is expected in 0..1. For
	/// example, 0.5 clips both bars to half and makes the cooldown bar half transparent. Slots
	/// other than Left and Right are ignored.
	/// </summary>
	public void UpdateOverheat(float percent, EWeaponSlot slot, EShootState shootState)
	{
		tk2dClippedSprite overheatNormal = null;
		tk2dClippedSprite overheatCooldown = null;

		switch(slot)
		{
		case EWeaponSlot.Left:

			overheatNormal = overheatNormalLeft;
			overheatCooldown = overheatCooldownLeft;
			break;
			
		case EWeaponSlot.Right:
			
			overheatNormal = overheatNormalRight;
			overheatCooldown = overheatCooldownRight;
			break;

		default: return;
		}
		
		Rect rect = overheatNormal.ClipRect;
		rect.height = percent;
		overheatNormal.ClipRect = rect;
		
		rect = overheatCooldown.ClipRect;
		rect.height = percent;
		overheatCooldown.ClipRect = rect;
		
		Color c = overheatCooldown.color;
		c.a = percent;
		overheatCooldown.color = c;
	}

	private void UpdateOverheatWarning()
	{
		// Only laser weapons get the warning. It turns on when both sides are overheated and turns
		// off as soon as either side recovers. Update calls this every frame while the player is
		// alive.
		if(m_SideWeaponType != EWeaponType.Laser)
			return;

		if(m_TotalOverheat)
		{
			if(!m_Player.GetWeaponScript(EWeaponSlot.Left).IsOverheat ||
			   !m_Player.GetWeaponScript(EWeaponSlot.Right).IsOverheat)
			{
				scalerOverHeatTextSys.Deactivate();
				textSysOverheat.gameObject.SetActive(false);
				m_TotalOverheat = false;
			}
		}
		else if(m_Player.GetWeaponScript(EWeaponSlot.Left).IsOverheat &&
			m_Player.GetWeaponScript(EWeaponSlot.Right).IsOverheat)
		{
			scalerOverHeatTextSys.Activate();
			textSysOverheat.gameObject.SetActive(true);
			m_TotalOverheat = true;
		}
	}
	
	public void IncreaseOverDrive(float value)
	{
		hudOverCharge.Increase(value);
	}
	
	public void ActivatePickup(EConsumableType type)
	{
		// Types other than the six handled here are ignored.
		switch(type)
		{
		case EConsumableType.Bomb: 
			ActivateBomb(); 
			break;

		case EConsumableType.Boost: 
			ActivateBoost(); 
			break;

		case EConsumableType.Drone: 
			ActivateDrone(); 
			break;

		case EConsumableType.Magnet: 
			ActivateMagnet(); 
			break;
		
		case EConsumableType.Multiplier:  
			ActivateMultiplier(); 
			break;
			
		case EConsumableType.Shield: 
			ActivateShield(); 
			break;
		}
	}
	
	// Events
	
	public void ActivateSecondChance()
	{
		// This reuses the normal spawn path in Update. m_Respawned makes GenerateShip add the
		// respawn shield and show the HUD.
		m_ResurrectCount++;
		m_GeneratePlayer = true;
		m_Respawned = true; 

		ShowResurrectionEffect(true);

		m_GenerateTimer = 1.15f;
		m_ResurrectionTimer = 1.15f;
	}
	
	private void GenerateShip()
	{
		// The previous player is cleared before a new ship is taken.
		Clear();

		ShipHull equippedShip = SaveManager.PlayerShip;
		GameObject ship = Game.PrefabShips.GetInGameShip();

		m_PlayerTransform = ship.transform;
		EWeaponType weaponType = equippedShip.WeaponType;
		m_SideWeaponType = weaponType;
		// Both sides get the same weapon type and level from two separate GetWeapon calls.
		int weaponlevel = equippedShip.GetWeaponLevel(weaponType);
		GameObject leftWeapon = Game.PrefabWeapons.GetWeapon(weaponType, weaponlevel);
		GameObject rightWeapon = Game.PrefabWeapons.GetWeapon(weaponType, weaponlevel);
		
		m_Player = ship.GetComponent<PlayerScript>();
		m_Player.Init();
		m_Player.SetWeapon(EWeaponSlot.Left, leftWeapon);
		m_Player.SetWeapon(EWeaponSlot.Right, rightWeapon);

		Game.BombManager.SetPlayer(ship);

		// A new magnet effect is created and parented to the ship on every spawn.
		GameObject magnetEffect = (GameObject)Instantiate(magnetEffectPrefab);
		magnetEffect.transform.parent = m_Player.gameObject.transform;
		magnetEffect.transform.localPosition = Vector3.zero;
		magnetEffect.name = "Magnet";

		// The shields are instantiated only on the first spawn. Only the player shield is
		// reparented to the new ship here.
		if (m_PlayerShieldEffect == null)
		{
			m_PlayerShieldEffect = ((GameObject)Instantiate(playerShieldEffectPrefab.gameObject)).GetComponent<PlayerShield>();
			m_PlayerShieldEffect.Init(playerShieldEffectPrefab.ShieldPrefab);
		}
		
		if (m_DroneShieldEffect == null)
		{
			m_DroneShieldEffect = ((GameObject)Instantiate(droneShieldEffectPrefab.gameObject)).GetComponent<PlayerShield>();
			m_DroneShieldEffect.Init(droneShieldEffectPrefab.ShieldPrefab);
		}
		

		m_PlayerShieldEffect.SetParent(m_Player.gameObject);
		
		// Effects
		m_Player.CreateEffects();

		// A respawn destroys nearby hazards, resets the level speed and gives a fixed shield, then
		// fades the HUD in.
		if(m_Respawned)
		{
			m_Player.AutoDestroyHazards();
			Game.Level.SetLevelSpeed(false);
			ActivateResurrectShield();
			
			ShowHud(true, false);
			m_Respawned = false;
		}
		
		// Cleared last, so Update and the handlers only act on the ship once it is fully built.
		m_PlayerKilled = false;
	}
	
	private void GenerateTopDrone()
	{
		// Returns early while the drone is appearing or already active, so it is not attached
		// twice.
		if(m_TopDrone.MovementState == WeaponScript.EMovementState.Appear ||
			m_TopDrone.MovementState == WeaponScript.EMovementState.Normal)
		{
			return;
		}
		
		m_Player.SetWeapon(EWeaponSlot.Top, m_TopDrone.gameObject);
		Player.EnableDroneShield(true);
	}

	private void SetEquipSlotAction(GameObject slot, EConsumableType type)
	{
		tk2dUIItem item = slot.GetComponent<tk2dUIItem>();
		// Types without a matching case leave the method name empty.
		string function = string.Empty;

		if(item != null)
		{
			switch(type)
			{
			case EConsumableType.Bomb: 
				function = FUNCTION_CONSUMABLE_BOMB;
				break;
			case EConsumableType.Boost: 
				function = FUNCTION_CONSUMABLE_SPEED;
				break;
			case EConsumableType.Drone: 
				function = FUNCTION_CONSUMABLE_DRONE;
				break;
			case EConsumableType.Magnet: 
				function = FUNCTION_CONSUMABLE_MAGNET;
				break;
			case EConsumableType.Multiplier: 
				function = FUNCTION_CONSUMABLE_MULTIPLIER;
				break;
			case EConsumableType.Shield: 
				function = FUNCTION_CONSUMABLE_SHIELD;
				break;
			}
		}

		item.sendMessageTarget = gameObject;
		item.SendMessageOnClickMethodName = function;
	}

	private void SetEquipSlotType()
	{
		// Only Weapon, Dodge and slots whose max level is 0 are skipped. The order follows the
		// dictionary's enumeration.
		int count = 0;
		int consumableIndex = 0;
		ShipHull equippedShip = SaveManager.PlayerShip;

		Dictionary<EShipSlot, int> playerShipSlots = equippedShip.SlotLevelMax;
		foreach(KeyValuePair<EShipSlot, int> kvp in playerShipSlots)
		{
			EShipSlot shipType = kvp.Key;
			if(shipType == EShipSlot.Weapon || 
				shipType == EShipSlot.Dodge)
			{
				continue;
			}

			if(kvp.Value > 0)
				count++;
		}

		// The first pass only counts slots, so the array can be sized exactly. Weapon, Dodge and
		// slots with max level 0 give no consumable. Both passes must skip the same entries, or
		// the write below overruns the array.
		m_ConsumableTypes = new EConsumableType[count];

		consumableIndex = 0;
		foreach(KeyValuePair<EShipSlot, int> kvp in playerShipSlots)
		{
			EShipSlot shipType = kvp.Key;
			if(shipType == EShipSlot.Weapon || 
				shipType == EShipSlot.Dodge)
			{
				continue;
			}

			if(kvp.Value > 0)
			{
				EConsumableType consumableType = ConsumableData.GetConsumableType(shipType);
				m_ConsumableTypes[consumableIndex] = consumableType;
				
				int offset = consumableIndex;
				// With two consumables the slots used are 3 and 4. With three they are 0, 1 and 2.
				// UpdateEquipSlots applies the same shift.
				if(m_ConsumableTypes.Length == 2)
					offset += 3;
				
				SetEquipSlotAction(slotsNormal[offset], consumableType);
				consumableIndex++;
			}
		}
	}
	
	/// <summary>
	/// Returns the index into m_ConsumableTypes. A type that is not found also gives 0, which looks
	/// the same as the first slot.
	/// </summary>
	public int GetSlotIndex(EConsumableType type)
	{
		for(int i = 0; i < m_ConsumableTypes.Length; i++)
		{
			if(m_ConsumableTypes[i] == type)
				return i;
		}
		
		return 0;
	}
	
	public void UpdateEquipSlots()
	{
		// All icons, dots and slots are hidden first, and only the consumables found are rebuilt.
		// In the tutorial everything stays hidden.
		Game.SharedLogic.HideAllConsumableIcons();
		dotLookup.HideAll();
		for (int i = 0; i < slotsNormal.Length; i++) {
			slotsNormal[i].SetActive(false);
		}

		for (int i = 0; i < slotsGrey.Length; i++) {
			slotsGrey[i].SetActive(false);
		}
		
		Game.SharedLogic.HideAllConsumableIcons();
		if(Game.Tutorial.Active)
			return;

		ShipHull equippedShip = SaveManager.PlayerShip;

		for(int i = 0; i < m_ConsumableTypes.Length; i++)
		{
			EConsumableType type = m_ConsumableTypes[i];

			int index = i;
			if(m_ConsumableTypes.Length == 2)
				index += 3;

			// owned chooses between the colour and grey slot. max sets how many dots are laid out.
			int owned = equippedShip.GetNumOfConsumable(type);
			int max = equippedShip.GetConsumableMax(type);
			
			// Normal or Grey slot
			if(owned > 0)
			{
				slotsNormal[index].SetActive(true);
				slotsGrey[index].SetActive(false);
				Game.SharedLogic.ShowColorConsumableIcon(type, slotsNormal[index], slotIconScale, -1f);
			}
			else
			{
				slotsNormal[index].SetActive(false);
				slotsGrey[index].SetActive(true);
				Game.SharedLogic.ShowGreyConsumableIcon(type, slotsGrey[index], slotIconScale, -1f);
			}
			
			// Dots
			for(int j = 0; j < owned; j++)
			{
				GameObject dot = dotLookup.GetDotFull();
				if (owned > 0) {
					dot.transform.parent = slotsNormal[index].transform;
				}
				else {
					dot.transform.parent = slotsGrey[index].transform;
				}
				dot.transform.localPosition = GetDotPos(j, max);
				dot.SetActive(true);
			}

			for(int j = owned; j < max; j++)
			{
				GameObject dot = dotLookup.GetDotEmpty();
				if (owned > 0) {
					dot.transform.parent = slotsNormal[index].transform;
				}
				else {
					dot.transform.parent = slotsGrey[index].transform;
				}
				dot.transform.localPosition = GetDotPos(j, max);
				dot.SetActive(true);
			}
		}
	}
	
	private Vector3 GetDotPos(int index, int maxCount)
	{
		// Only max counts of 1 to 3 have positions. Other counts, or an index past the count,
		// return Vector3.zero, e.g. with max 4 every dot sits at the slot origin.
		switch(maxCount)
		{
		case 1:
			if(index == 0)
				return dotCenterPos;
			else
				break;
			
		case 2:
			switch(index)
			{
			case 0: return dotLeftClosePos;
			case 1: return dotRightClosePos;
			}
			break;
			
		case 3:
			switch(index)
			{
			case 0: return dotLeftPos;
			case 1: return dotCenterPos;
			case 2: return dotRightPos;
			}
			break;
		}
		return Vector3.zero;
	}
	
	public void ActivateScreenEffect(EScreenEffect type, bool enable)
	{
		GameObject go = null;
		switch(type)
		{
		case EScreenEffect.BoosterActivation: 
			go = boosterScreenEffect.gameObject;
			break;
		
		case EScreenEffect.RiskyDodge: 
			go = riskyDodgeScreenEffect.gameObject;
			break;
		
		case EScreenEffect.Shield: 
			go = shieldScreenEffect.gameObject;
			break;
		}

		// Visibility is switched by layer only, and the particle systems keep their active state.
		if(enable)
			go.layer = LayerUtils.LAYER_ID_HUD;
		else
			go.layer = LayerUtils.LAYER_ID_HIDDEN;
	}

	public void ShowBoosterFlash()
	{
		boosterFlash.gameObject.SetActive(true);
		boosterFlash.Activate();
	}

	public void ShowBombFlash()
	{
		bombFlash.gameObject.SetActive(true);
		bombFlash.Activate();
	}

	public void ShowBackgroundFlash()
	{
		backgroundFlash.gameObject.SetActive(true);
		backgroundFlash.Activate();
	}

	private void ActivateBoost()
	{
		// Level Movement Speed
		ShipHull equippedShip = SaveManager.PlayerShip;
		// The Boost slot level chooses the upgrade, and its effect value is the speed boost. The
		// boost also gives temporary invulnerability and clears hazards.
		int speedIndex = equippedShip.GetSlotLevel(EShipSlot.Boost);
		ShipUpgrade speedUpgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Boost, speedIndex);		
		int boost = speedUpgrade.GetEffectValue();
		
		Game.Level.SetSpeedBoost(boost);
		ShowBoosterFlash();
		
		// Temporary invulnerability
		Player.AutoDestroyHazards();
		Player.EnableInvulnerability();
		Game.MissionManager.PowerUpUsed(EConsumableType.Boost);
	}

	private void ActivateBomb()
	{
		Game.BombManager.SetBomb();
	}
	
	private void ActivateDrone()
	{
		// While the drone is appearing nothing happens and no mission use is counted. An active
		// drone has its traveled distance reset. Otherwise the drone is attached.
		if(m_TopDrone.MovementState == WeaponScript.EMovementState.Appear)
			return;
		
		if(m_TopDrone.MovementState == WeaponScript.EMovementState.Normal)
		{
			m_TopDrone.ResetTraveledDistance();
			Game.MissionManager.PowerUpUsed(EConsumableType.Drone);
		}
		else
		{
			GenerateTopDrone();
			Game.MissionManager.PowerUpUsed(EConsumableType.Drone);
		}
	}
	
	private void ActivateMagnet()
	{
		// Duration
		ShipHull equippedShip = SaveManager.PlayerShip;
		int durationIndex = equippedShip.GetSlotLevel(EShipSlot.Magnet);
		// The Magnet slot level chooses the upgrade, and its effect time is the magnet duration.
		ShipUpgrade durationUpgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Magnet, durationIndex);
		float magnetDuration = durationUpgrade.GetEffectTime();
		
		Player.EnableMagnet(magnetDuration);
		Game.MissionManager.PowerUpUsed(EConsumableType.Magnet);
	}
	
	private void ActivateMultiplier()
	{
		// Duration
		ShipHull equippedShip = SaveManager.PlayerShip;
		int durationIndex = equippedShip.GetSlotLevel(EShipSlot.Multiplier);
		// One Multiplier upgrade supplies both numbers: its effect time is the duration and its
		// effect value is the multiplier.
		ShipUpgrade durationUpgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Multiplier, durationIndex);
		float multiplierDuration = durationUpgrade.GetEffectTime();
		
		// Multiplier Value
		float multiplier = durationUpgrade.GetEffectValue();
		
		Player.EnableMultiplier(multiplier, multiplierDuration);
		Game.MissionManager.PowerUpUsed(EConsumableType.Multiplier);
	}
	
	private void ActivateShield()
	{
		// Dodge Count
		ShipHull equippedShip = SaveManager.PlayerShip;
		// The Shield slot level chooses the upgrade, and its effect value is how many dodges the
		// shield absorbs.
		int countIndex = equippedShip.GetSlotLevel(EShipSlot.Shield);
		ShipUpgrade countUpgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Shield, countIndex);
		int dodgeCount = countUpgrade.GetEffectValue();
		
		Player.EnableShield(dodgeCount);
		ActivateScreenEffect(EScreenEffect.Shield, true);
		Game.SoundManager.PlayMusicShieldsUp();
		Game.MissionManager.PowerUpUsed(EConsumableType.Shield);
	}
	
	private void ActivateResurrectShield()
	{
		// The respawn shield always uses upgrade index 2, whatever shield level the ship has.
		int dodge = 2;
		
		ShipUpgrade countUpgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Shield, dodge);
		int dodgeCount = countUpgrade.GetEffectValue();
		
		Player.EnableShield(dodgeCount);
	}
	
	// Events
	
	private void OnConsumableBoost()
	{
		// Each handler refuses while dead, in the tutorial or while a bomb is active. It removes
		// one consumable and saves before activating, so the spent count persists and the slot
		// dots are redrawn.
		if(m_PlayerKilled || Game.Tutorial.Active || Game.BombManager.Active)
			return;

		SaveManager.RemoveShipConsumable(EConsumableType.Boost);
		SaveManager.SaveShipData();
		UpdateEquipSlots();
		Game.BoosterActivation.Activate(EConsumableType.Boost);
	}
	
	private void OnConsumableBomb()
	{
		if(m_PlayerKilled || Game.Tutorial.Active || Game.BombManager.Active)
			return;

		SaveManager.RemoveShipConsumable(EConsumableType.Bomb);
		SaveManager.SaveShipData();
		UpdateEquipSlots();
		Game.BoosterActivation.Activate(EConsumableType.Bomb);
	}
	
	private void OnConsumableDrone()
	{
		if(m_PlayerKilled || Game.Tutorial.Active || Game.BombManager.Active)
			return;

		// An appearing or active drone refuses the tap, so no consumable is spent on it.
		if(m_TopDrone.MovementState == WeaponScript.EMovementState.Appear ||
			m_TopDrone.MovementState == WeaponScript.EMovementState.Normal)
		{
			return;
		}
		
		SaveManager.RemoveShipConsumable(EConsumableType.Drone);
		SaveManager.SaveShipData();
		UpdateEquipSlots();
		Game.BoosterActivation.Activate(EConsumableType.Drone);
	}
	
	private void OnConsumableMagnet()
	{
		if(m_PlayerKilled || Game.Tutorial.Active || Game.BombManager.Active)
			return;

		SaveManager.RemoveShipConsumable(EConsumableType.Magnet);
		SaveManager.SaveShipData();
		UpdateEquipSlots();
		Game.BoosterActivation.Activate(EConsumableType.Magnet);
	}
	
	private void OnConsumableMultiplier()
	{
		if(m_PlayerKilled || Game.Tutorial.Active || Game.BombManager.Active)
			return;

		SaveManager.RemoveShipConsumable(EConsumableType.Multiplier);
		SaveManager.SaveShipData();
		UpdateEquipSlots();
		Game.BoosterActivation.Activate(EConsumableType.Multiplier);
	}
	
	private void OnConsumableShield()
	{
		if(m_PlayerKilled || Game.Tutorial.Active || Game.BombManager.Active)
			return;

		// An active shield refuses the tap, so a second one is not spent on top of it.
		if(m_Player.ShieldActive)
			return;

		SaveManager.RemoveShipConsumable(EConsumableType.Shield);
		SaveManager.SaveShipData();
		UpdateEquipSlots();
		Game.BoosterActivation.Activate(EConsumableType.Shield);
	}
}
