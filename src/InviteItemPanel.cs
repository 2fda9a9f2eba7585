/*
 * Fills one invite entry with a friend's name and a profile icon. SetInfo stores the data, then
 * SetProfileIcon either builds a sprite from the friend's texture under iconItem or, when there is
 * no texture, shows the iconEmpty placeholder.
 */
using UnityEngine;

public class InviteItemPanel : MonoBehaviour
{
	//Invite info
	[SerializeField] private tk2dTextMesh textName;
	[SerializeField] private GameObject iconItem;
	[SerializeField] private GameObject iconEmpty;

	private MenuScoreboardMain m_ParentMenu;
	private SocialNetworking.FacebookUser m_FriendData;
	private GameObject m_ProfileIcon;

	#region PUBLIC INTERFACE
	public void Clear()
	{
		// Removes the icon made by the last SetProfileIcon call, if one was made.
		if(m_ProfileIcon != null)
		{
			GameObject.Destroy(m_ProfileIcon);
		}
	}

	public void SetInfo(MenuScoreboardMain parent, SocialNetworking.FacebookUser data)
	{
		m_ParentMenu = parent;
		m_FriendData = data;

		//set values
		textName.text = data.name;

		//add profile icon
		SetProfileIcon();
	}

	private void SetProfileIcon()
	{
		Texture2D profileImage = m_FriendData.profileImage;

		//return if there's no valid profile image and show empty
		iconEmpty.SetActive(false);
		if(profileImage == null)
		{
			iconEmpty.SetActive(true);
			return;
		}

		// The pivot is the texture centre; for example, a 100x100 image gets pivot (50,50), so the
		// icon centres on iconItem.
		tk2dSpriteCollectionSize size = tk2dSpriteCollectionSize.Explicit(100.0f, 1024.0f);
		m_ProfileIcon = tk2dSprite.CreateFromTexture(profileImage,
			size,
			new Rect(0.0f, 0.0f, profileImage.width, profileImage.height),
			new Vector2(profileImage.width / 2.0f, profileImage.height / 2.0f)
		);
		m_ProfileIcon.transform.parent = iconItem.transform;
		m_ProfileIcon.transform.localPosition = Vector3.zero;
		// Nudged 0.1 along Vector3.back, then shrunk to 30% of its created size.
		m_ProfileIcon.transform.localPosition += Vector3.back * 0.1f;
		m_ProfileIcon.transform.localScale *= 0.3f;
		m_ProfileIcon.name = "ranking_icon_small_" + m_FriendData.name;
		m_ProfileIcon.layer = LayerUtils.LAYER_ID_HUD;
	}
	#endregion
}
