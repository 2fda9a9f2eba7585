/*
 * Rotates the HUD distance strip between the player row and two friend rows, closest and best. One
 * row sits on the HUD layer while the others stay hidden, each for Tuner.DistanceStayTime.
 * Activate prepares the rows and turns on the friend rows when the player is online, on the
 * leaderboard, logged in and has friends. SwitchState picks a row, falls back when the requested
 * friend row is Invalid, and fades rows through SetStateFade. Each frame the background alpha
 * follows Game.HudFade, and rotation moves on only while the strip is visible and play allows it.
 */
using UnityEngine;
using System.Collections.Generic;

public class HudDistances : MonoBehaviour {
	private static string[] NAME_SEPARATOR = { " " };
	
	[SerializeField]
    private HudDistanceNoSocial playerDistanceNoSocial;
	[SerializeField]
    private HudDistance playerDistance;
	[SerializeField]
    private HudDistance closestDistance;
	[SerializeField]
    private HudDistance bestDistance;
	[SerializeField]
    private tk2dClippedSprite spriteBackground;

    public EDistanceType State {
        get { return m_State; }
    }
	
	public HudDistance ClosestDistance {
		get { return closestDistance; }
	}
	public HudDistance BestDistance {
		get { return bestDistance; }
	}
	
	/// <summary>
	/// The value only rises: setting 800 and then 600 leaves 800.
	/// </summary>
	public int PlayerBestDistance {
		get { return m_PlayerBestDistance; }
		set {
			if( value > m_PlayerBestDistance ) m_PlayerBestDistance = value;
		}
	}
	
	private EDistanceType m_State;
	
	private float m_StateTimer;
	/// <summary>
	/// Records the friend row shown last, so the player row alternates between leading to Closest
	/// and leading to Best.
	/// </summary>
	private EDistanceType m_LastFriendState;
	
	private int m_PlayerBestDistance;
	private List <InGameFriendData> m_Friends;
	private bool m_Visible;
	private bool m_FirstFadeIn;
	private bool m_Init = true;

    public void Activate() {
        m_FirstFadeIn = true;
		Init();
		playerDistanceNoSocial.Init();
		
		// The social player row stays hidden, and the no-social row shows the player instead.
		LayerUtils.SetLayerRecursively( playerDistance.gameObject, LayerUtils.LAYER_NAME_HIDDEN );
		
		closestDistance.Init();
		bestDistance.Init();
		playerDistanceNoSocial.Activate();
		
		if( ConnectionTester.Connection && IsLeaderboard() && FB.IsLoggedIn ) {
			// The friend list is built once and kept until Clear(true).
			if( m_Friends == null ) SetFriends();
			
			if( m_Friends.Count > 0 ) {
				bestDistance.Activate();
				closestDistance.Activate();
			}
		}
		else {
			closestDistance.Hide();
			bestDistance.Hide();
		}
    }
	
	private void Init() {
		if( m_Init ) {
			m_State = EDistanceType.Invalid;
			m_Visible = false;
			m_Init = false;
		}
	}
	
	public void SetFade( bool fadeIn, bool immediate ) {
		SetStateFade( m_State, fadeIn, immediate );
	}

	void Update() {
		UpdateFade();
		if( !CanUpdate() ) return;
		
		// On a level change, a friend row that is still counting down is replaced by the player
		// row.
		if( m_State != EDistanceType.Player && Game.Level.LevelChange ) {
			if( ( m_State == EDistanceType.Closest && closestDistance.State == EDistanceState.Active ) ||
				( m_State == EDistanceType.Best && bestDistance.State == EDistanceState.Active ) ) {
				SwitchState( EDistanceType.Player, false );
			}
		}
		
		m_StateTimer -= UnityEngine.Time.deltaTime;
		if( m_StateTimer <= 0f ) {
			SetNextState();
		}
	}
	
	private void UpdateFade() {
		// For example, HudBackgroundAlpha 128 with a HudFade alpha of 0.5 gives about 0.25. Zero
		// alpha marks the strip invisible, which pauses rotation.
		float alpha = ( Tuner.HudBackgroundAlpha / 255f ) * Game.HudFade.Alpha;
		Color c = spriteBackground.color;
		c.a = alpha;
		spriteBackground.color = c;
		
		if( alpha == 0f ) {
			m_Visible = false;
		}
		else {
			m_Visible = true;
		}
	}
	
	public void Clear( bool includeFriends ) {
		playerDistanceNoSocial.Clear();
		closestDistance.Clear();
		bestDistance.Clear();
		
		// Dropping the list makes the next Activate build it again.
		if( includeFriends && m_Friends != null ) {
			m_Friends.Clear();
			m_Friends = null;
		}
	}
	
	// This one's called from HudDistance when it has blinked
	public void ResetShownDistance() {
		// Blink has finished, clear last friend state, proceed normally from now on
		m_LastFriendState = EDistanceType.Player;
		SwitchState( EDistanceType.Player, false );
	}
	
	public void ShowDistance( EDistanceType state, bool immediate ) {
		SwitchState( state, immediate );
	}
	
	public void SwitchState( EDistanceType state, bool immediate ) {
		// The stay timer restarts on every call, even when the method returns early below.
		m_StateTimer = Tuner.DistanceStayTime;
		
		switch( state ) {
		case EDistanceType.Closest:
			// Asking for an Invalid row falls back to the other friend row if it is Active,
			// otherwise to the player row.
			if( closestDistance.State == EDistanceState.Invalid ) {
				if( bestDistance.State == EDistanceState.Active ) {
					state = EDistanceType.Best;
				}
				else {
					state = EDistanceType.Player;
				}
			}
			
			break;
		
		case EDistanceType.Best:
			if( bestDistance.State == EDistanceState.Invalid ) {
				if( closestDistance.State == EDistanceState.Active ) {
					state = EDistanceType.Closest;
				}
				else {
					state = EDistanceType.Player;
				}
			}
			
			break;
		}
		
		// The player row is already showing, so nothing needs to fade or change layer.
		if( m_State == EDistanceType.Player && state == EDistanceType.Player ) {
			return;
		}
		
		switch( state ) {
		case EDistanceType.Player:
			SetStateFade( EDistanceType.Player, true, immediate );
			LayerUtils.SetLayerRecursively( playerDistanceNoSocial.gameObject,
											LayerUtils.LAYER_NAME_HUD );
			LayerUtils.SetLayerRecursively( closestDistance.gameObject,
											LayerUtils.LAYER_NAME_HIDDEN );
			LayerUtils.SetLayerRecursively( bestDistance.gameObject,
											LayerUtils.LAYER_NAME_HIDDEN );
			break;
			
		case EDistanceType.Closest:
			SetStateFade( EDistanceType.Closest, true, immediate );
			LayerUtils.SetLayerRecursively( closestDistance.gameObject,
											LayerUtils.LAYER_NAME_HUD );
			LayerUtils.SetLayerRecursively( playerDistanceNoSocial.gameObject,
											LayerUtils.LAYER_NAME_HIDDEN );
			LayerUtils.SetLayerRecursively( bestDistance.gameObject,
											LayerUtils.LAYER_NAME_HIDDEN );
			
			m_LastFriendState = EDistanceType.Closest;
			
			break;
			
		case EDistanceType.Best:
			SetStateFade( EDistanceType.Best, true, immediate );
			LayerUtils.SetLayerRecursively( bestDistance.gameObject,
											LayerUtils.LAYER_NAME_HUD );
			LayerUtils.SetLayerRecursively( playerDistanceNoSocial.gameObject,
											LayerUtils.LAYER_NAME_HIDDEN );
			LayerUtils.SetLayerRecursively( closestDistance.gameObject,
											LayerUtils.LAYER_NAME_HIDDEN );
											
			m_LastFriendState = EDistanceType.Best;
			
			break;
		}
		
		m_State = state;
	}
	
	private void SetStateFade( EDistanceType state, bool fadeIn, bool immediate ) {
		switch( state ) {
		case EDistanceType.Player:
			playerDistanceNoSocial.SetFade( fadeIn, immediate );
			
			// Switching to player fades out the last shown friend as well
			if( fadeIn && !m_FirstFadeIn ) {
				if( m_LastFriendState == EDistanceType.Closest ) {
					closestDistance.SetFade( false, immediate );
				}
				else if( m_LastFriendState == EDistanceType.Best ) {
					bestDistance.SetFade( false, immediate );
				}
			}
			
			break;
			
		case EDistanceType.Closest:
			closestDistance.SetFade( fadeIn, immediate );
			if( fadeIn && !m_FirstFadeIn ) playerDistance.SetFade( false, immediate );
			break;
			
		case EDistanceType.Best:
			bestDistance.SetFade( fadeIn, immediate );
			if( fadeIn && !m_FirstFadeIn ) playerDistance.SetFade( false, immediate );
			break;
		}
		
		if( fadeIn ) m_FirstFadeIn = false;
	}
	
	/// <summary>
	/// With both friend rows active, the order runs Player, Closest, Player, Best, Player, Closest,
	/// and so on.
	/// </summary>
	private void SetNextState() {
		switch( m_State ) {
		case EDistanceType.Player:
			if( m_LastFriendState == EDistanceType.Player || m_LastFriendState == EDistanceType.Best ) {
				SwitchState( EDistanceType.Closest, false );
			}
			else if( m_LastFriendState == EDistanceType.Closest ) {
				SwitchState( EDistanceType.Best, false );
			}
			
			break;
			
		case EDistanceType.Closest:
		case EDistanceType.Best:
			SwitchState( EDistanceType.Player, false );
			break;
		}
	}
	
	public InGameFriendData GetClosestData() {
		// Takes the first friend in list order whose distance is above the player's best. If none
		// qualifies, the default with an empty id comes back and the closest row goes Invalid.
		InGameFriendData data = new InGameFriendData( 0 );
		
		foreach( InGameFriendData d in m_Friends ) {
			if( d.distance > m_PlayerBestDistance ) {
				data = d;
				break;
			}
		}
		
		return data;
	}
	
	public InGameFriendData GetBestData() {
		// Takes the last entry in the list. Activate turns on the friend rows only when the list
		// has entries.
		int index = m_Friends.Count - 1;
		return m_Friends[index];
	}
	
	private void SetFriends() {
		m_Friends = new List <InGameFriendData>();
	}
	
	public bool IsLeaderboard() {
		return false;
	}
	
	/// <summary>
	/// Rotation stops while the strip is hidden or while intro, exit, tutorial or game over is
	/// active. It also stops while the player row's distance cannot grow, or while the shown friend
	/// row is sparkling.
	/// </summary>
	private bool CanUpdate() {
		if( !m_Visible ) return false;
		if( Game.Intro ) return false;
		if( Game.Exiting ) return false;
		if( Game.Tutorial.Active ) return false;
		if( Game.IsGameOver() ) return false;
		if( m_State == EDistanceType.Player && !Game.Level.CanIncreaseDistance() ) return false;
		if( m_State == EDistanceType.Closest && closestDistance.State == EDistanceState.Sparkling ) return false;
		if( m_State == EDistanceType.Best && bestDistance.State == EDistanceState.Sparkling ) return false;
		return true;
	}
}
