/*
 * Drives a friends leaderboard menu through a small state machine held in m_ListState. Start sets
 * up the system-font labels and fits the login text to the login box. Update does a one-time setup
 * once the menu is positioned and shared assets are ready, picks WaitingToLogIn or SetFriends from
 * the Facebook login state, and starts the UpdateScoreboardFriends coroutine, which steps
 * FetchingData, SetFriends, InitList and LoadTopRanking towards ShowList one step per frame. Other
 * code reports friend fetching through the static FetchingFriends and FriendsAcquired setters,
 * which Update polls to move the list into fetching or back into setup. Appear and GoAway show or
 * hide the friends menu underneath and the shared hub elements along with this one.
 */
using System.Collections;
using System.Collections.Generic;
using static SocialNetworking;
using UnityEngine;

public class MenuScoreboardMain : MenuBase
{
    /// <summary>
    /// The countdown only runs in the FetchingData state while no fetch is in progress; it is set
    /// once when the coroutine starts, not each time the state switches into FetchingData.
    /// </summary>
    private const	float	DATA_LOAD_PAUSE		= 1.5f;			// (seconds) prevents data loading from bouncing back to loading screen too quickly

    private	const	float	ITEM_MARGIN_X		= 0.0f;			// (world space) margins trimmed from both sides of the texture for the width of the score item
    private const	float	ITEM_MARGIN_Y		= 26.0f;		// (world space) Leaderboard item margins, also applied top and bottom of texture
    private	const	float	ITEM_EXTRA_SPACE_Y	= 2.5f;			// (world space) The gap below each item, between items
    private	const	float	LIST_HEIGHT_DECREASE = 123.0f;  // (world space) Margins to account for arrow buttons

    [SerializeField] private GameObject		myScorePrefab;                  // Prefab (set as a new GameObject in scene) of leaderboard info for this players current score
    [SerializeField] private GameObject		rankingScorePrefab;             // Prefab of leaderboard item
    [SerializeField] private GameObject		rankingInvitePrefab;            // Prefab of invite item
    [SerializeField] private GameObject		loadingIcon;
    [SerializeField] private GameObject		askToLogin;
    [SerializeField] private tk2dUIScrollableArea friendsScrollingArea;    // tk2d scripts used for secondary scrolling areas
    [SerializeField] private GameObject		friendsListContent;             // List scrolling script
    [SerializeField] private GameObject		parentFriendsList;              // List buttons script
    [SerializeField] private GameObject 	parentListArea;
    [SerializeField] private GameObject		buttonUp;
    [SerializeField] private GameObject		buttonDown;
    [SerializeField] private GameObject 	buttonTopRank;
    [SerializeField] private GameObject 	buttonMyRank;
    [SerializeField] private tk2dTextMesh	textLoginDescription;
    [SerializeField] private tk2dTextMesh	textTopRank;
    [SerializeField] private tk2dTextMesh	textMyRank;
	[SerializeField] private SysFontText	textSysLoginDescription;
	[SerializeField] private SysFontText	textSysTopRank;
	[SerializeField] private SysFontText	textSysMyRank;
    private	Camera							m_OrthoCamera;
    private List<FriendWithScore>			m_InstalledFriends;				// Friends using the game
    private List<FacebookUser>				m_NotInstalledFriends;			// Friends not yet using the game
    private List<RankingItemPanel>			m_ScorePanels;                  // List of items on the leaderboard
    private List<RankingItemInvitePanel>	m_InvitePanels;                 // List of invite buttons on the leaderboard
    private FriendWithScore					m_MyScore;						// Information for this players leaderboard item
    private float							m_MyListPosition;				// Used for jumping to a current players item on the leaderboard
    /// <summary>
    /// Static, so code without a reference to this menu can report fetch progress through the
    /// setters; every instance reads the same values.
    /// </summary>
    private static bool						s_FetchingFriends		= false;
    private static bool						s_FriendsAcquired		= false;
    /// <summary>
    /// Only SwitchListState assigns this; Appear, Update and the coroutine all branch on it.
    /// </summary>
    private EFriendListState				m_ListState;
    private Transform						m_ScrollingAreaTransform;
    private float							m_MyScoreUpdateTimer;
    /// <summary>
    /// Set once the coroutine has run the SetFriends step, which stops Update from requesting
    /// SetFriends again while the list is shown; only the one-time setup in Update clears it.
    /// </summary>
    private	bool							m_FriendsInitialized;



    /// <summary>
    /// Write-only. Update reads the backing field to move WaitingToLogIn into FetchingData, and the
    /// coroutine waits for it to turn false before it leaves FetchingData.
    /// </summary>
    public static bool FetchingFriends
    {
        set { s_FetchingFriends = value; }
    }

    /// <summary>
    /// Write-only. Once it is true and fetching has finished, Update asks for a fresh SetFriends
    /// pass from ShowList if friends have not been set yet.
    /// </summary>
    public static bool FriendsAcquired
    {
        set { s_FriendsAcquired = value; }
    }

    protected override void Start()
    {
        base.Start();

        // Store the texts that are to be used
        string loginDescription	= TextData.GetText("TID_LEADERBOARD_LOGIN");
        string topRank = TextData.GetText("TID_LEADERBOARD_TOP_RANK");
        string myRank = TextData.GetText("TID_LEADERBOARD_MY_RANK");

		// Hide/deactivate the tk2d font text
		textLoginDescription.gameObject.SetActive(false);
		textTopRank.gameObject.SetActive(false);
		textMyRank.gameObject.SetActive(false);
        
		// Set the system font strings
		textSysLoginDescription.Text = loginDescription;
		textSysTopRank.Text = topRank;
		textSysMyRank.Text = myRank;
        
        // We want the bounds of the GameObject we are proccessing
        m_ScrollingAreaTransform	= parentListArea.gameObject.transform;
        // GameObject.Find returns null when no active object has this name, so GetComponent throws
        // here unless the scene contains CameraOrtho.
        GameObject orthoCamera		= GameObject.Find("CameraOrtho");
        m_OrthoCamera				= orthoCamera.GetComponent<Camera>();

        //----------------------------------------------------------------
        // Work out the font clipping size so this fits inside the box
        Bounds bounds = BoundsUtils.GetBounds(askToLogin);

        // Get the screen rectangle of the bounds
        Rect rect = BoundsUtils.BoundsToScreenRect(bounds, m_OrthoCamera);
        
		// Leaves 16% of the login box width as padding; for example, a 500-pixel-wide box gives
		// 420 pixels for the text.
		float width = rect.width * (1f - 0.16f);

		// Rounds halves away from zero before converting to int, so 420.5 becomes 421 and not the
		// banker's-rounded 420.
		int intWidth = (int)System.Math.Round(width, 0, System.MidpointRounding.AwayFromZero);

		textSysLoginDescription.MaxWidthPixels = intWidth;
    }

    protected override void Update()
    {
        // One-time setup guarded by m_Initialized. It waits until the menu has been positioned and
        // the shared assets report that they are initialized.
        if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized)
        {
            m_FriendsInitialized	= false;
            askToLogin.SetActive(true);
            loadingIcon.SetActive(false);
            m_ScorePanels			= new List<RankingItemPanel>();
            m_InvitePanels			= new List<RankingItemInvitePanel>();
            m_InstalledFriends		= new List<FriendWithScore>();
            m_NotInstalledFriends	= new List<FacebookUser>();
            parentFriendsList.SetActive(false);
            buttonTopRank.SetActive(false);
            buttonMyRank.SetActive(false);

            // A logged-in player skips the login prompt and goes straight to building the list;
            // otherwise the prompt stays up until a fetch is reported.
            if (FB.IsLoggedIn)
            {
                SwitchListState(EFriendListState.SetFriends);
            }
            else
            {
                SwitchListState(EFriendListState.WaitingToLogIn);
            }
    

            // Started by name, so the string must match the coroutine method name exactly.
            StartCoroutine("UpdateScoreboardFriends");
            
            m_Initialized = true;
        }

        if (m_Initialized)
        {
            if (s_FetchingFriends && m_ListState == EFriendListState.WaitingToLogIn)
            {
                SwitchListState(EFriendListState.FetchingData);
            }

            // Asks for a rebuild when a fetch has finished after the list was already shown
            // without friends being set.
            if (FB.IsLoggedIn && s_FriendsAcquired && !s_FetchingFriends && !m_FriendsInitialized && m_ListState == EFriendListState.ShowList)
            {
                SwitchListState(EFriendListState.SetFriends);
            }
        }

        base.Update();
    }

    public override bool Appear(EMenuDirection fromDirection, bool instant)
    {
        bool appearStarted = base.Appear(fromDirection, instant);

        if (appearStarted)
        {
            // The friend list is underneath the score board.
            menuHub.MenuScoreboardFriends.Appear(fromDirection, instant);
            menuHub.TextStripes.SetActive(false);
            menuHub.ShipTapArea.SetActive(false);

            // The list and rank buttons are only shown on appear once ShowList has been reached;
            // the rank buttons need at least two score panels.
            if (m_ListState == EFriendListState.ShowList)
            {
                if (!parentFriendsList.activeSelf)
                {
                    parentFriendsList.SetActive(true);
                }

                buttonTopRank.SetActive(m_ScorePanels.Count > 1);
                buttonMyRank.SetActive(m_ScorePanels.Count > 1);
                
                // Jump to top
                OnTopRank();
            }
        }

        return appearStarted;
    }

    public override bool GoAway(ESwipeDirection toDirection, bool instant)
    {
        bool goAwayStarted = base.GoAway(toDirection, instant);
        
        if (goAwayStarted)
        {
            // The friend list is underneath the score board.
            menuHub.MenuScoreboardFriends.GoAway(toDirection, instant);
            menuHub.TextStripes.SetActive(true);
            menuHub.ShipTapArea.SetActive(true);

        }

        return goAwayStarted;
    }

    /// <summary>
    /// Converts the screen point to world space with the ortho camera and checks whether the list
    /// centre lies within half the tuned area size of that point, which is the same as the point
    /// lying inside a rectangle centred on the list. For example, with a width of 400 the x values
    /// can be at most 200 apart. Returns false whenever the list is hidden.
    /// </summary>
    public bool IsInsideList(Vector3 screenPoint)
    {
        if (!parentFriendsList.activeSelf)
        {
            return false;
        }
        
        m_TempVector = m_OrthoCamera.ScreenToWorldPoint(screenPoint);
        
        Vector3 listPos = m_ScrollingAreaTransform.position;
        
        float halfWidth = Tuner.LeaderboardAreaWidth / 2.0f;
        float halfHeight = Tuner.LeaderboardAreaHeight / 2.0f;
        
        if (listPos.x >= (m_TempVector.x - halfWidth) &&
            listPos.x <= (m_TempVector.x + halfWidth) &&
            listPos.y >= (m_TempVector.y - halfHeight) &&
            listPos.y <= (m_TempVector.y + halfHeight))
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Every switch clears the swipe lock and shows both arrow buttons. Only FetchingData and
    /// ShowList change any other visibility; the other states just record the new value.
    /// </summary>
    private void SwitchListState(EFriendListState state)
    {
        menuHub.SwipeLock = false;
        buttonUp.SetActive(true);
        buttonDown.SetActive(true);
        
        switch (state)
        {
            case EFriendListState.FetchingData:
                askToLogin.SetActive(false);
                break;
            case EFriendListState.ShowList:
                loadingIcon.SetActive(false);
                askToLogin.SetActive(false);
                
                // When another menu is current, the list stays hidden here, and Appear reveals it
                // later because the state is already ShowList.
                if (menuHub.CurrentMenu == EMenuType.ScoreBoardMain)
                {
                    parentFriendsList.SetActive(true);
                    buttonTopRank.SetActive(m_ScorePanels.Count > 1);
                    buttonMyRank.SetActive(m_ScorePanels.Count > 1);
                }
                break;

        }
        
        m_ListState = state;
    }

    public void SetFriends()
    {
    }

    public void InitScoreboardFriends()
    {
    }

    private bool IsLeaderboard()
    {
        return false;
    }

    private void OnLogIn()
    {
    }

    private void OnTopRank()
    {
        // Zero is the start of the scroll range, which is the top of the leaderboard.
        friendsScrollingArea.Value = 0.0f;
    }
    

    private void OnMyRank()
    {
        friendsScrollingArea.Value = m_MyListPosition;
    }
    
    private IEnumerator UpdateScoreboardFriends()
    {
        float dataLoadPauseTimer = DATA_LOAD_PAUSE;

        while (true)
        {
            // The state machine only steps while this object is active, IsLeaderboard() reports
            // true and the player is logged in; otherwise the loop just waits for the next frame.
            if (gameObject.activeSelf && IsLeaderboard() && FB.IsLoggedIn)
            {
                switch(m_ListState)
                {
                    case EFriendListState.FetchingData:
                    {
                        if (!s_FetchingFriends)
                        {
                            dataLoadPauseTimer -= Time.deltaTime;
                            
                            if (dataLoadPauseTimer <= 0.0f)
                            {
                                SwitchListState(EFriendListState.SetFriends);
                            }
                        }
                        break;
                    }
                    case EFriendListState.SetFriends:
                    {
                        // SetFriends, InitList and ShowList each take one pass of the loop, so
                        // getting from SetFriends to ShowList takes three frames.
                        SetFriends();
                        m_FriendsInitialized = true;
                        SwitchListState(EFriendListState.InitList);
                        break;
                    }
                    case EFriendListState.InitList:
                    {
                        InitScoreboardFriends();
                        SwitchListState(EFriendListState.ShowList);
                        break;
                    }
                    case EFriendListState.LoadTopRanking:
                    {
                        SwitchListState(EFriendListState.ShowList);
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
            }

            // Yielding WaitForEndOfFrame limits the machine to one state step per rendered frame.
            yield return new WaitForEndOfFrame();
        }
    }
}
