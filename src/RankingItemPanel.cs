/*
 * Fills one leaderboard row with a friend's rank, name, score and profile picture. SetInfo formats
 * the texts, shrinks the name and score by their length and tries to build the picture. While the
 * friend's image is missing, a placeholder shows and Update retries each frame until it arrives.
 * Clear destroys the built picture.
 */
using UnityEngine;
using static SocialNetworking;

public class RankingItemPanel : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh textRanking = null;
	
	[SerializeField]
	private tk2dTextMesh textName = null;
	
	[SerializeField]
	private tk2dTextMesh textScore = null;
	
	[SerializeField]
	private SysFontText sysTextRanking = null;
	
	[SerializeField]
	private SysFontText sysTextName = null;
	
	[SerializeField]
	private SysFontText sysTextScore = null;
	
	[SerializeField]
	private GameObject parentSysName = null;
	
	[SerializeField]
	private GameObject parentSysScore = null;

	[SerializeField]
	private GameObject iconItem = null;
	
	[SerializeField]
	private GameObject iconEmpty = null;
	
	private FriendWithScore m_FriendWithScore	= default(FriendWithScore);
	private GameObject m_ProfileIcon		= null;
	private bool m_UpdateIcon				= false;

	void Start()
	{
		// Only the SysFontText fields display text; the tk2d meshes are hidden at start.
		textRanking.gameObject.SetActive(false);
		textScore.gameObject.SetActive(false);
		textName.gameObject.SetActive(false);
	}
	
	void Update()
	{
		if (m_UpdateIcon)
		{
			// Polling runs only after SetProfileIcon found no image, which happens only after
			// SetInfo stored the friend.
			if (m_FriendWithScore.friend.profileImage != null)
				SetProfileIcon();
		}
	}
	
	public void Clear()
	{
		if (m_ProfileIcon != null)
			Destroy(m_ProfileIcon);
	}
	
	public void SetInfo(FriendWithScore data)
	{
		m_FriendWithScore  = data;
		
		// The name and rank are formatted first; the scaling below measures the formatted strings,
		// not the raw data.
		string nameText = TextUtils.GetSocialName(data.friend.name);
		string rankText = TextUtils.GetRankingText(data.position);
		string scoreText = data.score.ToString();
		
		Vector3 nameScale = Vector3.one;
		
		for (int i = 0; i < nameText.Length; i++)
		{
			nameScale.x -= 0.01f;
			nameScale.y -= 0.01f;
		}
		
		Vector3 scoreScale = Vector3.one;
		
		// The score shrinks by the same 0.01 per character as the name: a score of 12345 has 5
		// digits and gets scale 0.95.
		for (int i = 0; i < scoreText.Length; i++)
		{
			scoreScale.x -= 0.01f;
			scoreScale.y -= 0.01f;
		}
		
		sysTextRanking.Text = rankText;
		sysTextScore.Text = scoreText;
		sysTextName.Text = nameText;
		parentSysName.transform.localScale = nameScale;
		parentSysScore.transform.localScale = scoreScale;
		
		SetProfileIcon();
	}
	
	
	private void SetProfileIcon()
	{
		// Clearing the flag first means a successful build ends the retries in Update.
		m_UpdateIcon = false;
		
		Texture2D profileIcon = m_FriendWithScore.friend.profileImage;
		string name = m_FriendWithScore.friend.name;
		
		iconEmpty.SetActive(false);
		
		if (profileIcon == null)
		{
			m_UpdateIcon = true;
			iconEmpty.SetActive(true);
			
			return;
		}
		 
		tk2dSpriteCollectionSize scs = tk2dSpriteCollectionSize.Explicit(100, 1024);
		
		// Built like the invite row: whole texture, centred pivot, placed at iconItem's origin
		// offset 0.1 along -z, scaled by 0.48 and put on the HUD layer.
		m_ProfileIcon   = tk2dSprite.CreateFromTexture(profileIcon, scs, new Rect(0, 0, profileIcon.width, profileIcon.height), new Vector2(profileIcon.width / 2f, profileIcon.height / 2f));
		m_ProfileIcon.transform.parent = iconItem.transform;
		m_ProfileIcon.transform.localPosition = Vector3.zero;
		m_ProfileIcon.transform.localPosition += Vector3.back * 0.1f;
		m_ProfileIcon.transform.localScale *= 0.48f;
		m_ProfileIcon.name = "ranking_icon_small_"  + name;
		m_ProfileIcon.layer = LayerUtils.LAYER_ID_HUD;
	}
}
