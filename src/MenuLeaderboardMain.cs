/*
 * Runs the main leaderboard menu through EFriendListState. Once the menu is positioned and shared
 * assets are ready, Update does one-time setup and picks SetFriends or WaitingToLogIn from the
 * login state. It then starts the UpdateLeaderboard coroutine. After that, Update reacts to the
 * static flags set from outside through FetchingFriends and FriendsAcquired. The coroutine moves
 * FetchingData to SetFriends to InitList to ShowList, but only while IsLeaderboard returns true.
 * SwitchListState keeps the loading icon matched to each state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static SocialNetworking;

public class MenuLeaderboardMain : MenuBase
{
	private const float DATA_LOAD_PAUSE = 1.5f;

	[SerializeField] private GameObject loadingIcon;
	[SerializeField] private GameObject askToLogin;
	[SerializeField] private GameObject buttonFriendsLeaderboard;
	[SerializeField] private RankingItemPanel myRanking;

	[SerializeField] private tk2dTextMesh textLoginDescription;
	[SerializeField] private SysFontText sysTextLoginDescription;
	[SerializeField] private tk2dTextMesh textFriendsLeaderboard;
	[SerializeField] private SysFontText sysTextFriendsLeaderboard;

	/// <summary>
	/// Static, so a value set through FetchingFriends is seen by every instance of this menu.
	/// </summary>
	private static bool s_FetchingFriends = false;

	private EFriendListState m_ListState;
	private float m_MyScoreUpdateTimer;
	private bool m_UpdateMyScore;
	private bool m_FriendsInitialized;

	private static bool s_FriendsAcquired;
	public static bool FetchingFriends { set { s_FetchingFriends = value; } }
	public static bool FriendsAcquired { set { s_FriendsAcquired = value; } }

	protected override void Start()
	{
		base.Start();

		textLoginDescription.gameObject.SetActive(false);
		sysTextLoginDescription.Text = TextData.GetText("TID_LEADERBOARD_LOGIN");

		textFriendsLeaderboard.gameObject.SetActive(false);
		sysTextFriendsLeaderboard.Text = TextData.GetText("TID_FRIENDS_LEADERBOARD");
	}

	protected override void Update()
	{
		if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized)
		{
			m_FriendsInitialized = false;

			askToLogin.SetActive(!FB.IsLoggedIn);
			myRanking.gameObject.SetActive(false);
			buttonFriendsLeaderboard.SetActive(false);

			if (FB.IsLoggedIn)
			{
				SwitchListState(EFriendListState.SetFriends);
			}

			else
			{
				SwitchListState(EFriendListState.WaitingToLogIn);
			}

			UpdateLoadingIcon();
			StartCoroutine("UpdateLeaderboard");
			m_Initialized = true;
		}

		if (m_Initialized)
		{
			// A fetch that starts while waiting for login moves the list to FetchingData, which
			// also hides the login prompt.
			if (s_FetchingFriends && m_ListState == EFriendListState.WaitingToLogIn)
			{
				SwitchListState(EFriendListState.FetchingData);
			}

			// Rebuilds the friend list once when friends arrive while the list is already showing.
			// m_FriendsInitialized prevents repeats; the coroutine sets it when SetFriends runs.
			if (FB.IsLoggedIn && s_FriendsAcquired && !s_FetchingFriends && !m_FriendsInitialized && m_ListState == EFriendListState.ShowList)
			{
				SwitchListState(EFriendListState.SetFriends);
			}

			// Counts the timer down by frame time and calls UpdateMyScore once when it reaches
			// zero. Clearing the flag stops it from repeating.
			if (m_UpdateMyScore)
			{
				m_MyScoreUpdateTimer -= Time.deltaTime;

				if (m_MyScoreUpdateTimer <= 0f)
				{
					UpdateMyScore();
					m_UpdateMyScore = false;
				}
			}
		}

		base.Update();
	}

	private void UpdateMyScore()
	{
	}

	private void SwitchListState(EFriendListState state)
	{
		switch (state)
		{
		case EFriendListState.FetchingData:
		{
			askToLogin.SetActive(false);
			break;
		}
		}

		m_ListState = state;
		UpdateLoadingIcon();
	}

	/// <summary>
	/// Shows the icon for the three loading states and hides it for every other state. The
	/// activeSelf check skips enabling an icon that is already on.
	/// </summary>
	private void UpdateLoadingIcon()
	{
		switch (m_ListState)
		{
		case EFriendListState.FetchingData:
		case EFriendListState.SetFriends:
		case EFriendListState.InitList:
		{
			if (!loadingIcon.activeSelf)
			{
				loadingIcon.SetActive(true);
			}
			break;
		}
		default:
		{
			loadingIcon.SetActive(false);
			break;
		}
		}
	}

	private bool IsLeaderboard()
	{
		return false;
	}

	private void OnLogIn()
	{
	}

	private IEnumerator UpdateLeaderboard()
	{
		float dataLoadPauseTimer = DATA_LOAD_PAUSE;

		while(true)
		{
			// Switch between either state depending on if we're on the global or friends leagues
			if (gameObject.activeSelf && IsLeaderboard() && FB.IsLoggedIn)
			{
				switch (m_ListState)
				{
				case EFriendListState.FetchingData:
				{
					if (!s_FetchingFriends)
					{
						// Once fetching has ended, this waits 1.5 seconds of frame time before
						// setting friends. The local timer is never reset, so a later fetch within
						// the same coroutine moves on at once.
						dataLoadPauseTimer -= Time.deltaTime;

						if (dataLoadPauseTimer <= 0f)
						{
							SwitchListState(EFriendListState.SetFriends);
						}
					}

					break;
				}
				case EFriendListState.SetFriends:
				{
					menuHub.MenuLeaderboardList.SetFriends();
					m_FriendsInitialized = true;
					SwitchListState(EFriendListState.InitList);
					break;
				}
				case EFriendListState.InitList:
				{
					menuHub.MenuLeaderboardList.InitLeaderboard();

					// Clean up any fonts that aren't needed after getting high score scale
					menuHub.SharedAssets.CleanUpFonts();

					// Set my score
					myRanking.SetInfo(menuHub.MenuLeaderboardList.MyScore);
					myRanking.gameObject.SetActive(true);

					buttonFriendsLeaderboard.SetActive(true);
					SwitchListState(EFriendListState.ShowList);
					break;
				}
				case EFriendListState.LoadTopRanking:
				{
					SwitchListState(EFriendListState.ShowList);
					break;
				}
				}
			}

			// Waits for the end of the frame, so the state machine advances at most one step per
			// frame.
			yield return new WaitForEndOfFrame();
		}
	}
}
