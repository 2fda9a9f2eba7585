/*
 * Drives the player ship: sideways movement, hover bobbing, timed power-ups, tap targeting and
 * death. Sideways movement comes either from a swipe, which eases x toward a lane over a set time,
 * or from device tilt, which moves x every frame; m_StrafeType decides which of the two owns x.
 * Magnet and multiplier count down in seconds, the shield expires by distance traveled, and
 * invulnerability is either timed or held until it is turned off. A tap goes through CheckTargets:
 * laser weapons fire at once, other weapons add the obstacle to m_TargetQueue, which
 * UpdateTargetQueue hands to idle weapons on each Update. m_TempVector is shared scratch that also
 * carries values between methods, and CreateEffects and SetWeapon must run before the magnet,
 * targeting or hyperdrive code uses their results.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerScript : ShipObject {	
	[SerializeField] private PlayerCollisionScript collisionScript;
	[SerializeField] private GameObject multiStarDiffuse;
	[SerializeField] private GameObject multiStarTransparent;

	/// <summary>
	/// The lane the ship is in or moving toward. SwitchLane sets it at the start of a swipe, and
	/// tilt movement sets it from the ship's x position.
	/// </summary>
	private ELevelPath m_CurrentPath;
	
	/// <summary>
	/// SwipeStrafe stops tilt input until the swipe's timer has run out. TiltStrafe stops
	/// NextLaneToLeft, NextLaneToRight and the swipe interpolation.
	/// </summary>
	private EStrafeType m_StrafeType;
	/// <summary>
	/// When start and goal are equal, no swipe is in progress. Reset and the tilt code both set
	/// them that way.
	/// </summary>
	private Vector3 m_TransitionStart;
	private Vector3 m_TransitionGoal;
	private Vector3 m_TransitionCurrent;
	/// <summary>
	/// Shared scratch. UpdatePingPongCurveTime returns its results in x and y, and CheckTargets
	/// leaves the tap's HUD world point here for IsInsideTargetArea to read, so what is stored here
	/// depends on which method ran last.
	/// </summary>
	private Vector3 m_TempVector;
	/// <summary>
	/// Timer1 counts real time since the swipe began. Timer2 is the eased progress used as the lerp
	/// parameter, and it runs slower near the end of the swipe.
	/// </summary>
	private float m_TransitionTimer1;
	private float m_TransitionTimer2;
	private MagnetEffect m_MagnetScript;
	
	/// <summary>
	/// Obstacles tapped while a non-laser weapon is equipped, in tap order. Entries leave the list
	/// only through RemoveTarget.
	/// </summary>
	private List<ObstacleScript> m_TargetQueue;
	private List<ObstacleScript> m_TempTargets1;
	private List<ObstacleScript> m_TempTargets2;
	
	private bool m_MagnetActive;
	private float m_MagnetTime;
	private bool m_MultiplierActive;
	private float m_MultiplierPercent;
	private float m_MultiplierTime;
	/// <summary>
	/// Shield length and start point, in Game.Level.TraveledDistance units. -1000 marks the shield
	/// as unset.
	/// </summary>
	private int m_ShieldActiveDistance;
	private int m_ShieldStartDistance;
	private bool m_ShieldActive;
	private bool m_Invulnerable;
	/// <summary>
	/// -100 is a sentinel for invulnerability that does not count down. Any other value is the
	/// number of seconds left.
	/// </summary>
	private float m_InvulnerableTime;

	/// <summary>
	/// Seconds a swipe lane change takes. The intro uses double the value of the level-0 dodge
	/// upgrade.
	/// </summary>
	private float m_IntroWingTime;
	private float m_WingTime;
	
	private bool m_OverChargeBerserk;	
	
	public bool Protected {
		get { return m_Invulnerable || m_ShieldActive; }
	}
	
	public PlayerCollisionScript CollisionScript {
		get { return collisionScript; }
	}
	
	public ELevelPath CurrentPath {
		get { return m_CurrentPath; }
	}
	
	/// <summary>
	/// The setter does more than store the flag. It walks every active orb and crate and either
	/// magnetizes it toward this ship or releases it, so setting the same value again repeats those
	/// calls.
	/// </summary>
	public bool MagnetActive {
		get { return m_MagnetActive; }
		set {
			m_MagnetActive = value;
			List<Orb> orbList = Game.OrbManager.ActiveOrbs;
			List<Crate> crateList = Game.EnemyManager.ActiveCrates;
			foreach(Orb orb in orbList) {
				if(m_MagnetActive) orb.SetMagnetized(gameObject);
				else orb.RemoveMagnetized();
			}
			foreach(Crate crate in crateList) {
				if(m_MagnetActive) crate.SetMagnetized(gameObject);
				else crate.RemoveMagnetized();
			}
		}
	}

	public float MultiplierPercent {
		get {
			// Returns 0 once the multiplier has expired, so a stale percent is never reported.
			if(m_MultiplierActive) return m_MultiplierPercent;
			return 0;
		}
	}
	
	public bool ShieldActive {
		get { return m_ShieldActive; }
		set { m_ShieldActive = value; }
	}

	public bool OverChargeBerserk {
		set { m_OverChargeBerserk = value; }
	}
	
	/// <summary>
	/// The lists and the owner are set up only on the first call. SetAttributes and Reset run on
	/// every call, so calling Init again re-reads the dodge upgrade and recentres the ship.
	/// </summary>
	public override void Init() {
		if(!m_Initialized) {
			base.Init();
			
			m_ShipOwner = EShipOwner.Player;

			m_TargetQueue = new List<ObstacleScript>();
			m_TempTargets1 = new List<ObstacleScript>();
			m_TempTargets2 = new List<ObstacleScript>();
		
			m_Initialized = true;
		}		

		SetAttributes();
		
		Reset();
	}
	
	protected override void Reset() {
		base.Reset();
		
		// Hover Y		
		m_HoverTimeY = 0.55f;
		// Hover Z		
		m_HoverTimeZ = 0.8f;
		
		// -1000 puts both shield distances back to their unset value.
		m_ShieldActiveDistance = -1000;
		m_ShieldStartDistance = -1000;
		
		m_EnableHoverX = true;
		
		m_TransitionStart = Vector3.zero;
		m_TransitionGoal = Vector3.zero;
		m_TransitionCurrent = Vector3.zero;
		m_TempVector = Vector3.zero;

		// The ship goes back to its local origin in the middle lane. m_LocalPosition is the base
		// the X hover offsets from.
		m_MyTransform.localPosition = Vector3.zero;
		m_LocalPosition = m_MyTransform.localPosition;
		m_CurrentPath = ELevelPath.Middle;
		
		collisionScript.enabled = true;
		
		// The multiplier star visuals are hidden by moving them to the hidden layer, not by
		// deactivating them.
		if(multiStarTransparent) LayerUtils.SetLayerRecursively(multiStarTransparent, LayerUtils.LAYER_NAME_HIDDEN);
		if(multiStarDiffuse) LayerUtils.SetLayerRecursively(multiStarDiffuse, LayerUtils.LAYER_NAME_HIDDEN);
	}
	
	protected override bool Update() {
		// When the base update reports false, the targeting and berserk steps are skipped for this
		// frame.
		if(!base.Update()) return false;
		
		// Update Frame
		UpdateTargetQueue();
		UpdateOverChargeBerserk();
		return true;
	}
	
	/// <summary>
	/// Power-ups are turned off before base.Clear runs, and the ship is deactivated last. Because
	/// the magnet effect object is destroyed here, CreateEffects must run again before
	/// EnableMagnet.
	/// </summary>
	public override void Clear() {
		DisableMagnet();
		DisableMultiplier();
		DisableShield();
		
		// Clears held input so that nothing carries over into the next run.
		Input.ResetInputAxes();			
		
		// Disable Magnet
		if(m_MagnetScript != null) Destroy(m_MagnetScript.gameObject);

		// Destroy Shield Effect
		if(Game.PlayerManager.PlayerShieldEffect != null) {
			Game.PlayerManager.PlayerShieldEffect.Disable();
		}
		
		// Clear Base Not Reseting
		base.Clear();
		
		gameObject.SetActive(false);
	}
	
	
	
	// Get Weapons by one of the slots
	public GameObject GetWeaponObject(EWeaponSlot slot) {
		// Returns null when the arrays have not been created yet or the slot index is past their
		// length.
		int slotNum = (int)slot;
		if(m_WeaponObject != null && m_WeaponObject.Length > slotNum) {
			return m_WeaponObject[slotNum];
		}
		return null;
	}
		
	public void EnableMagnet(float time) {
		EnableMagnet(time, true);
	}

	/// <summary>
	/// m_MagnetScript is used without a check, so CreateEffects must have run first. Calling again
	/// restarts the countdown at time; it does not add to the time left.
	/// </summary>
	public void EnableMagnet(float time, bool effect) {						
		m_MagnetScript.Activate(effect);
		m_MagnetTime = time;
		MagnetActive = true;
	}
	
	public void DisableMagnet() {
		if(m_MagnetScript != null) m_MagnetScript.Deactivate();
		MagnetActive = false;
	}
			
	/// <summary>
	/// Overwrites any running multiplier. The star that is shown depends on
	/// Tuner.EnableTransparency, and DisableMultiplier hides the one that matches the same flag.
	/// </summary>
	public void EnableMultiplier(float percent, float time) {
		m_MultiplierPercent = percent;
		m_MultiplierTime = time;
		m_MultiplierActive = true;
		if(Tuner.EnableTransparency) {
			if(multiStarTransparent) LayerUtils.SetLayerRecursively(multiStarTransparent, LayerUtils.LAYER_NAME_DEFAULT);
		}
		else {
			if(multiStarDiffuse) LayerUtils.SetLayerRecursively(multiStarDiffuse, LayerUtils.LAYER_NAME_DEFAULT);
		}
	}

	public void EnableShield(int activeDistance) {
		EnableShield(activeDistance, true);
	}

	/// <summary>
	/// UpdateMovement ends the shield once TraveledDistance minus the start reaches activeDistance.
	/// For example, start 500 and activeDistance 300 ends it at 800. With effect false, the shield
	/// visual and the drone shield are not shown.
	/// </summary>
	public void EnableShield(int activeDistance, bool effect) {
		m_ShieldStartDistance = Game.Level.TraveledDistance;
		m_ShieldActiveDistance = activeDistance;
		ShieldActive = true;

		// Animate Shield
		if(Game.PlayerManager.PlayerShieldEffect != null && effect) {
			Game.PlayerManager.PlayerShieldEffect.Activate(m_ShieldStartDistance, activeDistance);
			EnableDroneShield(true);
		}
	}
	
	// Instant
	public void EnableInvulnerability() {
		// UpdateMovement only counts down when the time is above -100, so this stays on until
		// DisableInvulnerability is called.
		m_Invulnerable = true;
		m_InvulnerableTime = -100;
	}
	
	/// Use for power ups time based
	public void EnableInvulnerability(float time) {
		// Timed invulnerability is ended only by the countdown in UpdateMovement.
		// DisableInvulnerability leaves it alone.
		m_Invulnerable = true;
		m_InvulnerableTime = time;
	}
	
	public void DisableInvulnerability() {
		// Disable only if is instant
		if(m_InvulnerableTime == -100) m_Invulnerable = false;
	}

	/// <summary>
	/// When enabling, copies the player shield's start, length and curve timer so that the drone's
	/// shield matches it. It only does this while a shield is active and the top drone is appearing
	/// or in its normal state. Disabling also detaches the shield object from the drone.
	/// </summary>
	public void EnableDroneShield(bool enabled) {		
		if(Game.PlayerManager.DroneShieldEffect == null) return;
		PlayerShield shieldEffect = Game.PlayerManager.DroneShieldEffect;
		if(enabled) {
			// Enabling does nothing without an active shield.
			if(!ShieldActive) return;
			WeaponTopDrone wingDrone = Game.PlayerManager.TopDrone;
			if(wingDrone.MovementState == WeaponScript.EMovementState.Appear || wingDrone.MovementState == WeaponScript.EMovementState.Normal) {				
				int startDistance = Game.PlayerManager.PlayerShieldEffect.StartDistance;
				int activeDistance = Game.PlayerManager.PlayerShieldEffect.ActiveDistance;
				float curveTimer = Game.PlayerManager.PlayerShieldEffect.CurveTimer;
				shieldEffect.ShieldObject.transform.parent = wingDrone.gameObject.transform;
				shieldEffect.ShieldObject.transform.localPosition = wingDrone.ShieldPosition;
				shieldEffect.Activate(startDistance, activeDistance);							
				shieldEffect.CurveTimer = curveTimer;
				shieldEffect.UpdateCurve(false);
			}
		}
		else {						
			shieldEffect.Disable();
			shieldEffect.ShieldObject.transform.parent = null;
		}
	}
	
	/// <summary>
	/// Clears the flag and hides the star that EnableMultiplier showed.
	/// </summary>
	private void DisableMultiplier() {
		m_MultiplierActive = false;
		if(Tuner.EnableTransparency) {
			if(multiStarTransparent) LayerUtils.SetLayerRecursively(multiStarTransparent, LayerUtils.LAYER_NAME_HIDDEN);
		}
		else {
			if(multiStarDiffuse) LayerUtils.SetLayerRecursively(multiStarDiffuse, LayerUtils.LAYER_NAME_HIDDEN);
		}
	}
	
	public void DisableShield() {
		// The screen effect, the music and the distance reset are only touched if a shield was on.
		// The shield visual is disabled either way.
		if(ShieldActive) {
			Game.PlayerManager.ActivateScreenEffect(EScreenEffect.Shield, false);
			if(!Game.Exiting) Game.SoundManager.ResumeLevelMusic(false);
			m_ShieldActiveDistance = -1000;
			m_ShieldStartDistance = -1000;
		}
		
		// Animate Destroy Shield
		if(Game.PlayerManager.PlayerShieldEffect != null) {
			Game.PlayerManager.PlayerShieldEffect.Disable();
			EnableDroneShield(false);
		}
		
		ShieldActive = false;
	}
	
	public void CreateEffects() {
		// Looks up the child named "Magnet" and keeps its MagnetEffect for EnableMagnet and
		// DisableMagnet.
		m_MagnetScript = ObjectUtils.GetChildObject(gameObject, "Magnet").GetComponent<MagnetEffect>();
	}
	
	/// <summary>
	/// Removes only the first matching entry. Nothing happens if the obstacle is not in the queue.
	/// </summary>
	public void RemoveTarget(GameObject obstacle) {
		ObstacleScript script = obstacle.GetComponent<ObstacleScript>();
		for(int i=0; i < m_TargetQueue.Count; i++) {
			if(m_TargetQueue[i] == script) {
				m_TargetQueue.RemoveAt(i);
				return;
			}
		}
	}
	
	private void SetAttributes() {
		// Aim
		ShipHull shipHull = SaveManager.PlayerShip;
		// m_WingTime comes from the effect value at the ship's current dodge level. For example, a
		// level-0 value of 0.4 gives an intro swipe of 0.8 seconds.
		int dodgeLvl = shipHull.GetSlotLevel(EShipSlot.Dodge);
		ShipUpgrade shipItem = ShipUpgradeData.GetUpgradeItem(EShipSlot.Dodge, dodgeLvl);
		m_WingTime = shipItem.EffectValue;		
		shipItem = ShipUpgradeData.GetUpgradeItem(EShipSlot.Dodge, 0);
		m_IntroWingTime = shipItem.EffectValue * 2;
	}
	
	private bool ShieldProtection() {
		if(m_ShieldActive) return true;
		return false;
	}
	
	/// <summary>
	/// Unlike the NextLane methods, this ignores tilt mode and overcharge. It does nothing from the
	/// middle lane.
	/// </summary>
	public void MoveToCenterLane() {
		switch(m_CurrentPath) {
			case ELevelPath.Left: 
				SwitchLane(ELevelPath.Middle);
				SwitchStrafeDirection(EStrafeDirection.Right);
				break;
			case ELevelPath.Right: 
				SwitchLane(ELevelPath.Middle);
				SwitchStrafeDirection(EStrafeDirection.Left);
				break;
		}
	}

	public void NextLaneToLeft() {
		// Lane swipes are ignored while tilt steering or overcharge is on. From the left lane,
		// this method does nothing.
		if(m_StrafeType == EStrafeType.TiltStrafe) return;
		if(Game.PlayerManager.OverCharge) return;
		switch(m_CurrentPath) {
            case ELevelPath.Middle:
                SwitchLane(ELevelPath.Left);
                SwitchStrafeDirection(EStrafeDirection.Left);
                break;
            case ELevelPath.Right:
                SwitchLane(ELevelPath.Middle);
                SwitchStrafeDirection(EStrafeDirection.Left);
                break;
		}
	}

	public void NextLaneToRight() {
		// Same guards as NextLaneToLeft. From the right lane, this method does nothing.
		if(m_StrafeType == EStrafeType.TiltStrafe) return;
		if(Game.PlayerManager.OverCharge) return;
		switch(m_CurrentPath) {
            case ELevelPath.Middle:
                SwitchLane(ELevelPath.Right);
                SwitchStrafeDirection(EStrafeDirection.Right);
                break;
            case ELevelPath.Left:
                SwitchLane(ELevelPath.Middle);
                SwitchStrafeDirection(EStrafeDirection.Right);
                break;
		}
	}
	
	private void SwitchLane(ELevelPath nextLane) {
		// The swipe starts from the ship's current world position, so a swipe that interrupts
		// another continues from wherever the ship is. The goal copies that position and changes
		// only x, with the middle lane at x 0.
		if(m_CurrentPath == nextLane) return;
		
		m_TransitionStart = m_MyTransform.position;
		m_TransitionGoal = m_MyTransform.position;
						
		switch(nextLane) {
			case ELevelPath.Left: 
				m_TransitionGoal.x = Game.Level.GetLevelPathX(ELevelPath.Left);
				break;
			case ELevelPath.Middle:
				m_TransitionGoal.x = 0;
				break;
			case ELevelPath.Right:
				m_TransitionGoal.x = Game.Level.GetLevelPathX(ELevelPath.Right);
				break;
		}
		
		m_TransitionTimer1 = 0;
		m_TransitionTimer2 = 0;
		
		// Called before m_CurrentPath is updated, so the enemy manager receives the lane being
		// left.
		Game.EnemyManager.PlayerLaneChange(m_CurrentPath);
		
		// Switch
		m_CurrentPath = nextLane;
		m_StrafeType = EStrafeType.SwipeStrafe;
	}

	/// <summary>
	/// Returns false when the hit is absorbed by the invincibility cheat, invulnerability or the
	/// shield. Returns true when the ship is destroyed, and also when the component is already
	/// disabled, in which case nothing is done.
	/// </summary>
	public bool SetDestroyed(string byWhat) {
		if(!enabled) return true;

		if(Tuner.CheatInvincible) return false;
		if(m_Invulnerable) return false;
		if(ShieldProtection()) return false;
		
		// Remove indicators
		RemoveAllTargetIndicators();
		
		// Play Explosion
		Game.ParticleManager.PlayExplosionShip(gameObject);		

		// It will move the top drone to bottom
		WeaponTopDrone topDrone = Game.PlayerManager.TopDrone;
		// The top drone is sent away only if it is appearing or in its normal state.
		if(topDrone.MovementState == WeaponScript.EMovementState.Appear || topDrone.MovementState == WeaponScript.EMovementState.Normal) {
			topDrone.GoAway(false);
		}
		
		// Play Sound
		if(Game.SoundManager.IsSilentMusic()) Game.SoundManager.SetSilentMusic(false);
		Game.SoundManager.PlayExplosionPlayer();
		// - Fade out when explosion
		if(Game.SoundManager.IsPlayingMusicMain) {
			Game.SoundManager.SetFadeOutMain(EMusicFade.VerySlow);
		}
		else if(Game.SoundManager.IsPlayingMusicSecondary) {
			Game.SoundManager.SetFadeOutSecondary(EMusicFade.VerySlow);
		}
		
		// Disable risky dodge
		Game.PlayerManager.ActivateScreenEffect(EScreenEffect.RiskyDodge, false);

		// Change timeScale
		Game.SetPlayerDestroyedSpeed();
			
		// Save Cubes
		Game.PlayerManager.PlayerKilled = true;
		Game.PlayerManager.KilledBy = byWhat;
		// Run currency is banked and flushed to PlayerPrefs before Clear. The run counters are
		// zeroed so a revive does not bank them twice. Tutorial runs save nothing. Orbs still flying
		// to the counter are landed first, so they are banked with the rest.
		if(!Game.Tutorial.Active) {
			Game.HudOrbAdder.LandAll();
			// The (int) cast drops any fractional part before the orbs are banked.
			int totalOrbs = (int)Game.PlayerManager.OrbsPerRun;
			int totalCubes = Game.PlayerManager.CubesPerRun;
			SaveManager.AddOrbs(totalOrbs);
			SaveManager.AddCubes(totalCubes);
			SaveManager.SaveCollectables();
			PlayerPrefs.Save();
			Game.PlayerManager.OrbsPerRun = 0;
			Game.PlayerManager.CubesPerRun = 0;
		}
		
		// TEXT FADE OUT
		TextStripe.FadeOut();
		
		// Shake Camera
		Game.CameraShake.SetPlayerExplosionShake();

		// Show Resurrect
		Game.Level.SetResurrectMenu(Game.Tutorial.Active);

		// Clear deactivates the game object, so this stays the final step.
		Clear();
		return true;	
	}

	// Setup Weapon Slot with data
	public void SetWeapon(EWeaponSlot slot, GameObject weaponObject) {			
		// Initialize Arrays
		if(m_WeaponScript == null) {
			int weaponCount = 3; // Not using Top Drone but needs size for array
			m_WeaponScript = new WeaponScript[weaponCount];
		}	
		if(m_WeaponObject == null) {			
			int weaponCount = 3; // Not using Top Drone but need for array
			m_WeaponObject = new GameObject[weaponCount];
		}

		// Setup Weapon
		int slotNum = (int)slot;
		m_WeaponObject[slotNum] = weaponObject;
		m_WeaponScript[slotNum] = weaponObject.GetComponent<WeaponScript>();
		m_WeaponScript[slotNum].Slot = slot;
		m_WeaponScript[slotNum].SetData(gameObject.transform);
	}
	
	/// <summary>
	/// Stops every weapon that has been set. SetWeapon must have run first, or m_WeaponScript is
	/// still null.
	/// </summary>
	public void SetHyperDrive() {
        for(int i = 0; i < m_WeaponScript.Length; i++) {
			if(m_WeaponScript[i] != null) {
				m_WeaponScript[i].Stop();
			}
		}
	}

	protected override void CheckBorders() {
		// Only applies while tilting or idle. Strafing stops once x reaches the outer lane in the
		// current direction.
		if(m_StrafeType == EStrafeType.SwipeStrafe) return;

		// Left Border
		if(m_StrafeDirection == EStrafeDirection.Left) {
			if(m_MyTransform.position.x <= Game.Level.GetLevelPathX(ELevelPath.Left)) {
				SwitchStrafeDirection(EStrafeDirection.None);
			}
		}
		// Right Border
		else if(m_StrafeDirection == EStrafeDirection.Right) {
			if(m_MyTransform.position.x >= Game.Level.GetLevelPathX(ELevelPath.Right)) {
				SwitchStrafeDirection(EStrafeDirection.None);
			}
		}
	}
		
	/// <summary>
	/// Tilt has a dead zone of ±0.15. For example, -0.2 with the ship right of the left lane starts
	/// a left tilt strafe, while -0.1 sets the direction and type to None.
	/// </summary>
	protected override void CheckStrafe() {
		if(m_StrafeType == EStrafeType.SwipeStrafe) return;
		
		float tiltAngle = Game.InputHandler.GetTiltX();
		if(tiltAngle <= -0.15f && m_MyTransform.position.x > Game.Level.GetLevelPathX(ELevelPath.Left)) {
			SwitchStrafeDirection(EStrafeDirection.Left);
			m_StrafeType = EStrafeType.TiltStrafe;				
		}
		else if(tiltAngle >= 0.15f && m_MyTransform.position.x < Game.Level.GetLevelPathX(ELevelPath.Right)) {
			SwitchStrafeDirection(EStrafeDirection.Right);
			m_StrafeType = EStrafeType.TiltStrafe;								
		}
		else {
			SwitchStrafeDirection(EStrafeDirection.None);

			m_StrafeType = EStrafeType.None;
		}

		// Hover X
		if(m_EnableHoverX) {
			// Hover X pauses as soon as any strafe starts.
			if(m_StrafeDirection != EStrafeDirection.None) m_EnableHoverX = false;
		}
		else {
			// When strafing stops, the current local position becomes the new hover base. The
			// hover timer is set to 0 or 2 depending on the last direction, so the X hover curve
			// is sampled from a different point for each side.
			if(m_StrafeDirection == EStrafeDirection.None) {
				// Save Last Local X position
				m_LocalPosition = m_MyTransform.localPosition;
				
				// Move in X to the sides, make trail effect without swipe
				if(m_PreviousStrafeDirection == EStrafeDirection.Right) {
					m_HoverTimerX = 0;
				}
				else if(m_PreviousStrafeDirection == EStrafeDirection.Left) {
					m_HoverTimerX = 2;
				}
				m_EnableHoverX = true;
			}
		}
	}
		
	/// <summary>
	/// Besides movement, this ticks the power-ups. The magnet and multiplier count down in seconds,
	/// and the shield is checked against distance traveled.
	/// </summary>
	protected override void UpdateMovement() {		
		SetRotateYGoal(0);
		base.UpdateMovement();
		
		// Swipe Strafed		
		UpdateSwipeStrafe();
				
		// Update Magnet
		if(MagnetActive) {
			m_MagnetTime -= Time.deltaTime;
			if(m_MagnetTime <= 0) {
				DisableMagnet();
			}
		}
		
		// Update Multiplier
		if(m_MultiplierActive) {
			m_MultiplierTime -= Time.deltaTime;
			if(m_MultiplierTime <= 0) {
				DisableMultiplier();
			}
		}
		
		// Update Shield
		if(ShieldActive) {
			int traveledDistance = Game.Level.TraveledDistance;
			int distance = traveledDistance - m_ShieldStartDistance;
			if(distance >= m_ShieldActiveDistance) {
				DisableShield();
			}
		}
		
		// Update Invulnerable
		if(m_Invulnerable && m_InvulnerableTime > -100) {
			m_InvulnerableTime -= Time.deltaTime;
			if(m_InvulnerableTime <= 0) {
				m_Invulnerable = false;
			}
		}
	}
	
	/// <summary>
	/// Timer1 runs in real time, and at half of wingTime the strafe direction is cleared. After 75%
	/// of wingTime (outside the intro), Timer2 advances by deltaTime times 1 - Timer2/wingTime,
	/// never less than 0.05. For example, with wingTime 0.4 and Timer2 at 0.3, progress runs at a
	/// quarter speed. Timer2 is capped at wingTime and used as the lerp parameter, and only x is
	/// written.
	/// </summary>
	private void UpdateSwipeStrafe() {
		// Dont move if finished
		if(m_StrafeType == EStrafeType.TiltStrafe) return;
		if(m_TransitionStart.x == m_TransitionGoal.x && m_TransitionStart.y == m_TransitionGoal.y && m_TransitionStart.z == m_TransitionGoal.z) return;
		
		float wingTime = m_WingTime;
		if(Game.Intro) wingTime = m_IntroWingTime;

		m_TransitionTimer1 += Time.deltaTime;
		
		// Stop looping after half the transition movement
		if(m_TransitionTimer1 >= wingTime / 2 && m_StrafeDirection != EStrafeDirection.None) {
			SwitchStrafeDirection(EStrafeDirection.None);
		}

		// Reduce Speed of the transition
		if(!Game.Intro && m_TransitionTimer1 >= wingTime * 0.75f) {
			float interpolation = 1 - m_TransitionTimer2 / wingTime;
			if(interpolation < 0.05f) interpolation = 0.05f;
			
			// To reduce speed here
			m_TransitionTimer2 += Time.deltaTime * interpolation;
		}
		else {
			m_TransitionTimer2 += Time.deltaTime;
		}
		
		// Stop this process
		if(m_TransitionTimer1 >= wingTime) {
			m_StrafeType = EStrafeType.None;
		}			
		
		// Adjust if extra time to keep up with correct t
		if(m_TransitionTimer2 > wingTime) {
			m_TransitionTimer2 = wingTime;
		}		
		
		// Get Current Transition
		m_TransitionCurrent = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2 / wingTime);
		m_TempVector = m_MyTransform.position;
		m_TempVector.x = m_TransitionCurrent.x;		
		m_MyTransform.position = m_TempVector;
	}
	
	/// <summary>
	/// Tilt movement is |tilt| × TiltDirection × deltaTime × 250, with x capped at ±0.7 per frame.
	/// For example, |tilt| 0.5 at 60 fps gives about 2.1, which is capped to 0.7.
	/// Transform.Translate with one argument moves in the ship's local space.
	/// </summary>
	protected override void UpdateStrafeVelocity() {
		// Do not use if Swipe method is on
		if(m_StrafeType == EStrafeType.SwipeStrafe) return;
		
		// Tilt X Method
		if(m_StrafeType == EStrafeType.TiltStrafe) {
			float tiltAngle = Mathf.Abs(Game.InputHandler.GetTiltX());
			if(tiltAngle < 0) {
				return;
			}		
			
			// Calculate translate
			Vector3 tiltDir = Game.InputHandler.TiltDirection;
			Vector3 deltaTilt = tiltDir * tiltAngle * Time.deltaTime * 250f;

			// Do not translate if outside borders
			if(deltaTilt.x > 0.7f) deltaTilt.x = 0.7f;
			else if(deltaTilt.x < -0.7f) deltaTilt.x = -0.7f;
			
			m_MyTransform.Translate(deltaTilt);			
						
			// Clamp
			m_TempVector = m_MyTransform.position;
			// Clamps the world x between the outer lanes.
			m_TempVector.x = Mathf.Clamp(m_TempVector.x, Game.Level.GetLevelPathX(ELevelPath.Left), Game.Level.GetLevelPathX(ELevelPath.Right));
			m_MyTransform.position = m_TempVector;
			
			// Update position and transition to current path
			m_TransitionStart = m_MyTransform.position;
			m_TransitionGoal = m_MyTransform.position;
			
			// The lane comes from half of each outer lane's x. For example, with the left lane at
			// -10, any x at or below -5 counts as Left.
			if(m_MyTransform.position.x <= Game.Level.GetLevelPathX(ELevelPath.Left)/2) {
				m_CurrentPath = ELevelPath.Left;
			}
			else if(m_MyTransform.position.x >= Game.Level.GetLevelPathX(ELevelPath.Right)/2) {
				m_CurrentPath = ELevelPath.Right;
			}
			else {
				m_CurrentPath = ELevelPath.Middle;
			}
		}
	}
	
	/// <summary>
	/// Each frame the angle moves toward the goal with a growing t, taking 2 seconds when not
	/// strafing and 1.5 while strafing. Once the timer reaches its cap, t is 1 and the angle sits
	/// on the goal. The current Y rotation is then added to the yaw.
	/// </summary>
	protected override void UpdateStrafeAngle() {
		m_StrafeAngleTimer += Time.deltaTime;
		if(m_StrafeDirection == EStrafeDirection.None) {
			if(m_StrafeAngleTimer > 2) {
				m_StrafeAngleTimer = 2;
			}
			m_StrafeAnglePos = Vector3.Lerp(m_StrafeAnglePos, m_StrafeAngleGoal, m_StrafeAngleTimer / 2f);
		}
		else {
			if(m_StrafeAngleTimer > 1.5f) {
				m_StrafeAngleTimer = 1.5f;
			}
			m_StrafeAnglePos = Vector3.Lerp(m_StrafeAnglePos, m_StrafeAngleGoal, m_StrafeAngleTimer / 1.5f);
		}			
					
		m_TempVector = m_StrafeAnglePos;
		m_TempVector.y += m_RotationYCurrent.x;
		m_MyTransform.localRotation = Quaternion.Euler(m_TempVector.x, m_TempVector.y, m_TempVector.z);		
	}
	
	protected override void UpdateStrafeHeight() {
		// No Implementation in Player
	}
	
	/// <summary>
	/// Only Y and Z bob here. X is driven by UpdateHoverX, which is off while strafing.
	/// </summary>
	protected override void UpdateHover() {
		UpdateHoverY();
		UpdateHoverZ();		
	}	
	
	protected override void UpdateHoverX() {
		if(!m_EnableHoverX) return;

		// Offsets x from the saved m_LocalPosition base by the curve value at an ever-increasing
		// timer.
		m_HoverTimerX += Time.deltaTime;
		m_TempVector = m_LocalPosition;
		m_TempVector.x += hoverCurveX.Evaluate(m_HoverTimerX);
		m_MyTransform.localPosition = m_TempVector;
	}

	protected override void UpdateHoverY() {
		// Time scaling
		UpdatePingPongCurveTime(m_HoverTimerY, m_HoverTimeY, 0.55f);
		// The results come back through m_TempVector and must be read before it is reused just
		// below.
		m_HoverTimerY = m_TempVector.x;
		m_HoverTimeY = m_TempVector.y;
	
		// ONLY UPDATE Y
		m_TempVector = m_MyTransform.localPosition;
		m_TempVector.y = hoverCurveY.Evaluate(m_HoverTimerY);
		m_MyTransform.localPosition = m_TempVector;
	}
	
	protected override void UpdateHoverZ() {
		// Time scaling
		UpdatePingPongCurveTime(m_HoverTimerZ, m_HoverTimeZ, 0.8f);
		m_HoverTimerZ = m_TempVector.x;
		m_HoverTimeZ = m_TempVector.y;
		
		// ONLY UPDATE Z
		m_TempVector = m_MyTransform.localPosition;
		m_TempVector.z = hoverCurveZ.Evaluate(m_HoverTimerZ);
		m_MyTransform.localPosition = m_TempVector;
	}

	/// <summary>
	/// The arguments are copies, so the new timer and target come back in m_TempVector.x and .y.
	/// From level 2 upward, each step is deltaTime × (1 + 0.05 × (level - 1)); for example, level 3
	/// moves 1.1 × deltaTime.
	/// </summary>
	private void UpdatePingPongCurveTime(float timer, float maxTime, float maxValue) {
		// Time scaling
		if(timer < maxTime) {
			// Go up to maxTime
			if(Game.Level.CurrentLevel > 1) {
				// Increase Speed Depending on Level
				timer += Time.deltaTime + Time.deltaTime*(Game.Level.CurrentLevel-1)*0.05f;	
			}
			else {
				timer += Time.deltaTime;
			}
			
			// Use maxTime as max value
			if(timer >= maxTime) {
				timer = maxTime;
				maxTime = 0;
			}
		}
		else { 
			// Go down to zero
			if(Game.Level.CurrentLevel > 1) {
				// Increase Speed Depending on Level
				timer -= Time.deltaTime + Time.deltaTime*(Game.Level.CurrentLevel-1)*0.05f;
			}
			else {
				timer -= Time.deltaTime;
			}
			
			// Use maxValue as max value
			if(timer <= maxTime) {
				timer = maxTime;
				maxTime = maxValue;
			}
		}
						
		m_TempVector = Vector3.zero;
		m_TempVector.x = timer;
		m_TempVector.y = maxTime;
	}
	
	/// <summary>
	/// True when the obstacle is in a lane next to the player, or when it is a train in the
	/// player's own lane. For example, a left-lane obstacle counts with the player in the middle
	/// but not on the right.
	/// </summary>
	public bool IsNextToPlayer(ObstacleScript script) {
		ELevelPath scriptPath = script.ObjectPath;
		EObstacleType type = script.ObstacleType;
		switch(scriptPath) {
		case ELevelPath.Left:
			if((type == EObstacleType.Train && m_CurrentPath == ELevelPath.Left) ||
				m_CurrentPath == ELevelPath.Middle) {
				return true;
			}
			break;
		case ELevelPath.Right:
			if((type == EObstacleType.Train && m_CurrentPath == ELevelPath.Right) ||
				m_CurrentPath == ELevelPath.Middle) {
				return true;
			}
			break;
		case ELevelPath.Middle:
			if((type == EObstacleType.Train && m_CurrentPath == ELevelPath.Middle) ||
				m_CurrentPath == ELevelPath.Left ||
				m_CurrentPath == ELevelPath.Right) {
				return true;
			}
			break;
		}			
		return false;
	}
	
	/// <summary>
	/// Checks whether the obstacle's OrthoPosition lies in a square of side Tuner.PlayerTargetArea,
	/// edges included, centred on the point CheckTargets stored in m_TempVector.
	/// </summary>
	private bool IsInsideTargetArea(ObstacleScript script) {
		float halfArea = Tuner.PlayerTargetArea / 2;
		
		Vector3 pos = script.OrthoPosition;
		if(pos.x >= (m_TempVector.x - halfArea) && pos.x <= (m_TempVector.x + halfArea) &&
		   pos.y >= (m_TempVector.y - halfArea) && pos.y <= (m_TempVector.y + halfArea)) {
			return true;
		}
		return false;
	}
	
	private void UpdateOverChargeBerserk() {
		// Needs both overcharge and the berserk flag, and only acts with laser weapons.
		if(!Game.PlayerManager.OverCharge || !m_OverChargeBerserk) return;
		
		WeaponScript leftWeapon = GetWeaponScript(EWeaponSlot.Left);
		EWeaponType weaponType = leftWeapon.WeaponType;		
		if(weaponType == EWeaponType.Laser) {
			// Each frame picks a random point on the far clip plane and fires the right weapon if
			// it is ready, or else the left one.
			m_TempVector.x = Random.Range(-550f, 550f);
			m_TempVector.y = Random.Range(-100f, 1000f);
			m_TempVector.z = Game.SceneCameraMain.farClipPlane;
			
			// First do a right shot on non storm
			leftWeapon = GetWeaponScript(EWeaponSlot.Right);
			if(!leftWeapon.WaitForShot && leftWeapon.IsFree()) {				
				leftWeapon.TargetFree(m_TempVector, false);
				return;
			}

			// Then try a left shot
			leftWeapon = GetWeaponScript(EWeaponSlot.Left);
			if(!leftWeapon.WaitForShot && leftWeapon.IsFree()) {
				leftWeapon.TargetFree(m_TempVector, false);
			}
		}		
	}
		
	/// <summary>
	/// Gathers every candidate whose on-screen position is within the target area of the tap. Laser
	/// weapons skip the CanBeTargeted check, and only pickups in a free bubble count. The target is
	/// then chosen by type priority first and distance second, and no candidate leads to FreeShoot.
	/// </summary>
	public void CheckTargets(Vector3 screenPoint) {		
		// fix to avoid shots when closing pause menu
		if(Game.PopUpManager.Visible()) return;
		
		if(Game.Level.Active && Game.PlayerManager.HudVisible && Game.PlayerManager.ValidTouchPoint(screenPoint)) {
			// Initialize
			m_TempTargets1.Clear();
			m_TempTargets2.Clear();
			
			// The tap is turned into a HUD world point that IsInsideTargetArea reads from
			// m_TempVector.
			m_TempVector = Game.HudCamera.ScreenToWorldPoint(screenPoint);
			
			// Check Weapon Type
			WeaponScript leftWeapon = GetWeaponScript(EWeaponSlot.Left);
			EWeaponType weaponType = leftWeapon.WeaponType;
			
			// Check Pickups
			if(IsValidTarget(EObstacleType.Pickup)) {				
				List<CopterThief> thiefList = Game.PickupManager.ActiveThiefs;
				List<Pickup> pickupList = Game.PickupManager.ActivePickups;
				// Thiefs
				foreach(CopterThief thief in thiefList) {
					if(IsInsideTargetArea(thief)) {
						m_TempTargets1.Add(thief);
					}
				}
				// Cubes
				foreach(Pickup pickup in pickupList) {
					if(!pickup.FreeBubble) continue;
					
					if(IsInsideTargetArea(pickup)) {
						m_TempTargets1.Add(pickup);
					}
				}
			}
			
			// Check Cars
			if(IsValidTarget(EObstacleType.Car)) {	
				List<Car> carList = Game.EnemyManager.ActiveCars;
				foreach(Car car in carList) {
					if(weaponType == EWeaponType.Laser) {
						if(IsInsideTargetArea(car)) {
							m_TempTargets1.Add(car);
						}
					}
					else {
						if(!car.CanBeTargeted()) continue;		

						if(IsInsideTargetArea(car)) {
							m_TempTargets1.Add(car);
						}
					}
				}
			}

			// Check Copters
			if(IsValidTarget(EObstacleType.Copter)) {	
				List<Copter> copterList = Game.EnemyManager.ActiveCopters;
				foreach(Copter copter in copterList) {
					if(weaponType == EWeaponType.Laser) {
						if(IsInsideTargetArea(copter)) {
							m_TempTargets1.Add(copter);
						}
					}
					else {
						if(!copter.CanBeTargeted()) continue;
						
						if(IsInsideTargetArea(copter)) {
							m_TempTargets1.Add(copter);
						}
					}
				}
			}
			
			// Check Train
			if(IsValidTarget(EObstacleType.Train)) {
				// Front Trains
				List<Train> trainList = Game.EnemyManager.ActiveFrontTrains;
				foreach(Train train in trainList) {
					if(weaponType == EWeaponType.Laser) {
						if(IsInsideTargetArea(train)) {						
							m_TempTargets1.Add(train);
						}
					}
					else {
						if(!train.CanBeTargeted()) continue;
						
						if(IsInsideTargetArea(train)) {						
							m_TempTargets1.Add(train);
						}
					}
				}
				
				// Back Trains
				trainList = Game.EnemyManager.ActiveBackTrains;
				foreach(Train train in trainList) {
					if(weaponType == EWeaponType.Laser) {
						if(IsInsideTargetArea(train)) {						
							m_TempTargets1.Add(train);
						}
					}
					else {
						if(!train.CanBeTargeted()) continue;
						
						if(IsInsideTargetArea(train)) {						
							m_TempTargets1.Add(train);
						}
					}
				}
			}

			// Check Chasers
			if(IsValidTarget(EObstacleType.Chaser)) {
				List<Chaser> chaserList = Game.EnemyManager.ActiveChasers;
				foreach(Chaser chaser in chaserList) {
					if(weaponType == EWeaponType.Laser) {		
						if(IsInsideTargetArea(chaser)) {
							m_TempTargets1.Add(chaser);
						}
					}
					else {
						if(!chaser.CanBeTargeted()) continue;
						
						if(IsInsideTargetArea(chaser)) {
							m_TempTargets1.Add(chaser);
						}
					}
				}
			}

			// Check Interceptors
			if(IsValidTarget(EObstacleType.Interceptor)) {
				List<Interceptor> interceptorList = Game.EnemyManager.ActiveInterceptors;
				foreach(Interceptor interceptor in interceptorList) {
					if(weaponType == EWeaponType.Laser) {							
						if(IsInsideTargetArea(interceptor)) {
							m_TempTargets1.Add(interceptor);
						}
					}
					else {
						if(!interceptor.CanBeTargeted()) continue;
						
						if(IsInsideTargetArea(interceptor)) {
							m_TempTargets1.Add(interceptor);
						}
					}
				}
			}
			
			// Check valid enemies
			if(m_TempTargets1.Count > 0) {				
				// By Priority 1st
				m_TempTargets1.Sort(SortUtils.SortByEnemyPriorityOrder);
				// After the priority sort, this keeps only the leading run of the top type. For
				// example, [Copter, Copter, Car] keeps both copters for the distance sort.
				EObstacleType type = m_TempTargets1[0].ObstacleType;
				foreach(ObstacleScript script in m_TempTargets1) {
					if(script.ObstacleType == type) m_TempTargets2.Add(script);					
					else break;
				}
				
				// By Distance 2nd
				m_TempTargets2.Sort(SortUtils.SortByDistance);
				ObstacleScript selectedScript = m_TempTargets2[0];
				
				// Laser fires at once, trying the right weapon before the left.
				if(weaponType == EWeaponType.Laser) {						
					// Right Weapon				
					leftWeapon = GetWeaponScript(EWeaponSlot.Right);
					if(!leftWeapon.WaitForShot && leftWeapon.IsFree()) {				
						leftWeapon.TargetEnemy(selectedScript.gameObject, false);	
					}
					else {
						// Left Weapon
						leftWeapon = GetWeaponScript(EWeaponSlot.Left);
						if(!leftWeapon.WaitForShot && leftWeapon.IsFree()) {
							leftWeapon.TargetEnemy(selectedScript.gameObject, false);
						}
					}
				}
				else {
					// Non-laser weapons queue the target, marking it and adding it only if it is
					// not already in the queue.
					bool selectedFound = false;
					if(m_TargetQueue.Count > 0) {					
						foreach(ObstacleScript script in m_TargetQueue) {					
							// Check if not already added!
							if(script == selectedScript) {
								selectedFound = true;
								break;
							}
						}
					}
					
					if(!selectedFound) {
						selectedScript.SetAsTarget(true);						
						m_TargetQueue.Add(selectedScript);
					}
				}
			}
			else {
				FreeShoot(screenPoint);
			}
		}		
	}	
	
	/// <summary>
	/// Only lasers fire at empty space. The tapped pixel is projected onto the far clip plane so
	/// the shot aims into the scene.
	/// </summary>
	private void FreeShoot(Vector3 screenPoint) {
		// Check Weapon Type
		WeaponScript leftWeapon = GetWeaponScript(EWeaponSlot.Left);
		EWeaponType weaponType = leftWeapon.WeaponType;

		if(weaponType == EWeaponType.Laser) {					
			m_TempVector = screenPoint;
			m_TempVector.z = Game.SceneCameraMain.farClipPlane;
			m_TempVector = Game.SceneCameraMain.ScreenToWorldPoint(m_TempVector);
			
			// First do a right shot on non storm
			leftWeapon = GetWeaponScript(EWeaponSlot.Right);
			if(!leftWeapon.WaitForShot && leftWeapon.IsFree()) {				
				leftWeapon.TargetFree(m_TempVector, false);
				return;
			}

			// Then try a left shot
			leftWeapon = GetWeaponScript(EWeaponSlot.Left);
			if(!leftWeapon.WaitForShot && leftWeapon.IsFree()) {
				leftWeapon.TargetFree(m_TempVector, false);
			}
		}
	}
	
	
	/// <summary>
	/// Lasers never use the queue. Entries are offered to weapons in tap order, the walk stops once
	/// no weapon is idle, and null entries are skipped.
	/// </summary>
	private void UpdateTargetQueue() {		
		// Check Weapon Type
		WeaponScript leftWeapon = GetWeaponScript(EWeaponSlot.Left);
		EWeaponType weaponType = leftWeapon.WeaponType;
		if(weaponType == EWeaponType.Laser) return;				
		
		// Only if idle
		if(!IsAnyWeaponIdle()) return;	
				
		for(int i=0; i < m_TargetQueue.Count; i++) {			
			ObstacleScript script = m_TargetQueue[i];						
			if(script != null) {
				SelectTarget(script);
				
				// Check again if assignment was done
				if(!IsAnyWeaponIdle()) return;
			}
		}
	}
		
	/// <summary>
	/// Runs two passes, one with IsInRange(..., true) and one with false, skipping the top slot.
	/// Each weapon that accepts the target adds its damage to the obstacle, and the call stops once
	/// PredictedHealth drops to 0 or below. assignedA tells TargetEnemy whether an earlier weapon
	/// already took this target in this call.
	/// </summary>
	private void SelectTarget(ObstacleScript obstacleScript) {
		bool assignedA = false;
		GameObject targetObject = obstacleScript.gameObject;
		
		for(int i=0; i < m_WeaponScript.Length; i++) {					
			// If no target left, cancel operation
			if(obstacleScript.PredictedHealth <= 0) return;
		
			// Skip Null
			WeaponScript script = m_WeaponScript[i];
			if(script == null) continue;
			else {
				// Skip Center
				if(script != null && script.Slot == EWeaponSlot.Top) continue;
			}
			
			// If weapon free, assign directly
			if(script != null && script.IsFree() && script.IsInRange(obstacleScript, true) && 
				script.TargetEnemy(targetObject, assignedA)) {				
				obstacleScript.AddAttack(script.Damage);
				assignedA = true;
			}							
		}
		
		for(int i=0; i < m_WeaponScript.Length; i++) {					
			// If no target left, cancel operation
			if(obstacleScript.PredictedHealth <= 0) return;
		
			// Skip Null
			WeaponScript script = m_WeaponScript[i];
			if(script == null) continue;
			else {
				// Skip Center
				if(script != null && script.Slot == EWeaponSlot.Top) continue;
			}			
			
			// If weapon free, assign directly
			if(script != null && script.IsFree() && script.IsInRange(obstacleScript, false) && 
				script.TargetEnemy(targetObject, assignedA)) {				
				obstacleScript.AddAttack(script.Damage);
				assignedA = true;
			}				
		}
		
	}
	
	public void AutoDestroyHazards() {
		// By default, enemies are destroyed without the immediate flag and silently.
		AutoDestroyHazards(false, true);
	}
	
	public void AutoDestroyHazards(bool immediate, bool silent) {
		Game.EnemyManager.DestroyActiveEnemies(immediate, silent);
						
		// Pickups
		List<Pickup> pickups = Game.PickupManager.ActivePickups;
		for(int i=0; i < pickups.Count; i++) {
			pickups[i].SilentExplosion = silent;
			// Pickups are not destroyed here; they are flagged to be destroyed once freed.
			pickups[i].DestroyAfterFree = true;
		}
		
		// Thief Copters
		List<CopterThief> thiefs = Game.PickupManager.ActiveThiefs;
		for(int i=0; i < thiefs.Count; i++) {
			thiefs[i].SilentExplosion = silent;
			thiefs[i].SetAutoDestroy(immediate);
		}
	}
	
	private void RemoveAllTargetIndicators() {
		// Clears the target mark on every active object tagged "obstacle", whether or not it is in
		// the queue.
		GameObject[] obstacles = GameObject.FindGameObjectsWithTag("obstacle");
		if(obstacles != null) {
			for(int i=0; i < obstacles.Length; i++) {
				if(obstacles[i].activeSelf) {
					ObstacleScript script = obstacles[i].GetComponent<ObstacleScript>();
					if(script) script.SetAsTarget(false);
				}
			}
		}
	}

	/// <summary>
	/// Which input currently owns horizontal movement. None means neither does.
	/// </summary>
	private enum EStrafeType {
		None,
		SwipeStrafe,
		TiltStrafe
	}
}
