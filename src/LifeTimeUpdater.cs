/*
 * Regenerates player lives on a countdown that keeps counting while the game is closed. Init first
 * credits the time since the last play and then picks the starting state. The UpdateLogic
 * coroutine then loops once per fixed update, counting down in Active, granting a life each time
 * the timer runs out and returning to Idle when lives are full. All state is static, and a reset
 * value of -1 means no countdown is running.
 */
using System;
using System.Collections;
using UnityEngine;

public class LifeTimeUpdater : MonoBehaviourSingletonPersistent<LifeTimeUpdater> 
{
	public enum EState
	{
		Idle,
		Active, //Updated logic is processing, timer is being decreased
		ForceIdle, //Updated logic is halted, no cylce updating
	}

	private static EState s_State;

	private static float s_ResetTimerSeconds;
	public static float ResetTimerSeconds { get { return s_ResetTimerSeconds; } }


	//Determined in UpdateLifeCounter() at logic loop
	public static int TimerMinutes { get { return s_TimerMinutes; } }
	public static int TimerSeconds { get { return s_TimerSeconds; } }
	public static float LifeCaugePercent { get { return s_LifeCaugePercent; } }
	private static int s_TimerMinutes;
	private static int s_TimerSeconds;
	private static float s_LifeCaugePercent;


	private void Start()
	{
		Init();

		StartCoroutine("UpdateLogic");
	}

	public static void SetState( EState state )
	{
		s_State = state;
	}

	public static void ResetTimer()
	{
		s_ResetTimerSeconds = Tuner.LIFE_TIMER_MINUTES_MAX * 60;
	}
		
	public static void InvalidateTimer()
	{
		s_ResetTimerSeconds = -1;
	}

	//Called only after application is initialized, for now it is called at script start
	public void Init()
	{
		// Offline time must be credited before the state is chosen, since it may already refill
		// lives.
		UpdateTimeSinceLastPlay();

		if ( SaveManager.PlayerLives > SaveManager.PlayerLivesMax )
		{
			SaveManager.PlayerLives = SaveManager.PlayerLivesMax;
		}

		if( SaveManager.PlayerLives == SaveManager.PlayerLivesMax )
			SetState( EState.Idle );
		else
			SetState( EState.Active ); 

		UpdateLifeCounter ();
		UpdateLifeCaugePercent ();
	}

	private void UpdateTimeSinceLastPlay()
	{
		//From serialized data
		s_ResetTimerSeconds = SaveManager.LifeTimerSeconds;

		if( SaveManager.PlayerLives < SaveManager.PlayerLivesMax )
		{
			//Get time from save
			long lifeTimestamp = SaveManager.LastPlayTime;
			DateTime currentTimestamp = DateTime.UtcNow;
			DateTime previousTimestamp = DateTime.FromBinary(lifeTimestamp);

			TimeSpan span = currentTimestamp.Subtract(previousTimestamp);
			// Math.Abs makes a saved timestamp later than now count as elapsed time as well.
			float offlineSeconds = (float)Math.Abs(span.TotalSeconds);

			// Offline seconds are taken from the remaining time and each full interval gives a
			// life: with 120 s left, 1000 s offline and a 10-minute interval, -880 becomes -280
			// and then 320, gaining two lives if below the maximum.
			float backTime = s_ResetTimerSeconds - offlineSeconds;
			s_ResetTimerSeconds = (int)Math.Round(backTime, 0, MidpointRounding.AwayFromZero);

			int resetTimerSecondsMax = Tuner.LIFE_TIMER_MINUTES_MAX * 60;
			while( s_ResetTimerSeconds <= 0 )
			{
				if( SaveManager.PlayerLives >= SaveManager.PlayerLivesMax )
					break;

				SaveManager.GainLife();
				s_ResetTimerSeconds += (float)resetTimerSecondsMax;
			}
		}

		// A remainder of zero or less, or full lives, leaves no countdown.
		if( s_ResetTimerSeconds <= 0 )
		{
			s_ResetTimerSeconds = -1;
		}
		else
		{
			if( SaveManager.PlayerLives >= SaveManager.PlayerLivesMax )
				s_ResetTimerSeconds = -1;
		}
	}

	private void UpdateLifeCounter()
	{
		if( SaveManager.PlayerLives >= SaveManager.PlayerLivesMax )
		{
			s_TimerMinutes = 0;
			s_TimerSeconds = 0;
		}
		else
		{
			// For example, 125.4 s rounds to 125, shown as 2 min 5 s and saved as 125; with full
			// lives 0 is saved.
			int remainingSeconds = (int)Math.Round( s_ResetTimerSeconds, 0, MidpointRounding.AwayFromZero );

			s_TimerMinutes = remainingSeconds / 60;
			s_TimerSeconds = remainingSeconds - (s_TimerMinutes*60);
		}

		SaveManager.LifeTimerSeconds = s_TimerMinutes * 60 + s_TimerSeconds;
	}

	private void UpdateLifeCaugePercent()
	{
		float flMaxSeconds = Tuner.LIFE_TIMER_MINUTES_MAX * 60;
		// The -1 sentinel clamps to 0, so with no countdown the gauge is full; with 150 of 600 s
		// left it reads 0.75.
		float timeLeft = Math.Max( 0, s_ResetTimerSeconds );

		//Make 0 to 1 from time
		s_LifeCaugePercent = timeLeft / flMaxSeconds;

		//Make 1 to 0
		s_LifeCaugePercent = 1.0f - s_LifeCaugePercent;

		if( s_LifeCaugePercent < 0 )
			s_LifeCaugePercent = 0;

		if( s_LifeCaugePercent > 1 )
			s_LifeCaugePercent = 1;
	}

	private IEnumerator UpdateLogic()
	{
		while( true )
		{
			//State machine
			switch( s_State )
			{
			case EState.Idle:
				if( SaveManager.PlayerLives < SaveManager.PlayerLivesMax )
				{
					ResetTimer();
					SetState( EState.Active );
				}
				else
				{
					s_ResetTimerSeconds = -1;
				}
				break;

			case EState.Active:
				if( SaveManager.PlayerLives >= SaveManager.PlayerLivesMax )
				{
					SetState( EState.Idle );
				}
				else
				{
					s_ResetTimerSeconds -= Time.deltaTime;

					if( s_ResetTimerSeconds <= 0 )
					{
						ResetTimer();
						SaveManager.GainLife();
					}
						
					UpdateLifeCounter();
				}
				break;
				
			// ForceIdle lands here, so in that state only the gauge keeps updating.
			default:
				break;
			}

			UpdateLifeCaugePercent();

			yield return new WaitForFixedUpdate();
		}
	}
}
