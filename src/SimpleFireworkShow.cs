/*
 * Builds and runs a one-off show of SimpleFirework instances. CreateFireworks discards any
 * previous show and creates a random number of fireworks, marking one of them to start
 * immediately. ShowFireworks activates them all once, and Update keeps Active true until none of
 * them is still active. Clear or HideFireworks reset the show so it can be created and shown
 * again.
 */
using UnityEngine;

public class SimpleFireworkShow : MonoBehaviour {
	
	public Camera CameraScript;
	public SimpleFirework FireworkPrefab;
	public int MinFireworks;
	public int MaxFireworks;
	public float MaxFireworkStartTime;
	public bool enableSound = true;

	/// <summary>
	/// Blocks a second ShowFireworks until Clear resets it.
	/// </summary>
	private bool m_IsShownOnce = false;
	private bool m_ActiveFireworks = false;
	private SimpleFirework[] m_FireworkParticles;

	public bool Active
	{
		get {
			return m_ActiveFireworks;
		}
	}

	void Start ()
	{
		m_ActiveFireworks = false;
	}

	void Update ()
	{
		if ( m_ActiveFireworks )
		{
			CheckActiveFireworks();
		}
	}

	public void Clear()
	{
		if ( m_FireworkParticles != null )
		{
			for ( int i = 0; i < m_FireworkParticles.Length; i++ )
			{
				if ( m_FireworkParticles[i] != null )
				{
					m_FireworkParticles[i].Disable();
					m_FireworkParticles[i].Clear();
					Destroy( m_FireworkParticles[i] );
				}
			}
			m_FireworkParticles = null;
		}
		m_IsShownOnce = false;
	}

	public void CreateFireworks()
	{
		if ( !Tuner.EnableFireworks )
		{
			return;
		}

		Clear();

		// Resets the shared prefab rotation so the new show starts with every prefab available.
		SimpleFirework.ClearTakenIndexes();
		
		bool immediate = true;
		// The integer Range excludes its upper bound, so +1 makes MaxFireworks reachable: limits
		// of 3 and 5 give 3, 4 or 5.
		int num_fireworks = Random.Range( MinFireworks, MaxFireworks + 1 );
		m_FireworkParticles = new SimpleFirework[num_fireworks];
		
		for ( int i = 0; i < num_fireworks; i++ )
		{
			m_FireworkParticles[i] = Instantiate( FireworkPrefab ) as SimpleFirework;
			m_FireworkParticles[i].Init( MaxFireworkStartTime, CameraScript );
			m_FireworkParticles[i].EnableSound = enableSound;
			
			// Only the first big firework starts immediately; if none is big, the last one does.
			// So when any fireworks exist, exactly one is immediate.
			if ( immediate )
			{
				if ( m_FireworkParticles[i].BigParticle )
				{
					m_FireworkParticles[i].Immediate = true;
					immediate = false;
				}
				else if ( i == (num_fireworks - 1) )
				{
					m_FireworkParticles[i].Immediate = true;
					immediate = false;
				}
			}
		}
	}

	public void ShowFireworks()
	{
		if ( !Tuner.EnableFireworks )
		{
			return;
		}

		if ( m_IsShownOnce )
		{
			return;
		}

		if ( m_ActiveFireworks )
		{
			return;
		}

		// Requires CreateFireworks to have run since the last Clear.
		for ( int i =0; i < m_FireworkParticles.Length; i++ )
		{
			m_FireworkParticles[i].Activate();
		}

		m_ActiveFireworks = true;
		m_IsShownOnce = true;
	}

	public void HideFireworks()
	{
		if ( m_FireworkParticles != null )
		{
            for ( int i =0; i < m_FireworkParticles.Length; i++ )
            {
                m_FireworkParticles[i].Disable();
            }
		}
		
		m_ActiveFireworks = false;
		Clear();
	}

	void CheckActiveFireworks()
	{
		// Stays true only while at least one firework reports IsActive.
		m_ActiveFireworks = false;
		for ( int i =0; i < m_FireworkParticles.Length; i++ )
		{
			if ( m_FireworkParticles[i].IsActive )
			{
				m_ActiveFireworks = true;
				return;
			}
		}
	}
}
