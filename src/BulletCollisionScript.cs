/*
 * Detects what a bullet hits on each physics step and applies the result. Init caches the
 * transform and, for player bullets, takes damage from the player's top or left weapon slot; for
 * enemy Interceptor bullets it finds the Interceptor on ParentObject. FixedUpdate sweeps along the
 * bullet's forward axis, with a sphere for player bullets and a ray for enemy bullets, and hands
 * any hit to CheckHit. Player bullets then test the manager enemy lists by position through
 * CheckSimpleHits. A hit that uses up the bullet deactivates its GameObject and disables the
 * component.
 */
using UnityEngine;
using System.Collections.Generic;


public class BulletCollisionScript : MonoBehaviour
{
   public enum EBulletOwner
   {
      Player			= 0,
      Enemy				= 1
   }

   public enum EBulletType
   {
      TopDrone			= 0,
      SideDrone			= 1,
      Interceptor		= 2,
   }

   [SerializeField] private LayerMask		collisionLayers	= 0;
   [SerializeField] private EBulletOwner	owner			= EBulletOwner.Player;
   [SerializeField] private EBulletType		type			= EBulletType.TopDrone;


   /// <summary>
   /// Half-width of the cube around a bullet that IsInsideHitArea tests: 5 units on each axis, or
   /// 7.5 when extended.
   /// </summary>
   private static float			PLAYER_BULLET_MARGIN	= 5.0f;

   private GameObject			      m_ParentObject;
   private Interceptor			      m_Interceptor;
   private WeaponScript			      m_ParentWeapon;
   private float				      m_Damage				= 0.0f;

   private Transform			      m_MyTransform;

   /// <summary>
   /// Widens the simple-hit cube by 1.5x. Init resets it to false, so FreeShooting has to be set
   /// after Init to take effect.
   /// </summary>
   private bool					      m_FreeShooting		= false;

   public GameObject				ParentObject			{ set { m_ParentObject = value; } }

   public bool					FreeShooting			{ set { m_FreeShooting = value; } }
   
   
   /// <summary>
   /// Must run before the bullet is enabled, because FixedUpdate reads m_MyTransform and, for
   /// player bullets, m_ParentWeapon. For Interceptor bullets, ParentObject must already be set.
   /// </summary>
   public void Init( )
   {
	  m_FreeShooting			= false;
	  m_MyTransform				= gameObject.transform;
	  
	  if( owner == EBulletOwner.Player )
	  {
		 switch( type )
		 {
		    case EBulletType.TopDrone:
			   m_ParentWeapon	= Game.PlayerManager.Player.GetWeaponScript( EWeaponSlot.Top );
			   break;
				   
		    case EBulletType.SideDrone:
			   m_ParentWeapon	= Game.PlayerManager.Player.GetWeaponScript( EWeaponSlot.Left );
			   break;
		 }
	  }

	  // Damage is read once here and kept. When no weapon is found it stays 0.
	  if( m_ParentWeapon != null )
	  {
		 m_Damage				= m_ParentWeapon.Damage;
	  }
	  
	  if( owner == EBulletOwner.Enemy )
	  {
		 switch( type )
		 {
		    case EBulletType.Interceptor:
			   m_Interceptor	= m_ParentObject.GetComponent<Interceptor>( );
			   break;
		 }
	  }

      // The component stays idle until whatever fires the bullet enables it again; Unity calls
      // FixedUpdate only on enabled components.
      enabled				= false;
   }

   private void FixedUpdate( )
   {
      if( gameObject.activeSelf == false || enabled == false )
      {
         return;
      }
	  
	  if( owner == EBulletOwner.Enemy )
	  {
		 if( type == EBulletType.Interceptor )
		 {
			// An interceptor's bullet lives only while its interceptor is in the Shoot state;
			// otherwise it is removed before any cast.
			if( m_Interceptor.State != Interceptor.EState.Shoot )
			{
		       gameObject.SetActive( false );
		       enabled		= false;
		   
		       return;		    
			}
		 }
	  }
	  
	  // Plasma sweeps a short, thick volume (12 long, radius 3) and other player weapons a long,
	  // thin one (28, radius 0.5). Enemy bullets use a plain 500-unit ray, so radius stays 0.
	  float length = 0.0f;
	  float radius = 0.0f;
	  switch( owner )
	  {
	     case EBulletOwner.Player:
	        if( m_ParentWeapon.WeaponType == EWeaponType.Plasma )
	        {
		       length		= 12.0f;
		       radius		= 3.0f;
	        }
	        else
	        {
		       length		= 28.0f;
		       radius		= 0.5f;
	        }
	        break;

	     case EBulletOwner.Enemy:
	        length			= 500.0f;
	        break;
	  }
	  
	  Vector3       start		= Vector3.zero;
	  Vector3      direction	= m_MyTransform.TransformDirection( Vector3.forward );

	  switch( owner )
	  {
		 case EBulletOwner.Player:
	        // Moving the start back by half the length centres the sweep on the bullet. For
	        // example, a plasma bullet at z=100 facing +z sweeps from z=94 to z=106.
	        start		    = m_MyTransform.position - ( direction * ( length / 2.0f ) );

	        RaycastHit hit;

	        if( Physics.SphereCast( start, radius, direction, out hit, length, collisionLayers ) )
	        {
		       CheckHit( hit );
	        }

		    // This runs whether or not the sphere cast hit. Enemy units are found here from the
		    // manager lists by position, not by the collision layers.
		    CheckSimpleHits( );
		    break;
		    
		 case EBulletOwner.Enemy:
	        start		    = m_MyTransform.position;

	        // Enemy rays start at the bullet itself and reach only forward.
	        if( Physics.Raycast( start, direction, out hit, length, collisionLayers ) )
	        {
		       CheckHit( hit );
	        }
		    break;
	  }
   }

   /// <summary>
   /// Player bullets stop with an explosion on pillars, weak points and roadblocks. They damage
   /// collectable Pickup obstacles and are used up only when AddDamage returns true; any other hit
   /// lets them fly on. Enemy bullets skip their own shooter and can destroy the player or flag
   /// obstacles to auto-destroy.
   /// </summary>
   private void CheckHit( RaycastHit hit )
   {
      GameObject hitObject = hit.transform.gameObject;

      if( hitObject == null || ( hitObject != null && hitObject.activeSelf == false ) )
      {
         return;
      }

      switch( owner )
      {
         case EBulletOwner.Player:
            if( hitObject.layer == LayerUtils.LAYER_ID_PILLAR || hitObject.layer == LayerUtils.LAYER_ID_PILLAR_WEAKPOINT || hitObject.layer == LayerUtils.LAYER_ID_ROADBLOCK )
            {
               Game.ParticleManager.PlayExplosionBullet( gameObject );
               Game.SoundManager.PlayBulletHit( );

               gameObject.SetActive( false );
               enabled		= false;
            }
			else
			{
			   if( hitObject.tag == LayerUtils.TAG_NAME_COLLECTABLE )
			   {
				  ObstacleScript obstacle = hitObject.GetComponent<ObstacleScript>( );

				  // The ObstacleScript may sit on the collider's parent, so one level up is also
				  // checked.
				  if( obstacle == null && hitObject.transform.parent != null )
				  {
					 obstacle = hitObject.transform.parent.GetComponent<ObstacleScript>( );
				  }

				  if( obstacle != null && obstacle.ObstacleType == EObstacleType.Pickup )
				  {
				     if( obstacle.AddDamage( m_Damage, false ) == true )
					 {
						gameObject.SetActive( false );
						enabled	= false;
			         }
				  }
			   }
			}
            break;

         case EBulletOwner.Enemy:
            // Enemy rays start at the shooter's bullet and can hit the shooter itself, so that hit
            // is ignored.
            if( hitObject == m_ParentObject )
            {
         	   break;
            }
         
	        switch( type )
	        {
		       case EBulletType.Interceptor:
			      if( m_Interceptor.State != Interceptor.EState.Shoot )
			      {
		             gameObject.SetActive( false );

					 return;					    
			      }
				  else
				  {
					 // Hits on objects farther along z than the interceptor are ignored, and the
					 // bullet stays active.
					 if( hitObject.transform.position.z > m_ParentObject.transform.position.z )
					 {
						return; 
					 }
				  }
		       break;
	        }

            if( hitObject.tag == LayerUtils.TAG_NAME_PLAYER )
            {
	           switch( type )
	           {
		          case EBulletType.Interceptor:
			         if( m_Interceptor.ValidTargetHit == true )
			         {
				        // The bullet is removed, and the interceptor stops shooting, only when
				        // SetDestroyed returns false. When it returns true, the bullet keeps
				        // going.
				        if( Game.PlayerManager.Player.SetDestroyed( m_Interceptor.ObstacleType.ToString( ) ) == false )
				        {
					       gameObject.SetActive( false );
				           m_Interceptor.StopShooting( );
				    
					       return;
			  	        }
			         }
			         break;
	           }
            }
			else if( hitObject.tag == LayerUtils.TAG_NAME_OBSTACLE )
			{
			   ObstacleScript obstacle = hitObject.GetComponent<ObstacleScript>( );

			   if( obstacle == null && hitObject.transform.parent != null )
			   {
				  obstacle = hitObject.transform.parent.GetComponent<ObstacleScript>( );
			   }
			
			   if( obstacle != null )
			   {
				  // Enemy fire does not deactivate the bullet here; it only marks destroyable
				  // obstacles for auto-destruction.
				  if( obstacle.CanBeDestroyed( ) )
				  {
				     obstacle.SetAutoDestroy( true );
				  }
			   }
			}
            break;
      }
   }

   /// <summary>
   /// Enemy lists are checked in a fixed order: cars, copters, thieves, front trains, back trains,
   /// chasers, interceptors. The first hit returns, so one bullet affects at most one enemy per
   /// step.
   /// </summary>
   private void CheckSimpleHits( )
   {
      if( owner == EBulletOwner.Player )
      {
		 List<Car> cars = Game.EnemyManager.ActiveCars;
		 for( int i = 0; i < cars.Count; i++ )
		 {
			if( CheckSimpleHit( cars[i] ) == true )
			{
			   return;
			}
		 }
		 
		 List<Copter> copters = Game.EnemyManager.ActiveCopters;
		 for( int i = 0; i < copters.Count; i++ )
		 {
			if( CheckSimpleHit( copters[i] ) == true )
			{
			   return;
			}
		 }
		 
		 List<CopterThief> copterThiefs = Game.PickupManager.ActiveThiefs;
		 for( int i = 0; i < copterThiefs.Count; i++ )
		 {
			if( CheckSimpleHit( copterThiefs[i] ) == true )
			{
			   return;
			}
		 }
		 
		 List<Train> trains = Game.EnemyManager.ActiveFrontTrains;
		 for( int i = 0; i < trains.Count; i++ )
		 {
			if( CheckSimpleHit( trains[i] ) == true )
			{
			   return;
			}
		 }

		 trains = Game.EnemyManager.ActiveBackTrains;
		 for( int i = 0; i < trains.Count; i++ )
		 {
			if( CheckSimpleHit( trains[i] ) == true )
			{
			   return;
			}
		 }
		 
		 List<Chaser> chasers = Game.EnemyManager.ActiveChasers;
		 for( int i = 0; i < chasers.Count; i++ )
		 {
			if( CheckSimpleHit( chasers[i] ) == true )
			{
			   return;
			}
		 }
		 
		 List<Interceptor> interceptors = Game.EnemyManager.ActiveInterceptors;
		 for( int i = 0; i < interceptors.Count; i++ )
		 {
			if( CheckSimpleHit( interceptors[i] ) == true )
			{
			   return;
			}
		 }
      }
   }

   /// <summary>
   /// Returns true whenever the bullet is used up. A valid target inside the hit cube takes damage.
   /// An invalid target inside the cube still stops the bullet, with only the explosion effect.
   /// Copter thieves are judged as copters, and overcharge makes every enemy valid.
   /// </summary>
   private bool CheckSimpleHit( ObstacleScript enemy )
   {      
      EObstacleType type = enemy.ObstacleType;

	  if( type == EObstacleType.CopterThief )
	  {
	     type = EObstacleType.Copter;
	  }

      bool targetObstacle = m_ParentWeapon.IsValidTarget( type );

      Vector3 bulletPosition = m_MyTransform.position;
      Vector3   enemyPosition = enemy.MyTransform.position;

	  // Over Charge
	  //
	  if( Game.PlayerManager.OverCharge == true )
	  {
		 targetObstacle = true;
	  }

	  if( targetObstacle == true )
      {
         if( IsInsideHitArea( bulletPosition, enemyPosition, m_FreeShooting ) == true )
         {
            // A true result is treated as a kill and reported to the mission manager; it also
            // tells the tutorial when a car is destroyed.
            if( enemy.AddDamage( m_Damage, true ) == true )
            {
               Game.MissionManager.EnemyKilled( enemy );
               
               if( Game.Tutorial.Active == true && type == EObstacleType.Car )
               {
                  Game.Tutorial.DestroyCar( );
               }
            }
            else
            {
               Game.ParticleManager.PlayExplosionBullet( gameObject );
               Game.SoundManager.PlayBulletHit( );
            }

            gameObject.SetActive( false );
            enabled		= false;

            return true;
         }
      }
      else
      {
         if( IsInsideHitArea( bulletPosition, enemyPosition, m_FreeShooting ) == true )
         {
            Game.ParticleManager.PlayExplosionBullet( gameObject );
            Game.SoundManager.PlayBulletHit( );

            gameObject.SetActive( false );
            enabled		= false;         

            return true;
         }
      }

      return false;
   }

   private bool IsInsideHitArea( Vector3 bulletPos, Vector3 enemyPos )
   {
      return IsInsideHitArea( bulletPos, enemyPos, false );
   }
   
   /// <summary>
   /// Inclusive axis-aligned cube test. With the bullet at (0,0,100) and margin 5, an enemy at
   /// (4,-3,104) is inside; one at z=106 is outside unless extended raises the margin to 7.5.
   /// </summary>
   private bool IsInsideHitArea( Vector3 bulletPos, Vector3 enemyPos, bool extended )
   {
      float    margin = PLAYER_BULLET_MARGIN;

      if( extended )
      {
         margin *= 1.5f;
      }

      if( enemyPos.z >= ( bulletPos.z - margin ) && enemyPos.z <= ( bulletPos.z + margin ) &&
          enemyPos.y >= ( bulletPos.y - margin ) && enemyPos.y <= ( bulletPos.y + margin ) &&
          enemyPos.x >= ( bulletPos.x - margin ) && enemyPos.x <= ( bulletPos.x + margin ) )
      {
         return true;
      }

      return false;
   }
}
