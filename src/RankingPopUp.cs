/*
 * Shows one friend's leaderboard entry: rank with an English ordinal suffix, name, score, and
 * profile picture. ShowPopUp stores the entry, fills the texts, builds a sprite from the friend's
 * profile texture or shows a placeholder, hides the action buttons, and moves the panel to the HUD
 * layer through Show. OnBack hides the panel and destroys the created sprite.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class RankingPopUp : PopUp
{
	[SerializeField]
	private GameObject iconItem;

	[SerializeField]
	private GameObject iconEmpty;

	[SerializeField]
	private GameObject buttonHeartActive;

	[SerializeField]
	private GameObject buttonHeartDisabled;

	[SerializeField]
	private GameObject buttonChallenge;

	[SerializeField]
	private tk2dTextMesh textRanking;

	[SerializeField]
	private tk2dTextMesh textName;

	[SerializeField]
	private tk2dTextMesh textScore;

	[SerializeField]
	private tk2dTextMesh textChallenge;

	/// <summary>
	/// The entry passed to the last ShowPopUp, read by SetDetails and SetProfileIcon.
	/// </summary>
	private FriendWithScore m_FriendData;

	/// <summary>
	/// Sprite created from the profile texture; it is owned by this popup and destroyed in Clear.
	/// </summary>
	private GameObject m_ProfileIcon;

	public void ShowPopUp(FriendWithScore friendWithScore)
	{
		m_FriendData = friendWithScore;
		SetDetails();
		SetProfileIcon();
		SetButtons();
		Show();
	}

	public override void Show()
	{
		LayerUtils.SetLayerRecursively(base.gameObject, LayerUtils.LAYER_NAME_HUD);
		base.Show();
	}

	private void Clear()
	{
		if (m_ProfileIcon != null)
		{
			Object.Destroy(m_ProfileIcon);
		}
	}

	private void SetDetails()
	{
		int position = m_FriendData.position;
		string text = position.ToString();
		// Positions ending in 11 to 13 take "th". Otherwise the last digit picks the suffix: for
		// example, 112 gives 112th, 23 gives 23rd, and 40 gives 40th.
		int lastTwoDigits = position % 100;
		int suffixKey = (lastTwoDigits >= 11 && lastTwoDigits <= 13) ? 0 : position % 10;
		switch (suffixKey)
		{
		case 1:
			text += "st";
			break;
		case 2:
			text += "nd";
			break;
		case 3:
			text += "rd";
			break;
		default:
			text += "th";
			break;
		}
		textRanking.text = text;
		textName.text = m_FriendData.friend.name;
		textScore.text = m_FriendData.score.ToString();
		textChallenge.text = TextData.GetText("TID_CHALLENGE");
	}

	/// <summary>
	/// The placeholder is shown only when the friend has no profile texture. Otherwise a sprite is
	/// built from the whole texture with its pivot at the centre.
	/// </summary>
	private void SetProfileIcon()
	{
		Texture2D profileImage = m_FriendData.friend.profileImage;
		iconEmpty.SetActive(false);
		if (profileImage == null)
		{
			iconEmpty.SetActive(true);
			return;
		}
		tk2dSpriteCollectionSize size = tk2dSpriteCollectionSize.Explicit(100f, 1024f);
		m_ProfileIcon = tk2dSprite.CreateFromTexture(profileImage, size, new Rect(0f, 0f, profileImage.width, profileImage.height), new Vector2((float)profileImage.width / 2f, (float)profileImage.height / 2f));
		m_ProfileIcon.transform.parent = iconItem.transform;
		m_ProfileIcon.transform.localPosition = Vector3.zero;
		// Placed 0.1 units toward the camera and enlarged by 1.3, then put on the HUD layer so it
		// renders with the panel.
		m_ProfileIcon.transform.localPosition += Vector3.back * 0.1f;
		m_ProfileIcon.transform.localScale *= 1.3f;
		m_ProfileIcon.name = "ranking_icon_big_" + m_FriendData.friend.name;
		m_ProfileIcon.layer = LayerUtils.LAYER_ID_HUD;
	}

	/// <summary>
	/// All three action buttons are hidden for every entry.
	/// </summary>
	private void SetButtons()
	{
		buttonHeartActive.SetActive(false);
		buttonHeartDisabled.SetActive(false);
		buttonChallenge.SetActive(false);
	}

	private void OnChallenge()
	{
	}

	private void OnHeart()
	{
	}

	/// <summary>
	/// Hides the panel and then destroys the profile sprite, so the next ShowPopUp starts without
	/// the old picture.
	/// </summary>
	private void OnBack()
	{
		Hide();
		Clear();
	}
}
