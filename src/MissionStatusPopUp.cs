/*
 * Shows the current mission as a pop-up with an action word, a target icon and either a countdown
 * number or a remaining distance. OpenPopUp(Mission) fills these in from the mission, records the
 * level's travelled distance as a start point and starts the Opening coroutine. Afterwards Update
 * recomputes the remaining distance each frame for Distance, NoUse and NoCollect missions, while
 * other missions count down through DecreaseCount. Either path sets IsCompleted when its value
 * reaches zero.
 */
using UnityEngine;
using System.Collections;

public class MissionStatusPopUp : PopUp
{
	[SerializeField] GameObject	iconOrb;
	[SerializeField] GameObject	iconCar;
	[SerializeField] GameObject	iconCopter;
	[SerializeField] GameObject	iconChaser;
	[SerializeField] GameObject	iconInterceptor;
	[SerializeField] GameObject	iconTrain;
	[SerializeField] GameObject	iconBomb;
	[SerializeField] GameObject	iconBoost;
	[SerializeField] GameObject	iconDrone;
	[SerializeField] GameObject	iconMagnet;
	[SerializeField] GameObject	iconMultiplier;
	[SerializeField] GameObject	iconShield;

	[SerializeField] GameObject forbidSignIcon;

	[SerializeField] tk2dTextMesh		textAction;
	[SerializeField] tk2dTextMesh		textCounter;
	[SerializeField] tk2dTextMesh[]	textDistanceCenter;
	[SerializeField] tk2dTextMesh[]	textDistanceSide;
	[SerializeField] SysFontText		textSysAction;
	[SerializeField] SysFontText		textSysCounter;
	[SerializeField] SysFontText		textSysDistanceCenter;
	[SerializeField] SysFontText		textSysDistanceSide;

	[SerializeField] SpriteScale		counterScale;
	[SerializeField] SpriteScale		counterSysScale;

	/// <summary>
	/// m_Count holds the mission target: remaining items for counter missions, or the total
	/// distance for distance-type missions, which Update never changes.
	/// </summary>
	EMissionType	m_MissionType;
	int			m_PlayerStartDistance	= 0;
	GameObject[]	m_ObjectDistanceCenter;
	GameObject[]	m_ObjectDistanceSide;
	int			m_Count	= 0;

	bool		m_Completed	= false;
	public bool	IsCompleted
	{
		get	{ return m_Completed; }
	}

	/// <summary>
	/// Hides the tk2d text meshes before the base initialisation runs; OpenPopUp shows and hides
	/// the SysFontText fields separately.
	/// </summary>
	public override void Init()
	{
		textAction.gameObject.SetActive( false );
		textCounter.gameObject.SetActive( false );
		for( int i = 0 ; i < textDistanceCenter.Length ; ++i )
		{
			textDistanceCenter[ i ].gameObject.SetActive( false );
		}
		for( int i = 0 ; i < textDistanceSide.Length ; ++i )
		{
			textDistanceSide[ i ].gameObject.SetActive( false );
		}
		base.Init();
	}

	protected override void Update()
	{
		// Distance tracking runs only while moving in or visible; in other states the text and
		// IsCompleted are left as they are.
		if( m_State == EPopUpState.MovingIn || m_State == EPopUpState.Visible )
		{
			switch( m_MissionType )
			{
				case EMissionType.Distance:
				case EMissionType.NoUse:
				case EMissionType.NoCollect:
					{
						// Example: m_Count 500, start 1200 and TraveledDistance 1450 give 250
						// travelled and 250 remaining; beyond 1700 the value clamps to 0 and marks
						// completion.
						int distanceTravelled	= Game.Level.TraveledDistance - m_PlayerStartDistance;

						int distance				= m_Count - distanceTravelled;
						if( distance < 0 ) distance	= 0;
						UpdateDistance( distance );

						if( distance == 0 ) m_Completed	= true;
						break;
					}
			}
		}
		base.Update();
	}

	/// <summary>
	/// Counts down one item; calls at zero are ignored, so the text never goes negative.
	/// </summary>
	public void DecreaseCount()
	{
		if( m_Count > 0 )
		{
			--m_Count;
			textSysCounter.Text	= m_Count.ToString();
			ActivateCounterScale();
			if( m_Count == 0 ) m_Completed	= true;
		}
	}

	/// <summary>
	/// Example: m_Count 3 with a decrease of 5 gives -2, which clamps to 0 and marks completion.
	/// </summary>
	public void DecreaseCount( int decrease )
	{
		if( m_Count > 0 )
		{
			m_Count	-= decrease;
			if( m_Count < 0 ) m_Count	= 0;
			textSysCounter.Text	= m_Count.ToString();
			ActivateCounterScale();
			if( m_Count == 0 ) m_Completed	= true;
		}
	}

	/// <summary>
	/// Reopens with whatever mission state the last OpenPopUp(Mission) left; m_Opening blocks a
	/// second start while it is set.
	/// </summary>
	public void OpenPopUp()
	{
		if( m_Opening )
			return;

		m_Opening = true;
		// The coroutine is started by name, so this string must match the Opening method.
		StartCoroutine( "Opening" );
	}

	public void OpenPopUp( Mission mission )
	{
		if( m_Opening )
			return;

		m_Opening = true;

		// Cleared so that a previously finished mission does not count as completed for the new
		// one.
		m_Completed	= false;

		EMissionType	missionType	= mission.type;
		EMissionTarget	target		= mission.target;
		int					count		= mission.count;
		m_MissionType	= missionType;
		m_Count			= count;

		string	actionStr	= string.Empty;
		switch( missionType )
		{
			case EMissionType.Collect:
				actionStr		= TextData.GetText( "TID_COLLECT" );
				break;
			case EMissionType.Use:
				actionStr		= TextData.GetText( "TID_USE" );
				break;
			case EMissionType.Distance:
				actionStr		= TextData.GetText( "TID_TRAVEL" );
				break;
			case EMissionType.Dodge:
				actionStr		= TextData.GetText( "TID_DODGE" );
				break;
			case EMissionType.Kill:
				actionStr		= TextData.GetText( "TID_DESTROY" );
				break;
			case EMissionType.NoCollect:
				actionStr		= TextData.GetText( "TID_NO_COLLECT" );
				break;
			case EMissionType.NoUse:
				actionStr		= TextData.GetText( "TID_NO_USE" );
				break;
		}

		textSysAction.Text	= actionStr;

		// Distance-type missions measure progress from this point, not from the start of the
		// level.
		m_PlayerStartDistance	= Game.Level.TraveledDistance;

		HideCounters();
		// Distance shows its figure in the centre text, NoUse and NoCollect in the side text, and
		// every other type uses the counter.
		switch( missionType )
		{
			case EMissionType.Distance:
			case EMissionType.NoUse:
			case EMissionType.NoCollect:
				switch( m_MissionType )
				{
					case EMissionType.Distance:
						textSysDistanceCenter.gameObject.SetActive( true );
						break;
					case EMissionType.NoUse:
					case EMissionType.NoCollect:
						textSysDistanceSide.gameObject.SetActive( true );
						break;
				}
				UpdateDistance( count );
				break;
			default:
				textSysCounter.gameObject.SetActive( true );
				textSysCounter.Text =	count.ToString();
				break;
		}

		// Spawn Icon
		HideIcons();
		if( missionType == EMissionType.NoCollect || missionType == EMissionType.NoUse )
		{
			forbidSignIcon.SetActive( true );
		}
		switch( target )
		{
			case EMissionTarget.Car:			iconCar.SetActive( true );			break;
			case EMissionTarget.Chaser:		iconChaser.SetActive( true );		break;
			case EMissionTarget.Copter:		iconCopter.SetActive( true );		break;
			case EMissionTarget.Interceptor:	iconInterceptor.SetActive( true );	break;
			case EMissionTarget.Orb:			iconOrb.SetActive( true );			break;
			case EMissionTarget.Train:			iconTrain.SetActive( true );		break;
			// For power-up targets the icon comes from mission.powerUp instead of the target.
			case EMissionTarget.Powerup:
			{
				EConsumableType	powerUp	= mission.powerUp;
				switch( powerUp )
				{
					case EConsumableType.Bomb:			iconBomb.SetActive( true );			break;
					case EConsumableType.Boost:		iconBoost.SetActive( true );			break;
					case EConsumableType.Drone:		iconDrone.SetActive( true );			break;
					case EConsumableType.Magnet:		iconMagnet.SetActive( true );			break;
					case EConsumableType.Multiplier:	iconMultiplier.SetActive( true );	break;
					case EConsumableType.Shield:		iconShield.SetActive( true );			break;
				}
				break;
			}
		}

		StartCoroutine( "Opening" );
	}

	void HideIcons()
	{
		iconOrb.SetActive( false );
		iconCar.SetActive( false );
		iconCopter.SetActive( false );
		iconChaser.SetActive( false );
		iconInterceptor.SetActive( false );
		iconTrain.SetActive( false );
		iconBomb.SetActive( false );
		iconBoost.SetActive( false );
		iconDrone.SetActive( false );
		iconMagnet.SetActive( false );
		iconMultiplier.SetActive( false );
		iconShield.SetActive( false );

		forbidSignIcon.SetActive( false );
	}

	void HideCounters()
	{
		textSysCounter.gameObject.SetActive( false );
		textSysDistanceCenter.gameObject.SetActive( false );
		textSysDistanceSide.gameObject.SetActive( false );
	}

	/// <summary>
	/// Only Kill, Collect and Dodge pulse the counter; Use changes the text without the pulse.
	/// </summary>
	void ActivateCounterScale()
	{
		switch( m_MissionType )
		{
			case EMissionType.Kill:
			case EMissionType.Collect:
			case EMissionType.Dodge:
				counterSysScale.Activate();
				break;
		}
	}

	void UpdateDistance( int distance )
	{
		var	distanceText	= distance.ToString();
		switch( m_MissionType )
		{
			case EMissionType.Distance:
				textSysDistanceCenter.Text	= distanceText;
				break;
			case EMissionType.NoUse:
			case EMissionType.NoCollect:
				textSysDistanceSide.Text	= distanceText;
				break;
		}
	}

	/// <summary>
	/// Polls once per fixed update, first until IconUtils.IsActive is false and then, after Show,
	/// until IsReady returns true; only then does it call Enable.
	/// </summary>
	IEnumerator Opening()
	{
		while( IconUtils.IsActive )
		{
			yield return new WaitForFixedUpdate();
		}

		Show();
		
		while( !IsReady() )
		{
			yield return new WaitForFixedUpdate();
		}
		
		Enable();
	}
}
