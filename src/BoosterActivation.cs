/*
 * Plays a short pulse of a consumable's icon, growing and then shrinking, and applies that
 * consumable as a pickup when the pulse ends. Init instantiates one ConsumableIconLookup per
 * prefab, each holding one icon sprite placed at iconDepth. Activate picks the lookup that matches
 * the type, starts the pulse, and sets the speed shift, the sounds and the screen effect. Update
 * runs the two halves of the pulse, but not while the game is paused.
 */
using UnityEngine;

public class BoosterActivation : MonoBehaviour 
{
	private enum EScaleState
	{
		Increase	= 0,
		Decrease	= 1,
	}


	[SerializeField]
	private ConsumableIconLookup[] iconPrefabs;

	[SerializeField]
	private float startScale;

	[SerializeField]
	private float endScale;

	[SerializeField]
	private float iconDepth;

	#region Private
	private Vector3 m_StartScale;
	private Vector3 m_EndScale;

	private Vector3 m_ScaleVector1;
	private Vector3 m_ScaleVector2;

	private float m_ScaleTimer;

	private ConsumableIconLookup[] m_Icons;

	private GameObject m_ActiveIcon;
	private EConsumableType m_ActiveType;

	private int m_Index;

	private EScaleState m_ScaleState;

	private bool m_Active;
	#endregion

	public void Init()
	{
		m_StartScale = new Vector3( startScale, startScale, 1f );
		m_EndScale = new Vector3( endScale, endScale, 1f );

		int poolCount = iconPrefabs.Length;

		m_Icons = new ConsumableIconLookup[poolCount];

		for ( int i = 0; i < poolCount; i++ )
		{
			ConsumableIconLookup spawn = (ConsumableIconLookup)Instantiate( iconPrefabs[i] );

			spawn.ConsumableType = iconPrefabs[i].ConsumableType;
			spawn.Init( 1 );

			GameObject sprite = (GameObject)Instantiate( iconPrefabs[i].PrefabNormal );

			sprite.transform.position = new Vector3( 0f, 0f, iconDepth );

			spawn.SetIconNormal( 0, sprite );
			spawn.Reset();

			m_Icons[i] = spawn;
		}
	}

	public void Activate( EConsumableType type )
	{
		// A running activation is finished first: its icon goes back and its pickup is applied.
		if ( m_Active )
		{
			m_Icons[m_Index].Reset( m_ActiveIcon );
			Game.PlayerManager.ActivatePickup( m_ActiveType );
		}

		m_ActiveType = type;

		// If no lookup matches type, m_Index keeps its previous value, which is 0 before the first
		// activation.
		for ( int i = 0; i < m_Icons.Length; i++ )
		{
			if ( m_Icons[i].ConsumableType == type )
			{
				m_Index = i;
				break;
			}
		}

		m_ScaleTimer = 0f;

		m_ActiveIcon = m_Icons[m_Index].GetIconNormal();
		m_ActiveIcon.transform.localScale = m_StartScale;
		m_ActiveIcon.SetActive( true );

		m_ScaleVector1 = m_StartScale;
		m_ScaleVector2 = m_EndScale;
		m_ScaleState = EScaleState.Increase;
		m_Active = true;

		Game.SpeedManager.SetSpeedShift( ESpeedShift.BoosterActivation );

		Game.SoundManager.PlayAddToInventory();
		Game.SoundManager.SetSilentMusic( true );
		Game.PlayerManager.ActivateScreenEffect( EScreenEffect.BoosterActivation, true );
	}

	private void Update()
	{
		if ( !CanUpdate() )
		{
			return;
		}

		if ( !m_Active )
		{
			return;
		}

		// The whole activation time is split evenly between growing and shrinking; with
		// BoosterActivationTime 1, each half lasts 0.5 seconds.
		float boosterActivationTime = Tuner.BoosterActivationTime * 0.5f;

		// The clamp below sets the timer to exactly the half time, so this equality is reached on
		// the frame after a half ends, and the switch to the next half happens there.
		if ( m_ScaleTimer == boosterActivationTime )
		{
			m_ScaleTimer = 0f;

			if ( m_ScaleState == EScaleState.Increase )
			{
				m_ScaleVector1 = m_EndScale;
				m_ScaleVector2 = m_StartScale;
				m_ScaleState = EScaleState.Decrease;
			}
			else if ( m_ScaleState == EScaleState.Decrease )
			{
				m_Icons[m_Index].Reset( m_ActiveIcon );
				m_Active = false;

				// The pickup is applied only while a player exists. The icon is returned and the
				// screen effect is turned off either way.
				if ( Game.PlayerManager.Player != null )
				{
					Game.PlayerManager.ActivatePickup( m_ActiveType );
				}

				Game.PlayerManager.ActivateScreenEffect( EScreenEffect.BoosterActivation, false );
			}
		}
		else
		{
			// Dividing by Time.timeScale turns the scaled deltaTime back into real seconds, so the
			// pulse length does not follow changes to the time scale.
			m_ScaleTimer += Time.deltaTime * ( 1f / Time.timeScale );

			if ( m_ScaleTimer > boosterActivationTime )
			{
				m_ScaleTimer = boosterActivationTime;
			}

			float percent = m_ScaleTimer / boosterActivationTime;

			if ( m_ScaleState == EScaleState.Increase )
			{	
				m_ActiveIcon.transform.localScale = Vector3.Lerp( m_ScaleVector1, m_ScaleVector2, percent );
			}
			else if ( m_ScaleState == EScaleState.Decrease )
			{
				m_ActiveIcon.transform.localScale = Vector3.Lerp( m_ScaleVector1, m_ScaleVector2, percent );
			}
		}
	}

	private bool CanUpdate()
	{
		if ( Game.Paused )
		{
			return false;
		}

		return true;
	}
}
