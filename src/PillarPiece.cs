/*
 * Moves a pillar piece up or down from where it stood at activation, offsetting its local y by a
 * curve sampled over speed-scaled time. Updates stop while the game is paused.
 */
using UnityEngine;

public class PillarPiece : MonoBehaviour 
{
	[SerializeField]
	private EPillarType pillarType;

	[SerializeField]
	private AnimationCurve m_AnimationCurveX;

	private Transform m_MyTransform;

	private Vector3 m_StartPos;
	private Vector3 m_TempVector;

	private float m_CurveTimer;

	private bool m_Active;
	
	void Start () 
	{
		m_MyTransform = gameObject.transform;
		m_Active = false;
	}

	public void Reset()
	{
		m_Active = false;
	}

	public void SetActive()
	{
		// The start position is taken at each activation, so the curve offsets are relative to
		// wherever the piece is then. This relies on Start having already cached the transform.
		m_StartPos = m_MyTransform.localPosition;
		m_CurveTimer = 0f;
		m_Active = true;
	}
	
	void Update () 
	{
		if( !CanUpdate() )
			return; 

		if( m_Active )
		{
			m_CurveTimer += Time.deltaTime * Game.SpeedManager.SpeedPercentage;
			m_TempVector = m_StartPos;

			float curve = m_AnimationCurveX.Evaluate( m_CurveTimer );
			// Middle and left pieces sink by the curve value and right pieces rise by it; any
			// other type stays at the start position.
			switch( pillarType )
			{
			case EPillarType.HorizontalMiddle:
				m_TempVector.y -= curve; 
				break;
			case EPillarType.HorizontalLeft:
				m_TempVector.y -= curve; 
				break;
			case EPillarType.HorizontalRight:
				m_TempVector.y += curve; 
				break;
			}
			m_MyTransform.localPosition = m_TempVector;
		} // if( m_Active )
	} // Update()

	private bool CanUpdate()
	{
		if( Game.Paused ) return false;
		return true;
	}
}
