/*
 * Runs one firework effect. Init picks a particle prefab at random, instantiates it at a random
 * point in the camera view and looks up the SoundManager. Activate either plays it at once or
 * schedules it after a random delay. Update starts the delayed play, and once the particles are no
 * longer alive, Disable stops and destroys them. Two static lists shared by all instances make
 * successive fireworks use different prefabs until each one has been used. Init must run before
 * Activate, because Activate and Update use the particle system it creates.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleFirework : MonoBehaviour {
	
	public GameObject[] PrefabParticles;

	private SoundManager m_SoundManager;
	private ParticleSystem m_Particles;
	private float m_StartTime;
	private float m_StartTimeMax;
	private bool m_BigParticle;
	private bool m_EnableSound;
	private bool m_Immediate;
	private bool m_Active;

	private static List<int> s_TakenIndexes;  //Contains taken random indexes, that will be ignored on next creation of fireworks prefab
	private static List<int> s_AvailableIndexes;  //Contains available (not taken) random indexes, that are used for choosing a random index in case if the amount of existing prefabs is less than number of fireworks to generate

	public bool BigParticle {
		get {
			return m_BigParticle;
		}
	}

	public bool EnableSound {
		set {
			m_EnableSound = value;
		}
	}

	public bool Immediate {
		set {
			m_Immediate = value;
		}
	}

	public bool IsActive {
		get {
			return m_Active;
		}
	}

	void Update ()
	{
		if ( m_Active )
		{
			// If the particle object was cleared while active, the firework just marks itself
			// inactive.
			if ( m_Particles == null )
			{
				m_Active = false;
				return;
			}

			// A positive m_StartTime is a pending delay. Zero, or the -1 set by an immediate
			// start, means the effect is already playing, so the else branch waits for it to die
			// out.
			if ( m_StartTime > 0 )
			{
				m_StartTime -= Time.deltaTime;
				if ( m_StartTime <= 0 )
				{
					m_StartTime = 0;
					m_Particles.Play();
					if ( m_EnableSound )
					{
						m_SoundManager.PlayFirework();
					}
				}
			}
			else
			{
				if ( !m_Particles.IsAlive() )
				{
					Disable();
				}
			}
		}
	}

	public void Clear()
	{
		if ( m_Particles != null )
		{
			m_Particles.renderer.material = null;
			Destroy( m_Particles.gameObject );
			m_Particles = null;
		}
	}

	public void Init( float maxStartTime, Camera camera )
	{
		CreateParticles( maxStartTime );
		SetParticlePosition( camera );

		GameObject soundManagerGO = GameObject.Find("SoundManager");
		m_SoundManager = soundManagerGO.GetComponent<SoundManager>();
	}

	public static void ClearTakenIndexes()
	{
		if ( s_TakenIndexes != null )
		{
			s_TakenIndexes.Clear();
		}
	}

	public void Activate()
	{
		if ( !m_Active )
		{
			if ( !m_Immediate )
			{
				// The delay is a random value from zero up to just over m_StartTimeMax seconds.
				m_StartTime = Random.Range( 0, m_StartTimeMax + 0.001f );
			}
			else
			{
				// -1 marks an already-started firework so that Update skips the countdown.
				m_StartTime = -1;
				m_Particles.Play();
				if ( m_EnableSound )
				{
					m_SoundManager.PlayFirework();
				}
			}
			m_Active = true;
		}
	}
	
	public void Disable()
	{
		if ( m_Active )
		{
			if ( m_Particles != null )
			{
				m_Particles.Stop();
				Clear();	
			}
			m_Active = false;
		}
	}

	void CreateParticles( float maxStartTime )
	{
		if ( s_TakenIndexes == null )
		{
			s_TakenIndexes = new List<int>();
		}

		// With 4 prefabs, after four fireworks the list is emptied and all four indexes become
		// available again.
		if ( s_TakenIndexes.Count == PrefabParticles.Length )  //Clear s_TakenIndexes if all elements are taken
		{
			s_TakenIndexes.Clear();
		}

		if ( s_AvailableIndexes == null )
		{
			s_AvailableIndexes = new List<int>();
		}

		s_AvailableIndexes.Clear();
		for ( int i = 0; i < PrefabParticles.Length; i ++ )   //Fill s_AvailableIndexes with indexes that are available (are not taken)
		{
			bool available = true;
			for ( int j = 0; j < s_TakenIndexes.Count; j ++ )
			{
				if ( i == s_TakenIndexes[j] )
				{
					available = false;
					break;
				}
			}
			if ( available )
			{
				s_AvailableIndexes.Add( i );
			}
		}

		int randomIndex = 0;
		if ( s_AvailableIndexes.Count > 0 )
		{
			// Picks uniformly among the untaken indexes and records the choice so that later
			// fireworks avoid it.
			int availableIndex = Random.Range( 0, s_AvailableIndexes.Count );
			randomIndex = s_AvailableIndexes[availableIndex];
			s_TakenIndexes.Add( randomIndex );
		}
		else
		{
			randomIndex = Random.Range( 0, PrefabParticles.Length  );
		}

		GameObject effect  = Instantiate( PrefabParticles[randomIndex]) as GameObject;
		m_Particles = effect.GetComponent<ParticleSystem>();

		// Prefab slots 0, 3, 6 and 9 count as big. m_BigParticle is only ever set to true here.
		switch ( randomIndex )
		{
		case 0:
		case 3:
		case 6:
		case 9:
			m_BigParticle = true;
			break;
		}

		m_StartTimeMax = maxStartTime;
	}

	void SetParticlePosition( Camera camera )
	{
		// The world points of screen corners (0,0) and (width,height) bound the area, with a
		// 5-unit margin kept inside each edge. The depth comes from Tuner.FireworksDepth.
		Vector3 upperLeftSide = camera.ScreenToWorldPoint( new Vector3( 0, 0, 0 ) );
		Vector3 bottomRightSide = camera.ScreenToWorldPoint( new Vector3( Screen.width, Screen.height, 0 ) );
		Vector3 fireworksPosition = new Vector3( Random.Range( upperLeftSide.x + 5,  bottomRightSide.x - 5 ),  Random.Range( upperLeftSide.y + 5,  bottomRightSide.y - 5 ), Tuner.FireworksDepth );
		m_Particles.transform.position = fireworksPosition;

	}
}
