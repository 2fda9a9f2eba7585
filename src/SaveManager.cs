using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main  place to store and access all persisting game data.
/// </summary>
public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// SEPARATOR_VALUE and SEPARATOR_ROW are public, so other classes may use them; the section
    /// separator splits the saved ship string.
    /// </summary>
    public const char   SEPARATOR_VALUE = ',';
    public const char   SEPARATOR_ROW = ';';
    private const char  SEPARATOR_SECTION = '"';
    
    /// <summary>
    /// These strings are PlayerPrefs keys already stored on devices; renaming one makes its saved
    /// value unreadable and the default is used instead.
    /// </summary>
    private const string    KEY_LIVES = "lives";
    private const string    KEY_INSTALL_TIME = "install_time";
    private const string    KEY_LAST_TIME = "last_time";
    private const string    KEY_LIFE_TIMER_SECONDS = "life_timer_seconds";
    private const string    KEY_PLAYER_SCORE = "player_score";
    private const string    KEY_PLAYER_LEVEL = "player_level";
    private const string    KEY_CURRENT_EXP = "current_exp";
    private const string    KEY_MAX_EXP = "max_exp";
    private const string    KEY_BEST_STAGE = "best_stage";
    private const string    KEY_COLLECTED_ORBS = "collected_orbs";
    private const string    KEY_COLLECTED_CUBES = "collected_cubes";
    private const string    KEY_PLAYER_SHIPS = "player_ships";
    private const string    KEY_TUTORIALS = "tutorials";
    private const string    KEY_KAIKU_SWOOP_SESSIONS = "kaiku_swoop_sessions";
    private const string    KEY_MUSIC_ENABLED = "music_enabled";
    private const string    KEY_SOUNDS_ENABLED = "sounds_enabled";
    private const string    KEY_GRAPHICS_SETTING = "graphics_setting";
    private const string    KEY_BUILD_VERSION = "build_version";
    private const string    KEY_FIRST_LAUNCH = "first_launch";
    [SerializeField]
    private bool            menuScene = false;
    // install time
    private static long     s_InstallTime;
    // life check
    private static long     s_LastPlayTime;
    /// <summary>
    /// Seconds left on the life refill timer as loaded from storage.
    /// </summary>
    private static int      s_LifeTimerSeconds;
    // lives
    private static int      s_PlayerLives;
    // player lvl & exp
    private static int      s_OldPlayerLevel;
    /// <summary>
    /// Player level starts at 1; PlayerLivesMax is derived from it.
    /// </summary>
    private static int      s_PlayerLevel;
    private static int      s_CurrentExp;
    /// <summary>
    /// MaxExp is a running total, not the experience needed for the current level alone; see
    /// CheckNextLevel.
    /// </summary>
    private static int      s_MaxExp;
    // best stage
    private static int      s_BestStage;
    // orbs & cubes
    private static int      s_Orbs;
    private static int      s_Cubes;
    // kaiku queen swoop sessions
    private static int      s_KaikuSwoopSessions;
    /// <summary>
    /// Returns whichever is higher, the world high score or the local one; the world value starts
    /// at -1 until it is set, so the local score wins until then.
    /// </summary>
    public static int BestHighScore {
        get {
            int localHighScore = LocalHighScore;
            if(WorldHighScore > localHighScore) {
                return WorldHighScore;
            }
            return localHighScore;
        }
    }
    // highscore in the world
    private static int      s_WorldHighScore;
    /// <summary>
    /// The best HighScore in the world.
    /// </summary>
    public static int WorldHighScore {
        get { return s_WorldHighScore; }
        set { s_WorldHighScore = value; }
    }
    // best highscore stored on local device
    private static int      s_LocalHighScore;
    /// <summary>
    /// Best HighScore on this local device.
    /// </summary>
    public static int LocalHighScore {
        get { return s_LocalHighScore; }
        set { 
            // Only a higher value is kept; lower values are ignored and nothing here writes to
            // storage.
            if(value > s_LocalHighScore) {
                s_LocalHighScore = value;
            }
        }
    }
    // data of the last game version played
    private static string   s_BuildVersion;

    // player ships
    private static List<ShipHull>   s_PlayerShips;

    // tutorials
    private static bool[]       s_TutorialTypes;

    // graphics setting
    private static EGraphics    s_GraphicsSetting;
    /// <summary>
    /// Gets or sets the graphics setting.
    /// </summary>
    public static EGraphics     GraphicsSetting {
        get { return s_GraphicsSetting; }
        set {
            // Setting the graphics level writes it to PlayerPrefs immediately, but
            // PlayerPrefs.Save is not called here.
            s_GraphicsSetting = value;
            SaveGraphics();
        }
    }
    // sound setting
    private static bool     s_EnableMusic;
    private static bool     s_EnableSounds;

    /// <summary>
    /// True until Start has run once; static, so later SaveManager instances in other scenes do not
    /// load again.
    /// </summary>
    private static bool s_Init = true;

    //--------------------------------------------------------------------------------
    // GETTERS
    //--------------------------------------------------------------------------------

    /// <summary>
    /// Gets the last play time in seconds.
    /// </summary>
    public static long      LastPlayTime { get { return s_LastPlayTime; } }
    /// <summary>
    /// Gets the number of seconds pending to reset life timer.
    /// </summary>
    public static int       LifeTimerSeconds {
        get { return s_LifeTimerSeconds; }
        set { s_LifeTimerSeconds = value; }
    }
    /// <summary>
    /// Gets the current amount of player lives.
    /// </summary>
    public static int       PlayerLives {
        get { return s_PlayerLives; }
        set { s_PlayerLives = value; }
    }
    /// <summary>
    /// Gets the maximum amount of player lives.
    /// </summary>
    public static int       PlayerLivesMax {
        get { 
            // Maximum grows with level: at level 3 it is the default maximum plus 2 *
            // LIVES_PER_LEVEL_UP.
            int lives = Tuner.DEFAULT_PLAYER_LIVES_MAX; 
            int levelsBonus = s_PlayerLevel - 1;
            int totalLives = lives + (levelsBonus * Tuner.LIVES_PER_LEVEL_UP);
            return totalLives;
        }
    }
    /// <summary>
    /// Gets the player level.
    /// </summary>
    public static int       PlayerLevel { get { return s_PlayerLevel; } }
    /// <summary>
    /// Gets the old player level (used to check if the player has leveled up from a previous game).
    /// </summary>
    public static int       OldPlayerLevel { get { return s_OldPlayerLevel; } }
    /// <summary>
    /// Gets the current player experience points.
    /// </summary>
    public static int       CurrentExp { get { return s_CurrentExp; } }
    /// <summary>
    /// Gets the maximum player experience points until level up.
    /// </summary>
    public static int       MaxExp { get { return s_MaxExp; } }
    /// <summary>
    /// Gets the best stage.
    /// </summary>
    public static int       BestStage { 
        get { return s_BestStage; } 
        set { s_BestStage = value; }
    }

    /// <summary>
    /// Gets the amount of orbs collected.
    /// </summary>
    /// <returns>The amount of orbs collected.</returns>
    public static int       GetOrbs() { return s_Orbs; }
    /// <summary>
    /// Gets the amount of cubes collected.
    /// </summary>
    /// <returns>The amount of cubes collected.</returns>
    public static int       GetCubes() { return s_Cubes; }

    /// <summary>
    /// Adds the amount of orbs collected.
    /// </summary>
    /// <param name="count">Amount of orbs to add.</param>
    public static void      AddOrbs(int count) {
        // No range check: counts can go negative or overflow, and nothing is persisted until
        // SaveCollectables.
        s_Orbs += count;
    }
    /// <summary>
    /// Adds the amount of cubes collected.
    /// </summary>
    /// <param name="count">AMount of cubes to add.</param>
    public static void      AddCubes(int count) {
        s_Cubes += count;
    }
    
	/**
	 * Remove Orbs and Cubes. 
	 */
	//------------------------------------------
	public static void RemoveOrbs ( int count) {
		s_Orbs -= count;
	}

	//------------------------------------------
	public static void RemoveCubes ( int count) {
		s_Cubes -= count;
	}

    /**
     * Add a Consumable to the current ship.
     */
    //------------------------------------------
    public static void AddShipConsumable( EConsumableType type ) {
        // PlayerShip is null when the selected hull is not in the list, which would make these
        // calls throw.
        PlayerShip.AddConsumable (type);
    }

    public static void RemoveShipConsumable(EConsumableType type) {
        PlayerShip.RemoveConsumable( type );
    }

    public static List <EConsumableType> GetShipConsumables() {
        return PlayerShip.Consumables;
    }

    /**
     * Get number of Ship Consumables by type
     */
    //-----------------------------------
    public static int GetNumOfShipConsumables ( EConsumableType type ) {
        int number = 0;
        List<EConsumableType> ShipConsumables = PlayerShip.Consumables;

        for (int i = 0; i < ShipConsumables.Count; ++i) {
            if (ShipConsumables [i] == type) {
                number++;
            }
        }

        return number;
    }

    public static int GetNumOfAllShipConsumables ( EConsumableType type ) {
        int number = 0;

		// Counts the given consumable across every hull the player has, not only the selected one.
		foreach (ShipHull hull in PlayerShips) {
			List<EConsumableType> ShipConsumables = hull.Consumables;
			
			for (int i = 0; i < ShipConsumables.Count; ++i) {
				if (ShipConsumables [i] == type) {
					number++;
				}
			}
		}
        return number;
    }


    // player ship
    public static ShipHull  PlayerShip {
        get {
            // Looks up the hull matching ShipHullData.SelectedShip; returns null when the list has
            // none of that type.
            EShipHull type = ShipHullData.SelectedShip;
            for(int i = 0; i < s_PlayerShips.Count; i++) {
                if(s_PlayerShips[i].HullType == type) {
                    return s_PlayerShips[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Gets the list of player ships.
    /// </summary>
    public static List<ShipHull>    PlayerShips { get { return s_PlayerShips; } }

    /// <summary>
    /// Gets a ship with a specific hull type.
    /// </summary>
    /// <param name="hullType">Type of the hull.</param>
    /// <returns>The ship.</returns>
    public static ShipHull      GetShip(EShipHull hullType) {
        for(int i = 0; i < s_PlayerShips.Count; i++) {
            if(s_PlayerShips[i].HullType == hullType) {
                return s_PlayerShips[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Sets the type of the weapon for a specific ship.
    /// </summary>
    /// <param name="hullType">Type of the hull.</param>
    /// <param name="type">Type of the weapon.</param>
    public static void      SetWeaponType(EShipHull hullType, EWeaponType type) {
        for(int i = 0; i < s_PlayerShips.Count; i++) {
            if(s_PlayerShips[i].HullType == hullType) {
                s_PlayerShips[i].WeaponType = type;
                break;
            }
        }
    }
    /// <summary>
    /// Sets a ship as purchased.
    /// </summary>
    /// <param name="hullType">Type of the hull.</param>
    public static void      SetPurchased(EShipHull hullType) {
        for(int i = 0; i < s_PlayerShips.Count; i++) {
            if(s_PlayerShips[i].HullType == hullType) {
                s_PlayerShips[i].Purchased = true;
                break;
            }
        }
    }
    /// <summary>
    /// Increases the level of a specific ship.
    /// </summary>
    /// <param name="hullType">Type of the hull.</param>
    public static void      IncreaseSlotLevel(EShipHull hullType, EShipSlot slotType) {
        for(int i = 0; i < s_PlayerShips.Count; i++) {
            if(s_PlayerShips[i].HullType == hullType) {
                s_PlayerShips[i].IncreaseSlotLevel(slotType);
                break;
            }
        }
    }
    /// <summary>
    /// Increases the weapon level of a specific ship.
    /// </summary>
    /// <param name="hullType">Type of the hull.</param>
    public static void      IncreaseWeaponLevel(EShipHull hullType) {
        for(int i = 0; i < s_PlayerShips.Count; i++) {
            if(s_PlayerShips[i].HullType == hullType) {
                s_PlayerShips[i].IncreaseWeaponLevel(s_PlayerShips[i].WeaponType);
                break;
            }
        }
    }

    /// <summary>
    /// Shows if tutorial mode is activated.
    /// </summary>
    /// <returns>True if any tutorial is activated.</returns>
    public static bool      IsTutorial() {
        if(Tuner.DisableTutorial) {
            return false;
        }
        for(int i = 0; i < s_TutorialTypes.Length; i++) {
            if(s_TutorialTypes[i] == true) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Gets the next ETutorialType that needs to be converted to off.
    /// </summary>
    /// <returns>The next ETutorialType.</returns>
    public static ETutorialType GetNextTutorial() {
        for(int i = 0; i < s_TutorialTypes.Length; i++) {
            if(s_TutorialTypes[i] == true) {
                ETutorialType type = (ETutorialType)i;
                // Dodge is never returned as the next tutorial, even while it is still active;
                // Count means none remain.
                if(type != ETutorialType.Dodge) {
                    return type;
                }
            }
        }
        return ETutorialType.Count;
    }
    /// <summary>
    /// Sets the tutorial completion or not.
    /// </summary>
    /// <param name="type">The ETutorialType.</param>
    /// <param name="enable">If true the tutorial will be active and will be displayed.</param>
    public static void      SetTutorial(ETutorialType type, bool enable) {
        int i = (int)type;
        // Out-of-range types are ignored, so no change is stored.
        if(i < s_TutorialTypes.Length) {
            s_TutorialTypes[i] = enable;
            SaveTutorial();
        }
    }

    public static int       KaikuSwoopSessions { get { return s_KaikuSwoopSessions; } }
    public static void      ResetKaikuSwoopSessions() {
        // Random.Range with ints excludes the upper bound, giving 20 to 49.
        s_KaikuSwoopSessions = UnityEngine.Random.Range(20, 50);
        SaveKaikuQueenData();
    }
    public static void      DecreseKaikuSwoopSessions() {
        // Not clamped, so the count can go below zero.
        s_KaikuSwoopSessions--;
        SaveKaikuQueenData();
    }

    /// <summary>
    /// Gets or sets if the music is enabled.
    /// </summary>
    public static bool      Music {
        get { return s_EnableMusic; }
        set { s_EnableMusic = value; }
    }
    /// <summary>
    /// Gets or sets if the sounds are enabled.
    /// </summary>
    public static bool      Sounds {
        get { return s_EnableSounds; }
        set { s_EnableSounds = value; }
    }
    /// <summary>
    /// Gets if this SaveManager instance is initialized.
    /// </summary>
    public static bool      Initialized {
        // True after Start has run, including in promo mode, where nothing was loaded.
        get { return !s_Init; }
    }
    /// <summary>
    /// Start this SaveManager instance and loads data.
    /// </summary>
    private void Start() {
        if(s_Init) {
            // In promo mode no data is loaded, and the ship list is never created, so ship
            // accessors would throw on it.
            if (!Tuner.PromoMode) {
                s_WorldHighScore = -1;
                s_PlayerShips = new List<ShipHull> ();
                LoadData ();
            }
            s_Init = false;
        }
    }
    /// <summary>
    /// Saves game data if the engine is paused.
    /// </summary>
    /// <param name="pause">If the engine is paused.</param>
    void OnApplicationPause(bool pause) {
        if (Tuner.PromoMode) { return; }
        // On pause everything is saved; on resume only lives and timer are reloaded, and then the
        // life timer is reinitialised from them.
        if(pause) {
            SaveData();
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }else {
            LoadPlayerLives();
            MonoBehaviourSingletonPersistent<LifeTimeUpdater>.Instance.Init();
        }
    }

    /// <summary>
    /// If the aplication was closed forzully.
    /// </summary>
    void OnApplicationQuit() {
        if (Tuner.PromoMode) { return; }
        SaveData();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    //--------------------------------------------------------------------------------
    // LOAD DATA
    //--------------------------------------------------------------------------------

    /// <summary>
    /// Load all data from game.
    /// </summary>
    private static void LoadData() {
        // LoadShipData needs the list created in Start; the other loads are independent of each
        // other.
        LoadTutorial();
        LoadAudio();
        LoadGraphics();
        LoadShipData();
        LoadPlayerLives();
        LoadPlayerStats();
        LoadCollectables();
        LoadBestStage();
        LoadKaikuQueenData();
        LoadVersion();
        LoadInstallTime();
    }

    /// <summary>
    /// Saves all data from game.
    /// </summary>
    public static void SaveData() {
        SaveTutorial();
        SaveAudio();
        SaveGraphics();
        SavePlayerLives();
        SavePlayerStats();
        SaveCollectables();
        SaveBestStage();
        SaveShipData();
        SaveKaikuQueenData();
        SaveVersion();
        // The Save calls only set PlayerPrefs values; this call writes them to disk.
        PlayerPrefs.Save();
    }

    private static void SaveTutorial() {
        string src = string.Empty;
        // Always writes four values; indices past the tutorial array are stored as 1, active.
        int tutCount = 4;
        for(int i = 0; i < tutCount; i++) {
            if(i > 0) {
                src += SEPARATOR_VALUE;
            }
            if(i < s_TutorialTypes.Length) {
                if(s_TutorialTypes[i]) {
                    src += "1";
                }else {
                    src += "0";
                }
            }else {
                src += "1";
            }
        }
        PlayerPrefs.SetString(KEY_TUTORIALS, src);
    }
    private static void LoadTutorial() {
        // Every tutorial defaults to active; only an explicit "0" in storage turns one off.
        s_TutorialTypes = new bool[(int)ETutorialType.Count];
        for(int i = 0; i < s_TutorialTypes.Length; i++) {
            s_TutorialTypes[i] = true;
        }
        string src = PlayerPrefs.GetString(KEY_TUTORIALS, string.Empty);
        if(src != string.Empty) {
            string[] vals = src.Split(SEPARATOR_VALUE);
            // A saved string longer than ETutorialType.Count would index past the array and throw.
            for(int i = 0; i < vals.Length; i++) {
                if(vals[i] == "0") {
                    s_TutorialTypes[i] = false;
                }
            }
        }
        // GetNextTutorial never hands out Dodge, so it is forced off after loading, whatever was
        // saved; otherwise IsTutorial() would stay true for ever.
        int dodgeTutorialType = (int)ETutorialType.Dodge;
        s_TutorialTypes[dodgeTutorialType] = false;
    }

    private static void SaveVersion() {
        PlayerPrefs.SetString(KEY_BUILD_VERSION, s_BuildVersion);
    }
    private static void LoadVersion() {
        string currentVersion = VersionData.Version;
        // The single space default never equals a real version, so a first run stores the current
        // one.
        s_BuildVersion = PlayerPrefs.GetString(KEY_BUILD_VERSION, " ");
        if(!s_BuildVersion.Equals(currentVersion)) {
            s_BuildVersion = currentVersion;
            SaveVersion();
        }
    }
    private static void LoadInstallTime() {
        // Stored as DateTime.ToBinary text; 0 means not set yet, and the value is written once,
        // then read back.
        s_InstallTime = Convert.ToInt64(PlayerPrefs.GetString(KEY_INSTALL_TIME, "0"));
        if(s_InstallTime == 0L) {
            PlayerPrefs.SetString(KEY_INSTALL_TIME, 
                DateTime.UtcNow.ToBinary().ToString());
            s_InstallTime = 
                Convert.ToInt64(PlayerPrefs.GetString(KEY_INSTALL_TIME));
        }

    }
    /**
     * For China version only.
     */
    public static bool IsTimeLimit() {
        if (Tuner.ChinaTestBuild) {
            DateTime currentTime = DateTime.UtcNow;
            // In this test build the window closes from October 2014 onward: any later year, or
            // 2014 from month 10, returns true.
            if (currentTime.Year > 2014) {  // test availability window.
                return true;
            } else if (currentTime.Year == 2014 && currentTime.Month >= 10) {
                return true;
            }
        }
        return false;
    }

    public static void SaveAudio() {
        PlayerPrefs.SetInt(KEY_MUSIC_ENABLED, (s_EnableMusic == true) ? 1 : 0);
        PlayerPrefs.SetInt(KEY_SOUNDS_ENABLED, (s_EnableSounds == true) ? 1 : 0);
    }
    private static void LoadAudio() {
        s_EnableMusic = false;
        s_EnableSounds = false;
        // Audio defaults to on; any stored value other than 1 means off.
        int music = PlayerPrefs.GetInt(KEY_MUSIC_ENABLED, 1);
        int sounds = PlayerPrefs.GetInt(KEY_SOUNDS_ENABLED, 1);
        if(music == 1) {
            s_EnableMusic = true;
        }
        if(sounds == 1) {
            s_EnableSounds = true;
        }
    }
    private static void SaveGraphics() {
        int graphics = (int)s_GraphicsSetting;
        PlayerPrefs.SetInt(KEY_GRAPHICS_SETTING, graphics);
    }
    private static void LoadGraphics() {
        int graphics = PlayerPrefs.GetInt(KEY_GRAPHICS_SETTING, (int)EGraphics.High);
        s_GraphicsSetting = (EGraphics)graphics;

        // VeryHigh is loaded as High before being applied.
        if (s_GraphicsSetting == EGraphics.VeryHigh) {
            s_GraphicsSetting = EGraphics.High; // flattening the Very High graphic setting
        }
        Tuner.SetGraphics(s_GraphicsSetting);
    }
    //--------------------------------------------------------------------------------
    // PLAYER LIVES
    //--------------------------------------------------------------------------------
    public static void SavePlayerLives() {
        PlayerPrefs.SetInt(KEY_LIVES, s_PlayerLives);
        // Stores UTC now as ToBinary text; LoadPlayerLives reads it back as LastPlayTime.
        PlayerPrefs.SetString(KEY_LAST_TIME, DateTime.UtcNow.ToBinary().ToString());
        float current = LifeTimeUpdater.ResetTimerSeconds;
        // Timer seconds are rounded half away from zero, capped at LIFE_TIMER_MINUTES_MAX minutes
        // and floored at 0, so -1 is saved as 0.
        int life = (int)System.Math.Round((double)current, 0, MidpointRounding.AwayFromZero);
        int max = Tuner.LIFE_TIMER_MINUTES_MAX * 60;
        life = System.Math.Min(life, max);
        if(life < 0) {
            life = 0;
        }
        PlayerPrefs.SetInt(KEY_LIFE_TIMER_SECONDS, life);
    }
    public static void LoadPlayerLives() {
        s_PlayerLives = PlayerPrefs.GetInt(KEY_LIVES, Tuner.DEFAULT_PLAYER_LIVES_MAX);
        s_LastPlayTime = Convert.ToInt64(PlayerPrefs.GetString(KEY_LAST_TIME, "0"));
        s_LifeTimerSeconds = PlayerPrefs.GetInt(KEY_LIFE_TIMER_SECONDS, 0);
    }
    /// <summary>
    /// Refills a life.
    /// </summary>
    /// <returns>If the refill was successfull.</returns>
    public static bool GainLife() {
        // Only refills below the level-based maximum; a full player gets false and nothing is
        // saved.
        if(s_PlayerLives < PlayerLivesMax) {
            s_PlayerLives++;
            SavePlayerLives();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Removes a life.
    /// </summary>
    /// <returns>If the removal was successfull.</returns>
    public static bool LoseLife() {
        if(s_PlayerLives > 0) {
            s_PlayerLives--;
            // A timer value of -1 is treated as not running, so losing a life starts it.
            if(LifeTimeUpdater.ResetTimerSeconds == -1) {
                LifeTimeUpdater.ResetTimer();
            }
            SavePlayerLives();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Refills all lifes.
    /// </summary>
    /// <returns>If the refill was successfull.</returns>
    public static bool RefillAllLives() {
        if(s_PlayerLives < PlayerLivesMax) {
            s_PlayerLives = PlayerLivesMax;
            SavePlayerLives();
            return true;
        }
        return false;
    }

    //--------------------------------------------------------------------------------
    // PLAYER STATS
    //--------------------------------------------------------------------------------
    public static void SavePlayerStats() {
        PlayerPrefs.SetInt(KEY_PLAYER_LEVEL, s_PlayerLevel);
        PlayerPrefs.SetInt(KEY_PLAYER_SCORE, s_LocalHighScore);
        PlayerPrefs.SetInt(KEY_CURRENT_EXP, s_CurrentExp);
        PlayerPrefs.SetInt(KEY_MAX_EXP, s_MaxExp);
    }
    private static void LoadPlayerStats() {
        s_PlayerLevel = PlayerPrefs.GetInt(KEY_PLAYER_LEVEL, 1);
        s_LocalHighScore = PlayerPrefs.GetInt(KEY_PLAYER_SCORE, 0);
        s_CurrentExp = PlayerPrefs.GetInt(KEY_CURRENT_EXP, 0);
        // With no saved value, MaxExp starts at the level-1 requirement.
        int expNextLevel = ExperienceData.GetExpMax(1);
        s_MaxExp = PlayerPrefs.GetInt(KEY_MAX_EXP, expNextLevel);
    }
    /// <summary>
    /// Checks if the player can level up and apply them.
    /// </summary>
    /// <param name="expIncrease">The amount of EXP collected.</param>
    /// <returns>True if the player leveled up.</returns>
    public static bool CheckNextLevel(int expIncrease) {
        bool levelup = false;
        s_CurrentExp += expIncrease;
        // OldPlayerLevel is recorded before any level gain so the caller can compare.
        s_OldPlayerLevel = s_PlayerLevel;
        if(s_CurrentExp >= s_MaxExp) {
            // Several levels can be gained at once: with MaxExp 100, experience 250 and 150 per
            // level, the loop runs while 250 >= 100 and again while 250 >= 250, ending at MaxExp
            // 400 two levels up. Experience is never reset, because MaxExp is cumulative.
            while(s_CurrentExp >= s_MaxExp) {
                s_PlayerLevel++;
                s_MaxExp += ExperienceData.GetExpMax(s_PlayerLevel);
            }
            levelup = true;
        }
        SavePlayerStats();
        return levelup;
    }

    //--------------------------------------------------------------------------------
    // COLLECTABLES
    //--------------------------------------------------------------------------------
    public static void SaveCollectables() {
        PlayerPrefs.SetInt(KEY_COLLECTED_ORBS, s_Orbs);
        PlayerPrefs.SetInt(KEY_COLLECTED_CUBES, s_Cubes);
    }
    private static void LoadCollectables() {
        s_Orbs = PlayerPrefs.GetInt(KEY_COLLECTED_ORBS, 0);
        s_Cubes = PlayerPrefs.GetInt(KEY_COLLECTED_CUBES, 0);

        // CHEAT
        if (Tuner.CheatOrbs > 0) {
            s_Orbs = Tuner.CheatOrbs;
        }
        if (Tuner.CheatCubes > 0) {
            s_Cubes = Tuner.CheatCubes;
        }
    }

    //--------------------------------------------------------------------------------
    // STAGES
    //--------------------------------------------------------------------------------
    public static void SaveBestStage() {
        PlayerPrefs.SetInt(KEY_BEST_STAGE, s_BestStage);
    }
    private static void LoadBestStage() {
        BestStage = PlayerPrefs.GetInt(KEY_BEST_STAGE, 1);
    }

    //--------------------------------------------------------------------------------
    // SHIPS
    //--------------------------------------------------------------------------------
    public static void SaveShipData() {
        string src = string.Empty;
        // Format: selected hull index first, then one section per hull, separated by the section
        // character.
        src += ((int)ShipHullData.SelectedShip).ToString();
        foreach(ShipHull hull in s_PlayerShips) {
            src += SEPARATOR_SECTION;
            src += hull.ReadParameters();
        }
        PlayerPrefs.SetString(KEY_PLAYER_SHIPS, src);
    }
    private static void LoadShipData() {
        // Needs s_PlayerShips created beforehand; Start does this before LoadData.
        s_PlayerShips.Clear();
        ShipHullData.SelectedShip = EShipHull.Rusty;
        string src = PlayerPrefs.GetString(KEY_PLAYER_SHIPS, string.Empty);
        if(!src.Equals(string.Empty)) {
            string[] splittedSrc = src.Split(SEPARATOR_SECTION);
            // int.Parse throws on a malformed first section.
            ShipHullData.SelectedShip = (EShipHull)int.Parse(splittedSrc[0]);
            for(int i = 1; i < splittedSrc.Length; i++) {
                EShipHull type = ShipHull.ReadHullType(splittedSrc[i]);
                ShipHull hull = new ShipHull();
                // Starts each hull from its defaults, then applies the saved parameters on top.
                hull.Copy(ShipHullData.GetDefaultHull(type));
                hull.AddParameters(splittedSrc[i]);
                s_PlayerShips.Add(hull);
            }
        }

        // check missing ships and add them
        for(int i = 0; i < (int)EShipHull.Max; i++) {
            bool missing = false;
            EShipHull hullType = (EShipHull)i;
            for(int n = 0; n < s_PlayerShips.Count; n++) {
                if(s_PlayerShips[n].HullType == hullType) {
                    missing = true;
                    break;
                }
            }
            if(!missing) {
                ShipHull hull = new ShipHull();
                hull.Copy(ShipHullData.GetDefaultHull(hullType));
                // Hull index 0 is granted as purchased with the Plasma weapon.
                if(hullType == 0) {     //don't need to purchase first hull
                    hull.WeaponType = EWeaponType.Plasma;
                    hull.Purchased = true;
                }
                s_PlayerShips.Add(hull);
            }
        }
    }

    //--------------------------------------------------------------------------------
    // KAIKU QUEEN
    //--------------------------------------------------------------------------------
    private static void SaveKaikuQueenData() {
        PlayerPrefs.SetInt(KEY_KAIKU_SWOOP_SESSIONS, s_KaikuSwoopSessions);
    }
    private static void LoadKaikuQueenData() {
        // Used only when no value is stored: 20 to 49 inclusive.
        int defaultValue = UnityEngine.Random.Range(20, 50);
        s_KaikuSwoopSessions = PlayerPrefs.GetInt(KEY_KAIKU_SWOOP_SESSIONS, defaultValue);
    }
}
