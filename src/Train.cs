/*
 * Engine or cargo part of a train in a lane, linked to its neighbours so that explosion state
 * spreads along the chain. Each frame it either drifts back while waiting to explode or runs curve
 * motion, a descend offset for cargo, a one-shot pass-by sound and camera shake when beside the
 * player, and removal checks. Forward trains follow a descend curve from spawn. Reverse trains
 * start descending after a countdown, and cargo parts wait until they have covered their spacing
 * margin. TrainPart and ReverseTrain must be set before Activate, and links only count if set
 * after it.
 */
using UnityEngine;

public class Train : LineObstacle
{
	[SerializeField]
	private AnimationCurve descendCurve;

	/// <summary>
	/// A forward part can shake the camera at z &lt;= 50, a reverse part at z &gt;= -50.
	/// </summary>
	private static float TRAIN_DISTANCE_SHAKE_CAMERA = 50f;

	/// <summary>
	/// A forward part plays its sound at z &lt;= 175, but drops it unplayed once z &lt;= 87.5.
	/// </summary>
	private static float FRONT_TRAIN_PASSING_SOUND_DISTANCE = 175f;

	private static float BACK_TRAIN_PASSING_SOUND_DISTANCE = -50f;

	/// <summary>
	/// Each following part's magnitude is the previous part's minus 0.05, floored at 0.25; for
	/// example 0.4, 0.35, 0.3, 0.25, 0.25.
	/// </summary>
	private static float TRAIN_PASSING_MAGNITUDE_DECREASE = 0.05f;

	private static float TRAIN_PASSING_MAGNITUDE_MIN = 0.25f;

	/// <summary>
	/// Maximum turn in radians per second passed to RotateTowards.
	/// </summary>
	private static float ROTATION_TURN_RATE = 20f;
	
	/// <summary>
	/// Forward cargo starts above and behind its slot and lerps to zero over descendTime. First
	/// cargo starts 13 up and 9.5 back. Other cargo starts m_LineIndex × 33.57 up and 20.2 back, so
	/// index 2 starts 67.14 up.
	/// </summary>
	private static float CAR_TO_CARGO_DESCEND_MARGIN_Y = 13f;
	
	private static float CAR_TO_CARGO_DESCEND_MARGIN_Z = -9.5f;
	
	private static float CARGO_TO_CARGO_DESCEND_MARGIN_Y = 33.57f;
	
	private static float CARGO_TO_CARGO_DESCEND_MARGIN_Z = -20.2f;

	[SerializeField]
	private ETrainPart trainPart;
	
	public ETrainPart TrainPart
	{
		get { return trainPart; }
		set { trainPart = value; }
	}
	
	[SerializeField]
	private float engineToCargoMargin;
	[SerializeField]
	private float cargoToCargoMargin;
	[SerializeField]
	private float posMarginY;
	
	[SerializeField]
	private float descendTime;
	/// <summary>
	/// Reverse trains only: counts down from descendStartTimeReverse, scaled by game speed.
	/// </summary>
	private float m_DescendStartTimer;
	private float m_DescendTimer;

	[SerializeField]
	private float descendStartTimeReverse;
	
	[SerializeField]
	private float reverseTrainGoalY;
	
	/// <summary>
	/// Clock for the reverse descend curve. It starts at zero when the descend begins and is not
	/// speed-scaled.
	/// </summary>
	private float m_CurveTimeY;

	/// <summary>
	/// Distance from the engine: engineToCargoMargin for the first cargo, plus m_LineIndex ×
	/// cargoToCargoMargin for later cars. With 10 and 8 at index 2 that is 26.
	/// </summary>
	private float m_CargoMarginToCar;

	/// <summary>
	/// Local z that a reverse cargo part must reach before it starts to descend.
	/// </summary>
	private float m_ReverseDescendStartPosZ;

	private Vector3 m_DescendMarginStart;
	private Vector3 m_DescendMarginGoal;
	private Vector3 m_DescendMarginCurrent;

	private bool m_ReverseTrain;
	public bool ReverseTrain
	{
		get { return m_ReverseTrain; }
		set { m_ReverseTrain = value; }
	}

	private bool m_ReverseDescend;
	private bool m_MeasureToReverseDescend;
	
	private bool m_PassByShake;
	public bool PassByShake
	{
		get { return m_PassByShake; }
		set { m_PassByShake = value; }
	}

	private bool m_PassBySound;
	
	private float m_PassByMagnitude;
	public float PassByMagnitude
	{
		get { return m_PassByMagnitude; }
	}

	private Train m_PreviousTrainPart;
	public Train PreviousTrainPart
	{
		get { return m_PreviousTrainPart; }
		// The setter also raises the link flag. Activate clears that flag, so the link must be set
		// after Activate.
		set { m_PreviousTrainPart = value; m_HasPreviousPart = true; }
	}
	
	private Train m_NextTrainPart;
	public Train NextTrainPart
	{
		set { m_NextTrainPart = value; m_HasNextPart = true; }
	}

	private bool m_HasPreviousPart;
	public bool HasPreviousPart
	{
		get { return m_HasPreviousPart; }
	}
	
	private bool m_HasNextPart;

	private uint m_TrainToken;
	public uint TrainToken
	{
		set { m_TrainToken = value; }
		get { return m_TrainToken; }
	}

	private int m_TrainLength;
	public int TrainLength { set {m_TrainLength = value; } }

	public override void Init ()
	{
		base.Init ();
		m_DescendMarginStart   = new Vector3();
		m_DescendMarginGoal    = new Vector3();
		m_DescendMarginCurrent = new Vector3();
	}

	protected override bool Update ()
	{
		// A part waiting to explode skips the base update and all pass-by logic and drifts
		// backwards. A pending auto-destroy takes precedence over a pending return.
		if( m_WaitingToExplode )
		{
			float speedPerc = Game.SpeedManager.SpeedPercentage;
			m_MyTransform.localPosition += Vector3.back * Time.deltaTime * speedPerc * Tuner.EnemyExplosionMoveMultiplier;

			if( m_AutoDestroy )
			{
				UpdateAutoDestroy();
			}else if( m_ReturnObject )
			{
				ReturnObject();
			}
			return true; 
		}

		if( !base.Update () ) return false;
		
		UpdateDescendMargin();
		
		PlayerScript player = Game.PlayerManager.Player;
		if( player != null )
		{
			// Sound is cancelled for good if the player has died or the part is already past its
			// window: a reverse part beyond z 0, or a forward part at or below 87.5.
			if( m_PassBySound )
			{
				if( Game.PlayerManager.PlayerKilled )
				{
					m_PassBySound = false;
				}
				else if ( (m_ReverseTrain && m_MyTransform.position.z > 0) ||
				          (!m_ReverseTrain && m_MyTransform.position.z <= FRONT_TRAIN_PASSING_SOUND_DISTANCE/2 ) )
				{
					m_PassBySound = false;
				}
				if( m_PassBySound )
				{
					bool playSound = false;
					if( (m_ReverseTrain && m_MyTransform.position.z >= BACK_TRAIN_PASSING_SOUND_DISTANCE) ||
						(!m_ReverseTrain && m_MyTransform.position.z <= FRONT_TRAIN_PASSING_SOUND_DISTANCE) )
					{
						if( Game.PlayerManager.Player.IsNextToPlayer(this) )
						{
							playSound = true;
						}
					}
					
					if( playSound )
					{
						// During TravelBoost the sound is consumed without playing, so it is never
						// heard later either.
						if( !Game.Level.TravelBoost )
						{
							float speedPerc = Game.SpeedManager.SpeedPercentage;
							if( m_ReverseTrain )
							{
								Game.SoundManager.PlayBackTrainPassing( m_PassByMagnitude, speedPerc );
							}
							else
							{
								Game.SoundManager.PlayFrontTrainPassing( m_PassByMagnitude, speedPerc );
							}
						}
						m_PassBySound = false;
					}
				} // if( m_PassBySound )
			} // if( m_PassBySound )
			
			if( m_PassByShake )
			{
				// Shake is cancelled once the part crosses z 0 in its direction of travel.
				if( (m_ReverseTrain && m_MyTransform.position.z > 0) ||
					(!m_ReverseTrain && m_MyTransform.position.z < 0) )
				{
					m_PassByShake = false;
				}
				if( m_PassByShake )
				{
					bool shake = false;
					if( (m_ReverseTrain && m_MyTransform.position.z >= -TRAIN_DISTANCE_SHAKE_CAMERA) ||
					    (!m_ReverseTrain && m_MyTransform.position.z <= TRAIN_DISTANCE_SHAKE_CAMERA) )
					{
						if( Game.PlayerManager.Player.IsNextToPlayer(this) )
						{
							shake = true;
						}
					}
					
					if( shake )
					{
						Game.CameraShake.SetTrainShake( m_PassByMagnitude );
						m_PassByShake = false;
					}
				} // if( m_PassByShake )
			} // if( m_PassByShake )
		} // if( player != null )

		bool remove = false;
		if( m_ReverseTrain )
		{
			// While TravelBoost holds and the countdown has not finished, the countdown is frozen
			// and the part is removed at z <= -100.
			if (Game.Level.TravelBoost && m_DescendStartTimer > 0)
			{
				if (m_MyTransform.position.z <= -100) //Removing as the reverse train is too visible while it has not any animation in the spanwing process
				{
					remove = true;
				}
			}
			else
			{
				float speedPerc = Game.SpeedManager.SpeedPercentage;
				m_DescendStartTimer -= Time.deltaTime * speedPerc;
				// A reverse part is removed once it has descended to reverseTrainGoalY.
				if (m_MyTransform.localPosition.y <= reverseTrainGoalY)
				{
					remove = true;
				}
				if (m_DescendStartTimer <= 0 && !m_ReverseDescend)
				{
					// The engine descends as soon as the countdown ends. Cargo first records its z
					// plus |margin| and descends once it reaches that point. For example, z -300
					// with margin 26 triggers at z >= -274.
					if (trainPart == ETrainPart.Engine)
					{
						SetReverseDescend();
					}
					else if (m_MeasureToReverseDescend)
					{
						if (m_MyTransform.localPosition.z >= m_ReverseDescendStartPosZ)
						{
							SetReverseDescend();
						}
					}
					else
					{
						m_ReverseDescendStartPosZ = m_MyTransform.localPosition.z + Mathf.Abs(m_CargoMarginToCar);
						m_MeasureToReverseDescend = true;
					}
				}
			}
		}
		else
		{
			if( m_MyTransform.position.z <= -250f )
			{
				remove = true;
			}
		}
		
		if( remove )
		{
			// Evade score is settled before removal; only the engine actually scores.
			UpdateEvadeScore();
			SetRemove();
		}

		return true; 
	}
	
	public override void ReturnObject ()
	{
		base.ReturnObject ();

		// Unregisters from the back or front train list by direction, then returns to the engine
		// or cargo pool.
		if( m_ReverseTrain )
		{
			Game.EnemyManager.RemoveActiveBackTrain( this );
		}
		else
		{
			Game.EnemyManager.RemoveActiveFrontTrain( this );
		}

		switch(trainPart)
		{
		case ETrainPart.Engine:
			Game.PrefabTrains.ReturnEngine( gameObject, m_ReverseTrain );
			break;
		case ETrainPart.FirstCargo:
		case ETrainPart.OtherCargo:
		case ETrainPart.LastCargo:
			Game.PrefabTrains.ReturnCargo( gameObject, m_ReverseTrain );
			break;
		}
	}

	public override void Activate ()
	{
		// Links from the previous spawn are dropped here, so neighbour setters must run after
		// Activate.
		m_HasPreviousPart = false;
		m_HasNextPart = false;
		
		m_PassByShake = true;
		m_PassBySound = true;
		switch( trainPart )
		{
		case ETrainPart.LastCargo:
			showTrailEffect = true;
			break;
		default:
			showTrailEffect = false;
			break;
		}
		// Both flags were just set, so this always runs. With the previous-link flag cleared, a
		// cargo part draws from 0.3–0.6 forward or 0.3–0.7 reverse, and the engine from 0.4–0.8.
		if( m_PassByShake || m_PassBySound )
		{
			switch( trainPart )
			{
			case ETrainPart.Engine:
				InitPassByMagnitude( true);
				break;
			default:
				InitPassByMagnitude( false);
				break;
			}
		}

		base.Activate ();
		
		m_ShakeStrength = 0.4f;
		
		// Only forward cargo uses the descend offset. The goal stays zero, so the car eases into
		// its slot.
		if( !m_ReverseTrain && trainPart != ETrainPart.Engine )
		{
			m_DescendTimer = 0;
			m_DescendMarginStart = Vector3.zero;
			m_DescendMarginGoal  = Vector3.zero;
			m_DescendMarginCurrent = Vector3.zero;
			
			if ( trainPart == ETrainPart.FirstCargo ) 
			{
				m_DescendMarginStart.y = CAR_TO_CARGO_DESCEND_MARGIN_Y;
				m_DescendMarginStart.z = CAR_TO_CARGO_DESCEND_MARGIN_Z;
			}
			else
			{
				m_DescendMarginStart.y = m_LineIndex * CARGO_TO_CARGO_DESCEND_MARGIN_Y;
				m_DescendMarginStart.z = CARGO_TO_CARGO_DESCEND_MARGIN_Z;
			}
			
			m_DescendMarginCurrent = m_DescendMarginStart;
		}
		
		if( m_ReverseTrain )
		{
			// Reverse state is reset so each spawn waits out the full countdown again.
			m_DescendStartTimer = descendStartTimeReverse;
			m_ReverseDescend    = false;
			m_MeasureToReverseDescend = false;
			m_CurveTimeY        = 0f;
		}
		
		if( trainPart == ETrainPart.FirstCargo ) 
		{
			m_CargoMarginToCar = engineToCargoMargin;
		}
		else if ( trainPart == ETrainPart.OtherCargo || trainPart == ETrainPart.LastCargo )
		{
			m_CargoMarginToCar = engineToCargoMargin + m_LineIndex * cargoToCargoMargin;
		}
	}
	
	public override void SetWaitingToExplode ()
	{
		// The guard stops endless recursion between linked neighbours and lets the flag spread
		// over the whole chain once.
		if( !m_WaitingToExplode )
		{
			m_WaitingToExplode = true;
			if( m_HasPreviousPart )
			{
				m_PreviousTrainPart.SetWaitingToExplode();
			} 
			if( m_HasNextPart )
			{
				m_NextTrainPart.SetWaitingToExplode();
			}
		}
	}
	
	protected override void SetScreenDestroyLines ()
	{
		base.SetScreenDestroyLines ();
		// Overrides the base bottom destroy line with 10 after the base has set its lines.
		m_BottomDestroyPosZ = 10f;
	}

	protected override void UpdateEvadeScore()
	{
		// The evade score is added at most once, by the engine only, scaled with train length.
		// Unity's bool conversion skips it when no player exists.
		if( m_EvadeScore == 0 )
		{
			if( trainPart == ETrainPart.Engine && Game.PlayerManager.Player )
			{
				m_EvadeScore = Game.ScoreManager.AddScore( m_Type, EScoreType.Evade, false, m_ReverseTrain, m_TrainLength );
			}
		}
	}
	
	protected override void UpdateDestroyScore()
	{
		bool engine = (trainPart == ETrainPart.Engine );
		// If the train was already counted as evaded, that score and the evade count are reversed
		// before the destroy score is added.
		if( m_EvadeScore > 0 )
		{
			Game.ScoreManager.RemoveScore( m_EvadeScore );
			Game.ScoreManager.Evaded -= 1;
		}
		Game.ScoreManager.AddScore( m_Type, EScoreType.Destroy, engine, false, m_TrainLength );
	}

	protected override void UpdateCurves( bool advance )
	{
		
		// When not advancing, the base handles the curves unchanged.
		if( !advance )
		{
			base.UpdateCurves( false );
			return;
		}
			
		float speedPerc = Game.SpeedManager.SpeedPercentage;
		// Both clocks scale with game speed, unlike the reverse y clock below.
		m_CurveTime += Time.deltaTime * speedPerc;
		m_CurveTimeZ += Time.deltaTime * speedPerc;
		
		Vector3 pos = m_MyTransform.localPosition;
		if( m_SelectedCurveX != null )
		{
			pos.x = m_SelectedCurveX.Evaluate( m_CurveTime );
		}
		if( m_SelectedCurveY != null )
		{
			if ( m_ReverseTrain )
			{
				if ( m_ReverseDescend )
				{
					m_CurveTimeY += Time.deltaTime;
					pos.y = m_SelectedCurveY.Evaluate( m_CurveTimeY );
				}
			}
			else
			{
				pos.y = m_SelectedCurveY.Evaluate( m_CurveTime );
			}
			
			if ( trainPart != ETrainPart.Engine )
			{
				// Cargo sits posMarginY higher than the curve.
				pos.y += posMarginY;
			}
		}
		if( m_SelectedCurveZ != null )
		{
			pos.z = m_SelectedCurveZ.Evaluate( m_CurveTimeZ );
		}
		
		if ( trainPart != ETrainPart.Engine )
		{
			// Cargo is offset from the engine's curve position by its margin: backwards for
			// forward trains, forwards for reverse ones. Forward cargo also adds its shrinking
			// descend offset.
			Vector3 posMargin = Vector3.back;
			if ( m_ReverseTrain ) 
			{
				posMargin = Vector3.forward;
			}
			
			pos += posMargin * m_CargoMarginToCar;
			if( !m_ReverseTrain )
			{
				pos += m_DescendMarginCurrent;
			}
		}
		
		if (Game.Level.TravelBoost && m_DescendStartTimer > 0 && m_ReverseTrain)
		{
			//No rotation
		}
		else
		{
			// The turn is aimed along the step from the old position to the new one, so it must
			// happen before the position is assigned.
			Vector3 diff = pos - m_MyTransform.localPosition;
			
			float maxRadiansDelta = ROTATION_TURN_RATE * Time.deltaTime;
			Vector3 newDir = Vector3.RotateTowards(m_MyTransform.forward, diff, maxRadiansDelta, 0f);
			m_MyTransform.rotation = Quaternion.LookRotation(newDir);
		}
		
		m_MyTransform.localPosition = pos;
	} // UpdateCurves

	protected override void DestroyWithExplosion ()
	{
		base.DestroyWithExplosion ();

		Game.ParticleManager.PlayExplosionShip( gameObject );
		Game.SoundManager.PlayExplosionObstacle( m_SilentExplosion );
		
		// A neighbour already waiting to explode gets a reward and goes off 0.05–0.2 s later,
		// which chains the explosion along the train.
		if( m_HasPreviousPart && m_PreviousTrainPart.WaitingToExplode )
		{
			float restoTime = Random.Range( 0.05f, 0.2f );
			m_PreviousTrainPart.GiveReward = true;
			m_PreviousTrainPart.SetAutoDestroy( restoTime );
		}  
		
		if( m_HasNextPart )
		{
			if( m_NextTrainPart.WaitingToExplode )
			{
				float restoTime = Random.Range( 0.05f, 0.2f );
				m_NextTrainPart.GiveReward = true;
				m_NextTrainPart.SetAutoDestroy( restoTime );
				
			}
			else
			{
				// A surviving next part takes over shake and gets a fresh magnitude as if it were
				// first.
				if( m_PassByShake )
				{
					m_NextTrainPart.PassByShake = true;
				}
				
				if( m_PassBySound )
				{
					m_NextTrainPart.InitPassByMagnitude( true );
				}
			}
		}

		if(trainPart == ETrainPart.LastCargo)
		{
			showTrailEffect = false;
		}
		m_PassByShake = false;
		m_PassBySound = false;
		
		SetRemove();
	}
		
		
	protected override void SetStartingPosition ()
	{
		float x = 0;
		// Left and right paths take their x from the level; any other path adds 0.
		switch( m_ObjectPath )
		{
		case ELevelPath.Left:
			x = Game.Level.GetLevelPathX( ELevelPath.Left );
			break;
		case ELevelPath.Right:
			x = Game.Level.GetLevelPathX( ELevelPath.Right );
			break;
		}

		float y = 0;

		Vector3 posMargin = new Vector3(x, y, 0);
		m_MyTransform.position += posMargin;
	}
		
	protected override void SetCurves ()
	{
		m_SelectedCurveX = null;
		if( m_ReverseTrain ) 
		{
			// Reverse trains have no y curve until SetReverseDescend assigns descendCurve.
			m_SelectedCurveY = null;
		}
		else
		{
			m_SelectedCurveY = descendCurve;
		}
		m_SelectedCurveZ = approachCurve;
	}

	private void UpdateDescendMargin()
	{
		if( trainPart == ETrainPart.Engine ) return;
		if( m_ReverseTrain ) return;

		float speedPerc = Game.SpeedManager.SpeedPercentage;
		m_DescendTimer += Time.deltaTime * speedPerc;
		// The timer is clamped, so the lerp ends exactly at the goal. With descendTime 2 and a
		// timer of 1, half the start offset remains.
		if( m_DescendTimer >= descendTime ) m_DescendTimer = descendTime;
		
		m_DescendMarginCurrent = Vector3.Lerp( m_DescendMarginStart, m_DescendMarginGoal, m_DescendTimer / descendTime );
	}

	
	private void SetReverseDescend()
	{
		m_SelectedCurveY = descendCurve;
		m_MeasureToReverseDescend = false;
		m_ReverseDescend  = true;
	}

	public void InitPassByMagnitude( bool firstPart )
	{
		float min = 0f;
		float max = 0f;

		if( m_ReverseTrain )
		{
			if( firstPart ) // Engine
			{
				min = 0.4f;
				max = 0.8f;
			}
			else if( m_HasPreviousPart ) // NOt first car
			{
				// Decreases from the previous part's magnitude, so only a linked cargo takes this
				// path.
				m_PassByMagnitude = m_PreviousTrainPart.PassByMagnitude - TRAIN_PASSING_MAGNITUDE_DECREASE;
				if (m_PassByMagnitude < TRAIN_PASSING_MAGNITUDE_MIN)
				{
					m_PassByMagnitude = TRAIN_PASSING_MAGNITUDE_MIN;
				}
				return;
			}
			else
			{
				min = 0.3f;
				max = 0.7f;
			}
		}
		else
		{
			if( firstPart ) // Engine
			{
				min = 0.4f;
				max = 0.8f;
			}
			else if( m_HasPreviousPart ) // NOt first car
			{
				m_PassByMagnitude = m_PreviousTrainPart.PassByMagnitude - TRAIN_PASSING_MAGNITUDE_DECREASE;
				if (m_PassByMagnitude < TRAIN_PASSING_MAGNITUDE_MIN)
				{
					m_PassByMagnitude = TRAIN_PASSING_MAGNITUDE_MIN;
				}
				return;
			}
			else
			{
				min = 0.3f;
				max = 0.6f;
			}
		}

		// The value is drawn between min and max; for the engine that is 0.4 to 0.8.
		m_PassByMagnitude = Random.Range( min, max );
	}
}
