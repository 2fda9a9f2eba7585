/*
 * Moves a sprite from a start point to a goal over transitionTime seconds, optionally scaling it
 * and fading its alpha over half the duration. The goal is either fixed by Init(start, target),
 * read each frame from a HUD object's position, or taken from a scene object projected through the
 * scene camera into HUD camera space. TargetDepth overrides the goal's depth. Activate resets the
 * timer, applies the first frame and enables the object. Update waits out m_WaitTime, then
 * advances until the sprite is near the goal, where it stops or, when looping, restarts. Init must
 * run before Activate because it caches the transform and sprite.
 */
using UnityEngine;

public class SpriteTransition : MonoBehaviour
{
	[SerializeField] float transitionTime;
	[SerializeField] bool scaling;
	[SerializeField] float scaleStart;
	[SerializeField] float scaleEnd;
	[SerializeField] bool fadeIn;
	[SerializeField] bool fadeOut;
	[SerializeField] float fadeStart;
	[SerializeField] float fadeEnd;
	[SerializeField] bool looping;

	tk2dSprite m_Sprite;
	Transform m_MyTransform;
	GameObject m_TargetObject;
	Transform m_TargetTransform;
	bool m_SceneTarget;
	/// <summary>
	/// True until the first Init runs.
	/// </summary>
	bool m_Init = true;

	public bool Active { get { return m_Active; } }
	public Transform MyTransform { get { return m_MyTransform; } }
	public float TransitionTimer { get { return m_TransitionTimer; } }
	public float WaitTime { get { return m_WaitTime; } }
	public float TargetDepth { set { m_TargetDepth = value; m_HasTargetDepth = true; } }

	Vector3 m_TransitionStart;
	Vector3 m_TransitionGoal;
	Vector3 m_TempVector;
	Vector3 m_ScaleStart = Vector3.zero;
	Vector3 m_ScaleGoal = Vector3.zero;
	Vector3 m_FadeStart = Vector3.zero;
	Vector3 m_FadeGoal = Vector3.zero;
	float m_TransitionTimer;
	float m_FadeTimer;
	float m_WaitTime = 0.0f;
	float m_TargetDepth;
	bool m_HasTargetDepth = false;
	bool m_Active = false;


	public Vector3 StartPoint
	{
		set
		{
			m_TransitionStart = value;
		}
	}


	public bool InGamePlayerSource
	{
		get { return m_InGamePlayerSource; }
		set { m_InGamePlayerSource = value; }
	}

	bool m_InGamePlayerSource = false;


	// GetCurrenTime
	public float GetCurrenTime
	{
		get
		{
			return m_TransitionTimer / transitionTime;
		}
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
				if ( m_WaitTime <= 0 )
				{
					m_WaitTime = 0;
				}
			}
			else
			{
				UpdateTransition();
			}
		}
	}

	public void Init(Vector3 startPos , Vector3 targetPos)
	{
		m_TransitionStart = startPos;
		m_TransitionGoal = targetPos;
		Init();
	}

	public void Init( GameObject targetObject )
	{
		Init( targetObject, false );
	}

	public void Init( GameObject targetObject, bool sceneTarget )
	{
		// A scene target keeps only its transform and clears any HUD object target, so Activate
		// and UpdateTransition follow the projected position.
		if ( sceneTarget )
		{
			m_TargetTransform = targetObject.transform;
			m_TargetObject = null;
		}
		else
		{
			m_TargetObject = targetObject;
		}
		m_SceneTarget = sceneTarget;
		Init();
	}

	public void Init()
	{
		if ( m_Init )
		{
			m_Sprite = gameObject.GetComponent<tk2dSprite>();
			m_MyTransform = gameObject.transform;
			m_TempVector = new Vector3();
			m_ScaleStart = Vector3.zero;
			m_ScaleGoal = Vector3.zero;
			m_FadeStart = Vector3.zero;
			m_FadeGoal = Vector3.zero;
			m_Active = false;
			m_Init = false;
		}
	}

	public void Activate(Vector3 startPos , float waitTime)
	{
		m_TransitionStart = startPos;
		m_WaitTime = waitTime;
		Activate();
	}

	public void Activate(Vector3 startPos)
	{
		m_TransitionStart = startPos;
		m_WaitTime = 0;
		Activate();
	}

	public void Activate()
	{
		m_TransitionTimer = 0;

		if ( m_TargetObject != null )
		{
			m_TransitionGoal = m_TargetObject.transform.position;
			// Here the margin is added to the target's own depth. On each later frame,
			// UpdateTransition replaces the depth with the margin itself.
			m_TransitionGoal.z += HudConsumableAdder.DEPTH_MARGIN;
		}
		else if ( m_SceneTarget )
		{
			// The world position goes to screen space through the scene camera, then back to world
			// space through the HUD camera, so the goal sits over the object as seen on screen.
			m_TempVector = Game.SceneCameraMain.WorldToScreenPoint( m_TargetTransform.position );
			m_TempVector = Game.HudCamera.ScreenToWorldPoint( m_TempVector );
			m_TransitionGoal = m_TempVector;
			m_TransitionGoal.z = HudConsumableAdder.DEPTH_MARGIN;
		}

		if ( m_HasTargetDepth )
		{
			m_TransitionGoal.z = m_TargetDepth;
		}

		if ( scaling )
		{
			m_ScaleStart.x = scaleStart;
			m_ScaleStart.y = scaleStart;
			m_ScaleStart.z = scaleStart;
			m_ScaleGoal.x = scaleEnd;
			m_ScaleGoal.y = scaleEnd;
			m_ScaleGoal.z = scaleEnd;
		}

		if ( fadeIn )
		{
			m_FadeStart.x = fadeStart;
			m_FadeGoal.x = fadeEnd;
			m_FadeTimer = 0;
		}

		m_Active = true;
		m_InGamePlayerSource = false;

		// Passing false places the sprite at its start without advancing the timer and without
		// triggering the looping restart below.
		UpdateTransition(false);
		gameObject.SetActive(true);
	}
	
	public void Deactivate()
	{
		gameObject.SetActive(false);
		m_Active = false;
	}

	void UpdateTransition()
	{
		UpdateTransition(true);
	}

	void UpdateTransition( bool advance )
	{
		if ( advance )
		{
			// Keeps the previous timer value so this frame can detect crossing the midpoint.
			float timer = m_TransitionTimer;
			m_TransitionTimer += Time.deltaTime;
			if ( m_TransitionTimer > transitionTime )
			{
				m_TransitionTimer = transitionTime;
			}
			
			if (fadeIn || fadeOut)
			{
				m_FadeTimer+=Time.deltaTime;
				// Each fade spans half the transition, so the fade timer is clamped at half of
				// transitionTime.
				if (m_FadeTimer > transitionTime / 2)
				{
					m_FadeTimer = transitionTime / 2;
				}
				// For fadeOut, the fade reverses from fadeEnd back to fadeStart and restarts on
				// the frame the timer passes the midpoint, such as going past 0.5 when
				// transitionTime is 1.
				if (fadeOut && timer <= transitionTime / 2 && m_TransitionTimer > transitionTime / 2 )
				{
					m_FadeStart.x = fadeEnd;
					m_FadeGoal.x = fadeStart;
					m_FadeTimer = 0;
				}
			}
		}

		if ( m_TargetObject != null )
		{
			m_TransitionGoal = m_TargetObject.transform.position;
			m_TransitionGoal.z = HudConsumableAdder.DEPTH_MARGIN;
		}
		else if ( m_SceneTarget )
		{
			m_TempVector = Game.SceneCameraMain.WorldToScreenPoint( m_TargetTransform.position );
			m_TempVector = Game.HudCamera.ScreenToWorldPoint( m_TempVector );
			m_TransitionGoal = m_TempVector;
			m_TransitionGoal.z = HudConsumableAdder.DEPTH_MARGIN;
		}

		if ( m_HasTargetDepth )
		{
			m_TransitionGoal.z = m_TargetDepth;
		}

		m_MyTransform.position = Vector3.Lerp( m_TransitionStart, m_TransitionGoal, (m_TransitionTimer / transitionTime) );

		if ( scaling )
		{
			m_MyTransform.localScale = Vector3.Lerp( m_ScaleStart, m_ScaleGoal, (m_TransitionTimer / transitionTime) );
		}

		// Alpha is written only in the first half for fadeIn and in the second half for fadeOut;
		// otherwise it is left unchanged.
		if ( ( fadeIn && m_TransitionTimer < transitionTime / 2 ) || ( fadeOut && m_TransitionTimer > transitionTime / 2 ) )
		{
			Color color = m_Sprite.color;
			color.a = Vector3.Lerp( m_FadeStart, m_FadeGoal, (m_FadeTimer / (transitionTime / 2)) ).x;
			m_Sprite.color = color;
		}

		if ( VectorUtils.IsNearTargetPosition( m_MyTransform.position, m_TransitionGoal ) )
		{
			if ( looping )
			{
				// Restarts only on advancing frames, so the call made from Activate itself cannot
				// recurse.
				if ( advance )
				{
					Activate();
				}
			}
			else
			{
				m_Active = false;
			}
		}
	}
}
