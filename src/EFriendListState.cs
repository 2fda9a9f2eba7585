using UnityEngine;

/// <summary>
/// Friend list states in declared order, from WaitingToLogIn (0) to ShowList (6).
/// </summary>
public enum EFriendListState
{
	WaitingToLogIn,
	FetchingData,
	SetFriends,
	InitList,

	LoadMyRanking,
	LoadTopRanking,

	ShowList
}
