using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuHub : MonoBehaviour
{
	#region members
	// **************************************************************************************************
	// **************************************************************************************************
	// ** MEMBERS
	// **************************************************************************************************
	// **************************************************************************************************
	#region member layout
	[SerializeField]	private SceneLoader				sceneLoader;
	[SerializeField]	private Camera					cameraSolidColor;
	[SerializeField]	private Camera					cameraOrtho;
	[SerializeField]	private Camera					cameraLaunchDust;
	[SerializeField]	private LayerMask				emptyLayers;
	[SerializeField]	private LayerMask				fadeLayers;
	[SerializeField]	private LayerMask				orthoLayers;
	[SerializeField]	private LayerMask				launchDustLayers;
	[SerializeField]	private SoundManager			soundManager;
	[SerializeField]	private PopupManager			popUpManager;
	[SerializeField]	private CharacterManager		characterManager;
	[SerializeField]	private DialogManager			dialogManager;
	[SerializeField]	private MenuInputHandler		inputHandler;
	[SerializeField]	private MenuTouchScript			touchScript;
	[SerializeField]	private GameObject				shipTapArea;

	[SerializeField]	private SharedAssets			sharedAssets;
	[SerializeField]	private PlayerShips				menuShips = null;
	[SerializeField]	private MenuBase[]				menus;
	[SerializeField]	private GameObject				buttonUp;
	[SerializeField]	private GameObject				buttonDown;
	[SerializeField]	private GameObject				buttonLeft;
	[SerializeField]	private GameObject				buttonRight;
	[SerializeField]	private ShipPerks				shipPerks;
	[SerializeField]	private LockedShipPerks			lockedShipPerks;
	[SerializeField]	private ShipConsumables			shipConsumables;
	[SerializeField]	private ShipBiography			shipBiography;
	[SerializeField]	private GameObject 				buttonPlay;
	[SerializeField]	private GameObject				buttonBuyShip;
	[SerializeField]	private GameObject				iconOrbBuyShip;
	[SerializeField]	private GameObject				iconCubeBuyShip;
	[SerializeField]	private GameObject				glowBuyShip;
	[SerializeField]	private GameObject				orbCounterMain;
	[SerializeField]	private GameObject				cubeCounterMain;
	[SerializeField]	private GameObject				orbCounterLite;
	[SerializeField]	private GameObject				cubeCounterLite;
	[SerializeField]	private GameObject				lifeCounter;
	[SerializeField]	private ParticleSystem[]		backgroundCubes;
                        private ParticleSystem.Particle[] m_BackgroundCubeParticles;

	[SerializeField]	private FloatingText			floatingTextAdd;
	[SerializeField]	private FloatingText			floatingTextRemove;

	[SerializeField]	private tk2dTextMesh			textMenuPlay;
	[SerializeField]	private tk2dTextMesh			textBuyShipTitle;
	[SerializeField]	private tk2dTextMesh			textBuyShipPrice;
	[SerializeField]	private tk2dTextMesh			textCurrentShipName;
	[SerializeField]	private SysFontText				textSysMenuPlay;
	[SerializeField]	private SysFontText				textSysBuyShipTitle;
	[SerializeField]	private SysFontText				textSysBuyShipPrice;
	[SerializeField]	private SysFontText				textSysCurrentShipName;

	[SerializeField]	private bool					debugSwipe = false;
	[SerializeField]	private bool					debugDelta = false;

						private GameObject				m_TextStripes;

						private EMenuType				m_CurrentMenu;
						private EShipEquipMode			m_ShipEquipMode;

						private static float			SHIP_TAP_WAIT_TIME = 0.05f;

						private bool					m_AddOrbs;
						private bool					m_RemoveOrbs;
						private int						m_OrbChangeValue;
						private bool					m_AddCubes;
						private bool					m_RemoveCubes;
						private int						m_CubeChangeValue;
						private bool					m_AddLives;
						private int						m_LifeChangeValue;
						private EShipHull				m_ShipTappedHull;
						private float					m_ShipTappedTimer;
						private bool					m_ShipTappedSound;
	
						private float					m_LaunchCountDown;
						/// <summary>
						/// The launch and fade flags below are set once and never cleared, because
						/// the hub is left by a scene load.
						/// </summary>
						private bool					m_SwipeLock = false;
						private bool					m_PressMenuDown = false;
						private bool					m_RaiseMenuUp = false;
						private bool					m_WaitingToGame;
						private bool					m_LaunchingShip;
						private bool					m_EnteringGame;
						private bool					m_GameFadeOut;
						private bool					m_Initialized;

						private Vector3					m_BackgroundColorStart;
						private Vector3					m_BackgroundColorEnd;
						private Vector3					m_BackgroundColorCurrent;
						
						private string					m_DebugInGameLoading;
	#endregion

	#region member getters/setters
	public bool LaunchingShip 
	{
		get { return m_LaunchingShip; }
	}

	public bool EnteringGame 
	{
		get { return m_EnteringGame; }
	}

	public bool GameFadeOut 
	{
		get { return m_GameFadeOut; }
	}

	// next options
	
	static private bool 			s_OpenLifeShop;
	public static bool NextOpenLifeShop
	{
		set { s_OpenLifeShop = value; }
	}

	static private bool	 			s_OpenPerkUpgrades;
	public static bool NextOpenPerkUpgrades
	{
		set { s_OpenPerkUpgrades = value; }
	}

	// generic access to managers
	
	public SoundManager SoundManager
	{
		get { return soundManager; }
	}
	
	public PopupManager PopUpManager
	{
		get { return popUpManager; }
	}
	
	public SharedAssets SharedAssets
	{
		get { return sharedAssets; }
	}

	public GameObject ShipTapArea
	{
		get { return shipTapArea; }
	}

	public PlayerShips MenuShips 
	{ 
		get { return menuShips; } 
	}

	public EMenuType CurrentMenu
	{
		get { return m_CurrentMenu; }
	}

	public EShipEquipMode ShipEquipMode
	{
		get { return m_ShipEquipMode; }
	}

	/// <summary>
	/// Swiplock external access.
	/// </summary>
	public bool SwipeLock
	{
		set { m_SwipeLock = value; }
		get { return m_SwipeLock; }
	}

	public bool PressMenuDown
	{
		set { m_PressMenuDown = value; }
	}

	public bool RaiseMenuUp
	{
		set { m_RaiseMenuUp = value; }
	}
	
	public GameObject TextStripes 
	{
		get { return m_TextStripes; }
	}

	/// <summary>
	/// Gets the MenuMain.
	/// </summary>
	public MenuMain MenuMain
	{
		get 
		{
			// The first menu with a matching type is returned. The cast yields null if that entry
			// is not a MenuMain.
			for(int i = 0; i < menus.Length ; i++)
			{
				if(menus[i].MenuType == EMenuType.Main)
				{
					return menus[i] as MenuMain;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Gets the MenultScoreboardFriends.
	/// </summary>
	public MenuBase MenuScoreboardFriends
	{
		get 
		{
			for(int i = 0; i < menus.Length ; i++)
			{
				if(menus[i].MenuType == EMenuType.ScoreBoardFriends)
				{
					return menus[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Gets the MenultScoreboardMain.
	/// </summary>
	public MenuScoreboardMain MenuScoreboardMain
	{
		get 
		{
			for(int i = 0; i < menus.Length ; i++)
			{
				if(menus[i].MenuType == EMenuType.ScoreBoardMain)
				{
					return menus[i] as MenuScoreboardMain;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Gets the first MenuLeaderboardList among the menus (it has no EMenuType), or null.
	/// </summary>
	public MenuLeaderboardList MenuLeaderboardList
	{
		get { return System.Array.Find(menus, m => m is MenuLeaderboardList) as MenuLeaderboardList; }
	}

	public ShipPerks ShipPerks
	{
		get { return shipPerks; }
	}
	
	public ShipConsumables ShipConsumables
	{
		get { return shipConsumables; }
	}

	public ShipBiography ShipBiography
	{
		get { return shipBiography; }
	}
	#endregion
	#endregion members

	#region unity
	// **************************************************************************************************
	// **************************************************************************************************
	// ** UNITY FUNCTIONS
	// **************************************************************************************************
	// **************************************************************************************************
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		floatingTextAdd.Init();
		floatingTextRemove.Init();

		// ensure you have no forced popups
		PopUp.ForcedPurchaseScreen = EPopupType.Invalid;

		// initialize vectors
		m_BackgroundColorStart		= new Vector3();
		m_BackgroundColorEnd		= new Vector3();
		m_BackgroundColorCurrent	= new Vector3();

		// initialize cube particles
		m_BackgroundCubeParticles = new ParticleSystem.Particle[100];

		// get text strip
		m_TextStripes = GameObject.Find("TextStripe");
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{	
		// initialize game data once all references are done
		if(!m_Initialized)
		{
			// check for final references before initializing game data 
			if(characterManager.Initialized && soundManager.Initialized && menuShips.Initialized)
			{		
				// initialize shared assets to download opponent data
				if(!sharedAssets.Initialized)
				{
					sharedAssets.Init();
				}

				// initialize game data once all assets are done downloading
				else
				{
					// initialize menus
					bool menusInitialized = true;
					// Any menu that is not yet initialized delays everything by at least one more
					// frame.
					for(int i = 0; i < menus.Length; i++)
					{
						if(!menus[i].Initialized)
						{
							menusInitialized = false;
							break;
						}
					}
	
					if(menusInitialized)
					{

						// initialize child items
						shipBiography.Init();
						shipConsumables.Init();
						lockedShipPerks.Init();

						// initialize text
						textMenuPlay.gameObject.SetActive(false);

						textBuyShipTitle.gameObject.SetActive(false);
						textBuyShipPrice.gameObject.SetActive(false);
						textCurrentShipName.gameObject.SetActive(false);

						// decide starting menu
						SwitchMenu(EMenuType.Main);

						// default lower ship equip UI
						m_ShipEquipMode = EShipEquipMode.Consumables;
						UpdateMenuElements();
						UpdateMenuText();
					
						// hide background cubes until launch
						for(int i = 0; i < backgroundCubes.Length; i++)
						{
							backgroundCubes[i].gameObject.SetActive(false);
						}
						
						//fade in screen
						m_DebugInGameLoading = string.Empty;
						if(Tuner.DebugInGameLoading)
						{
							// get the data
							m_DebugInGameLoading = MonoBehaviourSingletonPersistent<InGameLoadingWriter>.Instance.Data;
						}
						StartCoroutine(FadeToMenu());
						m_Initialized = true;
					}
				}
			}
		}

		// execute normal functionality when all data is ready
		else
		{
			// only parse input when no pop-ups are shown
			if(!popUpManager.Visible())
			{
				// check press down
				UpdatePressDown();
				UpdateRaiseUp();
				
				// check floating text
				UpdateFloatingText();
				
				// check ship tap timer
				if(m_ShipTappedTimer > 0.0f)
				{
					m_ShipTappedTimer -= Time.deltaTime;
					if(m_ShipTappedTimer <= 0.0f)
					{
						m_ShipTappedTimer = 0.0f;
						ExecuteShipTapped(false);
					}
				}
			}
			
			// check if play screen is the current menu
			if(m_CurrentMenu == EMenuType.Play)
			{
				if(m_LaunchingShip == false)
				{	
					// check for release
					if(inputHandler.IsReleased())
					{
						m_LaunchCountDown -= Time.deltaTime;
						if(m_LaunchCountDown <= 0.0f)
						{
							// check that the user has a life to play
							if(SaveManager.PlayerLives > 0)
							{
								// launch ship
								m_LaunchingShip = true;
								// Both coroutines are started by name so that SkipToGameFade can
								// stop LaunchSequence by name.
								StartCoroutine("LaunchSequence");
								StartCoroutine("FadeOutMenuBackground");
							}
							
							// oops - out of lives
							else
							{
								// instead of playing, go back to main menu
								for(int i = 0 ; i < menus.Length; i ++)
								{
									if(menus[i].MenuType == EMenuType.Play)
									{
										menus[i].GoAway(ESwipeDirection.Up);
									}
									else if(menus[i].MenuType == EMenuType.Main)
									{
										menus[i].Appear(EMenuDirection.Down);
									}
								}

								// cancel input press
								m_WaitingToGame = false;

								// restore the menu main
								SwitchMenu(EMenuType.Main);

								// we'll need to load a new scene now
								sharedAssets.ShowLoader();

								// open the lives pop up
								StartCoroutine(popUpManager.Show(EPopupType.NoLives));
							}
						}
					}
				}
			}

			// otherwise update menu stuff only if open and not waiting for response
			else if(s_OpenPerkUpgrades && m_CurrentMenu == EMenuType.Main &&  !popUpManager.Visible())
			{
				// auto-open perk menu for ship 
				s_OpenPerkUpgrades = false;
				m_ShipTappedSound = false;

				// execute
				ShipHull current = GetCurrentShip();		
				// Auto-opening perks goes through the same path as a tap, with no delay and an
				// instant zoom. It sets the expected hull itself, so the hull check passes.
				m_ShipTappedHull = current.HullType;
				ExecuteShipTapped(true);
			}
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		// collect garbage 
		if(Tuner.EnableGarbageCollection)
		{
			System.GC.Collect();
		}		
	}
	#endregion

	#region functions
	// **************************************************************************************************
	// **************************************************************************************************
	// ** FUNCTIONS
	// **************************************************************************************************
	// **************************************************************************************************
	private void StopFloatingText()
	{
		floatingTextAdd.Hide();
		floatingTextRemove.Hide();
	}
	#endregion

	#region added
	// **************************************************************************************************
	// **************************************************************************************************
	// ** ADDED FUNCTIONS
	// **************************************************************************************************
	// **************************************************************************************************
	public void AddOrbs(int value)
	{
		m_OrbChangeValue = value;
		m_AddOrbs = true;

		// perform additional operations like closing menus, determining state...
		MenuMain.UpdateStats();
	}

	public void RemoveOrbs(int value)
	{
		m_OrbChangeValue = value;
		m_RemoveOrbs = true;
		MenuMain.UpdateStats();
	}

	public void AddCubes(int value)
	{
		m_CubeChangeValue = value;
		m_AddCubes = true;
		MenuMain.UpdateStats();
	}

	public void RemoveCubes(int value)
	{
		m_CubeChangeValue = value;
		m_RemoveCubes = true;
		MenuMain.UpdateStats();
	}

	public void AddLives(int value)
	{
		m_LifeChangeValue = value;
		m_AddLives = true;
		MenuMain.UpdateStats();
	}

	public void RemoveLives(int value)
	{
		// doesn't produce floating number so no need for addional parameters
		MenuMain.UpdateStats();
	}

	/// <summary>
	/// Determines whether this instance is leaderboard.
	/// </summary>
	public bool IsLeaderboard()
	{
		return false;
	}
	#endregion

	#region actions
	// **************************************************************************************************
	// **************************************************************************************************
	// ** USER ACTIONS
	// **************************************************************************************************
	// **************************************************************************************************
	#region swipe
	/// <summary>
	/// Swipe the specified swipeDirection.
	/// </summary>
	/// <param name="swipeDirection">Swipe direction.</param>
	public void Swipe(ESwipeDirection swipeDirection, Vector3 screenPoint)
	{	
		#region debug
		if(debugSwipe)
		{
			Debug.Log("SWIPE: " + swipeDirection);
		}
		#endregion
		
		// check for lock
		if(m_SwipeLock)
			return;
		
		// check for launch sequence
		if(m_WaitingToGame || m_LaunchingShip || m_EnteringGame || m_GameFadeOut)
			return;	
		
		// check for popup
		if(popUpManager.Visible())
			return;

		// check ship screen
		if(m_ShipEquipMode == EShipEquipMode.Perks)
			return;
		
		// allow for armada ship scrolling to override other swipes
		if(m_CurrentMenu == EMenuType.Main)
		{
			if(swipeDirection == ESwipeDirection.Left || swipeDirection == ESwipeDirection.Right)
			{
				ScrollShips(swipeDirection);
				return;
			}
		}
		// only allow for ship scrolling on scoreboards main
		if(m_CurrentMenu == EMenuType.ScoreBoardMain)
		{
			// only do this when tapping outside of scoreboard
			if(MenuScoreboardMain.IsInsideList(screenPoint))
			{
				return;
			}
		}
		
		// translate swipe direction to menu direction			
		EMenuDirection menuDir = EMenuDirection.Count;
		// The menu direction is the opposite of the swipe direction. A swipe up pulls in the menu
		// that lies below, and so on.
		switch(swipeDirection)
		{
			case ESwipeDirection.Up:
				menuDir = EMenuDirection.Down;
			break;
			case ESwipeDirection.Down:
				menuDir = EMenuDirection.Up;
			break;
			case ESwipeDirection.Left:
				menuDir = EMenuDirection.Right;
			break;
			case ESwipeDirection.Right:
				menuDir = EMenuDirection.Left;
			break;
		}
		
		// get target
		EMenuType target = MenuFlowData.GetTarget(m_CurrentMenu, menuDir);
		
		// is there a valid target
		if(target != EMenuType.Invalid)
		{
			// make sure this target menu exists
			bool menuFound = false;
			for(int i = 0; i < menus.Length; i++)
			{
				if(menus[i].MenuType == target)
				{
					menuFound = true;
					break;
				}
			}
			
			// start the transition
			if(menuFound)
			{
				// dont let play on with no ship
				if(target == EMenuType.Play && !menuShips.IsPurchasedSelected())
					return;
				
				// tell all menus to transition based on the direction
				for(int i = 0; i < menus.Length; i++)
				{
					if(menus[i].MenuType == m_CurrentMenu)
					{
						menus[i].GoAway(swipeDirection);
					}
					else if(menus[i].MenuType == target)
					{
						menus[i].Appear(menuDir);
					}
				}
				
				// make sure that ships are only animating when going from main to play
				if(m_CurrentMenu == EMenuType.Main && target != EMenuType.Play)
				{
					menuShips.GoAway(swipeDirection);
				}
				else if(target == EMenuType.Main && m_CurrentMenu != EMenuType.Play)
				{
					menuShips.Appear(swipeDirection);
				}
				
				// signal change
				SwitchMenu(target);
			}
		}
	}
	#endregion

	#region delta
	public void DeltaX(float delta)
	{			
		#region debug
		if(debugDelta)
		{
			Debug.Log("Delta X: " + delta);
		}
		#endregion
	}
	
	public void DeltaY(float delta)
	{	
		#region debug
		if(debugDelta)
		{
			Debug.Log("Delta Y: " + delta);
		}
		#endregion
	}
	#endregion
		#region scroll ships
	/// <summary>
	/// Scrolls the ships.
	/// </summary>
	/// <param name="swipeDirection">Swipe direction.</param>
	private void ScrollShips(ESwipeDirection swipeDirection)
	{
		// tell ships to leave
		menuShips.GoAway(swipeDirection);
		
		// scroll the data in the proper direction
		switch(swipeDirection)
		{
		case ESwipeDirection.Left:
			ShipHullData.BrowseRight();
			break;
		case ESwipeDirection.Right:
			ShipHullData.BrowseLeft();
			break;										
		}
		
		// tell ship to appear again
		menuShips.Appear(swipeDirection);

		// update text on screen
		UpdateMenuElements();
		UpdateMenuText();

		// update perk screen
		ClosePerkScreen();
	}
	#endregion

	#region press down
	/// <summary>
	/// Updates the press down.
	/// </summary>
	private void UpdatePressDown()
	{
		// is the triger on?
		if(m_PressMenuDown)
		{
			// should be nothing happening still
			if(!m_SwipeLock && !m_WaitingToGame)
			{
				// every menu down but play menu which auto resets
				for(int i = 0; i < menus.Length; i++)
				{
					if(menus[i].MenuType != EMenuType.Play)
					{
						menus[i].PressDown();
					}
				}

				// generate down
				menuShips.PressDown();
			}
			
			// turn off trigger
			m_PressMenuDown = false;
		}
	}
	#endregion
	
	#region raise up
	/// <summary>
	/// Updates the raise up.
	/// </summary>
	private void UpdateRaiseUp()
	{
		// is the triger on?
		if(m_RaiseMenuUp)
		{
			// should be nothing happening still
			if(!m_SwipeLock)
			{
				// if no swipe is happening
				if(!touchScript.IsSwipeAlive())
				{
					// every menu up but play menu which auto resets
					for(int i = 0; i < menus.Length; i++)
					{
						if(menus[i].MenuType != EMenuType.Play)
						{
							menus[i].RaiseUp();
						}
					}

					// generate up
					menuShips.RaiseUp();
					
					// turn off trigger
					m_RaiseMenuUp = false;
				}
			}
			else
			{
				m_RaiseMenuUp = false;
			}
		}
	}
	#endregion

	#region floating text
	/// <summary>
	/// Updates the floating text.
	/// </summary>
	private void UpdateFloatingText()
	{
		// add orbs
		if(m_AddOrbs && m_CurrentMenu == EMenuType.Main)
		{	
			// prepare the string
			string displayValue = "+" + m_OrbChangeValue.ToString();
			
			// use context sensitive placement
			if(m_ShipEquipMode == EShipEquipMode.Perks)
			{
				floatingTextAdd.ShowText(displayValue, orbCounterLite, true);
			}
			else 
			{
				floatingTextAdd.ShowText(displayValue, orbCounterMain, true);
			}
			
			// shut off trigger
			m_AddOrbs = false;
		}
		
		// remove orbs
		if(m_RemoveOrbs && m_CurrentMenu == EMenuType.Main)
		{
			// prepare the string
			string displayValue = "-" + m_OrbChangeValue.ToString();
			
			// use context sensitive placement
			if(m_ShipEquipMode == EShipEquipMode.Perks)
			{
				floatingTextRemove.ShowText(displayValue, orbCounterLite, true);
			}
			else 
			{
				floatingTextRemove.ShowText(displayValue, orbCounterMain, true);
			}
			
			// shut off trigger
			m_RemoveOrbs = false;
		}
		
		// add cubes
		if(m_AddCubes && m_CurrentMenu == EMenuType.Main)
		{
			// prepare the string
			string displayValue = "+" + m_CubeChangeValue.ToString();

			if(m_ShipEquipMode == EShipEquipMode.Perks)
			{
				floatingTextAdd.ShowText(displayValue, cubeCounterLite, false, true);
			}
			else 
			{
				floatingTextAdd.ShowText(displayValue, cubeCounterMain, false, true);
			}
			
			// shut off trigger
			m_AddCubes = false;
		}
		
		// remove cubes
		if(m_RemoveCubes && m_CurrentMenu == EMenuType.Main)
		{
			// prepare the string
			string displayValue = "-" + m_CubeChangeValue.ToString();

			if(m_ShipEquipMode == EShipEquipMode.Perks)
			{
				floatingTextRemove.ShowText(displayValue, cubeCounterLite, false, true);
			}
			else 
			{
				floatingTextRemove.ShowText(displayValue, cubeCounterMain, false, true);
			}
			
			// shut off trigger
			m_RemoveCubes = false;
		}

		// add lives
		if(m_AddLives && m_CurrentMenu == EMenuType.Main)
		{
			// prepare the string
			string displayValue = "+" + m_LifeChangeValue.ToString();
			
			floatingTextAdd.ShowText(displayValue, lifeCounter);

			// shut off trigger
			m_AddLives = false;
		}
	}
	#endregion

	#region update menu elements
	/// <summary>
	/// Updates the menu elements.
	/// </summary>
	public void UpdateMenuElements()
	{
		UpdateMenuElements(false);
	}

	/// <summary>
	/// Updates the menu elements.
	/// </summary>
	public void UpdateMenuElements(bool instant)
	{
		// default menu triggers
		buttonPlay.SetActive(false);
		buttonBuyShip.SetActive(false);
		lockedShipPerks.Hide();
		shipConsumables.Hide();

		// gather data on current ship
		ShipHull current = GetCurrentShip();
		EPriceType priceType;

		// determine context sensitive menu
		switch(m_CurrentMenu)
		{
		case EMenuType.Main:
			
			// show play
			if(current.Purchased)
			{
				// update the play icons
				if(m_ShipEquipMode == EShipEquipMode.Perks)
				{
					shipPerks.Show(current, instant);
				}
				else if(m_ShipEquipMode == EShipEquipMode.Consumables)
				{
					shipConsumables.Show(current);
				}
				
				buttonPlay.SetActive(true);
				textSysMenuPlay.Text = TextData.GetText("TID_PLAY");
			}
			
			// show buy
			else
			{
				buttonBuyShip.SetActive(true);
				lockedShipPerks.Show(current);
				textSysBuyShipTitle.Text = TextData.GetText("TID_BUY");
				textSysBuyShipPrice.Text = current.Price.ToString();
			
				// update your ship-buying icons
				iconOrbBuyShip.SetActive(false);
				iconCubeBuyShip.SetActive(false);
				glowBuyShip.SetActive(false);
				
				priceType = current.PriceType;
				switch(priceType)
				{
					case EPriceType.Orbs:
					{
						iconOrbBuyShip.SetActive(true);
						// The glow marks an affordable ship. It uses the same comparison as
						// CanAffordShip.
						if(current.Price <= SaveManager.GetOrbs())
						{
							glowBuyShip.SetActive(true);
						}
					}
					break;
					
					case EPriceType.Cubes:
					{
						iconCubeBuyShip.SetActive(true);
						if(current.Price <= SaveManager.GetCubes())
						{
							glowBuyShip.SetActive(true);
						}
					}
					break;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Updates the menu text.
	/// </summary>
	public void UpdateMenuText()
	{		
		// get current ship
		ShipHull current = GetCurrentShip();
		
		textSysCurrentShipName.Text = TextData.GetText(current.Name);
		textSysCurrentShipName.gameObject.SetActive(true);
		
		// determine context sensitive menu
		switch(m_CurrentMenu)
		{
			// show hull name
			case EMenuType.Main:
			{
				// The ship name is hidden only in the perks view of an owned ship.
				if(current.Purchased && m_ShipEquipMode == EShipEquipMode.Perks)
				{
					textSysCurrentShipName.gameObject.SetActive(false);
				}
			}
			break;
		}
	}
	#endregion
	#endregion

	#region swiping buttons
	/// <summary>
	/// Raises the button up event.
	/// </summary>
	private void OnButtonUp()
	{
		// calculate target
		EMenuType target = MenuFlowData.GetTarget(m_CurrentMenu, EMenuDirection.Up);
				
		// inform menus
		for(int i = 0; i < menus.Length; i++)
		{
			if(menus[i].MenuType == m_CurrentMenu)
			{
				menus[i].GoAway(ESwipeDirection.Down);
			}
			else if(menus[i].MenuType == target)
			{
				menus[i].Appear(EMenuDirection.Up);
			}
		}

		// make sure that ships are only animating when going from main to play
		if(m_CurrentMenu == EMenuType.Main)
		{
			menuShips.GoAway(ESwipeDirection.Down);
		}
		else if(target == EMenuType.Main)
		{
			menuShips.Appear(ESwipeDirection.Down);
		}
				
		// update current
		SwitchMenu(target);
	}
	
	/// <summary>
	/// Raises the button down event.
	/// </summary>
	private void OnButtonDown()
	{				
		// calculate target
		EMenuType target = MenuFlowData.GetTarget(m_CurrentMenu, EMenuDirection.Down);
				
		// inform menus
		for(int i = 0; i < menus.Length; i++)
		{
			if(menus[i].MenuType == m_CurrentMenu)
			{
				menus[i].GoAway(ESwipeDirection.Up);
			}
			else if(menus[i].MenuType == target)
			{
				menus[i].Appear(EMenuDirection.Down);
			}
		}
		
		// make sure that ships are only animating when going from main to play
		if(m_CurrentMenu == EMenuType.Main)
		{
			menuShips.GoAway(ESwipeDirection.Up);
		}
		else if(target == EMenuType.Main)
		{
			menuShips.Appear(ESwipeDirection.Up);
		}
		
		// update current
		SwitchMenu(target);
	}
	
	/// <summary>
	/// Raises the button left event.
	/// </summary>
	private void OnButtonLeft()
	{
		if( m_CurrentMenu == EMenuType.Main )
		{
			ScrollShips( ESwipeDirection.Right );
		}
		else
		{
			EMenuType target = MenuFlowData.GetTarget(m_CurrentMenu, EMenuDirection.Left);
				
			// inform menus
			for(int i = 0; i < menus.Length; i++)
			{
				if(menus[i].MenuType == m_CurrentMenu)
				{
					menus[i].GoAway(ESwipeDirection.Right);
				}
				else if(menus[i].MenuType == target)
				{
					menus[i].Appear(EMenuDirection.Left);
				}
			}
				
			// update current
			SwitchMenu(target);
		}
	}
	
	/// <summary>
	/// Raises the button right event.
	/// </summary>
	private void OnButtonRight()
	{
		if( m_CurrentMenu == EMenuType.Main )
		{
			ScrollShips( ESwipeDirection.Left );
		}
		else
		{
			EMenuType target = MenuFlowData.GetTarget(m_CurrentMenu, EMenuDirection.Right);
				
			// inform menus
			for(int i = 0; i < menus.Length; i++)
			{
				if(menus[i].MenuType == m_CurrentMenu)
				{
					menus[i].GoAway(ESwipeDirection.Left);
				}
				else if(menus[i].MenuType == target)
				{
					menus[i].Appear(EMenuDirection.Right);
				}
			}
				
			// update current
			SwitchMenu(target);
		}
	}
	#endregion

	#region switch menu
	/// <summary>
	/// Switchs the menu.
	/// </summary>
	/// <param name="target">Target.</param>
	private void SwitchMenu(EMenuType target)
	{
		// make sure all buttons are jams
		buttonUp.SetActive(false);
		buttonDown.SetActive(false);
		buttonLeft.SetActive(false);
		buttonRight.SetActive(false);
		
		// menu buttons (play needs them off)
		if(target != EMenuType.Play)
		{	
			// only show if we are going to a legit target (not back to play)
			if(MenuFlowData.GetTarget(target, EMenuDirection.Up) != EMenuType.Invalid &&
				MenuFlowData.GetTarget(target, EMenuDirection.Up) != EMenuType.Play)
			{
				buttonUp.SetActive(true);
			}
			
			if(MenuFlowData.GetTarget(target, EMenuDirection.Down) != EMenuType.Invalid &&
				MenuFlowData.GetTarget(target, EMenuDirection.Down) != EMenuType.Play)
			{
				buttonDown.SetActive(true);
			}
			
			if(MenuFlowData.GetTarget(target, EMenuDirection.Left) != EMenuType.Invalid &&
				MenuFlowData.GetTarget(target, EMenuDirection.Left) != EMenuType.Play)
			{
				buttonLeft.SetActive(true);
			}
			
			if(MenuFlowData.GetTarget(target, EMenuDirection.Right) != EMenuType.Invalid &&
				MenuFlowData.GetTarget(target, EMenuDirection.Right) != EMenuType.Play)
			{
				buttonRight.SetActive(true);
			}
			
			// special ship browsing buttons when in the main menu
			if(target == EMenuType.Main)
			{
				buttonLeft.SetActive(true);
				buttonRight.SetActive(true);
			}
		}
		
		// update to the new menu - must happen after above checks
		m_CurrentMenu = target;
	}
	#endregion
	
	#region screen input
	/// <summary>
	/// Releases the screen.
	/// </summary>
	public void ScreenRelease()
	{
		// only trigger the game load from the play menu when nothing is running yet
		if(m_CurrentMenu == EMenuType.Play && !m_WaitingToGame && !m_LaunchingShip && !m_EnteringGame && !m_GameFadeOut)
		{
			m_WaitingToGame = true;
		}
	}

	/// <summary>
	/// Presses the screen.
	/// </summary>
	private void EnterPlayMenu()
	{
		// only check for playing game when you are on the main menu
		if(m_CurrentMenu == EMenuType.Main)
		{
			// make sure user has enough lives to play
			if(SaveManager.PlayerLives > 0)
			{				
				// work with menu
				for(int i = 0; i < menus.Length; i++)
				{
					if(menus[i].MenuType == EMenuType.Main)
					{
						menus[i].GoAway(ESwipeDirection.Down);
						break;
					}
				}
				
				SwitchMenu(EMenuType.Play);
				
				// allow some recovery time for the user to let go
				m_LaunchCountDown = 0.05f;
				
				// trigger the game load when player releases			
				m_WaitingToGame = true;
			}
			
			// out of lives
			else 
			{
				// we'll need to load something new
				sharedAssets.ShowLoader();
				
				// show the shop popup to buy some lives
				StartCoroutine(popUpManager.Show(EPopupType.NoLives));
			}
		}
	}
	#endregion

	#region buy ship
	public void BuyShip()
	{
		// get currently selected ship
		ShipHull ship = GetCurrentShip();
		
		// bring up a loading screen while shops open
		sharedAssets.ShowLoader();

		if(CanAffordShip())
		{
			// using Coroutine (at the Method) to Show Pop-up
			// and update ship purchased state.
			StartCoroutine(popUpManager.Show(EPopupType.SelectWeapon));
		}
		else
		{			
			// When the player cannot afford the ship, the shop opens with the price as context,
			// and the weapon selection is forced to follow the purchase. Start clears this forced
			// screen.
			PopUp.ForcedPurchaseScreen = EPopupType.SelectWeapon;
			switch(ship.PriceType)
			{
				case EPriceType.Orbs:
				{
					popUpManager.Shop.Open(ShopPopUp.ECategory.Orbs, ship.Price);
				}
				break;
				
				case EPriceType.Cubes:
				{
					popUpManager.Shop.Open(ShopPopUp.ECategory.Cubes, ship.Price);
				}
				break;
			}
		}	
	}
	
	public bool CanAffordShip()
	{
		// get currently selected ship
		ShipHull ship = GetCurrentShip();

		// check current balance
		switch(ship.PriceType)
		{
			case EPriceType.Orbs:
			{
				if(SaveManager.GetOrbs() >= ship.Price)
					return true;
			}
			break;
			
			case EPriceType.Cubes:
			{
				if(SaveManager.GetCubes() >= ship.Price)
					return true;
			}
			break;
		}
		
		// A price type other than orbs or cubes is never affordable.
		return false;
	}
	#endregion

	#region biography
	private void OpenShipBiography()
	{
		StartCoroutine("ShowShipBiography");
	}

	public void CloseShipBiography()
	{
		// play click sound
		soundManager.PlayClick();

		// close over a few frames instead
		StartCoroutine("HideShipBiography");
	}
	#endregion

	#region shop pop-ups
	private void OpenLifeShop()
	{
		// ensure that we can take some lives
		if(SaveManager.PlayerLives >= SaveManager.PlayerLivesMax)
		{
			// show al the lives are full popup
			StartCoroutine(popUpManager.Show(EPopupType.FullLives));
		}
		else
		{
			// make sure you have a screen on
			sharedAssets.ShowLoader();
			
			// rebuilding the shop that pops up
			popUpManager.Shop.Open(ShopPopUp.ECategory.Lives);
		}
	}

	private void OpenCubeShop()
	{
		// we'll need a screen on top of the hub
		sharedAssets.ShowLoader();
						
		// open the shop
		popUpManager.Shop.Open(ShopPopUp.ECategory.Cubes);
	}

	private void OpenOrbShop()
	{
		// we'll need a screen on top of the hub
		sharedAssets.ShowLoader();
						
		// open the shop
		popUpManager.Shop.Open(ShopPopUp.ECategory.Orbs);
	}
	#endregion credits
	private void OpenCredits()
	{
		StartCoroutine("FadeToCredits");
	}

	#region fades
	/// <summary>
	/// Fades to menu.
	/// </summary>
	/// <returns>The to menu.</returns>
	private IEnumerator FadeToMenu()
	{
		// wait for the scene to finish loading
		if(LoadingScreen.IsProgressShown() ) 
		{
			// The wait runs only when a progress loading screen is up, so a cold start skips it.
			// The 0.25 s pause that follows lets the newly loaded scene settle before the fade.
			while(!LoadingScreen.SceneLoaded)
			{
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(0.25f);
		}
		
		// start screen fade in - the fade tuner corrects for achievements fade as a result of end game coroutine
		BlackScreenFaderPopUp.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.Out));
		yield return new WaitForFixedUpdate();
				
		// turn on the text stripes now that the tunnel transition is green lit
		m_TextStripes.SetActive(true);
		
		// turn off the loading screen
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Disable();
		TextStripe.Menus = true;
		
		// start scroll on ships idle
		cameraOrtho.cullingMask = orthoLayers.value;
		cameraLaunchDust.cullingMask = launchDustLayers.value;
		
		// start the background music
		soundManager.PlayMusicMenus(0.0f);
		soundManager.SetFadeInMain();

		// and we can play it
		if(m_DebugInGameLoading != null && !m_DebugInGameLoading.Equals(string.Empty))
		{		
			// align to left and add debug text
			popUpManager.Info.SetAlignment(InfoPopUp.Alignment.Center);
			popUpManager.Info.SetText(m_DebugInGameLoading);
			
			// make sure to leave debug on screen after load
			StartCoroutine(popUpManager.Show(EPopupType.Info));
		}

		// do the daily quests here after memu is done loading
		MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.Activate();
	
		// if daily rewards are waiting start loader now
		if(MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.IsReward)
		{
			sharedAssets.ShowLoader();
			popUpManager.DailyReward.OpenPopUp();
		}
	
		// now load the next shop
		else if(s_OpenLifeShop)
		{					
			// open the shop
			popUpManager.Shop.Open(ShopPopUp.ECategory.Lives);

			//cancel the future event
			s_OpenLifeShop = false;	
		}

		// start screen fade in - the fade tuner corrects for achievements fade as a result of end game coroutine
		BlackScreenFaderPopUp.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.In));
		yield return new WaitForFixedUpdate();
	}

	/// <summary>
	/// Fades to the credits scene.
	/// </summary>
	/// <returns>The to credits.</returns>
	private IEnumerator FadeToCredits()
	{
		// hide touching buttons
		sharedAssets.BlockButtons(true);
		
		// wait a frame to make sure all life and orb touches are done
		yield return new WaitForFixedUpdate();
		
		// fade out the menu music
		soundManager.SetFadeOutMain(EMusicFade.Fast);
		
		// start screen fade out
		BlackScreenFaderPopUp.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.Out));
		yield return new WaitForFixedUpdate();

		// turn off the ship animations at the ortho level (need to see any UI)
		// also make sure to veil the dust clouds
		cameraOrtho.cullingMask = fadeLayers.value;
		cameraLaunchDust.cullingMask = emptyLayers.value;
		cameraSolidColor.gameObject.SetActive(false);
		yield return new WaitForFixedUpdate();
				
		// get ready to load
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Enable();
		// Show and SceneLoader assignment must wait until the loading screen reports ready after
		// Enable.
		while(!MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.IsReady())
		{
			yield return new WaitForFixedUpdate();
		}
		
		LoadingScreen.SceneLoader = sceneLoader;
		LoadingScreen.ShowProgress(false);
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Show();
		yield return new WaitForFixedUpdate();
		
		// start screen fade in - the fade tuner corrects for achievements fade as a result of end game coroutine
		BlackScreenFaderPopUp.SceneLoadFadeDuration();		
		yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.In));
		yield return new WaitForFixedUpdate();

		// when the screen is covered, trigger a load
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.StartLoading("Credits");
	}

	/// <summary>
	/// Fades to game.
	/// </summary>
	/// <returns>The to game.</returns>
	private IEnumerator FadeToGame()
	{
		// so long, menu - hello game intro
		m_EnteringGame = true;

		// and turn it off - we will turn it on in game
		TextStripe.Menus = false;
		
		// set the game intro so we know this is the intro level
		Game.Intro = true;
		
		// hide touching buttons
		sharedAssets.BlockButtons(true);
		
		// wait a frame to make sure all life and orb touches are done
		yield return new WaitForFixedUpdate();
		
		// ship is definitely launched because we called this - let's fade out
		if(!m_GameFadeOut)
		{
			m_GameFadeOut = true;

			// start screen fade out
			BlackScreenFaderPopUp.SceneLoadFadeDuration();
			yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.Out));
			yield return new WaitForFixedUpdate();
		}
		
		// furthemore, let's make sure the fade is done before showing new screen
		while(BlackScreenFaderPopUp.IsFading)
		{
			yield return new WaitForFixedUpdate();
		}
		
		// keep the text stripes on now that the tunnel transition is green lit
		m_TextStripes.SetActive(true);
		
		// make sure we stay awake during game!!
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// turn off the ship animations at the ortho level (need to see any UI)
		// also make sure to veil the dust clouds
		cameraOrtho.cullingMask = fadeLayers.value;
		cameraLaunchDust.cullingMask = emptyLayers.value;
		cameraSolidColor.gameObject.SetActive(false);
		yield return new WaitForFixedUpdate();
				
		// get ready to load
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Enable();
		while(!MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.IsReady())
		{
			yield return new WaitForFixedUpdate();
		}
		
		LoadingScreen.SceneLoader = sceneLoader;
		LoadingScreen.ShowProgress(true);
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Show();
		yield return new WaitForFixedUpdate();
		
		// start screen fade in - the fade tuner corrects for achievements fade as a result of end game coroutine
		BlackScreenFaderPopUp.SceneLoadFadeDuration();		
		yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.In));
		yield return new WaitForFixedUpdate();

		// when the screen is covered, trigger a load
		if(Tuner.DebugInGameLoading)
		{
			// reset the time every time you start loading
			MonoBehaviourSingletonPersistent<InGameLoadingWriter>.Instance.StartTime = System.DateTime.UtcNow;
		}
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.StartLoading("InGame");
	}
	#endregion
		#region ship launch
	/// <summary>
	/// Launchs the sequence.
	/// </summary>
	/// <returns>The sequence.</returns>
	private IEnumerator LaunchSequence()
	{
		// turn off any lives play
		if(backgroundCubes != null)
		{			
			// fizzle out cubes - oim
			for(int i = 0; i < backgroundCubes.Length; i++)
			{
				if(	backgroundCubes[i].gameObject.activeSelf)
				{
					// stop generating cubes for memory sake on older devices
					backgroundCubes[i].Stop();
					
					// limit particle lifetime
					int size = backgroundCubes[i].GetParticles(m_BackgroundCubeParticles);
					
					// catch most - they can take a while to turn over
					if(size > 0)
					{
						for(int j = 0; j < size; j++)
						{
							// Remaining life is capped at one second so that existing cubes clear
							// quickly after emission stops.
							if(m_BackgroundCubeParticles[j].lifetime > 1.0f)
							{
								m_BackgroundCubeParticles[j].lifetime = 1.0f;
							}
						}
					
						// put the particles back in
						backgroundCubes[i].SetParticles(m_BackgroundCubeParticles, size);
					}
				}
			}
		}
		
		// set up a timer to decide when to start fading to game
		float fadeOutTimer = Tuner.MenuShipLaunchRotationTime + Tuner.MenuShipLaunchMoveTime * 0.5f;
		
		yield return new WaitForFixedUpdate();
		
		// stop floating text
		StopFloatingText();
		yield return new WaitForFixedUpdate();
		
		// stop music so we can fade to game music
		soundManager.StopFadeInMain();
		soundManager.StopFadeOutMain();
		yield return new WaitForFixedUpdate();
				
		// update your totals the moment you launch the ship
		SaveManager.LoseLife();
		yield return new WaitForFixedUpdate();
	
		// configure going in to the game
		SaveManager.DecreseKaikuSwoopSessions();
		// This only refreshes the stats display. RemoveLives shows no floating number.
		RemoveLives(1);
		yield return new WaitForFixedUpdate();
			
		// update menu ship display
		menuShips.RaiseUp();		
		yield return new WaitForFixedUpdate();
	
		// play launch anim
		menuShips.StartShipLaunch();
		yield return new WaitForFixedUpdate();
				
		// kick the music for main screen and ship audio
		soundManager.SetFadeOutMain(EMusicFade.Fast);
		soundManager.PlayMusicMenuLaunch();
		yield return new WaitForFixedUpdate();
		
		// wait till the ship is done
		while(!menuShips.IsShipLaunched())
		{
			// m_GameFadeOut makes this fade start at most once. SkipToGameFade and FadeToGame also
			// read it, so that neither fades out a second time.
			if(!m_GameFadeOut)
			{
				//decrement timer
				fadeOutTimer -= Time.deltaTime;
				if(fadeOutTimer <= 0.0f)
				{
					// start the fade
					BlackScreenFaderPopUp.MenuLaunchFadeDuration();
					// This is not yielded on, so the ship launch keeps being polled while the
					// screen darkens.
					StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.Out));
					yield return new WaitForFixedUpdate();
			
					// mark for one time only use
					m_GameFadeOut = true;
				}
			}	
			
			yield return new WaitForFixedUpdate();
		}
		
		// start fade to game when ship is launched
		StartCoroutine("FadeToGame");
	}
	
	/// <summary>
	/// Fades the out menu background.
	/// </summary>
	/// <returns>The out menu background.</returns>
	private IEnumerator FadeOutMenuBackground()
	{
		// required paramters
		float timer  = 0.0f;
		// This is the full rotate-plus-move launch time. LaunchSequence starts the game fade at
		// rotation plus half the move time, so the background lerp is still running when the
		// screen goes dark.
		float maxTime = Tuner.MenuShipLaunchRotationTime + Tuner.MenuShipLaunchMoveTime;
		Color color  = cameraSolidColor.backgroundColor;

		// get the current color
		yield return new WaitForFixedUpdate();
		m_BackgroundColorStart.x = color.r;
		m_BackgroundColorStart.y = color.g;
		m_BackgroundColorStart.z = color.b;
		
		// and your background color
		yield return new WaitForFixedUpdate();
		m_BackgroundColorEnd  = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorGameBackground(1);
		// The colour data is divided by 255 here, so it is on a 0–255 scale while Color channels
		// are 0–1. For example, 128 becomes about 0.502.
		m_BackgroundColorEnd.x /= 255.0f;
		m_BackgroundColorEnd.y /= 255.0f;
		m_BackgroundColorEnd.z /= 255.0f;
		
		// color fade until timer runs out
		yield return new WaitForFixedUpdate();
		// Exits only when timer equals maxTime exactly; the clamp below guarantees that on the
		// frame after it is reached. If maxTime is zero, timer starts equal to it, so the loop
		// exits at once and the colour never changes.
		while(true)
		{	
			// exit
			if(timer == maxTime)
			{
				break;
			}
			
			// inrement
			timer += Time.deltaTime;
			// The clamp makes the last lerp land exactly on the end colour and lets the equality
			// test above end the loop. For example, with maxTime 1.5 and timer reaching 1.52, the
			// timer is set back to 1.5 and the lerp factor is 1.
			if(timer >= maxTime)
			{
				timer = maxTime;
			}
			
			// calculate and apply
			m_BackgroundColorCurrent = Vector3.Lerp(m_BackgroundColorStart, m_BackgroundColorEnd, timer/maxTime);				
			color.r = m_BackgroundColorCurrent.x;
			color.g = m_BackgroundColorCurrent.y;
			color.b = m_BackgroundColorCurrent.z;				
			cameraSolidColor.backgroundColor = color;

			// one frame increment
			yield return new WaitForFixedUpdate();
		}
	}
	#endregion
	#region ship biography
	/// <summary>
	/// Shows the ship biography.
	/// </summary>
	/// <returns>The ship biography.</returns>
	private IEnumerator ShowShipBiography()
	{	
		// must get ship before switching menu
		ShipHull ship = GetCurrentShip();
		
		// then switch
		for(int i = 0; i < menus.Length; i++)
		{
			// The current ship is read before the menu changes, as the comment above requires.
			if(menus[i].MenuType == EMenuType.Main)
			{
				menus[i].GoAway(ESwipeDirection.Down);
				break;
			}
		}

		// trigger transition to post
		menuShips.SetZooming(EShipZoomState.CloseUp);

		// open the biography panel
		shipBiography.Open(ship);
		
		// hide touching buttons
		sharedAssets.BlockButtons(true);
		
		// wait a frame to make sure all life and orb touches are done
		yield return new WaitForFixedUpdate();

		// main body
		while(menuShips.IsZooming())
		{
			// frame wait like, say, super veggie god
			yield return new WaitForFixedUpdate();
		}
	}
	
	/// <summary>
	/// Hides the ship biography.
	/// </summary>
	/// <returns>The ship biography.</returns>
	private IEnumerator HideShipBiography()
	{
		// show the main menu once per zoom
		bool showMainMenu = true;
		
		// trigger transition back
		menuShips.SetZooming(EShipZoomState.Normal);

		// close the panel
		shipBiography.Close();
		
		// main body
		while(menuShips.IsZooming())
		{
			// check for half way mark on zoom then show main menu
			if(showMainMenu && menuShips.IsHalfPastZoom())
			{
				// toggle back main
				for(int i = 0; i < menus.Length; i++)
				{
					if(menus[i].MenuType == EMenuType.Main)
					{
						menus[i].Appear(EMenuDirection.Up);
						break;
					}
				}
				
				// hide the biography
				shipBiography.Active = false;
				
				// only allow this once per zoom
				showMainMenu = false;
			}
			
			// frame wait like, say, super veggie god
			yield return new WaitForFixedUpdate();
		}
	}
	#endregion
	
	#region perks screen
	/// <summary>
	/// Closes the perk screen.
	/// </summary>
	private void ClosePerkScreen()
	{
		// if currently shown close it!
		if(m_ShipEquipMode == EShipEquipMode.Perks)
		{
			//  disable ship perks
			m_ShipEquipMode = EShipEquipMode.Consumables;
			// All ships are reset, not only the current one, because this runs during ship
			// scrolling after the selection has changed.
			menuShips.SetZoomingToAll(EShipZoomState.Normal);
			UpdateMenuElements();
			UpdateMenuText();
			
			// toggle back main
			for(int i = 0; i < menus.Length; i++)
			{
				if(menus[i].MenuType == EMenuType.Main)
				{
					menus[i].Appear(EMenuDirection.Up);
					break;
				}
			}
			
			// make bullets go away
			shipPerks.Hide();
		}
	}
	#endregion

	public void ShipTapped(bool clickSound)
	{
		ShipHull currentShip = GetCurrentShip();
		// The tap is deferred: Update counts this down and then calls ExecuteShipTapped. A new tap
		// restarts the wait.
		m_ShipTappedTimer = SHIP_TAP_WAIT_TIME;
		m_ShipTappedHull = currentShip.HullType;
		m_ShipTappedSound = clickSound;
	}

	private void ExecuteShipTapped(bool instantZoom)
	{
		ShipHull currentShip = GetCurrentShip();

		// see if const ship  focus has changed within wait time
		if(currentShip.HullType != m_ShipTappedHull)
		{
			return;
		}

		// only allow ship tapping on certain ships
		if(menuShips.CanBeTapped(currentShip.HullType) && currentShip.Purchased)
		{
			// change the menu state
			// close the post up and return to the menu if in perks
			switch(m_CurrentMenu)
			{
			case EMenuType.Main:
			{
				switch(m_ShipEquipMode)
				{
				case EShipEquipMode.Consumables:
				{
					// on perk screen
					m_ShipEquipMode = EShipEquipMode.Perks;
					
					// trigger transition to post
					menuShips.SetZooming(EShipZoomState.CloseUp, instantZoom);
					
					// hide swipe triggers
					buttonUp.SetActive(false);
					buttonDown.SetActive(false);
					buttonLeft.SetActive(false);
					buttonRight.SetActive(false);
				}
				break;

				case EShipEquipMode.Perks:
				{
					// return to consumable screen
					m_ShipEquipMode = EShipEquipMode.Consumables;
					
					// trigger transition to post
					menuShips.SetZoomingToAll(EShipZoomState.Normal, instantZoom);
					// SwitchMenu is called to restore the navigation buttons that were hidden when
					// entering perks.
					SwitchMenu(EMenuType.Main);
				}
				break;
				}

				// update menu
				UpdateMenuElements(instantZoom);
				UpdateMenuText();
				
				// toggle back main
				for(int i = 0; i < menus.Length; i++)
				{
					if(menus[i].MenuType == EMenuType.Main)
					{
						if(m_ShipEquipMode == EShipEquipMode.Consumables)
						{
							menus[i].Appear(EMenuDirection.Up, instantZoom);
						}
						else if(m_ShipEquipMode == EShipEquipMode.Perks)
						{
							menus[i].GoAway(ESwipeDirection.Down, instantZoom);
						}
					}
				}
				
				// make bullets go away
				if(m_ShipEquipMode == EShipEquipMode.Consumables)
				{
					shipPerks.Hide( instantZoom);
				}
				
				// audio
				if(m_ShipTappedSound)
				{
					SoundManager.PlayClick();
				}
			}
			break;
			}
		}
	}

	#region ? useless - but used by things?
	/// <summary>
	/// Gets the current ship.
	/// </summary>
	/// <returns>The current ship.</returns>
	public ShipHull GetCurrentShip()
	{
		// no spinner? just use what is currently selected
		EShipHull type = menuShips.CurrentHullType;
		
		// find only the current ship
		List<ShipHull> ships = SaveManager.PlayerShips;
		for(int i = 0; i < ships.Count; i++)
		{
			if(ships[i].HullType == type)
			{
				return ships[i];
			}
		}
		
		return null;
	}
	/// <summary>
	/// Gets the type of the current hull.
	/// </summary>
	/// <returns>The current hull type.</returns>
	public EShipHull GetCurrentHullType()
	{
		return menuShips.CurrentHullType;
	}
	#endregion

	#region launch shake
	public void SkipToGameFade()
	{
		// when the button is hit stop the heat shake then skip ahead to start fade
		if(!m_GameFadeOut)
		{
			// The string overload of StopCoroutine works only on coroutines started by name. That
			// is why LaunchSequence and FadeToGame use StartCoroutine with strings.
			StopCoroutine("LaunchSequence");
			StartCoroutine("FadeToGame");
			
			// bring music out
			soundManager.SetFadeOutSecondary(EMusicFade.VeryFast);
		}
	}	

	/// <summary>
	/// Launches the shake.
	/// </summary>
	public void LaunchShake()
	{
		// determine duration
		float duration = Tuner.MenuShipLaunchMoveTime * 0.85f;
		// Every axis gets the same amplitude. The shake lasts 85% of the move time: for example, a
		// 2.0 s move gives 1.7 s.
		float maxAmount = 2.5f;
		
		// set up shake vector
		Vector3 shake = new Vector3();
		shake.x = maxAmount;
		shake.y = maxAmount;
		shake.z = maxAmount;
		
		// apply to cameras
		iTween.ShakePosition(cameraOrtho.gameObject, shake, duration);
		iTween.ShakePosition(cameraLaunchDust.gameObject, shake, duration);	
	}	
	#endregion
}
