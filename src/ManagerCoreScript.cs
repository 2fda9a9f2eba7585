using UnityEngine;

/// <summary>
/// Base spawner: spawns m_Count items one spawn time apart, then turns off after the wait time or,
/// with a wait time of -1, once ActiveCount reaches zero.
/// </summary>
public class ManagerCoreScript : MonoBehaviour
{
	// ------------------------------------------
	// Management
	// ------------------------------------------
	
	/// <summary>
	/// Whether or not the manager is enabled and updated.
	/// </summary>
	private bool m_Active;
	public bool IsEnabled {get {return m_Active;}}
	
	/// <summary>
	/// Whether or not it needs to wait until the active count is 0.
	/// </summary>
	private bool m_FullWait;
	
	/// <summary>
	/// Spawn timer for next item.
	/// </summary>
	protected float m_SpawnTimer;
	
	/// <summary>
	/// The spawn time for each next item.
	/// </summary>
	private float m_SpawnTime;
	
	/// <summary>
	/// The wait until the next spawn.
	/// </summary>
	private float m_WaitTimer;
	
	/// <summary>
	/// The length of items.
	/// </summary>
	protected int m_Length;
	
	/// <summary>
	/// The amount of items to spawn.
	/// </summary>
	protected int m_Count;
	
	/// <summary>
	/// The level path to spawn items on.
	/// </summary>
	protected ELevelPath m_Path;
	
	/// <summary>
	/// The level depth to spawn items on.
	/// </summary>
	protected ELevelDepth m_Depth;
	
	/// <summary>
	/// The type.
	/// </summary>
	protected EHazardZonePhase m_Type;
	
	// ------------------------------------------
	// Setters / Getters
	// ------------------------------------------
	
	/// <summary>
	/// Setter for active.
	/// <param name="value">Enable or disable the managers functions.</param>
	/// </summary>
	public bool Active {
		set {
			m_Active = value;
			// Turning off also clears the count and timers, so a later Enable starts clean.
			if (!value) { Disable(); }
		}
	}
	
	// ------------------------------------------
	// MonoBehaviour Functions
	// ------------------------------------------
	
	protected virtual void Start() {
		// Managers stay idle until Enable is called.
		Active = false;
	}
	
	/// <summary>
	/// Returns true only on frames where spawning is still in progress, so subclasses can run their
	/// per-spawn logic then.
	/// </summary>
	protected virtual bool Update() {
		if (!CanUpdate()) {
			// stops functions but doesnt disable it
			return false;
		}
		
		// once disabled stop its function from running
		if (m_Active) {
			if (m_Count > 0) {
				UpdateTimer();
				if (m_SpawnTimer <= 0) {
					// The count drops before Generate, so a spawn that Generate skips still uses
					// up one slot.
					m_Count --;
					Generate();
					
					// standard next spawn timer
					if (m_Count > 0) {
						SetTimer ();
					} else if (m_WaitTimer == -1) {
						// special case wait for no objects
						m_FullWait = true;
					}
				}
				
				return true;
			} else if (m_FullWait) {
				// special case wait for model to clean up
				if (ActiveCount() == 0) {
					Active = false;
				}
			} else {
				// standard wait to disable
				m_WaitTimer -= Time.deltaTime;
				if (m_WaitTimer <= 0) {
					Active = false;
				}
			}
		}
		return false;
	}
	
	// ------------------------------------------
	// Generate Functions
	// ------------------------------------------
	
	public virtual void Enable(EHazardZonePhase type, ELevelPath path, ELevelDepth depth, int length, int count, float spawnTime, float waitTime) {
		Active = true;
		m_Type = type;
		m_Path = path;
		m_Depth = depth;
		m_SpawnTime = spawnTime;
		m_WaitTimer = waitTime;
		
		m_Length = length;
		m_Count = count;
		
		SetTimer();
	}
	
	public void Disable() {
		m_Count = 0;
		m_SpawnTimer = 0;
		m_WaitTimer = 0;
		m_FullWait = false;
	}
	
	// ------------------------------------------
	// ManagerCoreScript Functions
	// ------------------------------------------
	
	public virtual int ActiveCount() {
		return 0;
	}
	
	// ------------------------------------------
	// Common Functions
	// ------------------------------------------
	
	protected virtual void UpdateTimer() {
		float speed = Game.SpeedManager.SpeedPercentage;
		// The timer runs at game speed, so the gap between spawns shrinks in distance terms as
		// speed rises; at 0.5 speed a 2 second timer lasts 4 seconds.
		m_SpawnTimer -= Time.deltaTime * speed;
	}
	
	protected virtual void SetTimer() {
		m_SpawnTimer = m_SpawnTime;
	}
	
	protected virtual void Generate() {}
	
	// ------------------------------------------
	// Mangements
	// ------------------------------------------
	
	private bool CanUpdate() {
		// Free from other scripts
		if (Game.Intro || Game.Exiting || Game.IsGameOver() || Game.Paused || Game.Level.TravelBoost || Game.Level.LevelChange) {
			return false;
		}
		
		// Free from player
		if (!Game.PlayerManager.Player) {
			return false;
		}
		
		if (!m_Active) {
			return false;
		}
		
		return true;
	}
}
