/*
 * Base behaviour for the game's pop-up panels: placement, slide-in and slide-out movement, text
 * wrapping, and an optional lives counter. Init finds scene objects by name and parks the panel
 * off screen. A subclass's Opening coroutine then calls Show, waits for IsReady, and calls Enable,
 * which switches to MovingIn. Update moves the panel between off-screen and on-screen positions
 * next to the ortho camera until the state becomes Visible or Hidden. A static pending purchase
 * type lets CheckForcedPurchaseScreen start one deferred buy flow and then clear it.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class PopUp : MonoBehaviour
{
	private enum EHorizontalMovement
	{
		None,
		SlideFromLeft,
		SlideFromRight,
		PeekFromLeft,
		PeekFromRight
	}

	/// <summary>
	/// Used by GetWrapWidth: the area width is split into this many parts, and one part becomes the
	/// margin on each side.
	/// </summary>
	public static float WRAP_MARGIN_DIVIDER = 30f;

	/// <summary>
	/// Distance in world units from the camera centre at which the panel starts or ends its move.
	/// </summary>
	private static float MOVE_MARGIN = 250f;

	private static float POSITION_Z = -130f;

	[SerializeField]
	private EPopupType type;

	[SerializeField]
	private tk2dSprite iconLifeCounter;

	[SerializeField]
	private tk2dTextMesh textLifeCounter;

	[SerializeField]
	private tk2dTextMesh textLifeTimer;

	[SerializeField]
	private SysFontText textSysLifeCounter;

	[SerializeField]
	private SysFontText textSysLifeTimer;

	private string m_LifeCounterText;

	private string[] m_ParamsCounter;

	private string[] m_ParamsTimer;

	private bool m_LifeCounterReady;

	private bool m_LifeTimerReady;

	[SerializeField]
	private tk2dTextMesh[] textWrapped;

	[SerializeField]
	private SysFontText[] textSysWrapped;

	[SerializeField]
	private SysFontText[] textSysTitleWrapped;

	/// <summary>
	/// Shared by every popup; Invalid means no deferred purchase is waiting.
	/// </summary>
	protected static EPopupType s_PurchaseType = EPopupType.Invalid;

	protected PopupManager m_PopUpManager;

	private SharedAssets m_SharedAssets;

	private Transform m_OrthoTransform;

	private Transform m_MyTransform;

	protected Vector3 m_TempVector;

	private Vector3 m_TransitionStart;

	private Vector3 m_TransitionGoal;

	private float m_AppearTime;

	/// <summary>
	/// m_TransitionTimer1 counts real elapsed time; m_TransitionTimer2 is the eased progress that
	/// drives the position.
	/// </summary>
	private float m_TransitionTimer1;

	private float m_TransitionTimer2;

	private EHorizontalMovement m_HorizontalMovement;

	protected EPopUpState m_State;

	private bool m_HasLifeCounter;

	protected bool m_WaitingStripes;

	protected bool m_Opening;

	public static EPopupType ForcedPurchaseScreen
	{
		get
		{
			return s_PurchaseType;
		}
		set
		{
			s_PurchaseType = value;
		}
	}

	public bool IsOpening
	{
		get
		{
			return m_Opening;
		}
		set
		{
			m_Opening = value;
		}
	}

	public EPopupType Type
	{
		get
		{
			return type;
		}
	}

	public PopupManager PopUpManager
	{
		get
		{
			return m_PopUpManager;
		}
	}

	public EPopUpState State
	{
		get
		{
			return m_State;
		}
	}

	/// <summary>
	/// Also counts as visible while an open is still pending, before the slide-in has even begun.
	/// </summary>
	public bool Visible
	{
		get
		{
			if (m_Opening)
			{
				return true;
			}
			switch (m_State)
			{
			case EPopUpState.Visible:
			case EPopUpState.MovingIn:
				return true;
			default:
				return false;
			}
		}
	}

	protected bool AlmostMovedIn()
	{
		// True once the eased progress reaches 98% of the appear time. Update uses it to snap the
		// move-in closed, because the ease-out only approaches the end slowly.
		return m_State == EPopUpState.MovingIn && m_TransitionTimer2 >= m_AppearTime * 0.98f;
	}

	/// <summary>
	/// Must run before any other use of the popup, since the transforms and manager references it
	/// looks up are used everywhere else. GameObject.Find returns null if an object is absent, and
	/// the GetComponent call on it then throws.
	/// </summary>
	public virtual void Init()
	{
		m_PopUpManager = GameObject.Find("PopUpManager").GetComponent<PopupManager>();
		m_SharedAssets = GameObject.Find("SharedAssets").GetComponent<SharedAssets>();
		m_OrthoTransform = GameObject.Find("CameraOrtho").transform;
		m_MyTransform = base.gameObject.transform;
		m_TempVector = default(Vector3);
		m_TransitionStart = default(Vector3);
		m_TransitionGoal = default(Vector3);
		SwitchState(EPopUpState.Hidden);
		m_HorizontalMovement = EHorizontalMovement.None;
		// LevelWarp and Resurrect popups slide in from the right, and their appear time is divided
		// by 1.8; for example, 0.9 s becomes 0.5 s.
		m_AppearTime = Tuner.PopUpAppearTime;
		switch (type)
		{
		case EPopupType.LevelWarp:
		case EPopupType.Resurrect:
			m_HorizontalMovement = EHorizontalMovement.SlideFromRight;
			m_AppearTime /= 1.8f;
			break;
		}
		m_Opening = false;
		m_HasLifeCounter = false;
		// Runs after m_OrthoTransform is assigned, because wrapping measures the panel through the
		// ortho camera.
		SetWrappedText();
		if (type == EPopupType.NoLives)
		{
			InitLifeTimer();
		}
	}

	public virtual void Reset()
	{
	}

	protected virtual void Update()
	{
		switch (m_State)
		{
		case EPopUpState.MovingIn:
		case EPopUpState.MovingOut:
			// Timer1 is capped at the appear time, so the ease check below stays true after the
			// first half has passed.
			m_TransitionTimer1 += Time.deltaTime;
			if (m_TransitionTimer1 > m_AppearTime)
			{
				m_TransitionTimer1 = m_AppearTime;
			}
			if (m_State == EPopUpState.MovingIn)
			{
				// For the first half of the move-in, progress follows real time. After that each
				// step is scaled by the remaining fraction, which gives an ease-out: with an
				// appear time of 1 s, progress 0.5 and a 0.02 s frame, the step is 0.02 × 0.5 =
				// 0.01.
				float easeStart = 0.5f;
				if (m_TransitionTimer1 >= m_AppearTime * easeStart)
				{
					float easeSpeed = 1f - m_TransitionTimer2 / m_AppearTime;
					m_TransitionTimer2 += Time.deltaTime * easeSpeed;
				}
				else
				{
					m_TransitionTimer2 += Time.deltaTime;
				}
			}
			else
			{
				m_TransitionTimer2 += Time.deltaTime;
			}
			// Clamping, or snapping once the move-in has almost finished, makes the exact equality
			// below reachable, which ends the transition.
			if (m_TransitionTimer2 > m_AppearTime || AlmostMovedIn())
			{
				m_TransitionTimer2 = m_AppearTime;
			}
			// Moves the panel by the eased fraction between the start and goal positions.
			m_MyTransform.position = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2 / m_AppearTime);
			if (m_TransitionTimer2 == m_AppearTime)
			{
				switch (m_State)
				{
				case EPopUpState.MovingIn:
					SwitchState(EPopUpState.Visible);
					break;
				case EPopUpState.MovingOut:
					SwitchState(EPopUpState.Hidden);
					break;
				}
			}
			break;
		}
		if (m_WaitingStripes && TextStripe.IsStripesReady())
		{
			m_WaitingStripes = false;
		}
	}

	/// <summary>
	/// Every state change resets both timers. MovingIn snaps the panel to its entry point and
	/// blocks shared buttons; MovingOut starts from wherever the panel currently is; Hidden places
	/// it at the exit point at once.
	/// </summary>
	private void SwitchState(EPopUpState state)
	{
		m_State = state;
		m_TransitionTimer1 = 0f;
		m_TransitionTimer2 = 0f;
		switch (state)
		{
		case EPopUpState.MovingIn:
			m_MyTransform.position = GetMoveInPos();
			m_TransitionStart = m_MyTransform.position;
			m_TransitionGoal = GetVisiblePos();
			m_SharedAssets.BlockButtons(true);
			break;
		case EPopUpState.MovingOut:
			m_TransitionStart = m_MyTransform.position;
			m_TransitionGoal = GetMoveOutPos();
			break;
		case EPopUpState.Hidden:
			m_MyTransform.position = GetMoveOutPos();
			break;
		}
	}

	private Vector3 GetVisiblePos()
	{
		m_TempVector = m_OrthoTransform.position;
		m_TempVector.z = POSITION_Z;
		return m_TempVector;
	}

	/// <summary>
	/// Entry points: with no horizontal movement the panel enters from above, and Slide or Peek
	/// from a side enters from that side.
	/// </summary>
	private Vector3 GetMoveInPos()
	{
		m_TempVector = m_OrthoTransform.position;
		m_TempVector.z = POSITION_Z;
		switch (m_HorizontalMovement)
		{
		case EHorizontalMovement.None:
			m_TempVector.y += MOVE_MARGIN;
			break;
		case EHorizontalMovement.SlideFromLeft:
		case EHorizontalMovement.PeekFromLeft:
			m_TempVector.x += 0f - MOVE_MARGIN;
			break;
		case EHorizontalMovement.SlideFromRight:
		case EHorizontalMovement.PeekFromRight:
			m_TempVector.x += MOVE_MARGIN;
			break;
		}
		return m_TempVector;
	}

	/// <summary>
	/// Exit points: no horizontal movement leaves downward. Slide exits on the side opposite its
	/// entry, so it crosses the screen; Peek exits on the same side it came in.
	/// </summary>
	private Vector3 GetMoveOutPos()
	{
		m_TempVector = m_OrthoTransform.position;
		m_TempVector.z = POSITION_Z;
		switch (m_HorizontalMovement)
		{
		case EHorizontalMovement.None:
			m_TempVector.y += 0f - MOVE_MARGIN;
			break;
		case EHorizontalMovement.SlideFromLeft:
		case EHorizontalMovement.PeekFromRight:
			m_TempVector.x += MOVE_MARGIN;
			break;
		case EHorizontalMovement.SlideFromRight:
		case EHorizontalMovement.PeekFromLeft:
			m_TempVector.x += 0f - MOVE_MARGIN;
			break;
		}
		return m_TempVector;
	}

	/// <summary>
	/// Only popups with a life counter do work here: the ready flags are cleared and both life
	/// coroutines start, and IsReady waits on those flags.
	/// </summary>
	public virtual void Show()
	{
		if (m_HasLifeCounter)
		{
			m_LifeCounterReady = false;
			m_LifeTimerReady = false;
			StartCoroutine("UpdateLifeCounter");
			StartCoroutine("UpdateLifeTimer");
		}
	}

	/// <summary>
	/// Ends the opening flow by showing the life counter and stripes, starting the slide-in, hiding
	/// the loader, and clearing m_Opening so a new Open is accepted.
	/// </summary>
	public void Enable()
	{
		if (m_HasLifeCounter)
		{
			ShowLifeCounter();
		}
		TextStripe.ShowStripes();
		SwitchState(EPopUpState.MovingIn);
		m_SharedAssets.HideLoader(false);
		m_Opening = false;
	}

	/// <summary>
	/// Stops the life coroutines before hiding their visuals, so they cannot show them again, and
	/// then starts the slide-out.
	/// </summary>
	public virtual void Hide()
	{
		if (m_HasLifeCounter)
		{
			StopCoroutine("UpdateLifeCounter");
			StopCoroutine("UpdateLifeTimer");
			HideLifeCounter();
		}
		SwitchState(EPopUpState.MovingOut);
	}

	public virtual void ForceClose()
	{
	}

	/// <summary>
	/// Each type acts only if its scene object is found; for SelectWeapon the ship is bought only
	/// when it is affordable. The pending type is reset to Invalid in every case, so a deferred
	/// purchase fires at most once.
	/// </summary>
	public static void CheckForcedPurchaseScreen()
	{
		switch (s_PurchaseType)
		{
		case EPopupType.BuyConsumable:
		case EPopupType.BuyConfirmation:
		case EPopupType.SelectWeapon:
		{
			if (s_PurchaseType == EPopupType.BuyConsumable)
			{
				GameObject gameObject2 = GameObject.Find("ShipConsumables");
				if (gameObject2 != null)
				{
					ShipConsumables component2 = gameObject2.GetComponent<ShipConsumables>();
					component2.CheckForcedBuy();
				}
			}
			else if (s_PurchaseType == EPopupType.BuyConfirmation)
			{
				GameObject gameObject2 = GameObject.Find("ShipPerks");
				if (gameObject2 != null)
				{
					ShipPerks component3 = gameObject2.GetComponent<ShipPerks>();
					component3.CheckForcedBuy();
				}
			}
			else if (s_PurchaseType == EPopupType.SelectWeapon)
			{
				GameObject gameObject3 = GameObject.Find("MenuHub");
				if (gameObject3 != null)
				{
					MenuHub component4 = gameObject3.GetComponent<MenuHub>();
					if (component4.CanAffordShip())
					{
						component4.BuyShip();
					}
				}
			}
			break;
		}
		}
		s_PurchaseType = EPopupType.Invalid;
	}

	/// <summary>
	/// Not ready while stripes are pending; with a life counter, both the counter coroutine and the
	/// timer coroutine must have finished their first pass.
	/// </summary>
	public bool IsReady()
	{
		if (m_WaitingStripes)
		{
			return false;
		}
		if (m_HasLifeCounter)
		{
			return m_LifeCounterReady && m_LifeTimerReady;
		}
		return true;
	}

	/// <summary>
	/// The width minus one thirtieth of it on each side, rounded half away from zero; for example,
	/// 600 gives a margin of 20 and a result of 560.
	/// </summary>
	public static int GetWrapWidth(float areaWidth)
	{
		float margin = areaWidth / WRAP_MARGIN_DIVIDER;
		float d = areaWidth - 2f * margin;
		return (int)Math.Round(d, 0, MidpointRounding.AwayFromZero);
	}

	private void SetWrappedText()
	{
		// Measures the panel's bounds in screen pixels through the ortho camera. Body texts wrap
		// at GetWrapWidth of that width, and titles wrap at 75% of it, for example 450 for 600.
		// Null array entries are skipped.
		if (textSysWrapped != null || textSysTitleWrapped != null)
		{
			Camera orthoCamera = m_OrthoTransform.gameObject.GetComponent<Camera>();
			Bounds bounds = BoundsUtils.GetBounds(base.gameObject);
			Rect rect = BoundsUtils.BoundsToScreenRect(bounds, orthoCamera);
			if (textSysWrapped != null)
			{
				int wrapWidth = PopUp.GetWrapWidth(rect.width);
				for (int i = 0; i < textSysWrapped.Length; i++)
				{
					if (textSysWrapped[i] != null)
					{
						textSysWrapped[i].MaxWidthPixels = wrapWidth;
					}
				}
			}
			if (textSysTitleWrapped != null)
			{
				float d = rect.width * 0.75f;
				int maxWidthPixels = (int)Math.Round(d, 0, MidpointRounding.AwayFromZero);
				for (int j = 0; j < textSysTitleWrapped.Length; j++)
				{
					if (textSysTitleWrapped[j] != null)
					{
						textSysTitleWrapped[j].MaxWidthPixels = maxWidthPixels;
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds three stripes at the bottom of the screen: a heading, the orb count on the left and the
	/// cube count on the right, each read from the save data when called.
	/// </summary>
	protected void ShowCurrencyStripes()
	{
		TextStripe.FadeInText("TID_YOU_HAVE", ETextStripeColor.Black, TextColor.White, -1000f, ETextStripePosition.ScreenBottom1, ETextStripeSize.Small, EStripeIcon.None, true, false, true);
		int orbs = SaveManager.GetOrbs();
		int cubes = SaveManager.GetCubes();
		string text = orbs.ToString();
		TextStripe.FadeInText(text, ETextStripeColor.Black, TextColor.White, -1000f, ETextStripePosition.ScreenBottom2Left, ETextStripeSize.Small, EStripeIcon.Orb, false, false, true);
		text = cubes.ToString();
		TextStripe.FadeInText(text, ETextStripeColor.Black, TextColor.White, -1000f, ETextStripePosition.ScreenBottom2Right, ETextStripeSize.Small, EStripeIcon.Cube, false, false, true);
	}

	/// <summary>
	/// Only NoLives popups get this. The counter's original text is kept as a template for
	/// parameter filling, and the tk2d meshes are moved to the hidden layer because the SysFontText
	/// versions are shown instead.
	/// </summary>
	private void InitLifeTimer()
	{
		m_HasLifeCounter = true;
		m_ParamsCounter = new string[2];
		m_ParamsTimer = new string[2];
		m_LifeCounterText = textSysLifeCounter.Text;
		LayerUtils.SetLayerRecursively(textLifeCounter.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
		LayerUtils.SetLayerRecursively(textLifeTimer.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
	}

	private void ShowLifeCounter()
	{
		LayerUtils.SetLayerRecursively(iconLifeCounter.gameObject, LayerUtils.LAYER_NAME_HUD);
		LayerUtils.SetLayerRecursively(textSysLifeCounter.gameObject, LayerUtils.LAYER_NAME_HUD);
		// The refill timer is shown only while lives are below the maximum.
		if (SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
		{
			LayerUtils.SetLayerRecursively(textSysLifeTimer.gameObject, LayerUtils.LAYER_NAME_HUD);
		}
	}

	private void HideLifeCounter()
	{
		LayerUtils.SetLayerRecursively(iconLifeCounter.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
		LayerUtils.SetLayerRecursively(textSysLifeCounter.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
		LayerUtils.SetLayerRecursively(textSysLifeTimer.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
	}

	/// <summary>
	/// The -1 starting values force a refresh on the first pass; after that the text is rebuilt
	/// only when lives or the maximum change. For example, 3 and 5 are put into the template's two
	/// parameters.
	/// </summary>
	private IEnumerator UpdateLifeCounter()
	{
		int currentLife = -1;
		int maxLife = -1;
		while (true)
		{
			if (currentLife != SaveManager.PlayerLives || maxLife != SaveManager.PlayerLivesMax)
			{
				// Waits until IconUtils is idle both before and after placing the text next to its
				// icon, so the ready flag is set only once the layout is done.
				while (IconUtils.IsActive)
				{
					yield return new WaitForFixedUpdate();
				}
				m_ParamsCounter[0] = SaveManager.PlayerLives.ToString();
				m_ParamsCounter[1] = SaveManager.PlayerLivesMax.ToString();
				string text = m_LifeCounterText;
				text = TextUtils.SetParameters(text, m_ParamsCounter);
				textSysLifeCounter.Text = text;
				IconUtils.SetTextWithIcon(null, textSysLifeCounter, iconLifeCounter.gameObject, TextAlign.ScreenCenter);
				while (IconUtils.IsActive)
				{
					yield return new WaitForFixedUpdate();
				}
				m_LifeCounterReady = true;
				currentLife = SaveManager.PlayerLives;
				maxLife = SaveManager.PlayerLivesMax;
			}
			yield return new WaitForFixedUpdate();
		}
	}

	private IEnumerator UpdateLifeTimer()
	{
		float timeMinutes = -1f;
		float timeSeconds = -1f;
		while (true)
		{
			// Rebuilds the timer text only when the minutes or seconds change, and hides the timer
			// when lives are full.
			if (timeMinutes != LifeTimeUpdater.TimerMinutes || timeSeconds != LifeTimeUpdater.TimerSeconds)
			{
				if (SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
				{
					m_ParamsTimer[0] = LifeTimeUpdater.TimerMinutes.ToString();
					m_ParamsTimer[1] = LifeTimeUpdater.TimerSeconds.ToString();
					string text = TextData.GetText("TID_LIFE_TIME");
					text = TextUtils.SetParameters(text, m_ParamsTimer);
					// On the first pass the text is set but the layer is left alone, so
					// ShowLifeCounter decides visibility; later passes make it visible again after
					// a life is spent.
					if (m_LifeTimerReady)
					{
						LayerUtils.SetLayerRecursively(textSysLifeTimer.gameObject, LayerUtils.LAYER_NAME_HUD);
					}
					textSysLifeTimer.Text = text;
				}
				else
				{
					LayerUtils.SetLayerRecursively(textSysLifeTimer.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
				}
				timeMinutes = LifeTimeUpdater.TimerMinutes;
				timeSeconds = LifeTimeUpdater.TimerSeconds;
			}
			// Set after the first check whatever its outcome, so IsReady does not wait on a
			// full-lives player.
			m_LifeTimerReady = true;
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Default opening sequence: wait for IconUtils to be idle, run Show, poll IsReady once per
	/// fixed update, then Enable.
	/// </summary>
	protected virtual IEnumerator Opening()
	{
		while (IconUtils.IsActive)
		{
			yield return new WaitForFixedUpdate();
		}
		Show();
		while (!IsReady())
		{
			yield return new WaitForFixedUpdate();
		}
		Enable();
	}
}
