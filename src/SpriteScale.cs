/*
 * Animates the uniform scale and alpha of a sprite or text between its default scale and scaleMax
 * over scaleTime seconds, after an optional waitTime delay. Activate sets the direction (fadeIn
 * grows and fades in, fadeOut shrinks and fades out), resets the counters and applies the first
 * frame. Update then advances a timer that runs once, repeats, or ping-pongs. Init runs only once:
 * it finds the colour source chosen by the source flags and records the transform's starting x
 * scale as the default. Nothing advances while Game.Paused is set.
 */
using UnityEngine;

public class SpriteScale : MonoBehaviour
{
	[SerializeField] ESpriteType spriteType;
	public float scaleTime;
	public float scaleMax;
	[SerializeField] bool disableScale;
	public bool pingPongScale;
	public bool repeatScale;
	[SerializeField] bool disableAlpha;
	/// <summary>
	/// On a 0–255 scale; Activate divides it by 255, so 255 gives full opacity.
	/// </summary>
	[SerializeField] float alphaMax;
	public bool fadeIn;
	public bool fadeOut;
	[SerializeField] bool textSource;
	[SerializeField] bool spriteSource = true;
	[SerializeField] bool sysTextSource;
	[SerializeField] bool autoDeactivate;
	public float waitTime;
	/// <summary>
	/// -1 repeats without end. A positive value is decremented once per finished cycle.
	/// </summary>
	public int turns = -1;

	tk2dSprite m_Sprite;
	tk2dSlicedSprite m_SpriteSliced;
	tk2dClippedSprite m_SpriteClipped;
	tk2dTextMesh m_Text;
	SysFontText m_SysText;
	Transform m_MyTransform;
	Vector3 m_ScaleStart = Vector3.zero;
	Vector3 m_ScaleGoal = Vector3.zero;
	Vector3 m_AlphaStart = Vector3.zero;
	Vector3 m_AlphaGoal = Vector3.zero;
	float m_DefaultScale;
	float m_Timer;
	float m_WaitTime;
	int m_Turns;
	bool m_Init = true;
	bool m_Active;
	bool m_Increase;
	bool m_PlaySound;


	public bool Active { get { return m_Active; } }
	public float WaitTime { get { return waitTime; } }
	public float CurrentWaitTime { get { return m_WaitTime; } }
	public float DefaultScale { set { m_DefaultScale = value; } }
	/// <summary>
	/// True once the timer has reached half of scaleTime.
	/// </summary>
	public bool HalfTimeLeft { get { return m_Timer >= scaleTime / 2; } }



	// Use this for initialization
	void Start()
	{
		Init();
	}


	// Update is called once per frame
	void Update()
	{
		if ( Game.Paused )
		{
			return;
		}

		if ( m_Active )
		{
			if ( m_WaitTime > 0 )
			{
				m_WaitTime -= Time.deltaTime;
			}
			else
			{
				if ( m_PlaySound )
				{
					m_PlaySound = false;
				}
				
				UpdateScale();
			}
		}
	}

	public void Init()
	{
		// Later calls return early, so the default scale stays the one read by the first Init
		// unless DefaultScale sets it.
		if ( !m_Init )
		{
			return;
		}
		
		// The flags are checked in order (sprite, text, system text) and the first true one wins.
		// spriteSource defaults to true, so it must be off for the others to apply.
		if ( spriteSource )
		{
			m_Sprite = gameObject.GetComponent<tk2dSprite>();
			if ( m_Sprite == null )
			{
				m_SpriteSliced = gameObject.GetComponent<tk2dSlicedSprite>();
				if ( m_SpriteSliced == null )
				{
					m_SpriteClipped = gameObject.GetComponent<tk2dClippedSprite>();
				}
			}
		}
		else if ( textSource )
		{
			m_Text = gameObject.GetComponent<tk2dTextMesh>();
		}
		else if ( sysTextSource )
		{
			m_SysText = gameObject.GetComponent<SysFontText>();
		
			if ( m_SysText == null )
			{
				m_SysText = ObjectUtils.GetChildSysText( gameObject );
			}
		}

		m_MyTransform = gameObject.transform;
		m_DefaultScale = m_MyTransform.localScale.x;
		m_ScaleStart = Vector3.zero;
		m_ScaleGoal = Vector3.zero;
		m_AlphaStart = Vector3.zero;
		m_AlphaGoal = Vector3.zero;

		m_Init = false;
	}

	public void Activate()
	{
		Init();

		// With neither fadeIn nor fadeOut set, start and goal keep their values from the last
		// activation, or zero after Init.
		if ( fadeIn )
		{
			m_ScaleStart.x = m_DefaultScale;
			m_ScaleStart.y = m_DefaultScale;
			m_ScaleStart.z = m_DefaultScale;
			m_ScaleGoal.x = scaleMax;
			m_ScaleGoal.y = scaleMax;
			m_ScaleGoal.z = scaleMax;
			m_AlphaStart.x = 0;
			m_AlphaGoal.x = alphaMax / 255;
		}
		else if ( fadeOut )
		{
			m_ScaleStart.x = scaleMax;
			m_ScaleStart.y = scaleMax;
			m_ScaleStart.z = scaleMax;
			m_ScaleGoal.x = m_DefaultScale;
			m_ScaleGoal.y = m_DefaultScale;
			m_ScaleGoal.z = m_DefaultScale;
			m_AlphaStart.x = alphaMax / 255;
			m_AlphaGoal.x = 0;
		}
		
		m_Turns = turns;
		m_Timer = 0;
		m_WaitTime = waitTime;
		m_Increase = true;
		m_PlaySound = true;
		
		// Applies the frame at timer zero without advancing, so the object shows its start scale
		// and alpha before it is enabled.
		UpdateScale(false);
		gameObject.SetActive(true);
		m_Active = true;
	}

	public void Deactivate()
	{
		m_Active = false;
		if ( autoDeactivate )
		{
			gameObject.SetActive(false);
		}
	}

	public void SetNormalScale()
	{
		// Only after Init has recorded the default scale.
		if ( !m_Init )
		{
			m_MyTransform.localScale = new Vector3( m_DefaultScale, m_DefaultScale, m_DefaultScale );
		}
	}

	void UpdateScale()
	{
		UpdateScale(true);
	}

	void UpdateScale( bool advance )
	{
		if ( advance )
		{
			if ( m_Increase )
			{
				m_Timer += Time.deltaTime;
				// With repeatScale and turns 2: the first cycle's end drops turns to 1 and resets
				// the timer. The second drops it to 0 and leaves the timer at scaleTime, which
				// triggers deactivation below.
				if ( m_Timer >= scaleTime )
				{
					m_Timer = scaleTime;
					if ( pingPongScale )
					{
						m_Increase = false;
					}
					else if ( repeatScale )
					{
						if ( m_Turns > 0 )
						{
							m_Turns--;
						}
						// -1 is never decremented because it is not above zero, so it repeats
						// forever.
						if ( m_Turns > 0 || m_Turns == -1 )
						{
							m_Timer = 0;
						}
					}
				}
			}
			else // decrease
			{
				m_Timer -= Time.deltaTime;
				if ( m_Timer <= 0.0f )
				{
					m_Timer = 0;
					if ( pingPongScale )
					{
						// In ping-pong, a turn counts only when the timer returns to zero, so each
						// turn is one grow and one shrink.
						if ( m_Turns > 0 )
						{
							m_Turns--;
						}
						if ( m_Turns > 0 || m_Turns == -1 )
						{
							m_Increase = true;
						}
					}
					else if ( repeatScale )
					{
						if ( m_Turns > 0 )
						{
							m_Turns--;
						}
						if ( m_Turns > 0 || m_Turns == -1 )
						{
							m_Timer = scaleTime;
						}
					}
				}
			}
		}

		// scale
		if ( !disableScale )
		{
			// The fraction is timer/scaleTime: with default 1 and scaleMax 1.5, halfway gives
			// 1.25.
			m_MyTransform.localScale = Vector3.Lerp( m_ScaleStart, m_ScaleGoal, m_Timer / scaleTime );
		}

		// alpha
		if ( !disableAlpha )
		{
			if ( fadeIn || fadeOut )
			{
				Vector3 alpha = Vector3.Lerp( m_AlphaStart, m_AlphaGoal, m_Timer / scaleTime );
				float alphaf = alpha.x;
				SetAlpha(alphaf);
			}
		}

		bool deactivate = false;
		if ( pingPongScale || repeatScale )
		{
			if ( m_Turns == 0 )
			{
				deactivate = true;
			}
		}
		else
		{
			// A single pass ends on the frame the timer is clamped to scaleTime.
			if ( m_Timer == scaleTime )
			{
				deactivate = true;
			}
		}

		if ( deactivate )
		{
			Deactivate();
			switch ( spriteType )
			{
			// Flash sprites also hide their object, even without autoDeactivate.
			case ESpriteType.Flash: gameObject.SetActive(false); break;
			}
		}
	}

	public void SetAlpha( float alpha )
	{
		if ( spriteSource )
		{
			if ( m_Sprite )	
			{
				Color color = m_Sprite.color;
				color.a = alpha;
				m_Sprite.color = color;
			}
			else if ( m_SpriteSliced )
			{
				Color color = m_SpriteSliced.color;
				color.a = alpha;
				m_SpriteSliced.color = color;
			}
			else if ( m_SpriteClipped )
			{
				Color color = m_SpriteClipped.color;
				color.a = alpha;
				m_SpriteClipped.color = color;
			}
		}
		else if ( textSource )
		{
			Color color = m_Text.color;
			color.a = alpha;
			m_Text.color = color;
		}
		else if ( sysTextSource )
		{
			Color color = m_SysText.FontColor;
			color.a = alpha;
			m_SysText.FontColor = color;
		}
		else
		{
			// With no source flag set, alpha is applied through MaterialUtils on the object.
			MaterialUtils.SetAlpha( gameObject, alpha );
		}
	}
}
