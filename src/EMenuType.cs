using UnityEngine;

/// <summary>
/// Menu types. Invalid is 0, so an unset value reads as Invalid.
/// </summary>
public enum EMenuType
{
	Invalid,
	Play,
	Main,
	Options,
	ScoreBoardMain,
	ScoreBoardFriends
}
