/*
 * Road block obstacle that takes its rise and approach curves and the ObstacleScript lifecycle
 * from its base class. Small blocks are shifted sideways when they spawn. A block removes itself
 * once it falls behind the camera. On return it unregisters from the enemy manager and goes back
 * to the pillar pool under its type.
 */
using UnityEngine;

public class Roadblock : ObstacleScript 
{
	[SerializeField]
	private ERoadBlockType roadBlockType;
	
	[SerializeField]
	private GameObject leftPart;

	[SerializeField]
	private GameObject rightPart;
	
	[SerializeField]
	private AnimationCurve approachCurve;
	
	[SerializeField]
	private AnimationCurve riseCurve;
	
	
	protected override bool Update ()
	{
		if( !base.Update() ) return false;
		// Removal happens once the block's world z reaches the camera's z plus the bottom destroy
		// offset.
		if( m_MyTransform.position.z <= Game.SceneCameraTransform.position.z + m_BottomDestroyPosZ )
		{
			SetRemove();
		}

		return true;
	}
	
	public override void ReturnObject ()
	{
		base.ReturnObject ();
		Game.EnemyManager.RemoveActiveRoadBlock( this );
		Game.PrefabPillars.ReturnRoadBlock( roadBlockType, gameObject );
	}

	public override void SetAutoDestroy ( bool immediate )
	{
		// Only the first call sets the timer. Later calls are ignored even when immediate, so a
		// pending 0.3 s delay cannot be cut short.
		if( m_AutoDestroy == false )
		{
			if( immediate )
				m_AutoDestroyTimer = 0;
			else
				m_AutoDestroyTimer = 0.3f;
			
			m_AutoDestroy = true;
		}
	}

	protected override void DestroyWithExplosion ()
	{
		base.DestroyWithExplosion ();
		Game.ParticleManager.PlayExplosionPillar( leftPart );
		Game.ParticleManager.PlayExplosionPillar( rightPart );
		Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);	
		SetRemove();
	}
	
	protected override void SetStartingPosition ()
	{		
		float x = 0f;
		// SmallLeft adds +7 to x and SmallRight adds -7; other types keep their spawn x. The
		// offset is added to the position, not assigned.
		switch(roadBlockType)
		{
		case ERoadBlockType.SmallLeft:
			x = 7f;
			break;
		case ERoadBlockType.SmallRight:
			x = -7f;
			break;
		}
		float y = 0f;
		
		Vector3 posMargin = new Vector3(x, y, 0);
		m_MyTransform.position += posMargin;
	}
	
	protected override void SetCurves ()
	{
		m_SelectedCurveX = null;
		m_SelectedCurveY = riseCurve;
		m_SelectedCurveZ = approachCurve;
	}
}
