using UnityEngine;

/// <summary>
/// Popup types, from Feedback (0) through BuyShip (20). Invalid comes last as 21, so the default
/// zero value is Feedback, not Invalid.
/// </summary>
public enum EPopupType
{
    Feedback,
    YesNo,
    BuyConfirmation,
    NoLives,
    RankingDetails,
    Pause,
    LevelUp,
	NewRecord,
	GameOver,
	Shop,
	FullLives,
	SelectWeapon,
	PerkUpgrade,
	LevelWarp,
	Resurrect,
	Info,
	DailyReward,
	PerkInfo,
	BuyPremium,
	BuyConsumable,
	BuyShip,
	Invalid
}
