/*
 * Drives one row of the in-run distance HUD: depending on distanceType it shows the player's own
 * traveled distance, or a countdown to the closest or best friend's recorded distance taken from
 * distanceGroup. Entering the Active state calls SetProfile to fill in the name, icon and start
 * distance, and the row drops to Invalid when there is nothing to show or the same friend already
 * fills the other friend row. Each frame, Update advances the fade. For friend rows it also enters
 * Sparkling when the countdown hits zero, blinks the row by swapping layers, and then hands
 * control back to distanceGroup. SetFade, Activate and UpdateFade share the fade flags and timer,
 * and UpdateFade lerps a single alpha into every sprite and text.
 */
using UnityEngine;

public class HudDistanceSocial : HudDistanceBase
{
	[SerializeField]
	private GameObject iconEmpty;

	[SerializeField]
	private GameObject iconItem;

	[SerializeField]
	private tk2dTextMesh textName;

	[SerializeField]
	private tk2dTextMesh textRanking;

	[SerializeField]
	private SysFontText textSysName;

	[SerializeField]
	private SysFontText textSysRanking;

	[SerializeField]
	private GameObject parentSysName;

	[SerializeField]
	private GameObject parentSparkles;

	private GameObject m_ProfileObject;

	private tk2dSprite m_ProfileSprite;

	private tk2dSprite m_ProfileEmptySprite;

	/// <summary>
	/// The friend's recorded distance, captured by SetProfile. The shown countdown is this value
	/// minus the distance traveled.
	/// </summary>
	private int m_StartDistance;

	private int m_CurrentDistance;

	private float m_StateTimer;

	private float m_SparkleTimer;

	private bool m_Sparkle;

	private bool m_FadeIn;

	private bool m_FadeOut;

	private float m_FadeTime;

	private float m_FadeTimer;

	/// <summary>
	/// Only the x component is used, as an alpha value; Init makes it run from 0 at m_AlphaStart to
	/// 1 at m_AlphaGoal.
	/// </summary>
	private Vector3 m_AlphaStart;

	private Vector3 m_AlphaGoal;

	private bool m_ShowRanking;

	private FriendDistanceData m_Data = default(FriendDistanceData);

	private static string[] NAME_SEPARATOR = new string[1]
	{
		" "
	};

	/// <summary>
	/// Minimum time spent in Sparkling. The blink toggles every SPARKLE_TIME, so 2 / 0.1 gives
	/// about 20 toggles before the state can end.
	/// </summary>
	private static float STATE_TIME_SPARKLE = 2f;

	private static float SPARKLE_TIME = 0.1f;

	public string Id => m_Data.id;

	/// <summary>
	/// Clears both fade flags and the timer, so UpdateFade does nothing until SetFade starts a new
	/// fade.
	/// </summary>
	public override void Activate()
	{
		m_FadeIn = false;
		m_FadeOut = false;
		m_FadeTimer = 0f;
		base.Activate();
	}

	public override void Hide()
	{
		// Fades out at once: the timer is set to m_FadeTime and then forced to 0 in the same call,
		// so every element reaches alpha 0 immediately.
		SetFade(false, true);
	}

	public override void Init()
	{
		// The local setup runs only while m_Init is set; base.Init is called in either case.
		if (m_Init)
		{
			m_ShowRanking = false;
			// Best rows show their ranking from the start; the Player row can switch it on later
			// in Update.
			if (distanceType == EDistanceType.Best)
			{
				m_ShowRanking = true;
			}
			m_AlphaStart = default(Vector3);
			m_AlphaGoal = default(Vector3);
			m_AlphaStart.x = 0f;
			m_AlphaGoal.x = 1f;
			m_FadeTime = Tuner.HudFadeTime;
			textName.gameObject.SetActive(value: false);
			if (textRanking != null)
			{
				textRanking.gameObject.SetActive(value: false);
			}
			// Moves each system-font text's parent back to the position stored by its
			// SystemFontFixer.
			Vector3 parentPos = textSysName.gameObject.GetComponent<SystemFontFixer>().ParentPos;
			textSysName.gameObject.transform.parent.position = parentPos;
			if (textSysRanking != null)
			{
				parentPos = textSysRanking.gameObject.GetComponent<SystemFontFixer>().ParentPos;
				textSysRanking.gameObject.transform.parent.position = parentPos;
			}
		}
		base.Init();
	}

	public override void Clear()
	{
		if (m_ProfileObject != null)
		{
			Object.Destroy(m_ProfileObject);
		}
		base.Clear();
	}

	/// <summary>
	/// A fade-in counts m_FadeTimer up from 0, and a fade-out counts it down from m_FadeTime. With
	/// immediate set, the timer jumps straight to its end value and the alpha is applied in this
	/// call.
	/// </summary>
	public void SetFade(bool fadeIn, bool immediate)
	{
		if (fadeIn)
		{
			m_FadeIn = true;
			m_FadeOut = false;
			m_FadeTimer = 0f;
		}
		else
		{
			m_FadeIn = false;
			m_FadeOut = true;
			m_FadeTimer = m_FadeTime;
		}
		UpdateFade(immediate);
	}

	protected override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		UpdateFade(immediate: false);
		// The Player row turns its ranking on when online, on a leaderboard, logged in to
		// Facebook, and when both friend rows are Invalid.
		if (distanceType == EDistanceType.Player && ConnectionTester.Connection && distanceGroup.IsLeaderboard() && FB.IsLoggedIn && distanceGroup.ClosestDistance.State == EDistanceState.Invalid && distanceGroup.BestDistance.State == EDistanceState.Invalid)
		{
			m_ShowRanking = true;
		}
		switch (distanceType)
		{
		case EDistanceType.Closest:
		case EDistanceType.Best:
			switch (m_State)
			{
			case EDistanceState.Active:
				// The countdown has reached 0, so the traveled distance is recorded as the group's
				// player best and the row starts sparkling.
				if (m_CurrentDistance == 0)
				{
					int traveledDistance = (int)Game.Level.TraveledDistance;
					distanceGroup.PlayerBestDistance = traveledDistance;
					SwitchState(EDistanceState.Sparkling);
				}
				break;
			case EDistanceState.Sparkling:
				m_StateTimer -= Time.deltaTime;
				m_SparkleTimer -= Time.deltaTime;
				// Sparkling ends only after both timers expire while m_Sparkle is true. Best rows
				// then go Invalid, while Closest rows reactivate and return the group to the
				// Player row.
				if (m_StateTimer <= 0f && m_SparkleTimer <= 0f && m_Sparkle)
				{
					if (distanceType == EDistanceType.Best)
					{
						SwitchState(EDistanceState.Invalid);
					}
					else
					{
						Activate();
						distanceGroup.SwitchState(EDistanceType.Player);
					}
					distanceGroup.ResetShownDistance();
				}
				else if (m_SparkleTimer <= 0f)
				{
					// m_Sparkle flips every SPARKLE_TIME. When true, the row moves to the hidden
					// layer and hides its counter; when false, the HUD layer is restored.
					m_SparkleTimer = SPARKLE_TIME;
					m_Sparkle = !m_Sparkle;
					if (m_Sparkle)
					{
						LayerUtils.SetLayerRecursively(base.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
						counter.Hide();
					}
					else
					{
						LayerUtils.SetLayerRecursively(base.gameObject, LayerUtils.LAYER_NAME_HUD);
						counter.Show();
					}
				}
				break;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Example: with m_FadeTime 0.5 and a 0.1 s frame while fading in from 0, the timer becomes
	/// 0.1, t becomes 0.2, and every element gets alpha 0.2.
	/// </summary>
	private void UpdateFade(bool immediate)
	{
		if (!m_FadeIn && !m_FadeOut)
		{
			return;
		}
		if (m_FadeIn)
		{
			if (immediate)
			{
				m_FadeTimer = m_FadeTime;
			}
			else
			{
				m_FadeTimer += Time.deltaTime;
				if (m_FadeTimer > m_FadeTime)
				{
					m_FadeTimer = m_FadeTime;
				}
			}
		}
		else if (immediate)
		{
			m_FadeTimer = 0f;
		}
		else
		{
			m_FadeTimer -= Time.deltaTime;
			if (m_FadeTimer < 0f)
			{
				m_FadeTimer = 0f;
			}
		}
		float t = m_FadeTimer / m_FadeTime;
		Vector3 alpha = Vector3.Lerp(m_AlphaStart, m_AlphaGoal, t);
		// The alpha goes to the created profile sprite if one exists, otherwise to the empty
		// placeholder, whose sprite is looked up on first use.
		if (m_ProfileObject != null)
		{
			Color color = m_ProfileSprite.color;
			color.a = alpha.x;
			m_ProfileSprite.color = color;
		}
		else
		{
			if (m_ProfileEmptySprite == null)
			{
				m_ProfileEmptySprite = iconEmpty.GetComponent<tk2dSprite>();
			}
			Color emptyColor = m_ProfileEmptySprite.color;
			emptyColor.a = alpha.x;
			m_ProfileEmptySprite.color = emptyColor;
		}
		Color nameColor = textSysName.FontColor;
		nameColor.a = alpha.x;
		textSysName.FontColor = nameColor;
		Color metersColor = textSysMeters.FontColor;
		metersColor.a = alpha.x;
		textSysMeters.FontColor = metersColor;
		if (textSysRanking != null)
		{
			// The ranking text follows the fade only when m_ShowRanking is set; otherwise it is
			// kept fully transparent.
			if (m_ShowRanking)
			{
				Color rankingColor = textSysRanking.FontColor;
				rankingColor.a = alpha.x;
				textSysRanking.FontColor = rankingColor;
			}
			else
			{
				Color rankingColor = textSysRanking.FontColor;
				rankingColor.a = 0f;
				textSysRanking.FontColor = rankingColor;
			}
		}
		counter.SetAlpha(alpha.x);
		// Ends the fade when the timer sits exactly at its end value. The clamps above make this
		// exact comparison reachable.
		if ((m_FadeIn && m_FadeTimer == m_FadeTime) || (m_FadeOut && m_FadeTimer == 0f))
		{
			m_FadeIn = false;
			m_FadeOut = false;
		}
	}

	/// <summary>
	/// Player rows show the distance traveled. Friend rows show the distance still to go, clamped
	/// at 0: start 500 and traveled 320 gives 180, and traveled 600 gives 0. While Sparkling, the
	/// value is held at 0.
	/// </summary>
	protected override bool UpdateDistance()
	{
		if (!base.UpdateDistance())
		{
			return false;
		}
		switch (distanceType)
		{
		case EDistanceType.Player:
			m_CurrentDistance = (int)Game.Level.TraveledDistance;
			break;
		case EDistanceType.Closest:
		case EDistanceType.Best:
			if (m_State == EDistanceState.Sparkling)
			{
				m_CurrentDistance = 0;
				break;
			}
			int traveledDistance = (int)Game.Level.TraveledDistance;
			m_CurrentDistance = m_StartDistance - traveledDistance;
			if (m_CurrentDistance < 0)
			{
				m_CurrentDistance = 0;
			}
			break;
		}
		counter.SetValue(m_CurrentDistance);
		return true;
	}

	protected override void SwitchState(EDistanceState state)
	{
		base.SwitchState(state);
		// Every state change resets the blink and hides the sparkles; only Sparkling makes them
		// visible again.
		m_Sparkle = false;
		if (parentSparkles != null)
		{
			LayerUtils.SetLayerRecursively(parentSparkles, LayerUtils.LAYER_NAME_HIDDEN);
		}
		switch (state)
		{
		case EDistanceState.Active:
			// If SetProfile finds nothing to show, the recursive call moves the row straight to
			// Invalid.
			if (!SetProfile())
			{
				SwitchState(EDistanceState.Invalid);
			}
			break;
		case EDistanceState.Sparkling:
			m_StateTimer = STATE_TIME_SPARKLE;
			m_SparkleTimer = SPARKLE_TIME;
			Game.SoundManager.PlayFriendDistance();
			distanceGroup.SwitchState(distanceType);
			if (parentSparkles != null)
			{
				LayerUtils.SetLayerRecursively(parentSparkles, LayerUtils.LAYER_NAME_HUD);
			}
			break;
		}
	}

	/// <summary>
	/// Returns whether the row has something to show. The Player row always succeeds, using the
	/// Facebook name and image when online, on a leaderboard and logged in, and otherwise the
	/// TID_PILOT text with the empty icon. Friend rows fail when the closest lookup fails or when
	/// the chosen id matches the other friend row's id.
	/// </summary>
	private bool SetProfile()
	{
		m_StartDistance = 0;
		m_CurrentDistance = 0;
		if (distanceType == EDistanceType.Player)
		{
			string text = TextData.GetText("TID_PILOT");
			if (ConnectionTester.Connection && distanceGroup.IsLeaderboard() && FB.IsLoggedIn)
			{
				SocialNetworking.FacebookUser facebookMe = SocialNetworking.Instance.facebookMe;
				SetProfileIcon(facebookMe.profileImage);
				text = TextUtils.GetSocialName(facebookMe.name);
			}
			else
			{
				SetProfileIcon(null);
			}
			// The name shrinks by 0.01 per character, so a 10-character name gives a scale of 0.9.
			Vector3 localScale = Vector3.one;
			int i = 0;
			for (int length = text.Length; i < length; i++)
			{
				localScale.x -= 0.01f;
				localScale.y -= 0.01f;
			}
			textSysName.Text = text;
			parentSysName.transform.localScale = localScale;
			UpdateDistance();
			return true;
		}
		switch (distanceType)
		{
		case EDistanceType.Closest:
			if (distanceGroup.GetClosestData())
			{
				m_Data = distanceGroup.NextClosestFriend;
				break;
			}
			return false;
		case EDistanceType.Best:
			m_Data = distanceGroup.GetBestData();
			break;
		}
		bool notShownByOtherRow = false;
		switch (distanceType)
		{
		case EDistanceType.Closest:
			if (m_Data.id != distanceGroup.BestDistance.Id)
			{
				notShownByOtherRow = true;
			}
			break;
		case EDistanceType.Best:
			if (m_Data.id != distanceGroup.ClosestDistance.Id)
			{
				notShownByOtherRow = true;
			}
			break;
		}
		if (notShownByOtherRow)
		{
			string name = m_Data.name;
			Vector3 localScale = Vector3.one;
			int i = 0;
			for (int length = name.Length; i < length; i++)
			{
				localScale.x -= 0.01f;
				localScale.y -= 0.01f;
			}
			textSysName.Text = name;
			parentSysName.transform.localScale = localScale;
			m_StartDistance = m_Data.distance;
			m_CurrentDistance = m_Data.distance;
			SetProfileIcon(m_Data.profileImage);
			UpdateDistance();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Destroys any earlier profile sprite first. A null texture shows the empty placeholder.
	/// Otherwise a sprite is built from the whole texture with a centred pivot, parented under
	/// iconItem, moved 0.1 along -z, scaled by 0.38 and put on the HUD layer.
	/// </summary>
	private void SetProfileIcon(Texture2D texture)
	{
		if (m_ProfileObject != null)
		{
			Object.Destroy(m_ProfileObject);
		}
		iconEmpty.SetActive(false);
		if (texture == null)
		{
			iconEmpty.SetActive(true);
			if (m_ProfileEmptySprite == null)
			{
				m_ProfileEmptySprite = iconEmpty.GetComponent<tk2dSprite>();
			}
		}
		else
		{
			tk2dSpriteCollectionSize sizeDef = tk2dSpriteCollectionSize.Explicit(100f, 1024f);
			m_ProfileObject = tk2dSprite.CreateFromTexture(texture, sizeDef, new Rect(0f, 0f, texture.width, texture.height), new Vector2(texture.width / 2f, texture.height / 2f));
			m_ProfileObject.transform.parent = iconItem.transform;
			m_ProfileObject.transform.localPosition = Vector3.zero;
			m_ProfileObject.transform.localPosition += Vector3.back * 0.1f;
			m_ProfileObject.transform.localScale *= 0.38f;
			m_ProfileObject.name = "ingame_friend_icon";
			m_ProfileObject.layer = LayerUtils.LAYER_ID_HUD;
			m_ProfileSprite = m_ProfileObject.GetComponent<tk2dSprite>();
		}
	}
}
