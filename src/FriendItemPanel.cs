using UnityEngine;

public class FriendItemPanel : MonoBehaviour
{
	//Leaderboard info
	[SerializeField] private GameObject iconItem;
	[SerializeField] private tk2dTextMesh textName;
	[SerializeField] private tk2dTextMesh textLevel;
	[SerializeField] private tk2dTextMesh textScore;
	/// <summary>
	/// Points label shown together with the score.
	/// </summary>
	[SerializeField] private tk2dTextMesh textPoints;		//show when not installed and only if has points

	[SerializeField] private tk2dTextMesh textNotInstalled;	//show when not installed

	private SocialNetworking.FacebookUser m_UserInfo;
	private int m_Score;
	private GameObject m_ProfileIcon;

	#region INTERNAL PROPERTIES
	public int Score
	{
		get { return m_Score; }
	}

	public string ID
	{
		get { return m_UserInfo.id; }
	}

	public string Name
	{
		get { return m_UserInfo.name; }
	}
	#endregion

	#region PUBLIC INTERFACE
	public void Clear()
	{
		// Destroys the current icon object and its generated sprite data.
		if(m_ProfileIcon != null)
		{
			tk2dSprite sprite = m_ProfileIcon.GetComponent<tk2dSprite>();
			if(sprite != null && sprite.Collection != null)
			{
				Destroy(sprite.Collection.gameObject);
			}
			Destroy(m_ProfileIcon);
		}
		m_ProfileIcon = null;
	}

	public void SetInfo(SocialNetworking.FacebookUser userInfo, int score, bool forcePoints)
	{
		m_UserInfo = userInfo;
		m_Score = score;

		//set values
		textName.text = userInfo.name;

		//reset text components
		textLevel.text = string.Empty;
		textScore.gameObject.SetActive(false);
		textPoints.gameObject.SetActive(false);
		textNotInstalled.gameObject.SetActive(true);

		//check for forcePoints or score to show points and not installed
		if(score > 0 || forcePoints)
		{
			textScore.text = score.ToString();
			textScore.gameObject.SetActive(true);
			textPoints.gameObject.SetActive(true);
			textNotInstalled.gameObject.SetActive(false);
		}

		//add profile icon
		SetProfileIcon();
	}
	#endregion

	#region INTERNAL METHODS
	private void SetProfileIcon()
	{
		Texture2D profileImage = m_UserInfo.profileImage;

		//return if there's no valid profile image
		if(profileImage == null)
		{
			return;
		}

		// Builds a sprite straight from the downloaded texture, pivoted at its centre.
		tk2dSpriteCollectionSize size = tk2dSpriteCollectionSize.Explicit(100.0f, 1024.0f);
		m_ProfileIcon = tk2dSprite.CreateFromTexture(profileImage,
			size,
			new Rect(0.0f, 0.0f, profileImage.width, profileImage.height),
			new Vector2(profileImage.width / 2.0f, profileImage.height / 2.0f)
		);
		m_ProfileIcon.transform.parent = iconItem.transform;
		m_ProfileIcon.transform.localPosition = Vector3.zero;
		m_ProfileIcon.name = "friend_icon_" + m_UserInfo.name;
		// HUD layer so the menu camera renders the icon.
		m_ProfileIcon.layer = LayerUtils.LAYER_ID_HUD;
	}
	#endregion
}
