/*
 * Shows one HUD distance row with a profile icon, a name and meters text whose alpha fades in and
 * out. The row holds either the player's traveled distance or the distance left to a friend.
 * HudDistances calls Init and Activate on the friend rows, fades rows through SetFade or Hide, and
 * reads State and Id. A friend row counts down while Active and turns Sparkling when the player
 * reaches the friend's distance. After that it goes Invalid (best row) or reloads the next friend
 * (closest row). Friend rows take their data and the player's best from the owning HudDistances
 * and report back to it through PlayerBestDistance, ShowDistance and ResetShownDistance.
 */
using UnityEngine;

public struct InGameFriendData {
    public Texture2D profileImage;
    public string id;
    public string name;
    public int distance;

    /// <summary>
    /// The parameter only selects this constructor. It gives an empty id and name and a distance of
    /// -1, which callers treat as no friend.
    /// </summary>
    public InGameFriendData( int param ) {
        id = string.Empty;
        name = string.Empty;
        distance = -1;
        profileImage = null;
    }
}

public class HudDistance : MonoBehaviour {

	/// <summary>
	/// Used to split a full name on spaces so that only the first word is shown.
	/// </summary>
	private static string[] NAME_SEPARATOR = { " " };

	/// <summary>
	/// Sparkling lasts at least 2 s, and visibility flips every 0.1 s during it.
	/// </summary>
	private static float STATE_TIME_BLINK = 2.0f;
	private static float BLINK_TIME = 0.1f;

	[SerializeField]
    private EDistanceType distanceType;
	[SerializeField]
    private HudDistances distances;
	[SerializeField]
    private ParticleSystem[] blinkEffect;

	[SerializeField]
    private GameObject iconEmpty;
	[SerializeField]
    private GameObject iconItem;
	[SerializeField]
    private tk2dTextMesh textName;
	[SerializeField]
    private tk2dTextMesh textRanking;
	[SerializeField]
    private tk2dTextMesh textMeter;
	[SerializeField]
    private tk2dTextMesh[] textDistance;
	[SerializeField]
    private GameObject[] objectDistance;
	[SerializeField]
    private SysFontText textSysName;
	[SerializeField]
    private SysFontText textSysRanking;
	[SerializeField]
    private SysFontText textSysDistance;
	
	private EDistanceState m_State;
	private GameObject m_ProfileObject;
	private tk2dSprite m_ProfileSprite;
    private tk2dSprite m_ProfileEmptySprite;
	
	private int m_StartDistance;
	private int m_CurrentDistance;
	private float m_StateTimer;
	private float m_BlinkTimer;
	private bool m_Blink;
	
	private bool m_FadeIn;
	private bool m_FadeOut;
	private float m_FadeTime;
	private float m_FadeTimer;
	private Vector3 m_AlphaStart;
	private Vector3 m_AlphaGoal;
	
	private InGameFriendData m_Data = new InGameFriendData();
	private bool m_ShowRanking;
	/// <summary>
	/// Guards Init so that the setup runs only once per component.
	/// </summary>
	private bool m_Init = true;

    public EDistanceState State {
        get { return m_State; }
    }

    public string Id {
        get { return m_Data.id; }
    }
	
	/// <summary>
	/// Entering Active loads the profile through SwitchState. Hide then fades out at once, so the
	/// row stays clear until SetFade(true) is called.
	/// </summary>
	public void Activate() {
		m_FadeIn = false;
		m_FadeOut = false;
		m_FadeTimer = 0f;
		SwitchState( EDistanceState.Active );
		Hide();
	}
	
	public void Hide() {
		SetFade( false, true );
	}
	
	public void Init() {
		if( m_Init ) {
			m_ShowRanking = false;
			// Only the best row shows its ranking from the start. The player row can turn its
			// ranking on later in Update.
			if( distanceType == EDistanceType.Best ) m_ShowRanking = true;
			
			m_AlphaStart = new Vector3();
			m_AlphaGoal = new Vector3();
			m_AlphaStart.x = 0f;
			m_AlphaGoal.x = 1f;
			m_FadeTime = Tuner.HudFadeTime;
			
			textName.gameObject.SetActive( false );
			textMeter.gameObject.SetActive( false );
			
			if( textRanking != null) textRanking.gameObject.SetActive( false );
			for( int i = 0; i < textDistance.Length; ++i ) textDistance[i].gameObject.SetActive( false );
			
			// Moves the system-font text's parent to the position stored by SystemFontFixer.
			Vector3 pos = textSysName.gameObject.GetComponent <SystemFontFixer>().ParentPos;
			textSysName.gameObject.transform.parent.position = pos;
			
			if( textSysRanking != null ) {
				pos = textSysRanking.gameObject.GetComponent <SystemFontFixer>().ParentPos;
				textSysRanking.gameObject.transform.parent.position = pos;
			}
			
			m_Init = false;
		}
	}
	
	public void Clear() {
		SwitchState( EDistanceState.Invalid );
		
		if( m_ProfileObject != null ) {
			Destroy( m_ProfileObject );
		}
	}
	
	/// <summary>
	/// A fade-in counts the timer up from 0 and a fade-out counts it down from the full time. With
	/// immediate set, it jumps to the end in this same call.
	/// </summary>
	public void SetFade( bool fadeIn, bool immediate ) {
		if( fadeIn ) {
			m_FadeIn = true;
			m_FadeOut = false;
			m_FadeTimer = 0f;
		}
		else {
			m_FadeIn = false;
			m_FadeOut = true;
			m_FadeTimer = m_FadeTime;
		}
		UpdateFade( immediate );
	}

	void Update() {
		if( m_State == EDistanceState.Invalid ) return;
		UpdateFade( false );
		
		// We've updated the leaderboards after death, so we can check if we have a ranking
		if( distanceType == EDistanceType.Player ) {
			// Turns the player row's ranking on once the player is online, on the leaderboard and
			// logged in, and both friend rows are Invalid.
			if( ConnectionTester.Connection && 
				distances.IsLeaderboard() &&
				FB.IsLoggedIn &&
				distances.ClosestDistance.State == EDistanceState.Invalid &&
				distances.BestDistance.State == EDistanceState.Invalid ) {
				m_ShowRanking = true;
			}
		}
		
		switch( distanceType ) {
		case EDistanceType.Player:
			UpdateDistance();
			break;
			
		case EDistanceType.Closest:
		case EDistanceType.Best:
			switch( m_State ) {
			case EDistanceState.Active:
				UpdateDistance();
				
				// Zero means the player has reached the friend's distance. The traveled distance
				// is stored as the player's best (the setter only raises it), so the next closest
				// lookup moves past this friend.
				if( m_CurrentDistance == 0 ) {
					int distance = Game.Level.TraveledDistance;
					distances.PlayerBestDistance = distance;
					SwitchState( EDistanceState.Sparkling );
				}
				
				break;
				
			case EDistanceState.Sparkling:
				UpdateDistance();
				
				m_StateTimer -= Time.deltaTime;
				m_BlinkTimer -= Time.deltaTime;
				
				// Sparkling ends only after the 2 s are up, and only on a toggle that leaves
				// m_Blink true. The best row then ends, the closest row reloads the next friend
				// through Activate, and the owner goes back to the player row.
				if( m_StateTimer <= 0f && m_BlinkTimer <= 0f && m_Blink ) {
					if( distanceType == EDistanceType.Best ) SwitchState( EDistanceState.Invalid );
					else Activate();
					distances.ResetShownDistance();
				}
				else if( m_BlinkTimer <= 0f ) {
					// Each 0.1 s toggle swaps the row between the hidden and HUD layers.
					m_BlinkTimer = BLINK_TIME;
					m_Blink = !m_Blink;
					if( m_Blink ) LayerUtils.SetLayerRecursively( gameObject, LayerUtils.LAYER_NAME_HIDDEN );
					else LayerUtils.SetLayerRecursively( gameObject, LayerUtils.LAYER_NAME_HUD );
				}
				
				break;
			}
			
			break;
		}
	}
	
	/// <summary>
	/// Alpha equals timer divided by fade time. For example, with a fade time of 0.5, 0.2 s into a
	/// fade-out the timer is 0.3 and alpha is 0.6. The value goes to the profile sprite or the
	/// empty icon, the name and the distance text. The ranking gets it only while the ranking is
	/// shown, otherwise 0.
	/// </summary>
	private void UpdateFade( bool immediate ) {
		if( m_FadeIn || m_FadeOut ) {
			if( m_FadeIn ) {
				if( immediate ) m_FadeTimer = m_FadeTime;
				else {
					m_FadeTimer += Time.deltaTime;
					// Clamping to the bounds is what lets the exact equality checks below end the
					// fade.
					if( m_FadeTimer > m_FadeTime ) m_FadeTimer = m_FadeTime;
				}
			}
			else {
				if( immediate ) m_FadeTimer = 0f;
				else {
					m_FadeTimer -= Time.deltaTime;
					if( m_FadeTimer < 0f ) m_FadeTimer = 0f;
				}
			}
			
			float time = m_FadeTimer / m_FadeTime;
			Vector3 alpha = Vector3.Lerp( m_AlphaStart, m_AlphaGoal, time );
			Color c;
			
			if( m_ProfileObject != null ) {
				c = m_ProfileSprite.color;
				c.a = alpha.x;
				m_ProfileSprite.color = c;
			}
			else {
				// Fetched on first use, because no profile icon may have been set yet.
				if( m_ProfileEmptySprite == null ) {
					m_ProfileEmptySprite = iconEmpty.GetComponent <tk2dSprite>();
				}
				
				c = m_ProfileEmptySprite.color;
				c.a = alpha.x;
				m_ProfileEmptySprite.color = c;
			}
			
			c = textSysName.FontColor;
			c.a = alpha.x;
			textSysName.FontColor = c;
			
			c = textSysDistance.FontColor;
			c.a = alpha.x;
			textSysDistance.FontColor = c;
			
			if( textSysRanking != null ) {
				if( m_ShowRanking ) {
					c = textSysRanking.FontColor;
					c.a = alpha.x;
					textSysRanking.FontColor = c;
				}
				else {
					c = textSysRanking.FontColor;
					c.a = 0f;
					textSysRanking.FontColor = c;
				}
			}
			
			if( ( m_FadeIn && m_FadeTimer == m_FadeTime ) || ( m_FadeOut && m_FadeTimer == 0f ) ) {
				m_FadeIn = false;
				m_FadeOut = false;
			}
		}
	}
	
	private void UpdateDistance() {
		if( m_State == EDistanceState.Invalid ) return;
		
		switch( distanceType ) {
		case EDistanceType.Player:
			m_CurrentDistance = Game.Level.TraveledDistance;
			break;
			
		case EDistanceType.Closest:
		case EDistanceType.Best:
			if( m_State == EDistanceState.Sparkling ) {
				m_CurrentDistance = 0;
			}
			else {
				int distance = Game.Level.TraveledDistance;
				// For example, a friend at 500 with 320 traveled shows 180. Once the player passes
				// the friend, the value holds at 0.
				m_CurrentDistance = m_StartDistance - distance;
				if( m_CurrentDistance < 0 ) m_CurrentDistance = 0;
			}
			
			break;
		}
		
		UpdateDistanceText( m_CurrentDistance );
	}
	
	private void UpdateDistanceText( int distance ) {
        // Fills the meters text template with the current distance.
        string meterText = TextData.GetText("TID_METERS");    
		meterText = TextUtils.SetParameter( meterText, m_CurrentDistance.ToString() );
		textSysDistance.Text = meterText;
	}
	
	private void SwitchState( EDistanceState state ) {
		m_State = state;
		// Every state change restarts the blink in its visible phase.
		m_Blink = false;
		
		if( blinkEffect != null ) {
			if( state == EDistanceState.Sparkling ) {
				for( int i = 0; i < blinkEffect.Length; i++ ) {
					blinkEffect[i].Play();
				}
			}
			else {
				for( int i = 0; i < blinkEffect.Length; i++ ) {
					if( blinkEffect[i].isPlaying ) {
						blinkEffect[i].Stop();
					}
				}
			}
		}
		
		switch( state ) {
		case EDistanceState.Active:
			SetProfile();
			break;
			
		case EDistanceState.Sparkling:
			m_StateTimer = STATE_TIME_BLINK;
			m_BlinkTimer = BLINK_TIME;
			Game.SoundManager.PlayFriendDistance();
			distances.ShowDistance( distanceType, true );
			break;
		}
		
		// A friend row with no friend data drops to Invalid. The recursion stops there, because
		// Invalid does not meet this condition.
		if( distanceType != EDistanceType.Player &&
			state == EDistanceState.Active &&
			m_Data.id.Equals( string.Empty ) ) {
			SwitchState( EDistanceState.Invalid );
		}
	}
	
	private void SetProfile() {
		m_StartDistance = 0;
		m_CurrentDistance = 0;
		
		if( distanceType == EDistanceType.Player ) {
			string name = TextData.GetText("TID_PILOT");
			
			if( ConnectionTester.Connection && distances.IsLeaderboard() && FB.IsLoggedIn ) {
				SocialNetworking.FacebookUser me = MonoBehaviourSingletonPersistent<SocialNetworking>.Instance.facebookMe;
				string[] names = TextUtils.SplitText( me.name, NAME_SEPARATOR );
				// Only the first word of the Facebook name is shown, in upper case.
				name = names[0].ToUpper();
				SetProfileIcon( me.profileImage );
			}
			else {
				SetProfileIcon( null );
			}
			
			textSysName.Text = name;
			UpdateDistance();
		}
		else {
			switch( distanceType ) {
			case EDistanceType.Closest:
				m_Data = distances.GetClosestData();
				break;
				
			case EDistanceType.Best:
				m_Data = distances.GetBestData();
				break;
			}
		
			// An empty id means no friend qualified, so SwitchState will make this row Invalid.
			if( !m_Data.id.Equals( string.Empty ) ) {
				bool duplicatePlayer = false;
				
				switch( distanceType ) {
				case EDistanceType.Closest:
					// The row shows its data only when the id differs from the other friend row's
					// id. Otherwise the id is cleared below, which makes this row Invalid.
					if( m_Data.id != distances.BestDistance.Id ) duplicatePlayer = true;
					break;
				case EDistanceType.Best:
					if( m_Data.id != distances.ClosestDistance.Id ) duplicatePlayer = true;
					break;
				}
				
				if( duplicatePlayer ) {
					textSysName.Text = m_Data.name;
					m_StartDistance = m_Data.distance;
					m_CurrentDistance = m_Data.distance;
					SetProfileIcon( m_Data.profileImage );
					UpdateDistance();
				}
				else {
					// We need to clean up m_Data if it already exists for the other EDistanceType
					// Otherwise they will continuously live for every difficulty level
					m_Data.id = string.Empty;
				}
			}
		}
	}
	
	private void SetProfileIcon( Texture2D texture ) {
		// Any earlier icon object is destroyed first, so each row holds one at most.
		if( m_ProfileObject != null ) {
			Destroy( m_ProfileObject );
		}
		
		iconEmpty.SetActive( false );
		
		if( texture == null ) {
			// This enables the empty profile icon sprite
			iconEmpty.SetActive( true );
			if( m_ProfileEmptySprite == null ) {
				m_ProfileEmptySprite = iconEmpty.GetComponent <tk2dSprite>();
			}
			
			return;
		}
		
		// The sprite is built from the whole texture with its pivot at the centre.
		tk2dSpriteCollectionSize size = tk2dSpriteCollectionSize.Explicit( 10f, 1024f );
		m_ProfileObject = tk2dSprite.CreateFromTexture( texture,
														size, 
														new Rect( 0f, 0f, texture.width, texture.height ),
														new Vector2( texture.width / 2f, texture.height / 2f ) );
		
		m_ProfileObject.transform.parent = iconItem.transform;
		m_ProfileObject.transform.localPosition = Vector3.zero;
		// The icon is nudged 0.1 toward negative z from the iconItem origin, then scaled to 0.38.
		m_ProfileObject.transform.localPosition += Vector3.back * 0.1f;
		m_ProfileObject.transform.localScale *= 0.38f;
		m_ProfileObject.name = "ingame_friend_icon";
		m_ProfileObject.layer = LayerUtils.LAYER_ID_HUD;
		m_ProfileSprite = m_ProfileObject.GetComponent <tk2dSprite>();
	}
}
