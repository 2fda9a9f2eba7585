/*
 * Base class for a HUD distance readout whose visibility follows its state: SwitchState puts the
 * object on the hidden layer for Invalid and on the HUD layer for any other state.
 */
using UnityEngine;

public class HudDistanceBase : MonoBehaviour
{
	#region Public
	[SerializeField]
	protected EDistanceType distanceType;

	[SerializeField]
	protected tk2dTextMesh textMeters;

	[SerializeField]
	protected SysFontText textSysMeters;

	[SerializeField]
	protected HudCounter counter;

	[SerializeField]
	protected HudDistanceGroup distanceGroup;
	#endregion

	#region Protected
	protected EDistanceState m_State;

	protected bool m_Init = true;
	#endregion

	public EDistanceState State
	{
		get { return m_State; }
	}

	public virtual void Activate()
	{
		LayerUtils.SetLayerRecursively( gameObject, LayerUtils.LAYER_NAME_HUD );

		counter.SetValue( 0 );

		SwitchState( EDistanceState.Active );

		Hide();
	}

	public virtual void Init()
	{
		// m_Init starts true, so this setup runs once per instance. The unit label then comes from
		// the system-font text instead of the tk2d mesh.
		if ( m_Init )
		{
			textMeters.gameObject.SetActive( false );
			textSysMeters.Text = TextData.GetText( "TID_METERS_HUD" );

			m_Init = false;
		}
	}

	public virtual void Clear()
	{
		SwitchState( EDistanceState.Invalid );
	}

	public virtual void Hide()
	{
	}

	/// <summary>
	/// Returns false while Invalid, so an override can call the base and stop early.
	/// </summary>
	protected virtual bool Update()
	{
		if ( m_State == EDistanceState.Invalid )
		{
			return false;
		}

		UpdateDistance();

		return true;
	}

	protected virtual bool UpdateDistance()
	{
		if ( m_State == EDistanceState.Invalid )
		{
			return false;
		}

		return true;
	}

	protected virtual void SwitchState( EDistanceState state )
	{
		if ( state == EDistanceState.Invalid )
		{
			LayerUtils.SetLayerRecursively( gameObject, LayerUtils.LAYER_NAME_HIDDEN );
		}
		else
		{
			LayerUtils.SetLayerRecursively( gameObject, LayerUtils.LAYER_NAME_HUD );	
		}

		m_State = state;
	}
}
