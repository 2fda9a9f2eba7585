/*
 * Fades a black sliced sprite between clear and half opacity over a fixed time, with Update
 * driving each run that FadeOut or FadeIn starts. Init must run first: it gets the sprite, sets it
 * black and fully clear, and switches the object off. Until then FadeIn and FadeOut return at
 * once. While no fade runs and half fade is on, each frame sets the sprite to the menu background
 * colour at half alpha.
 */
using UnityEngine;

public class GradientFader : MonoBehaviour {
	
	private const float FADE_ALPHA = 0.5f;
	
	private tk2dSlicedSprite m_FadeSprite;
	
	private float m_FadeTime;
	private float m_FadeTimer;
	private float m_Alpha;
	private Vector3 m_FadeStart;
	private Vector3 m_FadeEnd;
	private bool m_FadeIn;
	private bool m_FadeOut;
	private bool m_HalfFade;
	
	public bool IsFadeOver() {
		return !m_FadeIn && !m_FadeOut;
	}
	
	public bool IsFadeOut() {
		if( m_FadeOut ) return true;
		return m_FadeSprite.color.a == FADE_ALPHA;
	}
	
	public void Init( float fadeTime ) {
		m_FadeSprite = gameObject.GetComponent <tk2dSlicedSprite>();
		m_FadeSprite.color = new Color( 0f, 0f, 0f );
		m_FadeTime = fadeTime;
		m_FadeStart = Vector3.zero;
		m_FadeEnd = Vector3.zero;
		m_Alpha = 0f;
		SetAlpha();
		gameObject.SetActive( false );
	}
	
	void Update() {
		if( m_FadeIn || m_FadeOut ) {
			m_FadeTimer += UnityEngine.Time.deltaTime;
			// Only x of the vectors carries alpha, and Lerp clamps t. With fadeTime 1, a fade-out
			// from 0 reads 0.125 after 0.25 s and stays at 0.5 once the time is up.
			m_Alpha = Vector3.Lerp( m_FadeStart, m_FadeEnd, m_FadeTimer / m_FadeTime ).x;
			SetAlpha();
			
			if( m_FadeTimer >= m_FadeTime ) {
				if( m_FadeIn ) {
					// A finished fade-in leaves the sprite clear, so the object is switched off
					// until the next fade starts.
					gameObject.SetActive( false );
				}
				
				m_FadeIn = false;
				m_FadeOut = false;
			}
		}
		else if( m_HalfFade ) {
			m_FadeSprite.color = MenuBackgroundColor.CurrentColor;
			m_Alpha = FADE_ALPHA;
			SetAlpha();
		}
	}
	
	public void FadeOut() {
		if( m_FadeSprite == null ) return;

		m_FadeTimer = 0f;
		// Starting from the current alpha lets a fade reverse partway through without a jump.
		m_FadeStart.x = m_Alpha;
		m_FadeEnd.x = FADE_ALPHA;
		gameObject.SetActive( true );
		
		m_FadeIn = false;
		m_FadeOut = true;
	}
	
	public void FadeIn() {
		if( m_FadeSprite == null ) return;

		m_FadeTimer = 0f;
		m_FadeStart.x = m_Alpha;
		m_FadeEnd.x = 0f;
		gameObject.SetActive( true );
		
		m_FadeOut = false;
		m_FadeIn = true;
	}
	
	public void SetHalfFade( bool enable ) {
		m_HalfFade = enable;
	}
	
	private void SetAlpha() {
		Color c = m_FadeSprite.color;
		c.a = m_Alpha;
		m_FadeSprite.color = c;
	}
}
