/*
 * Sends a collected consumable's sprite from its on-screen position to a HUD target. Once the
 * sprite reports it is no longer active, the consumable is either stored in the ship inventory or
 * activated at once as a booster. Init builds six Adder records and one SpriteTransition pool per
 * consumable type. CollectConsumable maps the source point into HUD space, picks a target and
 * starts the sprite. UpdateTransitions polls each active Adder and applies the outcome.
 */
using UnityEngine;
using System.Collections.Generic;

public class HudConsumableAdder : MonoBehaviour
{
	public static float DEPTH_MARGIN = -105.0f;

	[SerializeField]
	private int poolCount;

	[SerializeField]
	private GameObject[] spritePrefabs;

	#region Private
	private GameObject[] sprites;

	private List<Adder> m_Transitions;
	private List<List<SpriteTransition>> m_SpriteList;

	private Vector3 m_TempVector;

	private bool m_Initialized;
	#endregion

	public void Init()
	{
		if ( !m_Initialized )
		{
			m_TempVector = new Vector3();

			m_Transitions = new List<Adder>();

			for ( int i = 0, c = 6; i < c; i++ )
			{
				Adder item = new Adder();
				item.active = false;

				m_Transitions.Add( item );
			}

			m_SpriteList = new List<List<SpriteTransition>>();
			
			// Pools are indexed by (int)EConsumableType, so spritePrefabs needs at least six
			// prefabs, one per type, in that order.
			for ( int i = 0; i < 6; i++ )
			{
				List<SpriteTransition> list = new List<SpriteTransition>();	

				for ( int j = 0; j < poolCount; j++ )
				{
					SpriteTransition spawn = ( (GameObject)Instantiate( spritePrefabs[i] ) ).GetComponent<SpriteTransition>();
					spawn.TargetDepth = DEPTH_MARGIN;
					list.Add( spawn );
				}

				m_SpriteList.Add( list );
			}

			m_Initialized = true;
		}
	}

	private void Update()
	{
		if ( !m_Initialized )
		{
			return;
		}

		UpdateTransitions();
	}

	private void UpdateTransitions()
	{
		for ( int i = 0; i < m_Transitions.Count; i++ )
		{
			Adder adder = m_Transitions[i];
		
			if ( adder.active )
			{
				// A sprite whose Active flag has dropped has finished; only then is the outcome
				// applied.
				if ( !adder.sprite.Active )
				{
					( (Component)adder.sprite ).gameObject.SetActive( false );

					EConsumableType type = adder.consumableType;

					Game.MissionManager.PowerUpCollected( type );
					
					if ( adder.isInventory )
					{
						ParticleSystem[] ps = Game.PrefabParticles.GetConsumableCollect();

						if ( ps != null )
						{
							// The collect effect is moved through its shared parent, and each
							// particle system gets a new random seed so that repeated bursts
							// differ.
							GameObject parent = ps[0].transform.parent.gameObject;

							parent.transform.position = adder.sprite.MyTransform.position;
							parent.gameObject.SetActive( true );

							for ( int j = 0; j < ps.Length; j++ )
							{
								ps[j].randomSeed = (uint)Random.Range( 0, int.MaxValue );
								ps[j].Play();
							}
						}

						SaveManager.AddShipConsumable( type );
						Game.PlayerManager.UpdateEquipSlots();
						Game.SoundManager.PlayAddToInventory();
					}
					else
					{
						Game.BoosterActivation.Activate( type );
					}

					Game.ScoreManager.AddScore( EObstacleType.Pickup, EScoreType.Collect );

					adder.active = false;

					// Adder is a struct, so the changed copy must be written back; otherwise the
					// entry would stay active and fire again every frame.
					m_Transitions[i] = adder;
				}
			}
		}
	}

	public void CollectConsumable( EConsumableType consumableType, Vector3 source )
	{
		PlayerScript player = Game.PlayerManager.Player;

		if ( player == null || player.gameObject == null )
		{
			return;
		}

		// The source is projected to screen space with the scene camera, then back into world
		// space with the HUD camera, and placed at the HUD depth.
		m_TempVector = Game.SceneCameraMain.WorldToScreenPoint( source );
		m_TempVector = Game.HudCamera.ScreenToWorldPoint( m_TempVector );
		m_TempVector.z = DEPTH_MARGIN;

		int max = SaveManager.PlayerShip.GetConsumableMax( consumableType );
		int now = SaveManager.PlayerShip.GetNumOfConsumable( consumableType );

		Adder adder = GetIdleAdder();
		SpriteTransition trans = GetIdleTransition( consumableType );
		
		// With a full inventory, the sprite gets the player as its target and later activates the
		// booster. Otherwise it targets the consumable's inventory slot.
		if ( now >= max )
		{
			trans.Init( player.gameObject, true );
			adder.isInventory = false;
		}
		else
		{
			int slotIndex = Game.PlayerManager.GetSlotIndex( consumableType );

			trans.Init( Game.PlayerManager.InventorySlot( slotIndex ) );
			adder.isInventory = true;
		}

		trans.Activate( m_TempVector );

		adder.sprite = trans;
		adder.consumableType = consumableType;
		adder.active = true;

		// GetIdleAdder returns a copy, so the filled copy is appended rather than stored in place,
		// and m_Transitions grows by one entry per collection.
		m_Transitions.Add( adder );
	}

	private Adder GetIdleAdder()
	{
		int minIndex = 0;

		for ( int i = 0; i < m_Transitions.Count; i++ )
		{
			if ( !m_Transitions[i].active )
			{
				minIndex = i;
				break;
			}
		}

		// When no entry is inactive, the search falls back to index 0.
		return m_Transitions[minIndex];
	}

	private SpriteTransition GetIdleTransition( EConsumableType type )
	{
		int consumableIndex = (int)type;

		for ( int i = 0; i < m_SpriteList[consumableIndex].Count; i++ )
		{
			if ( !m_SpriteList[consumableIndex][i].Active )
			{
				return m_SpriteList[consumableIndex][i];
			}
		}

		// When every pooled sprite of this type is in flight, the pool grows by one.
		SpriteTransition spawn = ( (GameObject)Instantiate( spritePrefabs[consumableIndex] ) ).GetComponent<SpriteTransition>();
		spawn.TargetDepth = DEPTH_MARGIN;
		m_SpriteList[consumableIndex].Add( spawn );
		return spawn;
	}

	private struct Adder
	{
		public SpriteTransition sprite;
		public EConsumableType consumableType;
		public bool isInventory;
		public bool active;
	}
}
