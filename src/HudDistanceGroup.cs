/*
 * Chooses which distance readout the HUD shows: the player's own distance, the nearest friend
 * ahead, or the best friend, rotating every Tuner.DistanceStayTime seconds. Activate starts with
 * only the non-social readout and sets m_State to Invalid, which keeps CanUpdate false.
 * SwitchState restarts the timer, replaces a requested readout that is Invalid, and calls SetFade
 * off for the old readout and on for the new one. SetNextState picks the next target from the
 * current state and m_LastFriendState.
 */
using UnityEngine;
using System.Collections.Generic;

public struct FriendDistanceData
{
	public Texture2D profileImage;
	public string id;
	public string name;
	public int distance;

	/// <summary>
	/// The int parameter is not read; the result is an empty entry whose distance of -1 marks that
	/// there is no data.
	/// </summary>
	public FriendDistanceData( int param )
	{
		id = string.Empty;
		name = string.Empty;
		distance = -1;
		profileImage = null;
	}
}

public class HudDistanceGroup : MonoBehaviour
{
	private const float DISTANCE_TO_NEXT_MIN = 500f;

	[SerializeField]
	private HudDistanceNoSocial playerDistanceNoSocial;

	[SerializeField]
	private HudDistanceSocial playerDistance;

	[SerializeField]
	private HudDistanceSocial closestDistance;

	[SerializeField]
	private HudDistanceSocial bestDistance;

	
	#region Private
	private static string[] NAME_SEPARATOR = new string[] { " " };

	private EDistanceType m_State;
	private float m_StateTimer;
	private EDistanceType m_LastFriendState;
	private int m_PlayerBestDistance;


	private List<FriendDistanceData> m_Friends;
	private FriendDistanceData m_NextClosestFriend;
	private bool m_EnableSocial;
	#endregion

	public EDistanceType State
	{
		get { return m_State; }
	}

	public HudDistanceSocial ClosestDistance
	{
		get { return closestDistance; }
	}

	public HudDistanceSocial BestDistance
	{
		get { return bestDistance; }
	}

	public int PlayerBestDistance
	{
		get { return m_PlayerBestDistance; }
		set 
		{
			// The stored best only ever rises; smaller values are ignored.
			if ( value > m_PlayerBestDistance )
			{
				m_PlayerBestDistance = value;
			}
		}
	}

	public FriendDistanceData NextClosestFriend
	{
		get { return m_NextClosestFriend; }
	}

	public void Activate()
	{
		// In promo mode every readout is turned off, and Update also returns early, so nothing is
		// shown.
		if ( Tuner.PromoMode )
		{
			playerDistanceNoSocial.gameObject.SetActive( false );
			playerDistance.gameObject.SetActive( false );
			closestDistance.gameObject.SetActive( false );
			bestDistance.gameObject.SetActive( false );
			return;
		}

		m_State = EDistanceType.Invalid;
		m_EnableSocial = false;

		playerDistance.gameObject.SetActive( false );
		closestDistance.gameObject.SetActive( false );
		bestDistance.gameObject.SetActive( false );

		playerDistanceNoSocial.Init();
		playerDistanceNoSocial.Activate();
	}

	private void Update()
	{
		if ( Tuner.PromoMode )
		{
			return;
		}

		if ( !CanUpdate() )
		{
			return;
		}

		// On a level change, a friend readout that is showing and Active falls back to the
		// player's distance.
		if ( m_State != EDistanceType.Player && Game.Level.LevelChange )
		{
			if ( ( m_State == EDistanceType.Closest && closestDistance.State == EDistanceState.Active ) ||
				 ( m_State == EDistanceType.Best && bestDistance.State == EDistanceState.Active ) )
			{
				SwitchState( EDistanceType.Player );
			}
		}

		m_StateTimer -= Time.deltaTime;
		
		if ( m_StateTimer <= 0f )
		{
			SetNextState();
		}
	}

	public void Clear( bool includeFriends )
	{
		// clear main
		playerDistanceNoSocial.Clear();

		// clear twins
		closestDistance.Clear();
		bestDistance.Clear();

		if ( includeFriends && m_Friends != null )
		{
			m_Friends.Clear();
			m_Friends = null;
		}
	}

	public void ResetShownDistance()
	{
		if ( m_EnableSocial )
		{
			m_LastFriendState = EDistanceType.Player;
			SwitchState( EDistanceType.Player );
		}
	}

	public void SwitchState( EDistanceType state )
	{
		// The stay timer restarts even when the resolved state equals the current one.
		m_StateTimer = Tuner.DistanceStayTime;

		// if activator socket is invalid, show the other state no matter what
		switch ( state )
		{
			case EDistanceType.Closest:
				if ( closestDistance.State == EDistanceState.Invalid )
				{
					if ( bestDistance.State == EDistanceState.Active )
					{
						state = EDistanceType.Best;
					}
					else
					{
						state = EDistanceType.Player;
					}
				}
				break;
			case EDistanceType.Best:
				if ( bestDistance.State == EDistanceState.Invalid )
				{
					if ( closestDistance.State == EDistanceState.Active )
					{
						state = EDistanceType.Closest;
					}
					else
					{
						state = EDistanceType.Player;
					}
				}
				break;
		}

		if ( m_State == state )
		{
			return;
		}

		switch ( m_State )
		{
			case EDistanceType.Player:
				playerDistance.SetFade( false, false );
				break;
			case EDistanceType.Closest:
				closestDistance.SetFade( false, false );
				break;
			case EDistanceType.Best:
				bestDistance.SetFade( false, false );
				break;
		}

		switch ( state )
		{
			case EDistanceType.Player:
				playerDistance.SetFade( true, false );
				break;
			case EDistanceType.Closest:
				closestDistance.SetFade( true, false );
				m_LastFriendState = EDistanceType.Closest;
				break;
			case EDistanceType.Best:
				bestDistance.SetFade( true, false );
				m_LastFriendState = EDistanceType.Best;
				break;
		}

		m_State = state;
	}

	private void SetNextState()
	{
		// The rotation places Player between the friend readouts and alternates the friends
		// (Player, Closest, Player, Best, Player, Closest, and so on), with m_LastFriendState
		// remembering which friend readout came last.
		switch ( m_State )
		{
			case EDistanceType.Player:
				if ( m_LastFriendState == EDistanceType.Player || m_LastFriendState == EDistanceType.Best )
				{
					SwitchState( EDistanceType.Closest );
				}
				else if ( m_LastFriendState == EDistanceType.Closest )
				{
					SwitchState( EDistanceType.Best );
				}
				break;
			case EDistanceType.Closest:
			case EDistanceType.Best:
				SwitchState( EDistanceType.Player );
				break;
		}
	}

	public bool GetClosestData()
	{
		int distance = Game.Level.TraveledDistance;

		// Returns the first friend in list order whose distance exceeds the traveled distance by
		// more than DISTANCE_TO_NEXT_MIN. With 1200 traveled, entries 1500 and 1800 give 1800,
		// because 1500 is not past 1700. This is the nearest such friend only if m_Friends is in
		// ascending order of distance.
		foreach ( FriendDistanceData data in m_Friends )
		{
			if ( data.distance > distance + DISTANCE_TO_NEXT_MIN )
			{
				m_NextClosestFriend = data;
				return true;
			}
		}
		return false;
	}

	public FriendDistanceData GetBestData()
	{
		// Treats the last entry as the best, so the list must not be empty.
		int count = m_Friends.Count - 1;
		return m_Friends[count];
	}

	private void SetFriends()
	{
		m_Friends = new List<FriendDistanceData>();
	}

	public bool IsLeaderboard()
	{
		return false;
	}

	private bool CanUpdate()
	{
		if ( Game.Intro )
		{
			return false;
		}

		if ( Game.Entering || Game.Exiting )
		{
			return false;
		}

		if ( Game.Tutorial.Active )
		{
			return false;
		}

		if ( Game.IsGameOver() )
		{
			return false;
		}

		if ( m_State == EDistanceType.Invalid )
		{
			return false;
		}

		// Rotation also stops while the player readout is shown but the distance cannot grow, and
		// while a friend readout is sparkling.
		if ( m_State == EDistanceType.Player && !Game.Level.CanIncreaseDistance() )
		{
			return false;
		}

		if ( m_State == EDistanceType.Closest && closestDistance.State == EDistanceState.Sparkling )
		{
			return false;
		}

		if ( m_State == EDistanceType.Best && bestDistance.State == EDistanceState.Sparkling )
		{
			return false;
		}

		return true;
	}
}
