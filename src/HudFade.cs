/*
 * Holds a shared HUD fade value from 0 to 1 that other code reads through Alpha. Activate must run
 * first to load Tuner.HudFadeTime. SetFade starts a fade-in from 0 or a fade-out from full, and
 * immediate jumps straight to the end. Update advances the timer until it reaches its end bound,
 * and then the state returns to Idle.
 */
using UnityEngine;

public class HudFade : MonoBehaviour {
	
	private EHudFadeState m_State;
	
	private float m_FadeTime;
	private float m_FadeTimer;
	private float m_Alpha;
	private Vector3 m_AlphaStart;
	private Vector3 m_AlphaGoal;
	
	private bool m_Init = true;

    public EHudFadeState State {
        get { return m_State; }
    }

    public float Alpha {
        get { return m_Alpha; }
    }

    public void Activate() {
        Init();
    }

    private void Init() {
        if (!m_Init) return;

        m_AlphaStart = new Vector3();
        m_AlphaGoal = new Vector3();
        m_AlphaStart.x = 0f;
        m_AlphaGoal.x = 1f;
        m_FadeTime = Tuner.HudFadeTime;
        m_State = EHudFadeState.Idle;
        m_Init = false;
    }

    private void Update() {
        UpdateFade( false );
    }

    public void SetFade( EHudFadeState state, bool immediate ) {
        if( state == EHudFadeState.FadeIn ) {
            m_FadeTimer = 0f;
        }
        else if( state == EHudFadeState.FadeOut ) {
            m_FadeTimer = m_FadeTime;
        }

        m_State = state;
        // Choosing Idle only stops progress and keeps the current alpha and timer.
        if( state != EHudFadeState.Idle ) UpdateFade( immediate );
    }
	
	private void UpdateFade( bool immediate ) {
        if( m_State == EHudFadeState.Idle ) return;

        if( m_State == EHudFadeState.FadeIn ) {
            if( immediate ) m_FadeTimer = m_FadeTime;
            else {
                m_FadeTimer += Time.deltaTime;
                if( m_FadeTimer > m_FadeTime ) m_FadeTimer = m_FadeTime;
            }
        }
        else if( m_State == EHudFadeState.FadeOut ) {
            if( immediate ) m_FadeTimer = 0f;
            else {
                m_FadeTimer -= Time.deltaTime;
                if( m_FadeTimer < 0f ) m_FadeTimer = 0f;
            }
        }

        // For example, with a fade time of 0.4, 0.1 s into a fade-in the value is 0.25.
        float time = m_FadeTimer / m_FadeTime;
        Vector3 alpha = Vector3.Lerp( m_AlphaStart, m_AlphaGoal, time );
        m_Alpha = alpha.x;

        // The timer is clamped to its bounds, so these exact comparisons are met.
        if( ( m_State == EHudFadeState.FadeIn && m_FadeTimer == m_FadeTime ) ||
            ( m_State == EHudFadeState.FadeOut && m_FadeTimer == 0f ) ) {
            m_State = EHudFadeState.Idle;
        }
    }
}
