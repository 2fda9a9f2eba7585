/*
 * Fills a leaderboard row that invites a social-network friend: the invite text, the friend's name
 * scaled to its length and the friend's profile picture. SetInfo stores the friend and tries to
 * build the picture at once; if the image has not arrived, a placeholder is shown and Update
 * retries each frame until it exists. Clear destroys the built picture.
 */
using UnityEngine;
using static SocialNetworking;

public class RankingItemInvitePanel : MonoBehaviour
{
	[SerializeField]
	private GameObject iconItem = null;
	
	[SerializeField]
	private GameObject iconEmpty = null;
	
	[SerializeField]
	private tk2dTextMesh textInvite = null;
	
	[SerializeField]
	private tk2dTextMesh textName = null;
	
	[SerializeField]
	private SysFontText sysTextInvite = null;
	
	[SerializeField]
	private SysFontText sysTextName = null;
	
	[SerializeField]
	private GameObject parentSysName = null;

	private FacebookUser m_FriendToInvite	= null;
	private GameObject m_ProfileIcon		= null;
	private bool m_UpdateIcon				= false;

	void Start()
	{
		textInvite.gameObject.SetActive(false);
		textName.gameObject.SetActive(false);
	}
	
	void Update()
	{
		// m_UpdateIcon is set only by SetProfileIcon after SetInfo has stored the friend, so
		// m_FriendToInvite is set whenever it is read here.
		if (m_UpdateIcon)
		{
			if (m_FriendToInvite.profileImage != null)
				SetProfileIcon();
		}
	}
	
	public void Clear()
	{
		if (m_ProfileIcon != null)
			Destroy(m_ProfileIcon);
	}
	
	public void SetInfo(FacebookUser data)
	{
		string inviteText = TextData.GetText("TID_LEADERBOARD_INVITE");
		string nameText = TextUtils.GetSocialName(data.name);
		
		Vector3 nameScale = Vector3.one;
		
		// Shrinks by 0.01 per character, so a 12-character name gets scale 0.88.
		for (int i = 0; i < nameText.Length; i++)
		{
			nameScale.x -= 0.01f;
			nameScale.y -= 0.01f;
		}
		
		sysTextInvite.Text = inviteText;
		sysTextName.Text = nameText;
		parentSysName.transform.localScale = nameScale;
		
		m_FriendToInvite = data;
		
		SetProfileIcon();
	}
	
	
	private void SetProfileIcon()
	{
		// The flag is cleared first so a successful build stops the polling in Update.
		m_UpdateIcon = false;
		
		Texture2D profileIcon = m_FriendToInvite.profileImage;
		string name = m_FriendToInvite.name;
		
		iconEmpty.SetActive(false);
		
		if (profileIcon == null)
		{
			m_UpdateIcon = true;
			iconEmpty.SetActive(true);
			
			return;
		}
		 
		tk2dSpriteCollectionSize scs = tk2dSpriteCollectionSize.Explicit(100, 1024);
		
		// The sprite uses the whole texture with its pivot at the centre, then sits at iconItem's
		// origin offset 0.1 along -z, at 0.48 of its size, on the HUD layer.
		m_ProfileIcon   = tk2dSprite.CreateFromTexture(profileIcon, scs, new Rect(0, 0, profileIcon.width, profileIcon.height), new Vector2(profileIcon.width / 2f, profileIcon.height / 2f));
		m_ProfileIcon.transform.parent = iconItem.transform;
		m_ProfileIcon.transform.localPosition = Vector3.zero;
		m_ProfileIcon.transform.localPosition += Vector3.back * 0.1f;
		m_ProfileIcon.transform.localScale *= 0.48f;
		m_ProfileIcon.name = "ranking_icon_small_"  + name;
		m_ProfileIcon.layer = LayerUtils.LAYER_ID_HUD;
	}
	
	private void Invite()
	{
	}
}
