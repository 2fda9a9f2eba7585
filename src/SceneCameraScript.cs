/*
 * Drives the scene camera and keeps the background camera in step with it. In the level intro it
 * snaps once to the intro-front or gameplay pose. Outside the intro it eases a local position
 * offset and follows the player's Y rotation. While locked on, it turns toward a target and adds
 * the same Euler change to the background camera. The intro pan methods hand off to
 * CameraToCameraPan and replay the main camera's computed change on the background camera.
 */
using UnityEngine;

public class SceneCameraScript : MonoBehaviour
{
   [SerializeField] private Vector3	m_StartingRotation = Vector3.zero;


   private Transform  m_MyTransform;
   
   /// <summary>
   /// Local position captured at Start. Pan offsets are added to it each frame instead of
   /// accumulating.
   /// </summary>
   private Vector3	m_StartingPosition;
   /// <summary>
   /// Current pan offset. New pans start from it, so a pan cut off midway continues smoothly from
   /// where it stopped.
   /// </summary>
   private Vector3	m_PanChangeVector;
                        
   private Vector3	m_PanStartVector;
   private Vector3	m_PanGoalVector;
                     
   private float      m_PanTimer;
   private float      m_PanTime;
                     
   private bool       m_Panning					= false;
   /// <summary>
   /// Stays true until the first intro-phase frame places the camera; only Start sets it back to
   /// true.
   /// </summary>
   private bool       m_InitCamera				= true;

   private Vector3	m_RotationChange;
   private Vector3	m_RotationGoal;
   private Transform	m_TargetTransform;

   private bool		m_LockedOn					= false;

   /// <summary>
   /// Stays None unless the intro-front pose was used. IntroPanToFrontSide starts a main-camera pan
   /// only for Left or Right.
   /// </summary>
   private EIntroPanSide m_IntroPanSide			= EIntroPanSide.None;
   public EIntroPanSide	IntroPanSide			{ get { return m_IntroPanSide; } }

   public bool			LockedOn				{ get { return m_LockedOn; } }
   
   
   
   void Start()
   {
      m_MyTransform			= gameObject.transform;
      m_StartingPosition	= m_MyTransform.localPosition;

	  m_PanChangeVector		= Vector3.zero;

	  m_PanStartVector		= Vector3.zero;
	  m_PanGoalVector		= Vector3.zero;

      m_PanTimer			= 1.0f;
      m_PanTime				= 1.0f;

	  m_InitCamera			= true;
   }


   void Update()
   {
      if( Game.Entering || Game.Exiting )
      {
         return;
      }

	  if( Game.Level.IntroPhase )
      {
		 if( m_InitCamera )
		 {
			if( Game.Intro == true )
			{
			   m_MyTransform.position	= Game.SceneCameraIntroFront.transform.position;
			   m_MyTransform.rotation	= Game.SceneCameraIntroFront.transform.rotation;

			   Game.BackgroundCameraTransform.position	= Game.BackgroundCameraIntroFront.transform.position;
			   Game.BackgroundCameraTransform.rotation	= Game.BackgroundCameraIntroFront.transform.rotation;

			   // Range(1, 101) yields 1 to 100, so 50 or less picks Left half the time.
			   m_IntroPanSide = ( Random.Range( 1, 101 ) <= 50 ) ? EIntroPanSide.Left : EIntroPanSide.Right;
			}
			else
			{
			   m_MyTransform.position	= Game.SceneCameraGame.transform.position;
			   m_MyTransform.rotation	= Game.SceneCameraGame.transform.rotation;

			   Game.BackgroundCameraTransform.position	= Game.BackgroundCameraGame.transform.position;
			   Game.BackgroundCameraTransform.rotation	= Game.BackgroundCameraGame.transform.rotation;
			}
			
		    m_InitCamera = false;
		 }
      }
      else
      {
         // UpdatePanning rebuilds the rotation from the player's yaw. While locked on, the earlier
         // rotation is restored so UpdateLockedOn turns from it instead.
         Quaternion lockedRotation = m_MyTransform.rotation;

         UpdatePanning( );

         if( m_LockedOn == true )
         {
            m_MyTransform.rotation = lockedRotation;
         }
      }

	  // Lock-on is also applied during the intro phase and after the entry or exit guard.
	  if( m_LockedOn == true )
	  {
		 UpdateLockedOn( );
	  }
   }


   /// <summary>
   /// Clears only the flag; the current offset stays where it is.
   /// </summary>
   public void Reset( )
   {
      m_Panning		= false;
   }

   public void IntroPanToFrontSide( float time )
   {
	  switch( m_IntroPanSide )
	  {
		 case EIntroPanSide.Left:
			CameraToCameraPan.Use.StartCameraPan( Game.SceneCameraMain, Game.SceneCameraIntroFrontLeft, time );
			break;

		 case EIntroPanSide.Right:
			CameraToCameraPan.Use.StartCameraPan( Game.SceneCameraMain, Game.SceneCameraIntroFrontRight, time );
			break;
	  }
	  
	  // The change computed for the main camera is applied to the background camera over the same
	  // time.
	  Vector3 positionChange = CameraToCameraPan.Use.PositionChange;
	  Vector3 rotationChange = CameraToCameraPan.Use.RotationChange;
	  
	  CameraToCameraPan.Use.StartCameraPan( Game.BackgroundCamera, positionChange, rotationChange, time );
   }

   public void IntroPanToBack( float time )
   {
	  CameraToCameraPan.Use.StartCameraPan(	Game.SceneCameraMain, Game.SceneCameraIntroBack, time );

	  Vector3 positionChange = CameraToCameraPan.Use.PositionChange;
	  Vector3 rotationChange = CameraToCameraPan.Use.RotationChange;
	  
	  CameraToCameraPan.Use.StartCameraPan( Game.BackgroundCamera, positionChange, rotationChange, time );
   }

   public void IntroPanToNormal( float time )
   {
	  CameraToCameraPan.Use.StartCameraPan(	Game.SceneCameraMain, Game.SceneCameraGame, time );

	  Vector3 positionChange = CameraToCameraPan.Use.PositionChange;
	  Vector3 rotationChange = CameraToCameraPan.Use.RotationChange;
	  
	  CameraToCameraPan.Use.StartCameraPan( Game.BackgroundCamera, positionChange, rotationChange, time );
   }

   /// <summary>
   /// Level-change pans run for 0.5 s going in and 0.75 s going out; ResetPanning returns to a zero
   /// offset over 2 s.
   /// </summary>
   public void PanInLevelChange( )
   {
      m_Panning				= true;

      m_PanTimer			= 0.0f;
      m_PanTime				= 0.5f;

	  m_PanStartVector		= m_PanChangeVector;
      m_PanGoalVector		= GameSettings.CameraPanInLevelChange;
   }

   public void PanOutLevelChange( )
   {
      m_Panning				= true;

      m_PanTimer			= 0.0f;
      m_PanTime				= 0.75f;

	  m_PanStartVector		= m_PanChangeVector;
      m_PanGoalVector		= GameSettings.CameraPanOutLevelChange;
   }

   public void ResetPanning( )
   {
      m_Panning				= true;

      m_PanTimer			= 0.0f;
      m_PanTime				= 2.0f;

	  m_PanStartVector		= m_PanChangeVector;
      m_PanGoalVector		= Vector3.zero;
   }

   
   public void SetLockedOn( GameObject target )
   {
	  m_TargetTransform		= target.transform;
      m_LockedOn			= true;
   }

   public void FreeLockedOn( )
   {
      m_LockedOn			= false;
   }

   /// <summary>
   /// The Euler difference from before to after LookRotation is added to the background camera's
   /// angles. A wrap from 359 to 1 gives -358, which Quaternion.Euler treats the same as +2.
   /// </summary>
   private void UpdateLockedOn( )
   {
	  // Make the camera rotation look towards the target
	  //			
	  m_RotationGoal			= ( m_TargetTransform.position - m_MyTransform.position );

	  // Record the current rotation in degrees.
	  //
	  Vector3 current	 		= m_MyTransform.rotation.eulerAngles;

	  // Set the camera's rotation to look towards the target.
	  //
	  m_MyTransform.rotation	= Quaternion.LookRotation( m_RotationGoal );

	  // Calculate the change, in degree's, now.
	  //
	  Vector3 now	   		 	= m_MyTransform.rotation.eulerAngles;

	  // Build a change vector from the rotation.
	  //
	  m_RotationChange			= now - current;

	  // Add the rotation to the background to simulate a deeper paralax affect on the background.
	  //
	  Vector3 color 			= Game.BackgroundCameraTransform.rotation.eulerAngles + m_RotationChange;
	  Game.BackgroundCameraTransform.rotation = Quaternion.Euler( color );
   }
   
   /// <summary>
   /// The timer is clamped to m_PanTime, so the last frame lands exactly on the goal and the
   /// equality check ends the pan. With PanTime 0.5 and a timer of 0.3, the offset is 60% of the
   /// way from start to goal.
   /// </summary>
   private void UpdatePanning( )
   {
      if( m_Panning == true )
      {
         if( m_PanTimer < m_PanTime )
         {
            m_PanTimer += Time.deltaTime;

            if( m_PanTimer > m_PanTime )
            {
               m_PanTimer = m_PanTime;
            }
         }

         m_PanChangeVector		= Vector3.Lerp( m_PanStartVector, m_PanGoalVector, ( m_PanTimer / m_PanTime ) );

         m_MyTransform.localPosition	= m_StartingPosition + m_PanChangeVector;

         if( m_PanTimer == m_PanTime )
         {
            m_Panning = false;
         }
	  }

	  if( Game.PlayerManager.Player )
	  {
		// The rotation is rebuilt every frame from the starting rotation plus the player's Y, so
		// it never accumulates. The background gets the same yaw when background objects are
		// enabled.
		m_MyTransform.localRotation   = Quaternion.Euler( m_StartingRotation.x, m_StartingRotation.y + Game.PlayerManager.Player.GetRotationY( ), m_StartingRotation.z ); 

		if( Tuner.EnableBackgroundObjects )
		{
		   Game.SceneBackground.ApplyCameraRotation( 0.0f, Game.PlayerManager.Player.GetRotationY( ), 0.0f );
		}
	  }
   }
}
