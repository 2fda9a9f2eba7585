/*
 * Loads named audio clips from Resources into a lookup keyed by lowercase clip name, then plays
 * them as music or sound effects through AudioSources it creates at startup. Music runs on the
 * AudioSource added to this GameObject (reached through the audio property) or on a separate
 * secondary source. Update steps volume fades each frame while the flags set by the
 * SetFadeIn/SetFadeOut methods are on, and stops a source once its fade-out reaches zero. Sound
 * effects go through PlaySoundEffect, either on a shared main source or on round-robin pools whose
 * cursors advance after each play so overlapping sounds do not cut each other off. Sources whose
 * pitch should follow Time.timeScale are kept in parallel active lists that UpdateAudio,
 * PauseAudio and ResumeAudio walk, and Start must finish before any play call because it builds
 * the clip lookup, the sources and, outside menu scenes, the gameplay pools and track lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour so that Unity drives it: Start loads clips and builds sources, Update runs fades
/// and pitch scaling, and OnDestroy unloads the loaded assets. At the end of Start it hands itself
/// to MusicBeatData.SoundManager.
/// </summary>
public class SoundManager : MonoBehaviour
{
	#region Resource path
	/// <summary>
	/// Prefix for every Resources.Load path; each entry of musicNames and soundFxNames is appended
	/// to it, so the clips must sit in a Sound folder under a Resources folder.
	/// </summary>
	const string RESOURCE_PATH = "Sound/";
	#endregion

	#region Audio defines
	/// <summary>
	/// Fade rates in volume units per second: the fade methods add or subtract rate *
	/// Time.deltaTime each frame. At Normal (0.25) a fade from 0 up to VOLUME_MUSIC (0.25) takes
	/// about one second; at VerySlow (0.08) the same fade takes about 3.1 seconds.
	/// </summary>
	const float VOLUME_FADE_VERY_FAST = 1f;
	const float VOLUME_FADE_FAST = 0.5f;
	const float VOLUME_FADE_NORMAL = 0.25f;
	const float VOLUME_FADE_SLOW = 0.15f;
	const float VOLUME_FADE_VERY_SLOW = 0.08f;
	const float VOLUME_FADE_PROMO_SPEED = 0.04f;
	
	/// <summary>
	/// VOLUME_MUSIC is the default PlayMusic volume and the fade-in ceiling in game scenes.
	/// VOLUME_MENU is the fade-in ceiling when menuScene is set, and SetSilentMusic also uses it as
	/// the factor that ducks the main music.
	/// </summary>
	const float VOLUME_MUSIC = 0.25f;
	const float VOLUME_MENU = 0.3f;
	const float VOLUME_MENU_LAUNCH = 0.4f;
	const float VOLUME_CREDITS = 0.5f;
	const float VOLUME_INTRO = 0.5f;
	const float VOLUME_SHIELDS_UP = 0.275f;
	const float VOLUME_OVERDRIVE = 0.32f;
	const float VOLUME_GAME_OVER = 0.35f;
	
	const float VOLUME_CLICK = 0.4f;
	const float VOLUME_CASH_REGISTER = 0.7f;
	
	/// <summary>
	/// Each MIN/MAX pair is passed to Random.Range(float, float), which returns a value anywhere
	/// between the two inclusive, so repeated plays of a sound vary slightly in loudness.
	/// </summary>
	const float VOLUME_EXPLOSION_MIN = 0.2f;
	const float VOLUME_EXPLOSION_MAX = 0.35f;
	const float VOLUME_EXPLOSION_PLAYER = 0.35f;
	
	const float VOLUME_LASER_CHARGE_MIN = 0.25f;
	const float VOLUME_LASER_CHARGE_MAX = 0.3f;
	const float VOLUME_LASER_FIRE_MIN = 0.25f;
	const float VOLUME_LASER_FIRE_MAX = 0.3f;
	const float VOLUME_PLASMA_FIRE_MIN = 0.1f;
	const float VOLUME_PLASMA_FIRE_MAX = 0.16f;
	const float VOLUME_PLASMA_FIRE_OVERCHARGE_MIN = 0.05f;
	const float VOLUME_PLASMA_FIRE_OVERCHARGE_MAX = 0.08f;
	const float VOLUME_BULLET_FIRE_MIN = 0.2f;
	const float VOLUME_BULLET_FIRE_MAX = 0.35f;
	const float VOLUME_BULLET_HIT_MIN = 0.2f;
	const float VOLUME_BULLET_HIT_MAX = 0.35f;
	const float VOLUME_PLAYER_BOMB = 0.55f;
	
	const float VOLUME_ENEMY_AFTERBURN_MIN = 0.3f;
	const float VOLUME_ENEMY_AFTERBURN_MAX = 0.4f;
	const float VOLUME_PLAYER_AFTERBURN_MIN = 0.3f;
	const float VOLUME_PLAYER_AFTERBURN_MAX = 0.4f;
	const float VOLUME_DODGE_ALARM_MIN = 0.4f;
	const float VOLUME_DODGE_ALARM_MAX = 0.5f;
	const float VOLUME_DODGE_WHOOSH_MIN = 0.4f;
	const float VOLUME_DODGE_WHOOSH_MAX = 0.5f;

	const float VOLUME_PLAYER_LASER_CHARGE_MIN = 0.15f;
	const float VOLUME_PLAYER_LASER_CHARGE_MAX = 0.25f;
	const float VOLUME_PLAYER_SHIELD_UP = 0.19f;
	/// <summary>
	/// Shield down reuses the shield-up level, so both shield transitions play at the same volume.
	/// </summary>
	const float VOLUME_PLAYER_SHIELD_DOWN = VOLUME_PLAYER_SHIELD_UP;
	
	const float VOLUME_TOP_DRONE = 0.45f;
	
	const float VOLUME_COLLECT_ORB_MIN = 0.15f;
	const float VOLUME_COLLECT_ORB_MAX = 0.3f;
    /// <summary>
    /// Public step for orb collect sounds: PlayCollectOrb subtracts this once for every collect
    /// sound that Game.HudOrbAdder reports as active, so dense pickups get quieter rather than
    /// louder.
    /// </summary>
    public const float VOLUME_DECREASE_COLLECT_ORB = 0.01f;
	const float VOLUME_COLLECT_PICKUP_MIN = 0.8f;
	const float VOLUME_COLLECT_PICKUP_MAX = 0.9f;
	const float VOLUME_COLLECT_CRATE = 0.4f;
	const float VOLUME_CRATE_VALUE = 0.45f;

	const float VOLUME_ORB_INCREASE_MIN = 0.15f;
	const float VOLUME_ORB_INCREASE_MAX = 0.3f;
    /// <summary>
    /// Same per-sound step for orb increase sounds, used by PlayOrbsIncrease with
    /// Game.HudOrbAdder.ActiveIncreaseSounds.
    /// </summary>
    public const float VOLUME_DECREASE_ORB_INCREASE = 0.01f;
	
	const float VOLUME_KAIKU_INTRO_YELL_MIN = 0.35f;
	const float VOLUME_KAIKU_INTRO_YELL_MAX = 0.5f;
	const float VOLUME_KAIKU_INTRO_MIN = 0.1f;
	const float VOLUME_KAIKU_INTRO_MAX = 0.3f;
	const float VOLUME_KAIKU_MIN = 0.25f;
	const float VOLUME_KAIKU_MAX = 0.4f;
	
	/// <summary>
	/// PlayCarPassing draws its volume from this range.
	/// </summary>
	public const float VOLUME_CAR_PASSING_MIN = 0.3f;
	public const float VOLUME_CAR_PASSING_MAX = 0.6f;
    
	const float VOLUME_COPTER_PASSING_MIN = 0.25f;
	const float VOLUME_COPTER_PASSING_MAX = 0.5f;
    /// <summary>
    /// Per-enemy step for copter sounds: PlayCopterPassing subtracts it once per active copter, and
    /// RaiseVolumeCopterPassing adds one step back to a playing slot.
    /// </summary>
    public const float VOLUME_DECREASE_COPTER = 0.03f;
	
	public const float VOLUME_TRAIN_FRONT_FIRST_PASSING_MIN = 0.4f;
	public const float VOLUME_TRAIN_FRONT_FIRST_PASSING_MAX = 0.8f;
	public const float VOLUME_TRAIN_FRONT_PASSING_MIN = 0.3f;
	public const float VOLUME_TRAIN_FRONT_PASSING_MAX = 0.6f;
	public const float VOLUME_TRAIN_BACK_FIRST_PASSING_MIN = 0.4f;
	public const float VOLUME_TRAIN_BACK_FIRST_PASSING_MAX = 0.8f;
	public const float VOLUME_TRAIN_BACK_PASSING_MIN = 0.3f;
	public const float VOLUME_TRAIN_BACK_PASSING_MAX = 0.7f;
	
	const float VOLUME_SELECT_TARGET_MIN = 0.15f;
	const float VOLUME_SELECT_TARGET_MAX = 0.2f;
	const float VOLUME_BUBBLE_MIN = 0.65f;
	const float VOLUME_BUBBLE_MAX = 0.75f;
	
	/// <summary>
	/// Shared by PlayWarp and PlayWarpStop, which both play on the single warp source.
	/// </summary>
	public const float VOLUME_WARP = 0.15f;
	
	const float VOLUME_FIREWORK_MIN = 0.15f;
	const float VOLUME_FIREWORK_MAX = 0.3f;
	const float VOLUME_FRIEND_DISTANCE = 0.35f;
	const float VOLUME_MISSION_COMPLETE = 0.35f;
	
	const float VOLUME_CONSUMABLE_APPEAR = 0.5f;
	const float VOLUME_ADD_TO_INVENTORY = 0.8f;
	#endregion

	#region Music names
	/// <summary>
	/// Level tracks named here start straight at VOLUME_MUSIC: NeedLevelMusicFadeIn returns false
	/// for them, so PlayLevelMusic and PlayEndlessPromoMusic skip the fade-in. Any track not listed
	/// here starts at volume 0 and fades in.
	/// </summary>
	public static string[] MUSIC_FADE_INCLUDED = {"music_ingame"};

	/// <summary>
	/// PlayMusicMenus picks a random entry, so adding names here adds variety without any other
	/// change.
	/// </summary>
	public static string[] MUSIC_MENUS = {"music_menus"};
	const string MUSIC_INTRO = "music_intro";
	const string MUSIC_INTRO_GOOSE = "music_intro_goose";
	const string MUSIC_GAME_OVER = "music_game_over";
	const string MUSIC_MENU_LAUNCH = "music_menu_launch";
	const string MUSIC_CREDITS = "music_credits";
	const string MUSIC_SHIELDS_UP = "music_shields_up";
	const string MUSIC_OVERDRIVE = "music_overdrive";
	
	/// <summary>
	/// Level track sets: when one of these arrays holds a single name, StartLevelMusic and
	/// PlayEndlessPromoMusic use that name directly. With more names they draw from the matching
	/// m_MusicLevel list without replacement. Each of the three level arrays here holds the same
	/// single track, so every level band plays it.
	/// </summary>
	static string[] MUSIC_LEVEL_UP = {"music_level_up"};
	static string[] MUSIC_LEVEL_EASY = {"music_ingame"};
	static string[] MUSIC_LEVEL_MEDIUM = {"music_ingame"};
	static string[] MUSIC_LEVEL_HARD = {"music_ingame"};
	/// <summary>
	/// Copied into m_MusicKaikuSwoop and drawn without replacement by PlayMusicKaikuSwoop, which
	/// refills the list when it is empty, so all five tracks play once before any repeats.
	/// </summary>
	static string[] MUSIC_KAIKU_SWOOP = {"music_kaiku_swoop_1", "music_kaiku_swoop_2", "music_kaiku_swoop_3", "music_kaiku_swoop_4", "music_kaiku_swoop_5"};
	#endregion
	
	#region Sound effect names
	const string SFX_WARP_STOP = "sfx_warp_stop";
	const string SFX_CLICK = "sfx_click";
	const string SFX_CASH_REGISTER = "sfx_cash_register";
	
	const string SFX_AFTERBURN_PLAYER = "sfx_afterburn_player";
	/// <summary>
	/// Where a sound is an array of variants, its play method picks one entry at random on each
	/// call.
	/// </summary>
	static string[] SFX_EXPLOSION_OBSTACLE = {"sfx_explosion_obstacle_1", "sfx_explosion_obstacle_2", "sfx_explosion_obstacle_3"};
	const string SFX_EXPLOSION_PLAYER = "sfx_explosion_player";
	const string SFX_PLAYER_BOMB = "sfx_bomb";
	const string SFX_ENEMY_ENTER_AFTERBURN = "sfx_enemy_enter_afterburn";
	const string SFX_ENEMY_LEAVE_AFTERBURN = "sfx_enemy_leave_afterburn";

	static string[] SFX_WEAPON_SHOOT_LASER = {"sfx_weapon_shoot_laser_1", "sfx_weapon_shoot_laser_2", "sfx_weapon_shoot_laser_3", "sfx_weapon_shoot_laser_4"};
	const string SFX_WEAPON_SHOOT_PLASMA = "sfx_weapon_shoot_plasma";
	const string SFX_BULLET_FIRE = "sfx_bullet_fire";
	const string SFX_BULLET_HIT = "sfx_bullet_hit";
	static string[] SFX_INTERCEPTOR_CHARGE = {"sfx_interceptor_charge_1", "sfx_interceptor_charge_2", "sfx_interceptor_charge_3", "sfx_interceptor_charge_4"};
	static string[] SFX_INTERCEPTOR_SHOOT = {"sfx_interceptor_shoot_1", "sfx_interceptor_shoot_2", "sfx_interceptor_shoot_3", "sfx_interceptor_shoot_4"};

	const string SFX_COLLECT_ORB = "sfx_collect_orb";
	const string SFX_COLLECT_PICKUP = "sfx_collect_pickup";
	const string SFX_COLLECT_CRATE = "sfx_collect_crate";
	/// <summary>
	/// PlayCrateValue indexes this array by reward type rather than at random.
	/// </summary>
	static string[] SFX_CRATE_VALUE = {"sfx_crate_value_1", "sfx_crate_value_2", "sfx_crate_value_3", "sfx_crate_value_4", "sfx_crate_value_5", "sfx_crate_value_6"};
	const string SFX_ORBS_INCREASE = "sfx_orbs_increase";
	
	const string SFX_TRAIN_FRONT_PASSING = "sfx_train_front_passing";
	const string SFX_TRAIN_BACK_PASSING = "sfx_train_back_passing";
	static string[] SFX_COPTER_PASSING = {"sfx_copter_passing_1", "sfx_copter_passing_2", "sfx_copter_passing_3", "sfx_copter_passing_4"};
	const string SFX_CAR_PASSING = "sfx_car_passing";
	
	const string SFX_SELECT_TARGET = "sfx_select_target";
	const string SFX_FRIEND_DISTANCE = "sfx_friend_distance";
	static string[] SFX_BUBBLE = {"sfx_bubble_1", "sfx_bubble_2", "sfx_bubble_3", "sfx_bubble_4", "sfx_bubble_5", "sfx_bubble_6", "sfx_bubble_7", "sfx_bubble_8"};
	const string SFX_CONSUMABLE_APPEAR = "sfx_consumable_appear";
	const string SFX_ADD_TO_INVENTORY = "sfx_add_to_inventory";

	/// <summary>
	/// PlayWarp indexes this array by the warp level minus one, after clamping the level to at most
	/// 5.
	/// </summary>
	static string[] SFX_WARP = {"sfx_warp_1", "sfx_warp_2", "sfx_warp_3", "sfx_warp_4", "sfx_warp_5"};

	static string[] SFX_TOP_DRONE = {"sfx_top_drone_1", "sfx_top_drone_2", "sfx_top_drone_3", "sfx_top_drone_4"};
	static string[] SFX_FIREWORK = {"sfx_firework_1", "sfx_firework_2"};
	static string[] SFX_KAIKU_INTRO_NOISES = {"sfx_kaiku_intro_1", "sfx_kaiku_intro_2"};
	static string SFX_KAIKU_INTRO_SWOOP = "sfx_kaiku_intro_swoop";
	static string[] SFX_KAIKU_RANDOM_NOISES = {"sfx_kaiku_noise_1", "sfx_kaiku_noise_2", "sfx_kaiku_noise_3"};
	static string[] SFX_GOOSE_RANDOM_NOISES = {"sfx_goose_noise_1", "sfx_goose_noise_2", "sfx_goose_noise_3", "sfx_goose_noise_4", "sfx_goose_noise_5"};

	const string SFX_DODGE_ALARM = "sfx_dodge_alarm";
	static string[] SFX_DODGE_WHOOSH = {"sfx_dodge_car_1", "sfx_dodge_car_2", "sfx_dodge_car_3"};

	const string SFX_PLAYER_LASER_CHARGE = "sfx_player_laser_charge";
	const string SFX_PLAYER_SHIELD_UP = "sfx_player_shield_up";
	const string SFX_PLAYER_SHIELD_DOWN = "sfx_player_shield_down";

	/// <summary>
	/// Keys listed here keep their own pitch during time-scale slowdown: IsSlowdownPitch returns
	/// false for them, so PlaySoundEffect does not register their source for the pitch scaling in
	/// UpdateAudio. The match is an exact, case-sensitive comparison with the key as it was passed
	/// in.
	/// </summary>
	static string[] AUDIO_NO_SLOWDOWN_PITCH = {"sfx_click", "sfx_cash_register", "sfx_friend_distance", "sfx_add_to_inventory"};
    #endregion

	#region Variables
	/// <summary>
	/// When set, Start skips every gameplay pool, single gameplay source and level track list, and
	/// fade-ins stop at VOLUME_MENU instead of VOLUME_MUSIC. Gameplay play methods therefore must
	/// not be called in a menu scene, because their arrays stay null.
	/// </summary>
	[SerializeField]
	private bool menuScene;

	/// <summary>
	/// Resource names loaded by Start; null or empty entries are skipped. The lookup key comes from
	/// the loaded clip's own name, lowercased, not from the list entry.
	/// </summary>
	[SerializeField]
	private List<string> musicNames;
	[SerializeField]
	private List<string> soundFxNames;
	/// <summary>
	/// m_AudioClipRefs holds every loaded asset so OnDestroy can unload it; m_AudioClips maps each
	/// lowercase clip name to its clip.
	/// </summary>
	private List<Object> m_AudioClipRefs;
	private Dictionary<string, AudioClip> m_AudioClips;
	
	/// <summary>
	/// Second music source on its own GameObject, used for the menu launch music and for the
	/// crossfades in PlayEndlessPromoMusic. Plays on it never change m_CurrentMusic or the active
	/// lists.
	/// </summary>
	private AudioSource secondaryMusicSource;
	
	/// <summary>
	/// Default target for PlaySoundEffect when no source is passed, so each such effect replaces
	/// whatever the previous one was playing.
	/// </summary>
	private AudioSource sfxMainAudioSource;
	/// <summary>
	/// Used only by the Kaiku sounds, so they cut each other off but never an effect on another
	/// source.
	/// </summary>
	private AudioSource sfxSecondaryAudioSource;
	
	/// <summary>
	/// Each array is a fixed pool built in Start; the matching index field below names the slot the
	/// next play will use.
	/// </summary>
	private AudioSource[] sfxCollectAudioSource;
	private AudioSource[] sfxOrbIncreaseAudioSource;
	/// <summary>
	/// Single-source sounds, created in Start, each restart their own source on every play.
	/// </summary>
	private AudioSource sfxCrateValueAudioSource;
	
	private AudioSource[] sfxExplosionEnemyAudioSource;
	private AudioSource sfxExplosionPlayerAudioSource;
	private AudioSource sfxPlayerBombAudioSource;
	
	private AudioSource[] sfxBulletFireAudioSource;
	private AudioSource[] sfxBulletHitAudioSource;
	private AudioSource[] sfxLaserFireAudioSource;
	private AudioSource[] sfxPlasmaFireAudioSource;
	private AudioSource[] sfxInterceptorChargeAudioSource;
	private AudioSource[] sfxInterceptorFireAudioSource;
	
	private AudioSource[] sfxTrainFrontPassingAudioSource;
	private AudioSource[] sfxTrainBackPassingAudioSource;
	private AudioSource[] sfxCopterPassingAudioSource;
	private AudioSource[] sfxCarPassingAudioSource;
	
	private AudioSource[] sfxPlayerLaserChargeAudioSource;
	private AudioSource sfxWarpAudioSource;
	private AudioSource[] sfxSelectTargetAudioSource;
	private AudioSource sfxFriendDistanceAudioSource;
	private AudioSource sfxConsumableAppearAudioSource;
	private AudioSource[] sfxAddToInventoryAudioSource;
	
	private AudioSource[] sfxDodgeAlarmAudioSource;
	
	private AudioSource sfxPlayerShieldUpAudioSource;
	private AudioSource sfxPlayerShieldDownAudioSource;
	
	private AudioSource sfxTopDroneAudioSource;
	private AudioSource[] sfxCashRegisterAudioSource;
	private AudioSource[] sfxFireworkAudioSource;
	
	/// <summary>
	/// Round-robin cursors, each wrapping to 0 when it reaches its pool's length. With the cash
	/// register pool of 3, successive calls use slots 0, 1, 2, 0, so a fourth call while the first
	/// is still playing restarts slot 0.
	/// </summary>
	private int collectSourceIndex = 0;
	private int orbIncreaseSourceIndex = 0;
	private int enemyExplosionSourceIndex = 0;
	private int bulletFireSourceIndex = 0;
	private int bulletHitSourceIndex = 0;
	private int laserFireSourceIndex = 0;
	private int plasmaFireSourceIndex = 0;
	private int interceptorChargeSourceIndex = 0;
	private int interceptorFireSourceIndex = 0;
	private int trainFrontPassingSourceIndex = 0;
	private int trainBackPassingSourceIndex = 0;
	private int copterPassingSourceIndex = 0;
	private int carPassingSourceIndex = 0;
	private int playerLaserChargeSourceIndex = 0;
	private int selectTargetSourceIndex = 0;
	private int addToInventorySourceIndex = 0;
	private int dodgeAlarmSourceIndex = 0;
	private int cashRegisterSourceIndex = 0;
	private int fireworkSourceIndex = 0;
	
	/// <summary>
	/// Parallel lists: the same index refers to one source, the base pitch recorded when it was
	/// registered, and whether PauseAudio paused it. Entries are never removed, and SetAudioSource
	/// reuses the entry of a source already present, so each list stays as long as the number of
	/// distinct sources ever registered.
	/// </summary>
	private List<AudioSource> m_ActiveAudioSource;
	private List<float> m_ActiveAudioPitch;
	private List<bool> m_ActiveAudioPaused;
	/// <summary>
	/// Index of the main music source in the active lists; -1 until main music first plays outside
	/// promo mode. PauseAudio and ResumeAudio skip it, and SetMusicPitch writes its base pitch.
	/// </summary>
	private int m_ActiveMusicIndex = -1;
	
	/// <summary>
	/// Working copies of the level and swoop arrays; random draws remove entries and the Set
	/// methods refill them when empty.
	/// </summary>
	private List<string> m_MusicLevelEasy;
	private List<string> m_MusicLevelMedium;
	private List<string> m_MusicLevelHard;
	private List<string> m_MusicKaikuSwoop;
	
	/// <summary>
	/// Fade speeds chosen by the SetFade methods and read every frame by the matching fade method.
	/// </summary>
	private EMusicFade m_FadeTypeMain;
	private EMusicFade m_FadeTypeSecondary;
	/// <summary>
	/// Key last started on the main source outside promo mode; PlayMusic compares against it to
	/// avoid restarting a track that is already playing.
	/// </summary>
	private string m_CurrentMusic;
	/// <summary>
	/// Last level track chosen. StartLevelMusic and PlayEndlessPromoMusic draw until they get a
	/// different name, and ResumeLevelMusic replays it.
	/// </summary>
	private string m_CurrentLevelMusic;
	/// <summary>
	/// Last random Kaiku noise, so the noise methods can reroll instead of repeating it straight
	/// away.
	/// </summary>
	private string m_LastKaikuSound;
	/// <summary>
	/// Playback position of the main music saved when it is interrupted (fade-out reaching zero,
	/// PauseMusic, shields up, overdrive, swoop), which ResumeLevelMusic continues from.
	/// </summary>
	private float m_ResumeTime;
	/// <summary>
	/// Fade flags. The SetFade methods clear the opposite flag for the same source, so a source
	/// never fades in and out together; Update clears a flag once its step method returns false.
	/// </summary>
	private bool m_FadeInMain;
	private bool m_FadeOutMain;
	private bool m_FadeInSecondary;
	private bool m_FadeOutSecondary;
	/// <summary>
	/// Ducking state: while m_SilentMusic is true Update steps no fades at all, and
	/// m_PreviousMusicVolume holds the volume to restore.
	/// </summary>
	private bool m_SilentMusic;
	private float m_PreviousMusicVolume;
	private bool m_Initialized;

    /// <summary>
    /// True only when the main source exists, is playing and has volume above zero, so a track
    /// faded to 0 but still running counts as not playing.
    /// </summary>
    public bool IsPlayingMusicMain
    {
        get
        {
            if (audio != null)
            {
                if (audio.isPlaying)
                {
                    if (audio.volume > 0f)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }
    }
    /// <summary>
    /// Same test for the secondary source; PlayEndlessPromoMusic uses both to decide which way to
    /// crossfade.
    /// </summary>
    public bool IsPlayingMusicSecondary
    {
        get
        {
            if (secondaryMusicSource != null)
            {
                if (secondaryMusicSource.isPlaying)
                {
                    if (secondaryMusicSource.volume > 0f)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }
    }
    
    /// <summary>
    /// Overloads without a type fade at Normal speed. Starting a fade-in clears a pending fade-out,
    /// so the latest call always wins.
    /// </summary>
    public void SetFadeInMain()
    {
        SetFadeInMain(EMusicFade.Normal);
    }
    public void SetFadeInMain(EMusicFade type)
    {
        m_FadeTypeMain = type;
        m_FadeInMain = true;
        m_FadeOutMain = false;
    }
    public void SetFadeInSecondary()
    {
        SetFadeInSecondary(EMusicFade.Normal);
    }
    public void SetFadeInSecondary(EMusicFade type)
    {
        m_FadeTypeSecondary = type;
        m_FadeInSecondary = true;
        m_FadeOutSecondary = false;
    }
    public void SetFadeOutMain()
    {
        SetFadeOutMain(EMusicFade.Normal);
    }
    public void SetFadeOutMain(EMusicFade type)
    {
        m_FadeTypeMain = type;
        m_FadeOutMain = true;
        m_FadeInMain = false;
    }
    public void SetFadeOutSecondary()
    {
        SetFadeOutSecondary(EMusicFade.Normal);
    }
    public void SetFadeOutSecondary(EMusicFade type)
    {
        m_FadeTypeSecondary = type;
        m_FadeOutSecondary = true;
        m_FadeInSecondary = false;
    }
    /// <summary>
    /// These clear only the flag; the volume stays wherever the fade left it and the source keeps
    /// playing.
    /// </summary>
    public void StopFadeInMain()
    {
        m_FadeInMain = false;
    }
    public void StopFadeOutMain()
    {
        m_FadeOutMain = false;
    }
    public void StopFadeInSecondary()
    {
        m_FadeInSecondary = false;
    }
    public void StopFadeOutSecondary()
    {
        m_FadeOutSecondary = false;
    }
    /// <summary>
    /// True while SetSilentMusic has the main music ducked.
    /// </summary>
    public bool IsSilentMusic()
    {
        return m_SilentMusic;
    }
    /// <summary>
    /// Acts only while main music is playing; otherwise the call changes nothing, not even the
    /// flag. Enabling saves the current volume and scales it by VOLUME_MENU, so 0.25 becomes 0.075.
    /// </summary>
    public void SetSilentMusic(bool enable)
    {
        if (audio != null)
        {
            if (audio.isPlaying)
            {
                if (enable)
                {
                    // A repeated enable returns here so the saved volume is not overwritten with
                    // the already ducked one, which would compound the ducking (0.075 would become
                    // 0.0225 and be restored later).
                    if (m_SilentMusic)
                    {
                        return;
                    }
                }

                m_SilentMusic = enable;

                if (enable)
                {
                    float tempVolume = audio.volume;
                    m_PreviousMusicVolume = tempVolume;
                    audio.volume = VOLUME_MENU * tempVolume;
                }
                else
                {
                    // Restores whatever was saved last; disabling when not ducked writes back that
                    // older value.
                    audio.volume = m_PreviousMusicVolume;
                }
            }

        }
    }

	/// <summary>
	/// True once Start has built the clip lookup, the sources and the active lists.
	/// </summary>
	public bool Initialized
	{
		get {return m_Initialized; }
	}
	#endregion

	#region Mono
	/// <summary>
	/// Order matters: clips are loaded first, then every source is created. Cash register and
	/// firework pools exist in every scene, while the gameplay pools exist only when menuScene is
	/// false. A clip whose name duplicates an earlier one is ignored by AddAudioClip.
	/// </summary>
	void Start()
	{
		m_AudioClipRefs = new List<Object>();
		m_AudioClips = new Dictionary<string, AudioClip>();
		
		foreach(string musicName in musicNames)
		{
			// Blank entries in the inspector lists are skipped rather than turned into a load of
			// the bare folder path.
			if(musicName == null || musicName.Equals(string.Empty))
				continue;
		
			string path = RESOURCE_PATH + musicName;
			Object obj = Resources.Load(path);
			
			if(obj != null)
			{
				// Kept so OnDestroy can pass each asset to Resources.UnloadAsset.
				m_AudioClipRefs.Add(obj);
				AudioClip audioClip = obj as AudioClip;
				
				// The key is the clip's own asset name; AddAudioClip lowercases it.
				AddAudioClip(audioClip.name, audioClip);
			}
		}
		
		foreach(string soundFxName in soundFxNames)
		{
			if(soundFxName == null || soundFxName.Equals(string.Empty))
				continue;
		
			string path = RESOURCE_PATH + soundFxName;
			Object obj = Resources.Load(path);
			
			if(obj != null)
			{
				m_AudioClipRefs.Add(obj);
				AudioClip audioClip = obj as AudioClip;
				
				AddAudioClip(audioClip.name, audioClip);
			}
		}
		
		// The main music source lives on this GameObject, which is the source that the audio
		// property returns everywhere else in this class.
		gameObject.AddComponent<AudioSource>();
		
		// Every other source gets its own new GameObject at the scene root, named so it can be
		// found in the hierarchy.
		GameObject secondaryMusicObj = new GameObject();
		secondaryMusicObj.name = "Secondary Music Source";
		secondaryMusicSource = secondaryMusicObj.AddComponent<AudioSource>();
		
		GameObject sfxMainObj = new GameObject();
		sfxMainObj.name = "Sfx Main Source";
		sfxMainAudioSource = sfxMainObj.AddComponent<AudioSource>();
		
		GameObject sfxSecondaryObj = new GameObject();
		sfxSecondaryObj.name = "Sfx Secondary Source";
		sfxSecondaryAudioSource = sfxSecondaryObj.AddComponent<AudioSource>();
		
		//- cash register
		int sourceSize = 3;
		// Pool size is the number of instances that can overlap; a call beyond that restarts the
		// slot the cursor has wrapped back to.
		cashRegisterSourceIndex = 0;
		sfxCashRegisterAudioSource = new AudioSource[sourceSize];
		for(int i = 0; i < sourceSize; i++)
		{
			GameObject obj = new GameObject();
			obj.name = "Sfx Cash Register Source";
			sfxCashRegisterAudioSource[i] = obj.AddComponent<AudioSource>();
		}
		
		//- firework
		sourceSize = 10;
		fireworkSourceIndex = 0;
		sfxFireworkAudioSource = new AudioSource[sourceSize];
		for(int i = 0; i < sourceSize; i++)
		{
			GameObject obj = new GameObject();
			obj.name = "Sfx Firework Source";
			sfxFireworkAudioSource[i] = obj.AddComponent<AudioSource>();
		}
	
		// Gameplay-only sources and track lists; in a menu scene all of these stay null.
		if(!menuScene)
		{
            // Empty so the first StartLevelMusic draw accepts any track: every name differs from
            // the empty string.
            m_CurrentLevelMusic = string.Empty;

            //- collect
            sourceSize = 12;
            // Twelve collect slots, shared by orb, pickup and crate collect sounds.
            collectSourceIndex = 0;
            sfxCollectAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Collect Source";
                sfxCollectAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- orb increase
            sourceSize = 12;
            orbIncreaseSourceIndex = 0;
            sfxOrbIncreaseAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Collect Source";
                sfxOrbIncreaseAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- crate value
            //- Important!!- this needs to play on its own source because it is synced to the crate being destroyed.
            GameObject crateValueSourceObj = new GameObject();
            crateValueSourceObj.name = "Sfx Crate Value Source";
            sfxCrateValueAudioSource = crateValueSourceObj.AddComponent<AudioSource>();

            //- enemy explosion
            sourceSize = 5;
            enemyExplosionSourceIndex = 0;
            sfxExplosionEnemyAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Enemy Explosion Source";
                sfxExplosionEnemyAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- player explosion
            //- Important!!- this needs to play on its own source because it is synced with 'shields.exit' msg.
            GameObject playerExplosionSourceObj = new GameObject();
            playerExplosionSourceObj.name = "Sfx Player Explosion Source";
            sfxExplosionPlayerAudioSource = playerExplosionSourceObj.AddComponent<AudioSource>();

            //- bomb
            //- Important!!- this needs to play on its own source because it is synced with 'HidePlayer' in Missiles.cs.
            GameObject bombSourceObj = new GameObject();
            bombSourceObj.name = "Sfx Bomb Source";
            sfxPlayerBombAudioSource = bombSourceObj.AddComponent<AudioSource>();

            //- bullet fire
            sourceSize = 5;
            bulletFireSourceIndex = 0;
            sfxBulletFireAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Bullet Fire Source";
                sfxBulletFireAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- bullet hit
            sourceSize = 5;
            bulletHitSourceIndex = 0;
            sfxBulletHitAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Bullet Hit Source";
                sfxBulletHitAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- laser fire
            sourceSize = 3;
            laserFireSourceIndex = 0;
            sfxLaserFireAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Laser Fire Source";
                sfxLaserFireAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- plasma fire
            sourceSize = 6;
            plasmaFireSourceIndex = 0;
            sfxPlasmaFireAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Plasma Fire Source";
                sfxPlasmaFireAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- interceptor charge
            sourceSize = 5;
            interceptorChargeSourceIndex = 0;
            sfxInterceptorChargeAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Interceptor Charge Source";
                sfxInterceptorChargeAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- interceptor fire
            sourceSize = 5;
            interceptorFireSourceIndex = 0;
            sfxInterceptorFireAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Interceptor Fire Source";
                sfxInterceptorFireAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- train passing
            sourceSize = 20;
            trainFrontPassingSourceIndex = 0;
            sfxTrainFrontPassingAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Front Train Passing Source";
                sfxTrainFrontPassingAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            // The back-train pool reuses sourceSize from the front-train pool, so both hold 20
            // slots.
            trainBackPassingSourceIndex = 0;
            sfxTrainBackPassingAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Back Train Passing Source";
                sfxTrainBackPassingAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- copter passing
            sourceSize = 10;
            copterPassingSourceIndex = 0;
            sfxCopterPassingAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Copter Passing Source";
                sfxCopterPassingAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- car passing
            sourceSize = 16;
            carPassingSourceIndex = 0;
            sfxCarPassingAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Car Passing Source";
                sfxCarPassingAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- player laser charge
            //- Note!!- this sound clip needs to be imported as a song, there is a bug in unity where the end of a short sfx will get cut off when stopped.
            sourceSize = 2;
            playerLaserChargeSourceIndex = 0;
            sfxPlayerLaserChargeAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Player Laser Charge Source";
                sfxPlayerLaserChargeAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- warp sfx.  
            //- Note!!- this sound clip needs to be imported as a song, there is a bug in unity where the end of a short sfx will get cut off when stopped.
            //- Note!!- this is synced to the camera shake, which is set in free space at the main menu.
            GameObject warpSourceObj = new GameObject();
            warpSourceObj.name = "Sfx Warp Source";
            sfxWarpAudioSource = warpSourceObj.AddComponent<AudioSource>();

            //- targeting
            sourceSize = 5;
            selectTargetSourceIndex = 0;
            sfxSelectTargetAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Target Source";
                sfxSelectTargetAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- consumable appear
            GameObject consumSourceObj = new GameObject();
            consumSourceObj.name = "Sfx Consumable Appear Source";
            sfxConsumableAppearAudioSource = consumSourceObj.AddComponent<AudioSource>();
            
            //- add to inventory
            sourceSize = 3;
            addToInventorySourceIndex = 0;
            sfxAddToInventoryAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Add To Inventory Source";
                sfxAddToInventoryAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- dodge alarm
            sourceSize = 4;
            dodgeAlarmSourceIndex = 0;
            sfxDodgeAlarmAudioSource = new AudioSource[sourceSize];
            for (int i = 0; i < sourceSize; i++)
            {
                GameObject obj = new GameObject();
                obj.name = "Sfx Dodge Alarm Source";
                sfxDodgeAlarmAudioSource[i] = obj.AddComponent<AudioSource>();
            }

            //- friend distance
            GameObject friendDistanceSourceObj = new GameObject();
            friendDistanceSourceObj.name = "Sfx Friend Distance Source";
            sfxFriendDistanceAudioSource = friendDistanceSourceObj.AddComponent<AudioSource>();

            //- shields
            GameObject shieldUpSourceObj = new GameObject();
            shieldUpSourceObj.name = "Sfx Shield Up Source";
            sfxPlayerShieldUpAudioSource = shieldUpSourceObj.AddComponent<AudioSource>();

            GameObject shieldDownSourceObj = new GameObject();
            shieldDownSourceObj.name = "Sfx Shield Down Source";
            sfxPlayerShieldDownAudioSource = shieldDownSourceObj.AddComponent<AudioSource>();

            //- Top Drone
            GameObject topDroneSourceObj = new GameObject();
            topDroneSourceObj.name = "Sfx Top Drone Source";
            sfxTopDroneAudioSource = topDroneSourceObj.AddComponent<AudioSource>();

            // Lists are created before the Set methods run, since those methods only append.
            m_MusicLevelEasy = new List<string>();
            m_MusicLevelMedium = new List<string>();
            m_MusicLevelHard = new List<string>();
            m_MusicKaikuSwoop = new List<string>();
            SetMusicLevelEasy();
            SetMusicLevelMedium();
            SetMusicLevelHard();
            SetMusicKaikuSwoop();
        }
		
		// Empty so the first Kaiku noise pick accepts any entry.
		m_LastKaikuSound = string.Empty;
		
		// Active lists exist in every scene, so PlaySoundEffect can register sources in menu
		// scenes as well.
		m_ActiveAudioSource = new List<AudioSource>();
		m_ActiveAudioPitch = new List<float>();
		m_ActiveAudioPaused = new List<bool>();
		
		// Set only after every source and list above exists, so Initialized reports a fully built
		// manager.
		m_Initialized = true;

        // Publishes this instance to MusicBeatData once setup is complete.
        MusicBeatData.SoundManager = this;
	}
	
	/// <summary>
	/// Stops and destroys the main effect source component, unloads each asset loaded in Start, and
	/// drops the clip lookup so the clips are no longer referenced from here.
	/// </summary>
	void OnDestroy()
	{
		if(sfxMainAudioSource != null)
		{
			sfxMainAudioSource.Stop();
			Destroy(sfxMainAudioSource);
		}
		
		if(m_AudioClipRefs != null)
		{
			foreach(Object obj in m_AudioClipRefs)
				Resources.UnloadAsset(obj);
			
			m_AudioClipRefs.Clear();
		}
		
		if(m_AudioClips != null)
		{
			m_AudioClips.Clear();
			m_AudioClips = null;
		}
	}

	/// <summary>
	/// When CanUpdate returns false, fades and pitch scaling both freeze until it returns true
	/// again. Fade-ins are stepped before fade-outs each frame.
	/// </summary>
	void Update()
	{
        if (CanUpdate() == false)
        {
			return;
        }
		
		if(m_SilentMusic == false)
		{
			if(m_FadeInMain && FadeInMainMusic() == false)
				m_FadeInMain = false;
			
			if(m_FadeInSecondary && FadeInSecondaryMusic() == false)
				m_FadeInSecondary = false;
			
			// A fade-out step returns false once the volume is at 0 (or the source has stopped),
			// and the source is then stopped. At Normal speed from 0.25 and 60 frames per second,
			// each frame removes about 0.0042, so the stop comes about one second later.
			if(m_FadeOutMain && FadeOutMainMusic() == false)
			{
				StopMusicMain();
				m_FadeOutMain = false;
			}
			
			if(m_FadeOutSecondary && FadeOutSecondaryMusic() == false)
			{
				StopMusicSecondary();
				m_FadeOutSecondary = false;
			}
		}
		
		UpdateAudio();
	}
	
	/// <summary>
	/// Sets each playing registered source's pitch to its recorded base pitch times Time.timeScale.
	/// For example, base 1.2 with timeScale 0.5 gives 0.6. The base is kept separately, so repeated
	/// frames never compound the scaling, and sources that are not playing are left untouched.
	/// </summary>
	void UpdateAudio()
	{
		if(m_ActiveAudioSource == null || m_ActiveAudioSource.Count <= 0)
			return;
		
		float currentTimeScale = Time.timeScale;
		for(int i = 0; i < m_ActiveAudioSource.Count; i++)
		{
			if(m_ActiveAudioSource[i] != null && m_ActiveAudioSource[i].isPlaying)
			{
				float activePitch = m_ActiveAudioPitch[i];
				activePitch *= currentTimeScale;
				m_ActiveAudioSource[i].pitch = activePitch;
			}
		}
	}
	#endregion
	
	#region Audio clips
	/// <summary>
	/// Keys are lowercased and the first clip stored under a key wins; later clips with the same
	/// name are dropped silently.
	/// </summary>
	public void AddAudioClip(string key, AudioClip audioClip)
	{
		key = key.ToLower();

		if(m_AudioClips.ContainsKey(key))
		{
			return;
		}

		m_AudioClips.Add(key, audioClip);
	}

	/// <summary>
	/// Lowercasing here makes lookups case-insensitive to match AddAudioClip. A missing key returns
	/// null, and every play method then returns without sound.
	/// </summary>
	public AudioClip GetAudioClip(string key)
	{
		key = key.ToLower();
		
		if(m_AudioClips.ContainsKey(key))
		{
			return m_AudioClips[key];
		}

		return null;
	}
	
	/// <summary>
	/// Pauses every registered source that is playing, except the main music, and marks it so
	/// ResumeAudio restarts only what this call paused. Sources that were never registered, such as
	/// the no-slowdown sounds, are not affected.
	/// </summary>
	public void PauseAudio()
	{
		if(m_ActiveAudioSource == null || m_ActiveAudioSource.Count <= 0)
			return;
		
		for(int i = 0; i < m_ActiveAudioSource.Count; i++)
		{
			if(i == m_ActiveMusicIndex)
				continue;
			
			if(m_ActiveAudioSource[i] != null && m_ActiveAudioSource[i].isPlaying)
			{
				m_ActiveAudioPaused[i] = true;
				m_ActiveAudioSource[i].Pause();
			}
		}
	}
	
	/// <summary>
	/// Restarts only the sources flagged by PauseAudio and clears their flags; the main music entry
	/// is skipped here as well.
	/// </summary>
	public void ResumeAudio()
	{
		if(m_ActiveAudioSource == null || m_ActiveAudioSource.Count <= 0)
			return;
		
		for(int i = 0; i < m_ActiveAudioSource.Count; i++)
		{
			if(i == m_ActiveMusicIndex)
				continue;
			
			if(m_ActiveAudioSource[i] != null && m_ActiveAudioPaused[i])
			{
				m_ActiveAudioPaused[i] = false;
				m_ActiveAudioSource[i].Play();
			}
		}
	}
	
	/// <summary>
	/// Looks the source up by reference in the active list; a new source is appended with its
	/// current pitch as the base, while a known one gets its base pitch refreshed and its paused
	/// flag cleared. Callers set the pitch first so the recorded base is the requested pitch.
	/// Returns the source's index in the lists.
	/// </summary>
	private int SetAudioSource(AudioSource source)
	{
		int index = -1;
		for(int i = 0; i < m_ActiveAudioSource.Count; i++)
		{
			if(m_ActiveAudioSource[i] == source)
			{
				index = i;
				break;
			}
		}
		
		if(index == -1)
		{
			m_ActiveAudioSource.Add(source);
			m_ActiveAudioPitch.Add(source.pitch);
			m_ActiveAudioPaused.Add(false);
			index = m_ActiveAudioSource.Count - 1;
		}
		else
		{
			m_ActiveAudioPitch[index] = source.pitch;
			m_ActiveAudioPaused[index] = false;
		}
		
		return index;
	}

	/// <summary>
	/// Changes the base pitch of the main music, applied by UpdateAudio on the next unpaused frame
	/// multiplied by Time.timeScale. Only takes effect while the main music is playing.
	/// </summary>
	public void SetMusicPitch(float pitch)
	{
		if(audio != null)
		{
			if(audio.isPlaying)
				m_ActiveAudioPitch[m_ActiveMusicIndex] = pitch;
		}
	}
	#endregion
	
	#region Music
	//- play 
	public void PlayMusic(string key)
	{
		// Shortcut overloads: default volume VOLUME_MUSIC, start at 0 seconds, looping, on the
		// main source.
		PlayMusic(key, VOLUME_MUSIC, 0f, true);
	}
	
	public void PlayMusicWithVolume(string key, float volume)
	{
		PlayMusic(key, volume, 0f, true);
	}
	
	public void PlayMusicWithPosition(string key, float startFrom)
	{
		PlayMusic(key, VOLUME_MUSIC, startFrom, true);
	}
	
	public void PlayMusic(string key, float volume, float startFrom, bool loop)
	{
		PlayMusic(key, volume, startFrom, loop, false);
	}
	
	/// <summary>
	/// Picks the main or secondary source. If that source is already playing the key held in
	/// m_CurrentMusic the call returns without restarting; only main-source plays update
	/// m_CurrentMusic.
	/// </summary>
	public void PlayMusic(string key, float volume, float startFrom, bool loop, bool secondary)
	{
		AudioSource currentSource = audio;
		if(secondary)
			currentSource = secondaryMusicSource;
		
		if (currentSource.isPlaying)
		{
			if (m_CurrentMusic == key)
			{
				return;
			}

			// The old track is stopped before the music setting is checked, so with music turned
			// off a call still silences what was playing.
			currentSource.Stop();
		}
		
		if(Tuner.PromoMode == false)
		{
			if(SaveManager.Music == false)
			{
				return;
			}
		}

		// When the key has no clip the source is left stopped with no clip assigned.
		currentSource.clip = GetAudioClip(key);
		if (currentSource.clip == null)
		{
			return;
		}

		currentSource.volume = volume;
		currentSource.loop = loop;
		currentSource.time = startFrom;
		// Pitch is reset to 1 so a pitch left by an earlier track does not carry over.
		currentSource.pitch = 1f;
		currentSource.Play();
		
		// Outside promo mode a main-source play records the key and registers the main source,
		// which makes UpdateAudio scale the music pitch with Time.timeScale and sets
		// m_ActiveMusicIndex.
		if(Tuner.PromoMode == false)
		{
			if(currentSource != secondaryMusicSource)
			{
				m_CurrentMusic = key;
				int id = SetAudioSource(audio);
				m_ActiveMusicIndex = id;
			}
		}
	}

	public AudioSource GetAudioSourceMain()
	{
		return audio;
	}
	
	public AudioSource GetAudioSourceSecondary()
	{
		return secondaryMusicSource;
	}

	//- a flag to check if current music is fading in
	public bool IsFadingInMusic()
	{
		return m_FadeInMain;
	}

	//- a flag to check if current music is in fading progress
	public bool IsFadingOutMusicMain()
	{
		return m_FadeOutMain;
	}

	//- a flag to check if current music is in fading progress
	public bool IsFadingOutMusicSecondary()
	{
		return m_FadeOutSecondary;
	}

	//- a flag to check if current music finish fading out
	public bool HasFadedOutMusic()
	{
		if(audio != null)
		{
			if(audio.isPlaying)
			{
				if(audio.volume > 0f)
					return false;
			}
		}
		
		return true;
	}
	
	//- music in fading progress
	private bool FadeInMainMusic()
	{
		if(audio != null)
		{
			if(audio.isPlaying)
			{
				float maxVolume = VOLUME_MUSIC;
				if(menuScene)
					maxVolume = VOLUME_MENU;
				
				if(audio.volume < maxVolume)
				{
					switch(m_FadeTypeMain)
					{
					case EMusicFade.VeryFast:
						audio.volume += VOLUME_FADE_VERY_FAST * Time.deltaTime;
						break;
					case EMusicFade.Fast:
						audio.volume += VOLUME_FADE_FAST * Time.deltaTime;
						break;
					case EMusicFade.Normal:
						audio.volume += VOLUME_FADE_NORMAL * Time.deltaTime;
						break;
					case EMusicFade.Slow:
						audio.volume += VOLUME_FADE_SLOW * Time.deltaTime;
						break;
					case EMusicFade.VerySlow:
						audio.volume += VOLUME_FADE_VERY_SLOW * Time.deltaTime;
						break;
					case EMusicFade.PromoSpeed:
						audio.volume += VOLUME_FADE_PROMO_SPEED * Time.deltaTime;
						break;
					}
					
					if(audio.volume > maxVolume)
						audio.volume = maxVolume;

					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Same stepping for the secondary source, using m_FadeTypeSecondary and the same ceilings.
	/// </summary>
	private bool FadeInSecondaryMusic()
	{
		if(secondaryMusicSource != null)
		{
			if(secondaryMusicSource.isPlaying)
			{
				float maxVolume = VOLUME_MUSIC;
				if(menuScene)
					maxVolume = VOLUME_MENU;
				
				if(secondaryMusicSource.volume < maxVolume)
				{
					switch(m_FadeTypeSecondary)
					{
					case EMusicFade.VeryFast:
						secondaryMusicSource.volume += VOLUME_FADE_VERY_FAST * Time.deltaTime;
						break;
					case EMusicFade.Fast:
						secondaryMusicSource.volume += VOLUME_FADE_FAST * Time.deltaTime;
						break;
					case EMusicFade.Normal:
						secondaryMusicSource.volume += VOLUME_FADE_NORMAL * Time.deltaTime;
						break;
					case EMusicFade.Slow:
						secondaryMusicSource.volume += VOLUME_FADE_SLOW * Time.deltaTime;
						break;
					case EMusicFade.VerySlow:
						secondaryMusicSource.volume += VOLUME_FADE_VERY_SLOW * Time.deltaTime;
						break;
					case EMusicFade.PromoSpeed:
						secondaryMusicSource.volume += VOLUME_FADE_PROMO_SPEED * Time.deltaTime;
						break;
					}
					
					if(secondaryMusicSource.volume > maxVolume)
						secondaryMusicSource.volume = maxVolume;

					return true;
				}
			}
		}
		
		return false;
	}

	//- music in fading progress
	private bool FadeOutMainMusic()
	{
		if(audio != null)
		{
			if(audio.isPlaying)
			{
				if(audio.volume > 0f)
				{
					switch(m_FadeTypeMain)
					{
					case EMusicFade.VeryFast:
						audio.volume -= VOLUME_FADE_VERY_FAST * Time.deltaTime;
						break;
					case EMusicFade.Fast:
						audio.volume -= VOLUME_FADE_FAST * Time.deltaTime;
						break;
					case EMusicFade.Normal:
						audio.volume -= VOLUME_FADE_NORMAL * Time.deltaTime;
						break;
					case EMusicFade.Slow:
						audio.volume -= VOLUME_FADE_SLOW * Time.deltaTime;
						break;
					case EMusicFade.VerySlow:
						audio.volume -= VOLUME_FADE_VERY_SLOW * Time.deltaTime;
						break;
					case EMusicFade.PromoSpeed:
						audio.volume -= VOLUME_FADE_PROMO_SPEED * Time.deltaTime;
						break;
					}
					
					if(audio.volume < 0f)
						audio.volume = 0f;

					return true;
				}
				else if(audio.volume == 0f)
				{
					m_ResumeTime = audio.time;
					return false;
				}
			}
		}

		return false;
	}
	
	/// <summary>
	/// Same as the main fade-out, except it does not record a resume position.
	/// </summary>
	private bool FadeOutSecondaryMusic()
	{
		if(secondaryMusicSource != null)
		{
			if(secondaryMusicSource.isPlaying)
			{
				if(secondaryMusicSource.volume > 0f)
				{
					switch(m_FadeTypeSecondary)
					{
					case EMusicFade.VeryFast:
						secondaryMusicSource.volume -= VOLUME_FADE_VERY_FAST * Time.deltaTime;
						break;
					case EMusicFade.Fast:
						secondaryMusicSource.volume -= VOLUME_FADE_FAST * Time.deltaTime;
						break;
					case EMusicFade.Normal:
						secondaryMusicSource.volume -= VOLUME_FADE_NORMAL * Time.deltaTime;
						break;
					case EMusicFade.Slow:
						secondaryMusicSource.volume -= VOLUME_FADE_SLOW * Time.deltaTime;
						break;
					case EMusicFade.VerySlow:
						secondaryMusicSource.volume -= VOLUME_FADE_VERY_SLOW * Time.deltaTime;
						break;
					case EMusicFade.PromoSpeed:
						secondaryMusicSource.volume -= VOLUME_FADE_PROMO_SPEED * Time.deltaTime;
						break;
					}
					
					if(secondaryMusicSource.volume < 0f)
						secondaryMusicSource.volume = 0f;

					return true;
				}
				else if(secondaryMusicSource.volume == 0f)
				{
					return false;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Saves the main music position and stops it; only when the music setting is on.
	/// </summary>
	public void PauseMusic()
	{
		if(SaveManager.Music)
		{
			m_ResumeTime = audio.time;
			audio.Stop();
		}
	}

	//- stop
	public void StopMusicMain()
	{
		if(audio != null)
		{
			if(audio.isPlaying)
				audio.Stop();
		}
	}
	
	public void StopMusicSecondary()
	{
		if(secondaryMusicSource != null)
		{
			if(secondaryMusicSource.isPlaying)
				secondaryMusicSource.Stop();
		}
	}

	/// <summary>
	/// Saves where the main music was before switching to the one-shot shields track, so level
	/// music can be resumed from there.
	/// </summary>
	public void PlayMusicShieldsUp()
	{
        if (audio != null)
        {
            if (audio.isPlaying)
            {
                m_ResumeTime = audio.time;
            }
        }

        PlayMusic(MUSIC_SHIELDS_UP, VOLUME_SHIELDS_UP, 0f, false);
	}

	/// <summary>
	/// Saves the main position like shields up, but the overdrive track loops.
	/// </summary>
	public void PlayMusicOverdrive()
	{
        if (audio != null)
        {
            if (audio.isPlaying)
            {
                m_ResumeTime = audio.time;
            }
        }

        PlayMusic(MUSIC_OVERDRIVE, VOLUME_OVERDRIVE, 0f, true);
	}

    public void PlayMusicCredits()
    {
        PlayMusic(MUSIC_CREDITS, VOLUME_CREDITS, 0f, false);
    }

    /// <summary>
    /// Plays on the secondary source, so the main music keeps running underneath and m_CurrentMusic
    /// is unchanged.
    /// </summary>
    public void PlayMusicMenuLaunch()
    {
        PlayMusic(MUSIC_MENU_LAUNCH, VOLUME_MENU_LAUNCH, 0f, false, true);
    }

	public void PlayMusicMenus()
	{
		// Random.Range with ints excludes the upper bound, so the index is always inside
		// MUSIC_MENUS.
		int index = Random.Range(0, MUSIC_MENUS.Length);
		PlayMusicWithVolume(MUSIC_MENUS[index], VOLUME_MENU);
	}

	public void PlayMusicMenus(float volume)
	{
		int index = Random.Range(0, MUSIC_MENUS.Length);
		PlayMusicWithVolume(MUSIC_MENUS[index], volume);
	}
	
	public void PlayMusicIntro()
	{
		// The easter-egg intro plays once; the normal intro loops through PlayMusicWithVolume.
		if(Tuner.EnableKaikuEasterEgg)
			PlayMusic(MUSIC_INTRO_GOOSE, VOLUME_INTRO, 0f, false);
		else
			PlayMusicWithVolume(MUSIC_INTRO, VOLUME_INTRO);
	}
	
	public void PlayMusicGameOver()
	{
		// Checking m_CurrentMusic first keeps repeated game-over calls from restarting the track.
		if(m_CurrentMusic != MUSIC_GAME_OVER)
			PlayMusicWithVolume(MUSIC_GAME_OVER, VOLUME_GAME_OVER);
	}
	
	public void PlayMusicLevelUp()
	{
		// While main music is playing, a level-up track that is already current is not restarted.
		if(audio.isPlaying)
		{
			for(int i = 0; i < MUSIC_LEVEL_UP.Length; i++)
			{
				if(m_CurrentMusic.Equals(MUSIC_LEVEL_UP[i]))
					return;
			}
		}
		
		int index = Random.Range(0, MUSIC_LEVEL_UP.Length);
		PlayMusic(MUSIC_LEVEL_UP[index], VOLUME_MUSIC, 0f, false);
	}
	
	//- level music
	public void StartLevelMusic(int level)
	{
		string musicName = m_CurrentLevelMusic;
		
		//- level 1-4
		if(level >= 0 && level <= 3)
		{
			//- beta/final
			if(MUSIC_LEVEL_EASY.Length == 1)
			{
				musicName = MUSIC_LEVEL_EASY[0];
			}
			else
			{
				while(musicName.Equals(m_CurrentLevelMusic))
				{
					int index = Random.Range(0, m_MusicLevelEasy.Count);
					musicName = m_MusicLevelEasy[index];
					
					m_MusicLevelEasy.RemoveAt(index);
					if(m_MusicLevelEasy.Count == 0)
						SetMusicLevelEasy();
				}
			}
		}
		//- level 5-7
		else if(level >= 4 && level <= 6)
		{
			//- beta/final
			if(MUSIC_LEVEL_MEDIUM.Length == 1)
			{
				musicName = MUSIC_LEVEL_MEDIUM[0];
			}
			else
			{
				while(musicName.Equals(m_CurrentLevelMusic))
				{
					int index = Random.Range(0, m_MusicLevelMedium.Count);
					musicName = m_MusicLevelMedium[index];
					
					m_MusicLevelMedium.RemoveAt(index);
					if(m_MusicLevelMedium.Count == 0)
						SetMusicLevelMedium();
				}
			}
		}
		//- level 8-10
		else if(level >= 7)
		{
			//- beta/final
			if(MUSIC_LEVEL_HARD.Length == 1)
			{
				musicName = MUSIC_LEVEL_HARD[0];
			}
			else
			{
				while(musicName.Equals(m_CurrentLevelMusic))
				{
					int index = Random.Range(0, m_MusicLevelHard.Count);
					musicName = m_MusicLevelHard[index];
					
					m_MusicLevelHard.RemoveAt(index);
					if(m_MusicLevelHard.Count == 0)
						SetMusicLevelHard();	
				}
			}
		}
		
		// New level music always asks for a fade-in, starting from position 0.
		PlayLevelMusic(musicName, true, false);
	}
	
	/// <summary>
	/// Replays m_CurrentLevelMusic from m_ResumeTime; does nothing when the music setting is off.
	/// </summary>
	public void ResumeLevelMusic(bool fadeIn)
	{
		if(SaveManager.Music)
            PlayLevelMusic(m_CurrentLevelMusic, fadeIn, true);
	}
	
	/// <summary>
	/// Records the track first, then cancels any pending main fade-out so Update does not stop the
	/// new track. If the same key is already playing on the main source, PlayMusic returns early,
	/// so the resume position is not applied.
	/// </summary>
	private void PlayLevelMusic(string audioName, bool fadeIn, bool resume)
	{
		m_CurrentLevelMusic = audioName;
		
		StopFadeOutMain();
		if(resume)
		{
			if(fadeIn)
			{
				// Resuming with a fade starts at volume 0 from the saved position, then Normal
				// fade-in raises it.
				PlayMusic(audioName, 0f, m_ResumeTime, true);
				SetFadeInMain(EMusicFade.Normal);
			}
			else
			{
				PlayMusic(audioName, VOLUME_MUSIC, m_ResumeTime, true);
			}
		}
		else
		{
			if(fadeIn)
			{
				// Tracks in MUSIC_FADE_INCLUDED start at full volume; all others start silent and
				// fade in.
				if(NeedLevelMusicFadeIn(audioName))
				{
					PlayMusic(audioName, 0f, 0f, true);
					SetFadeInMain(EMusicFade.Normal);
				}
				else
				{
					PlayMusic(audioName, VOLUME_MUSIC, 0f, true);
				}
			}
			else
			{
				PlayMusic(audioName, VOLUME_MUSIC, 0f, true);
			}
		}
	}
	
	/// <summary>
	/// Returns false when the name is in MUSIC_FADE_INCLUDED and true for every other name.
	/// </summary>
	private bool NeedLevelMusicFadeIn(string audioName)
	{
		for(int i = 0; i < MUSIC_FADE_INCLUDED.Length; i++)
		{
			string name = MUSIC_FADE_INCLUDED[i];
			
			if(name.Equals(audioName))
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// The list is refilled before the draw, so a draw never runs on an empty list. The main music
	/// position is saved only while it is audible, so a track already faded to 0 keeps its earlier
	/// resume point.
	/// </summary>
	public void PlayMusicKaikuSwoop()
	{
		string musicName = string.Empty;
		if(m_MusicKaikuSwoop.Count == 0)
			SetMusicKaikuSwoop();
		
		int index = Random.Range(0, m_MusicKaikuSwoop.Count);
		musicName = m_MusicKaikuSwoop[index];
		m_MusicKaikuSwoop.RemoveAt(index);
		
		if(IsPlayingMusicMain)
			m_ResumeTime = audio.time;
		
		// The swoop track plays once at VOLUME_MUSIC.
		PlayMusic(musicName, VOLUME_MUSIC, 0f, false);
	}

	/// <summary>
	/// Random.Range(1, 4) with ints yields 1, 2 or 3, one per difficulty set, and each case draws a
	/// new track the same way StartLevelMusic does.
	/// </summary>
	public void PlayEndlessPromoMusic()
	{
		string musicName = m_CurrentLevelMusic;
		
		int level = Random.Range(1, 4);
		switch(level)
		{
		case 1:
			// With one track (as StartLevelMusic knows) the loop below would never end.
			if(MUSIC_LEVEL_EASY.Length == 1) musicName = MUSIC_LEVEL_EASY[0]; else
			while(musicName.Equals(m_CurrentLevelMusic))
			{
				int index = Random.Range(0, m_MusicLevelEasy.Count);
				musicName = m_MusicLevelEasy[index];
				
				m_MusicLevelEasy.RemoveAt(index);
				if(m_MusicLevelEasy.Count == 0)
					SetMusicLevelEasy();
			}
			break;
		case 2:
			if(MUSIC_LEVEL_MEDIUM.Length == 1) musicName = MUSIC_LEVEL_MEDIUM[0]; else
			while(musicName.Equals(m_CurrentLevelMusic))
			{
				int index = Random.Range(0, m_MusicLevelMedium.Count);
				musicName = m_MusicLevelMedium[index];
				
				m_MusicLevelMedium.RemoveAt(index);
				if(m_MusicLevelMedium.Count == 0)
					SetMusicLevelMedium();
			}
			break;
		case 3:
			if(MUSIC_LEVEL_HARD.Length == 1) musicName = MUSIC_LEVEL_HARD[0]; else
			while(musicName.Equals(m_CurrentLevelMusic))
			{
				int index = Random.Range(0, m_MusicLevelHard.Count);
				musicName = m_MusicLevelHard[index];
				
				m_MusicLevelHard.RemoveAt(index);
				if(m_MusicLevelHard.Count == 0)
					SetMusicLevelHard();
			}
			break;
		}
		
		// Crossfade: when the main source is audible it fades out at PromoSpeed while the new
		// track starts on the secondary source; when only the secondary is audible the roles swap.
		// With neither audible the track starts on the main source with a Normal fade-in. In promo
		// mode PlayMusic does not record m_CurrentMusic or register the source.
		if(IsPlayingMusicMain)
		{
			SetFadeOutMain(EMusicFade.PromoSpeed);
			
			if(NeedLevelMusicFadeIn(musicName))
			{
				PlayMusic(musicName, 0f, 0f, true, true);
				SetFadeInSecondary(EMusicFade.PromoSpeed);
			}
			else
			{
				PlayMusic(musicName, VOLUME_MUSIC, 0f, true, true);
			}
		}
		else if(IsPlayingMusicSecondary)
		{
			SetFadeOutSecondary(EMusicFade.PromoSpeed);
			
			if(NeedLevelMusicFadeIn(musicName))
			{
				PlayMusic(musicName, 0f, 0f, true, false);
				SetFadeInMain(EMusicFade.PromoSpeed);
			}
			else
			{
				PlayMusic(musicName, VOLUME_MUSIC, 0f, true, false);
			}
		}
		else
		{
			if(NeedLevelMusicFadeIn(musicName))
			{
				PlayMusic(musicName, 0f, 0f, true, false);
				SetFadeInMain(EMusicFade.Normal);
			}
			else
			{
				PlayMusic(musicName, VOLUME_MUSIC, 0f, true, false);
			}
		}
		
		// Recorded last, so the draw loops above compared against the previous track.
		m_CurrentLevelMusic = musicName;
	}
	#endregion
	
	#region Sound effects
	//- play 
	public void PlaySoundEffect(string key, float volume)
	{
		PlaySoundEffect(key, volume, null);
	}
	
	public void PlaySoundEffect(string key, float volume, AudioSource audioSource)
	{
		PlaySoundEffect(key, volume, 1f, audioSource);
	}
	
	/// <summary>
	/// Promo mode and a disabled sound setting both suppress every effect. Otherwise the clip
	/// restarts from 0 on the given source, or on the main effect source when none is given, with
	/// the given volume and pitch and no looping.
	/// </summary>
	public void PlaySoundEffect(string key, float volume, float pitch, AudioSource audioSource)
	{
		if(Tuner.PromoMode != false)
			return;
		
		if(SaveManager.Sounds == false)
			return;

		AudioClip audioClip = GetAudioClip(key);
		if (audioClip == null)
		{
			return;
		}

		// A UnityEngine.Object converts to false when it is null or destroyed, so a destroyed
		// source also falls back to the main effect source.
		if(audioSource)
		{
			audioSource.clip = audioClip;
			audioSource.time = 0f;
			audioSource.volume = volume;
			audioSource.pitch = pitch;
			audioSource.loop = false;
			audioSource.Play();
			
			// Registers the source so UpdateAudio scales its pitch with Time.timeScale, unless the
			// key is in the no-slowdown list.
			if(IsSlowdownPitch(key) != false)
				SetAudioSource(audioSource);
		}
		else
		{
			sfxMainAudioSource.clip = audioClip;
			sfxMainAudioSource.time = 0f;
			sfxMainAudioSource.volume = volume;
			sfxMainAudioSource.pitch = pitch;
			sfxMainAudioSource.loop = false;
			sfxMainAudioSource.Play();
			
			if(IsSlowdownPitch(key) != false)
				SetAudioSource(sfxMainAudioSource);
		}
	}
	
	/// <summary>
	/// Returns true (pitch follows time scale) for every key not in AUDIO_NO_SLOWDOWN_PITCH.
	/// </summary>
	private bool IsSlowdownPitch(string key)
	{
		for(int i = 0; i < AUDIO_NO_SLOWDOWN_PITCH.Length; i++)
		{
			string noPitch = AUDIO_NO_SLOWDOWN_PITCH[i];
			if(noPitch.Equals(key))
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Click is in the no-slowdown list, so it keeps its pitch during slowdown and PauseAudio does
	/// not pause it.
	/// </summary>
	public void PlayClick()
	{
		PlaySoundEffect(SFX_CLICK, VOLUME_CLICK);
	}
	
	/// <summary>
	/// Cash register pool exists in all scenes, so this can be called from menus.
	/// </summary>
	public void PlayCashRegister()
	{
		PlaySoundEffect(SFX_CASH_REGISTER, VOLUME_CASH_REGISTER, sfxCashRegisterAudioSource[cashRegisterSourceIndex]);
		
		cashRegisterSourceIndex++;
		if(cashRegisterSourceIndex >= sfxCashRegisterAudioSource.Length)
			cashRegisterSourceIndex = 0;
	}
	
	/// <summary>
	/// Volume is 0.3 times the caller's magnitude, so a magnitude of 2 gives 0.6. Pitch comes from
	/// the caller rather than being set here.
	/// </summary>
	public void PlayFrontTrainPassing(float magnitude, float pitch)
	{
		float prevDist = magnitude * 0.3f;
		PlaySoundEffect(SFX_TRAIN_FRONT_PASSING, prevDist, pitch, sfxTrainFrontPassingAudioSource[trainFrontPassingSourceIndex]);
		
		trainFrontPassingSourceIndex++;
		if(trainFrontPassingSourceIndex >= sfxTrainFrontPassingAudioSource.Length)
			trainFrontPassingSourceIndex = 0;
	}

	/// <summary>
	/// Same arithmetic as the front train, on its own 20-slot pool.
	/// </summary>
	public void PlayBackTrainPassing(float magnitude, float pitch)
	{
		float prevDist = magnitude * 0.3f;
		PlaySoundEffect(SFX_TRAIN_BACK_PASSING, prevDist, pitch, sfxTrainBackPassingAudioSource[trainBackPassingSourceIndex]);
		
		trainBackPassingSourceIndex++;
		if(trainBackPassingSourceIndex >= sfxTrainBackPassingAudioSource.Length)
			trainBackPassingSourceIndex = 0;
	}
	
	/// <summary>
	/// Volume is random in 0.3 to 0.6; the 16-slot pool lets that many cars overlap.
	/// </summary>
	public void PlayCarPassing(float pitch)
	{
		float volume = Random.Range(VOLUME_CAR_PASSING_MIN, VOLUME_CAR_PASSING_MAX);
		PlaySoundEffect(SFX_CAR_PASSING, volume, pitch, sfxCarPassingAudioSource[carPassingSourceIndex]);
		
		carPassingSourceIndex++;
		if(carPassingSourceIndex >= sfxCarPassingAudioSource.Length)
			carPassingSourceIndex = 0;
	}
	
	/// <summary>
	/// Volume is a random base minus one copter step per active copter, counting the larger of the
	/// easy and hard active totals. Example: base 0.4 with 1 easy and 3 hard active gives 0.4 - 3 *
	/// 0.03 = 0.31. The result is floored at 0 and still played. Returns the slot used, so the
	/// caller can raise or stop that same source later.
	/// </summary>
	public int PlayCopterPassing(float pitch)
	{
		int currentIndex = copterPassingSourceIndex;
		
		int count = Game.EnemyManager.ActiveCount(EHazardZonePhase.CopterEasy);
		int hardCount = Game.EnemyManager.ActiveCount(EHazardZonePhase.CopterHard);
		if(hardCount > count)
			count = hardCount;
		
		float multiplier = count * VOLUME_DECREASE_COPTER;
		
		int index = Random.Range(0, SFX_COPTER_PASSING.Length);
		float volume = Random.Range(VOLUME_COPTER_PASSING_MIN, VOLUME_COPTER_PASSING_MAX);
		volume -= multiplier;
		if(volume < 0f)
			volume = 0f;
		
		PlaySoundEffect(SFX_COPTER_PASSING[index], volume, pitch, sfxCopterPassingAudioSource[copterPassingSourceIndex]);
		
		copterPassingSourceIndex++;
		if(copterPassingSourceIndex >= sfxCopterPassingAudioSource.Length)
			copterPassingSourceIndex = 0;
		
		return currentIndex;
	}
	
	/// <summary>
	/// Adds one copter step back to the given slot while it is still playing. The index must be one
	/// returned by PlayCopterPassing.
	/// </summary>
	public void RaiseVolumeCopterPassing(int index)
	{
		AudioSource copterPassingSrc = sfxCopterPassingAudioSource[index];
		if(copterPassingSrc != null && copterPassingSrc.isPlaying)
		{
			copterPassingSrc.volume += VOLUME_DECREASE_COPTER;
		}
	}
	
	/// <summary>
	/// Zeroes the volume and stops the slot.
	/// </summary>
	public void StopCopterPassing(int index)
	{
		AudioSource copterPassingSrc = sfxCopterPassingAudioSource[index];
		if(copterPassingSrc != null)
		{
			copterPassingSrc.volume = 0f;
			copterPassingSrc.Stop();
		}
	}
	
	/// <summary>
	/// A silent call returns before advancing the pool cursor, so the next explosion reuses the
	/// same slot.
	/// </summary>
	public void PlayExplosionObstacle(bool silent)
	{
        if (silent == true)
            return;
        
		int index = Random.Range(0, SFX_EXPLOSION_OBSTACLE.Length);
		float volume = Random.Range(VOLUME_EXPLOSION_MIN, VOLUME_EXPLOSION_MAX);
		PlaySoundEffect(SFX_EXPLOSION_OBSTACLE[index], volume, sfxExplosionEnemyAudioSource[enemyExplosionSourceIndex]);
		
		enemyExplosionSourceIndex++;
		if(enemyExplosionSourceIndex >= sfxExplosionEnemyAudioSource.Length)
			enemyExplosionSourceIndex = 0;
	}

	/// <summary>
	/// Uses its own source (see Start), so pool traffic never cuts it off.
	/// </summary>
	public void PlayExplosionPlayer()
	{
		PlaySoundEffect(SFX_EXPLOSION_PLAYER, VOLUME_EXPLOSION_PLAYER, sfxExplosionPlayerAudioSource);
	}
	
	public void PlayPlayerBomb()
	{
		PlaySoundEffect(SFX_PLAYER_BOMB, VOLUME_PLAYER_BOMB, sfxPlayerBombAudioSource);
	}
	
	/// <summary>
	/// Volume is a random base minus 0.01 per active collect sound, and the sound is skipped
	/// entirely when the result is 0 or less. Example: base 0.2 with 12 active gives 0.08; with 20
	/// active it gives 0 and nothing plays.
	/// </summary>
	public void PlayCollectOrb()
	{
		int count = Game.HudOrbAdder.ActiveCollectSounds();
		float multiplier = count * VOLUME_DECREASE_COLLECT_ORB;
		
		float volume = Random.Range(VOLUME_COLLECT_ORB_MIN, VOLUME_COLLECT_ORB_MAX);
		volume -= multiplier;
		if(volume <= 0f)
			return;
		
		PlaySoundEffect(SFX_COLLECT_ORB, volume, sfxCollectAudioSource[collectSourceIndex]);
		
		collectSourceIndex++;
		if(collectSourceIndex >= sfxCollectAudioSource.Length)
			collectSourceIndex = 0;
	}
	
	/// <summary>
	/// Shares the collect pool and cursor with orb and crate sounds, so any of them can restart the
	/// oldest slot.
	/// </summary>
	public void PlayCollectPickup()
	{
		float volume = Random.Range(VOLUME_COLLECT_PICKUP_MIN, VOLUME_COLLECT_PICKUP_MAX);
		PlaySoundEffect(SFX_COLLECT_PICKUP, volume, sfxCollectAudioSource[collectSourceIndex]);
		
		collectSourceIndex++;
		if(collectSourceIndex >= sfxCollectAudioSource.Length)
			collectSourceIndex = 0;
	}

    public void PlayCollectCrate()
    {
        PlaySoundEffect(SFX_COLLECT_CRATE, VOLUME_COLLECT_CRATE, sfxCollectAudioSource[collectSourceIndex]);
        
        collectSourceIndex++;
        if (collectSourceIndex >= sfxCollectAudioSource.Length)
            collectSourceIndex = 0;
    }

    /// <summary>
    /// Orbs, perk boosters and cubes map to the first, third and sixth crate-value clips, all on
    /// one dedicated source.
    /// </summary>
    public void PlayCrateValue(ECrateReward rewardType)
    {
        int sfxIndex = -1;
        switch (rewardType)
        {
            case ECrateReward.Orbs:
                sfxIndex = 0;
                break;
            case ECrateReward.PerkBooster:
                sfxIndex = 2;
                break;
            case ECrateReward.Cubes:
                sfxIndex = 5;
                break;
        }
        PlaySoundEffect(SFX_CRATE_VALUE[sfxIndex], VOLUME_CRATE_VALUE, sfxCrateValueAudioSource);
    }

	/// <summary>
	/// Same volume rule as PlayCollectOrb, using the active increase-sound count; skipped when the
	/// result is 0 or less.
	/// </summary>
	public void PlayOrbsIncrease()
	{
		int count = Game.HudOrbAdder.ActiveIncreaseSounds();
		float multiplier = count * VOLUME_DECREASE_ORB_INCREASE;
		
		float volume = Random.Range(VOLUME_ORB_INCREASE_MIN, VOLUME_ORB_INCREASE_MAX);
		volume -= multiplier;
		if(volume <= 0f)
			return;
		
		PlaySoundEffect(SFX_ORBS_INCREASE, volume, sfxOrbIncreaseAudioSource[orbIncreaseSourceIndex]);
		
		orbIncreaseSourceIndex++;
		if(orbIncreaseSourceIndex >= sfxOrbIncreaseAudioSource.Length)
			orbIncreaseSourceIndex = 0;
	}
	
	/// <summary>
	/// Stops every playing orb-increase slot; the cursor is left where it was.
	/// </summary>
	public void SilenceOrbsIncrease()
	{
		for(int i = 0; i < sfxOrbIncreaseAudioSource.Length; i++)
		{
			if(sfxOrbIncreaseAudioSource[i].isPlaying)
				sfxOrbIncreaseAudioSource[i].Stop();
		}
	}
	
	/// <summary>
	/// Four alarm slots, stopped together by SilenceDodgeAlarm.
	/// </summary>
	public void PlayDodgeAlarm()
	{
		float volume = Random.Range(VOLUME_DODGE_ALARM_MIN, VOLUME_DODGE_ALARM_MAX);
		PlaySoundEffect(SFX_DODGE_ALARM, volume, sfxDodgeAlarmAudioSource[dodgeAlarmSourceIndex]);
		
		dodgeAlarmSourceIndex++;
		if(dodgeAlarmSourceIndex >= sfxDodgeAlarmAudioSource.Length)
			dodgeAlarmSourceIndex = 0;
	}

	public void SilenceDodgeAlarm()
	{
		for(int i = 0; i < sfxDodgeAlarmAudioSource.Length; i++)
		{
			if(sfxDodgeAlarmAudioSource[i].isPlaying)
				sfxDodgeAlarmAudioSource[i].Stop();
		}
	}
	
	/// <summary>
	/// Plays on the main effect source, so it replaces any other effect playing there.
	/// </summary>
	public void PlayDodgeWhoosh()
	{
		int index = Random.Range(0, SFX_DODGE_WHOOSH.Length);
		float volume = Random.Range(VOLUME_DODGE_WHOOSH_MIN, VOLUME_DODGE_WHOOSH_MAX);
		PlaySoundEffect(SFX_DODGE_WHOOSH[index], volume);
	}
	
	/// <summary>
	/// Plays at the top of the range unless a random volume is asked for.
	/// </summary>
	public void PlayAfterburnPlayer(bool randomVolume)
	{
		float volume = VOLUME_PLAYER_AFTERBURN_MAX;
		if(randomVolume)
			volume = Random.Range(VOLUME_PLAYER_AFTERBURN_MIN, VOLUME_PLAYER_AFTERBURN_MAX);
		
		PlaySoundEffect(SFX_AFTERBURN_PLAYER, volume);
	}

	/// <summary>
	/// Shield up and shield down each have their own source, so one never cuts off the other.
	/// </summary>
	public void PlayPlayerShieldUp()
	{
		PlaySoundEffect(SFX_PLAYER_SHIELD_UP, VOLUME_PLAYER_SHIELD_UP, sfxPlayerShieldUpAudioSource);
	}

	public void PlayPlayerShieldDown()
	{
		PlaySoundEffect(SFX_PLAYER_SHIELD_DOWN, VOLUME_PLAYER_SHIELD_DOWN, sfxPlayerShieldDownAudioSource);
	}

	/// <summary>
	/// One source for every top-drone variant, so a new drone sound cuts off the previous one.
	/// </summary>
	public void PlayTopDrone()
	{
		int index = Random.Range(0, SFX_TOP_DRONE.Length);
		PlaySoundEffect(SFX_TOP_DRONE[index], VOLUME_TOP_DRONE, sfxTopDroneAudioSource);
	}
	
	/// <summary>
	/// Five-slot pool; volume random in 0.2 to 0.35.
	/// </summary>
	public void PlayBulletFire()
	{
		float volume = Random.Range(VOLUME_BULLET_FIRE_MIN, VOLUME_BULLET_FIRE_MAX);
		PlaySoundEffect(SFX_BULLET_FIRE, volume, sfxBulletFireAudioSource[bulletFireSourceIndex]);
		
		bulletFireSourceIndex++;
		if(bulletFireSourceIndex >= sfxBulletFireAudioSource.Length)
			bulletFireSourceIndex = 0;
	}
	
	public void PlayBulletHit()
	{
		float volume = Random.Range(VOLUME_BULLET_HIT_MIN, VOLUME_BULLET_HIT_MAX);
		PlaySoundEffect(SFX_BULLET_HIT, volume, sfxBulletHitAudioSource[bulletHitSourceIndex]);
		
		bulletHitSourceIndex++;
		if(bulletHitSourceIndex >= sfxBulletHitAudioSource.Length)
			bulletHitSourceIndex = 0;
	}
	
	public void PlayWeaponShootLaser()
	{
		int index = Random.Range(0, SFX_WEAPON_SHOOT_LASER.Length);
		float volume = Random.Range(VOLUME_LASER_FIRE_MIN, VOLUME_LASER_FIRE_MAX);
		PlaySoundEffect(SFX_WEAPON_SHOOT_LASER[index], volume, sfxLaserFireAudioSource[laserFireSourceIndex]);
		
		laserFireSourceIndex++;
		if(laserFireSourceIndex >= sfxLaserFireAudioSource.Length)
			laserFireSourceIndex = 0;
	}

	/// <summary>
	/// Overcharge draws from a quieter range (0.05 to 0.08) than normal plasma fire (0.1 to 0.16).
	/// </summary>
	public void PlayWeaponShootPlasma()
	{
		float volume = 0f;
		
		if(Game.PlayerManager.OverCharge)
			volume = Random.Range(VOLUME_PLASMA_FIRE_OVERCHARGE_MIN, VOLUME_PLASMA_FIRE_OVERCHARGE_MAX);
		else
			volume = Random.Range(VOLUME_PLASMA_FIRE_MIN, VOLUME_PLASMA_FIRE_MAX);
		
		PlaySoundEffect(SFX_WEAPON_SHOOT_PLASMA, volume, sfxPlasmaFireAudioSource[plasmaFireSourceIndex]);
		
		plasmaFireSourceIndex++;
		if(plasmaFireSourceIndex >= sfxPlasmaFireAudioSource.Length)
			plasmaFireSourceIndex = 0;
	}
	
	/// <summary>
	/// Chaser and interceptor entry share the same clip and volume range on the main effect source.
	/// </summary>
	public void PlayChaserEnter()
	{
		float volume = Random.Range(VOLUME_ENEMY_AFTERBURN_MIN, VOLUME_ENEMY_AFTERBURN_MAX);
		PlaySoundEffect(SFX_ENEMY_ENTER_AFTERBURN, volume);
	}
	
	public void PlayInterceptorEnter()
	{
		float volume = Random.Range(VOLUME_ENEMY_AFTERBURN_MIN, VOLUME_ENEMY_AFTERBURN_MAX);
		PlaySoundEffect(SFX_ENEMY_ENTER_AFTERBURN, volume);
	}
	
	public void PlayInterceptorLeave()
	{
		float volume = Random.Range(VOLUME_ENEMY_AFTERBURN_MIN, VOLUME_ENEMY_AFTERBURN_MAX);
		PlaySoundEffect(SFX_ENEMY_LEAVE_AFTERBURN, volume);
	}
	
	/// <summary>
	/// Picks a random charge variant onto the next of five interceptor charge slots.
	/// </summary>
	public void PlayInterceptorCharge()
	{
		int index = Random.Range(0, SFX_INTERCEPTOR_CHARGE.Length);
		float volume = Random.Range(VOLUME_LASER_CHARGE_MIN, VOLUME_LASER_CHARGE_MIN);
		PlaySoundEffect(SFX_INTERCEPTOR_CHARGE[index], volume, sfxInterceptorChargeAudioSource[interceptorChargeSourceIndex]);
		
		interceptorChargeSourceIndex++;
		if(interceptorChargeSourceIndex >= sfxInterceptorChargeAudioSource.Length)
			interceptorChargeSourceIndex = 0;
	}
	
	/// <summary>
	/// Returns the slot the shot played on, captured before the cursor advances, for
	/// StopInterceptorShoot.
	/// </summary>
	public int PlayInterceptorShoot()
	{
		int index = Random.Range(0, SFX_INTERCEPTOR_SHOOT.Length);
		float volume = Random.Range(VOLUME_LASER_FIRE_MIN, VOLUME_LASER_FIRE_MAX);
		PlaySoundEffect(SFX_INTERCEPTOR_SHOOT[index], volume, sfxInterceptorFireAudioSource[interceptorFireSourceIndex]);
		
		int currentIndex = interceptorFireSourceIndex;
		
		interceptorFireSourceIndex++;
		if(interceptorFireSourceIndex >= sfxInterceptorFireAudioSource.Length)
			interceptorFireSourceIndex = 0;
		
		return currentIndex;
	}
	
	/// <summary>
	/// Halves the slot's volume rather than stopping it, so repeated calls keep halving: 0.3, 0.15,
	/// 0.075.
	/// </summary>
	public void StopInterceptorShoot(int index)
	{
		float volume = sfxInterceptorFireAudioSource[index].volume;
		volume *= 0.5f;
		sfxInterceptorFireAudioSource[index].volume = volume;
	}
	
	/// <summary>
	/// Zeroes and stops the given charge slot.
	/// </summary>
	public void StopPlayerLaserCharge(int index)
	{
		AudioSource laserCharge = sfxPlayerLaserChargeAudioSource[index];
		if(laserCharge != null)
		{
			laserCharge.volume = 0f;
			laserCharge.Stop();
		}
	}
	
	/// <summary>
	/// Returns -1 without playing when there is no enabled player, and -1 is not a valid index for
	/// StopPlayerLaserCharge. Otherwise the pitch comes from the slot's weapon and the returned
	/// index is the charge slot used.
	/// </summary>
	public int PlayPlayerLaserCharge(EWeaponSlot slot)
	{
		int currentIndex = playerLaserChargeSourceIndex;
		
		PlayerScript player = Game.PlayerManager.Player;
		if(player == null || player.enabled == false)
		{
			return -1;
		}
		
		WeaponScript ws = player.GetWeaponScript(slot);
		float pitch = ws.ChargeSoundPitch;
		
		float volume = Random.Range(VOLUME_PLAYER_LASER_CHARGE_MIN, VOLUME_PLAYER_LASER_CHARGE_MAX);
		PlaySoundEffect(SFX_PLAYER_LASER_CHARGE, volume, pitch, sfxPlayerLaserChargeAudioSource[playerLaserChargeSourceIndex]);
		
		playerLaserChargeSourceIndex++;
		if(playerLaserChargeSourceIndex >= sfxPlayerLaserChargeAudioSource.Length)
			playerLaserChargeSourceIndex = 0;
		
		return currentIndex;
	}
	
	/// <summary>
	/// With the easter egg on, plays a fixed goose noise at the bomb volume; otherwise a random
	/// intro yell.
	/// </summary>
	public void PlayKaikuIntroScream()
	{
		if(Tuner.EnableKaikuEasterEgg)
		{
			float volume = VOLUME_PLAYER_BOMB;
			PlaySoundEffect(SFX_GOOSE_RANDOM_NOISES[1], volume);
		}
		else
		{
			int index = Random.Range(0, SFX_KAIKU_INTRO_NOISES.Length);
			float volume = Random.Range(VOLUME_KAIKU_INTRO_YELL_MIN, VOLUME_KAIKU_INTRO_YELL_MAX);
			PlaySoundEffect(SFX_KAIKU_INTRO_NOISES[index], volume);
		}
	}
	
	/// <summary>
	/// Plays on the secondary effect source, like the other Kaiku sounds.
	/// </summary>
	public void PlayKaikuIntroSwoop()
	{
		if(Tuner.EnableKaikuEasterEgg)
		{
			float volume = VOLUME_KAIKU_INTRO_MAX;
			PlaySoundEffect(SFX_GOOSE_RANDOM_NOISES[1], volume, sfxSecondaryAudioSource);
		}
		else
		{
			float volume = Random.Range(VOLUME_KAIKU_INTRO_MIN, VOLUME_KAIKU_INTRO_MAX);
			PlaySoundEffect(SFX_KAIKU_INTRO_SWOOP, volume, sfxSecondaryAudioSource);
		}
	}
	
	public void PlayKaikuIntroNoise()
	{
		PlayKaikuIntroNoise(true);
	}
	
	/// <summary>
	/// Rerolls until the pick differs from the last Kaiku noise; the loop relies on each noise pool
	/// holding at least two names. With the easter egg the played volume gets 0.25 added, then a
	/// copy capped at the intro maximum drives the camera shake: 0.2 plays at 0.45 and shakes at
	/// 0.3.
	/// </summary>
	public void PlayKaikuIntroNoise(bool shake)
	{
		string[] noise = SFX_KAIKU_RANDOM_NOISES;
		if(Tuner.EnableKaikuEasterEgg)
			noise = SFX_GOOSE_RANDOM_NOISES;
		
		int index = Random.Range(0, noise.Length);
		while(m_LastKaikuSound.Equals(noise[index]))
		{
			index = Random.Range(0, noise.Length);
		}
		
		m_LastKaikuSound = noise[index];
		float volume = Random.Range(VOLUME_KAIKU_INTRO_MIN, VOLUME_KAIKU_INTRO_MAX);
		
		if(Tuner.EnableKaikuEasterEgg)
			volume += 0.25f;
		
		PlaySoundEffect(m_LastKaikuSound, volume, sfxSecondaryAudioSource);
		
		if(volume > VOLUME_KAIKU_INTRO_MAX)
			volume = VOLUME_KAIKU_INTRO_MAX;
		
		if(shake)
			Game.CameraShake.SetKaikuDefaultShake(volume, VOLUME_KAIKU_INTRO_MAX);
	}
	
	/// <summary>
	/// Random.Range(1, 3) gives 1 or 2. Type 1 plays an intro yell without repeat avoidance and
	/// leaves m_LastKaikuSound alone; type 2 plays a random noise, rerolling repeats and recording
	/// it. Each branch scales the camera shake against its own maximum.
	/// </summary>
	public void PlayKaikuSwoopNoise()
	{
		//- intro or noise
		int type = Random.Range(1, 3);
		if(type == 1)
		{
			string[] noise = SFX_KAIKU_INTRO_NOISES;
			if(Tuner.EnableKaikuEasterEgg)
				noise = SFX_GOOSE_RANDOM_NOISES;
			
			int index = Random.Range(0, noise.Length);
			float volume = Random.Range(VOLUME_KAIKU_INTRO_YELL_MIN, VOLUME_KAIKU_INTRO_YELL_MAX);
			
			if(Tuner.EnableKaikuEasterEgg)
				volume = Random.Range(VOLUME_KAIKU_INTRO_MIN, VOLUME_KAIKU_INTRO_MAX) + 0.25f;
			
			PlaySoundEffect(noise[index], volume, sfxSecondaryAudioSource);
			
			if(Tuner.EnableKaikuEasterEgg)
                if (volume > VOLUME_KAIKU_INTRO_MAX)
                    volume = VOLUME_KAIKU_INTRO_MAX;

			Game.CameraShake.SetKaikuDefaultShake(volume, VOLUME_KAIKU_INTRO_YELL_MAX);
		}
		else
		{
			string[] noise = SFX_KAIKU_RANDOM_NOISES;
			if(Tuner.EnableKaikuEasterEgg)
				noise = SFX_GOOSE_RANDOM_NOISES;
			
			int index = Random.Range(0, noise.Length);
			while(m_LastKaikuSound.Equals(noise[index]))
			{
				index = Random.Range(0, noise.Length);
			}
			
			m_LastKaikuSound = noise[index];
			float volume = Random.Range(VOLUME_KAIKU_MIN, VOLUME_KAIKU_MAX);
			
			if(Tuner.EnableKaikuEasterEgg)
				volume = Random.Range(VOLUME_KAIKU_INTRO_MIN, VOLUME_KAIKU_INTRO_MAX) + 0.25f;
			
			PlaySoundEffect(m_LastKaikuSound, volume, sfxSecondaryAudioSource);
			
			if(Tuner.EnableKaikuEasterEgg)
                if (volume > VOLUME_KAIKU_INTRO_MAX)
                    volume = VOLUME_KAIKU_INTRO_MAX;
			
			Game.CameraShake.SetKaikuDefaultShake(volume, VOLUME_KAIKU_MAX);
		}
	}

	/// <summary>
	/// Ten firework slots, available in menu scenes too.
	/// </summary>
	public void PlayFirework()
	{
		int index = Random.Range(0, SFX_FIREWORK.Length);
		float volume = Random.Range(VOLUME_FIREWORK_MIN, VOLUME_FIREWORK_MAX);
		PlaySoundEffect(SFX_FIREWORK[index], volume, sfxFireworkAudioSource[fireworkSourceIndex]);
		
		fireworkSourceIndex++;
		if(fireworkSourceIndex >= sfxFireworkAudioSource.Length)
			fireworkSourceIndex = 0;
	}
	
	/// <summary>
	/// Bubbles play on the main effect source and replace whatever effect it had.
	/// </summary>
	public void PlayBubble()
	{
		int index = Random.Range(0, SFX_BUBBLE.Length);
		float volume = Random.Range(VOLUME_BUBBLE_MIN, VOLUME_BUBBLE_MAX);
		PlaySoundEffect(SFX_BUBBLE[index], volume);
	}

	/// <summary>
	/// Levels above 5 are clamped, then level n plays the nth warp clip, so levels must be at least
	/// 1. Warp and warp stop share one source, so the stop sound cuts the warp off.
	/// </summary>
	public void PlayWarp(int levels)
	{
		if(levels > 5)
			levels = 5;

		string soundName = SFX_WARP[levels - 1];
		PlaySoundEffect(soundName, VOLUME_WARP, sfxWarpAudioSource);
	}

	public void PlayWarpStop()
	{
		PlaySoundEffect(SFX_WARP_STOP, VOLUME_WARP, sfxWarpAudioSource);
	}
	
	public void PlaySelectTarget()
	{
		float volume = Random.Range(VOLUME_SELECT_TARGET_MIN, VOLUME_SELECT_TARGET_MAX);
		PlaySoundEffect(SFX_SELECT_TARGET, volume, sfxSelectTargetAudioSource[selectTargetSourceIndex]);
		
		selectTargetSourceIndex++;
		if(selectTargetSourceIndex >= sfxSelectTargetAudioSource.Length)
			selectTargetSourceIndex = 0;
	}
	
	public void PlayAddToInventory()
	{
		PlaySoundEffect(SFX_ADD_TO_INVENTORY, VOLUME_ADD_TO_INVENTORY, sfxAddToInventoryAudioSource[addToInventorySourceIndex]);
		
		addToInventorySourceIndex++;
		if(addToInventorySourceIndex >= sfxAddToInventoryAudioSource.Length)
			addToInventorySourceIndex = 0;
	}
	
	public void PlayConsumableAppear()
    {
        PlaySoundEffect(SFX_CONSUMABLE_APPEAR, VOLUME_CONSUMABLE_APPEAR, sfxConsumableAppearAudioSource);
	}
	
	public void PlayFriendDistance()
	{
	}
	#endregion
	
	#region Other
	/// <summary>
	/// These append without clearing, so they are called only at startup or when the list is empty,
	/// which keeps each track in the list once.
	/// </summary>
	private void SetMusicLevelEasy()
	{
		for(int i = 0; i < MUSIC_LEVEL_EASY.Length; i++)
		{
			m_MusicLevelEasy.Add(MUSIC_LEVEL_EASY[i]);	
		}
	}
	
	private void SetMusicLevelMedium()
	{
		for(int i = 0; i < MUSIC_LEVEL_MEDIUM.Length; i++)
		{
			m_MusicLevelMedium.Add(MUSIC_LEVEL_MEDIUM[i]);
		}
	}
	
	private void SetMusicLevelHard()
	{
		for(int i = 0; i < MUSIC_LEVEL_HARD.Length; i++)
		{
			m_MusicLevelHard.Add(MUSIC_LEVEL_HARD[i]);
		}
	}
	
	private void SetMusicKaikuSwoop()
	{
		for(int i = 0; i < MUSIC_KAIKU_SWOOP.Length; i++)
		{
			m_MusicKaikuSwoop.Add(MUSIC_KAIKU_SWOOP[i]);
		}
	}
	
	/// <summary>
	/// Promo mode always updates; otherwise updates are blocked while Game.Paused is set and a Game
	/// instance exists.
	/// </summary>
	private bool CanUpdate()
	{
		if(Tuner.PromoMode)
			return true;
		
		if(Game.Instance != null && Game.Paused)
		{
			return false;
		}
		
		return true;
    }
    #endregion
}
