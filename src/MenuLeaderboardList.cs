/*
 * Holds the friend leaderboard list. On the first Update after being positioned, once shared
 * assets are ready, it creates empty panel and friend lists and hides the top-rank button. The
 * main leaderboard menu drives it by calling SetFriends, then InitLeaderboard, then reading
 * MyScore.
 */
using UnityEngine;
using System.Collections.Generic;
using static SocialNetworking;

public class MenuLeaderboardList : MenuBase
{
	private const float ITEM_MARGIN_X = 0f;
	private const float ITEM_MARGIN_Y = 22f;
	private const float LIST_HEIGHT_DECREASE = 154f;

	[SerializeField] private GameObject rankingScorePrefab;
	[SerializeField] private GameObject rankingInvitePrefab;

	[SerializeField] private tk2dUIScrollableArea scrollingList;
	[SerializeField] private GameObject listContent;
	[SerializeField] private GameObject buttonTopRank;

	private List<FriendWithScore> m_InstalledFriends;
	private List<FacebookUser> m_NotInstalledFriends;
	private List<RankingItemPanel> m_ScorePanels;
	private List<RankingItemInvitePanel> m_InvitePanels;
	private FriendWithScore m_MyScore;

	public FriendWithScore MyScore { get { return m_MyScore; } }

	protected override void Update()
	{
		// m_Initialized makes this setup run once. Until both conditions hold, the four lists stay
		// null.
		if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized) 
		{
			m_ScorePanels = new List<RankingItemPanel>();
			m_InvitePanels = new List<RankingItemInvitePanel>();
			m_InstalledFriends = new List<FriendWithScore>();
			m_NotInstalledFriends = new List<FacebookUser>();

			buttonTopRank.SetActive(false);

			m_Initialized = true;
		}

		base.Update();
	}

	public void SetFriends()
	{
	}

	public void InitLeaderboard()
	{
	}
}
