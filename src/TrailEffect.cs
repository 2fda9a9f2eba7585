/*
 * On each physics step, sets the RGB of this object's live particles to the level's effect colour
 * while keeping each particle's alpha. It skips the step when there is no game or level.
 */
using UnityEngine;

public class TrailEffect : MonoBehaviour {

	private ParticleSystem m_ParticleSystem;
	private ParticleSystem.Particle[] m_Particles;

	void Start() {
		m_ParticleSystem = gameObject.GetComponent <ParticleSystem>();
		// The 100-element buffer caps how many particles are read and written back each step.
		m_Particles = new ParticleSystem.Particle[ 100 ];
	}
	
	void FixedUpdate() {
		UpdateColor();
	}

	private void UpdateColor() {
		if( Game.Instance != null && Game.Level != null ) {
			Color newColor = Game.Level.EffectColor;
			int count = m_ParticleSystem.GetParticles( m_Particles );
			
			if( count > 0 ) {
				for( int i = 0; i < count; i++ ) {
					Color c = (Color)m_Particles[ i ].color;
					c.r = newColor.r;
					c.g = newColor.g;
					c.b = newColor.b;
					
					m_Particles[ i ].color = c;
				}
				
				m_ParticleSystem.SetParticles( m_Particles, count );
			}
		}
	}
}
