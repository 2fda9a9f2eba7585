/*
 * Runs a persistent singleton that shows up to TEXT_MAX (four) on-screen banner slots, each made
 * of a black or white stripe sprite, text in one of three sizes and an optional icon. Showing is a
 * two-step handshake: FadeInText claims a free slot, stores its arguments and starts the DoFadeIn
 * coroutine, which lays out text, scale, position and icon and leaves the slot WaitingToShow;
 * ShowStripes or ShowStripeWithText then starts the stripe scale animation and the content slide.
 * Update moves each shown slot from FadeIn to Visible, counts down its stay time, and resets it to
 * Hidden once fade-out ends. Which stripe colour a slot is using is read back from which stripe
 * object sits on the fader layer, not from stored state. Slots are looked up by their displayed
 * text. Init must run before any other member, since it allocates every per-slot array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextStripe : MonoBehaviourSingletonPersistent<TextStripe> 
{
	/// <summary>
	/// Duration given to MoveObject for both the slide-in and the slide-out of a slot's content.
	/// </summary>
	public static float ScaleTime { get { return Instance.scaleTime; } }
	/// <summary>
	/// When set, Update keeps animating slots even while Game.Paused is true.
	/// </summary>
	public static bool Menus { set { Instance.m_Menus = value; } }
	
	/// <summary>
	/// Horizontal slide distance: content starts this far left of its target and m_TextTransition
	/// moves it by this much.
	/// </summary>
	private const float TEXT_MARGIN_X = 160.0f;
	private const float TEXT_MARGIN_Y = 0.0f;
	/// <summary>
	/// Number of slots; Init sizes every per-slot array with it, so valid slot indices are 0 to
	/// TEXT_MAX - 1.
	/// </summary>
	private static int TEXT_MAX = 4;

	/// <summary>
	/// Local z given to every stripe instance, so each stripe sits at (0, 0, -116) under this
	/// object until SetPosition changes x and y.
	/// </summary>
	private const float STRIPE_DEPTH = -116.0f;

	/// <summary>
	/// Slot lifecycle: Hidden, then WaitingToShow after DoFadeIn, then FadeIn after ShowStripe,
	/// Visible when the scaler finishes, FadeOut, and back to Hidden through Reset(index).
	/// </summary>
	private enum EStripeState
	{
		Hidden,
		WaitingToShow,
		Visible,
		FadeIn,
		FadeOut
	}

	[SerializeField] float scaleTime = 0.0f;
	[SerializeField] Vector2 positionScreenTop;
	[SerializeField] Vector2 positionTop;
	[SerializeField] Vector2 positionCenter;
	[SerializeField] Vector2 positionBottom;
	[SerializeField] Vector2 positionScreenBottom1;
	[SerializeField] Vector2 positionScreenBottom2Center;
	[SerializeField] Vector2 positionScreenBottom2Left;
	[SerializeField] Vector2 positionScreenBottom2Right;
	[SerializeField] Vector2 positionMissionStripe1;
	[SerializeField] Vector2 positionMissionStripe2;


	/// <summary>
	/// One parent per slot, indexed by slot; needs at least TEXT_MAX entries. It holds the slot's
	/// text and icon objects and is the object that slides.
	/// </summary>
	[SerializeField] GameObject[] contentObject = null;
	/// <summary>
	/// Maps each EStripeIcon to a prefab; the first entry for an icon wins, and icons with no entry
	/// get no instance.
	/// </summary>
	[SerializeField] StripeIconLookup[] iconLookups = null;
	[SerializeField] GameObject textMeshPrefab = null;
	[SerializeField] GameObject textSysBigMeshPrefab = null;
	[SerializeField] GameObject textSysMediumMeshPrefab = null;
	[SerializeField] GameObject textSysSmallMeshPrefab = null;
	[SerializeField] GameObject stripeBlackPrefab = null;
	[SerializeField] GameObject stripeWhitePrefab = null;


	private tk2dTextMesh[] textMesh;
	private SysFontText[] textSysBigMesh;
	private SysFontText[] textSysMediumMesh;
	private SysFontText[] textSysSmallMesh;
	private GameObject[] blackStripeObject;
	private GameObject[] whiteStripeObject;
	private ParticleSystem[] blackStripeGlow;
	private ParticleSystem[] whiteStripeGlow;
	private SpriteScale[] blackStripeScaler;
	private SpriteScale[] whiteStripeScaler;
	/// <summary>
	/// Per slot, an array of 14 icon instances indexed by the icon's integer value; None, Max and
	/// unmapped icons stay null.
	/// </summary>
	private GameObject[][] iconObject;

	private bool[] m_FadeIn;
	private bool[] m_FadeOut;
	/// <summary>
	/// Seconds left before a Visible slot fades out by itself; any value at or below zero (the code
	/// uses -1000) means it stays until faded out explicitly.
	/// </summary>
	private float[] m_StayDuration;

	/// <summary>
	/// Translation (TEXT_MARGIN_X, 0, 0) handed to MoveObject for both slide-in and slide-out.
	/// </summary>
	private Vector3 m_TextTransition;
	/// <summary>
	/// Scratch vector shared by several methods; its value is only meaningful inside the method
	/// that just wrote it.
	/// </summary>
	private Vector3 m_TempVector;

	private Vector3[] m_TextDefaultPos;
	/// <summary>
	/// Icon scale as authored in the prefab, indexed by icon value; SetSize multiplies it by the
	/// size factor so repeated shows don't compound.
	/// </summary>
	private Vector3[] m_IconDefaultScale;

	private Vector3[] m_TextSysBigDefaultPos;
	private Vector3[] m_TextSysMediumDefaultPos;
	private Vector3[] m_TextSysSmallDefaultPos;

	private GameObject[] m_TextSysBigParent;
	private GameObject[] m_TextSysMediumParent;
	private GameObject[] m_TextSysSmallParent;

	/// <summary>
	/// FadeInText arguments parked per slot until that slot's DoFadeIn reads them.
	/// </summary>
	private struct ParameterStruct
	{
		public string m_ParamText;
		public ETextStripeColor m_ParamStripeColor;
		public TextColor m_ParamTextColor;
		public float m_ParamStayDuration;
		public ETextStripePosition m_ParamPosition;
		public ETextStripeSize m_ParamSize;
		public EStripeIcon m_ParamIcon;
		public bool m_ParamIsTid;
		public bool m_ParamTextWrap;
		public bool m_ParamScaleStripe;
	}
	private ParameterStruct[] m_Parameters;
	/// <summary>
	/// Queue of slot indices awaiting a DoFadeIn run; FadeInText appends one and starts one
	/// coroutine, which removes the head.
	/// </summary>
	private List<int> m_IndexList;

	private EStripeState[] m_StripeState;
	/// <summary>
	/// Colour, size and icon recorded by SetToFadeIn so ShowStripe can reveal the slot later
	/// without the original arguments.
	/// </summary>
	private ETextStripeColor[] m_ActivatingColor;
	private ETextStripeSize[] m_ActivatingSize;
	private EStripeIcon[] m_AcivatingIcon;
	/// <summary>
	/// True from FadeInText until DoFadeIn finishes setup; such a slot is never picked as free and
	/// reports not ready.
	/// </summary>
	private bool[] m_Activating;

	/// <summary>
	/// Slot where the next free-slot search begins, giving round-robin reuse.
	/// </summary>
	private int m_CurrentIndex;
	private bool m_Menus;

	/// <summary>
	/// Instantiates every stripe, text and icon object for all slots under this object and
	/// contentObject, then hides them all through Reset.
	/// </summary>
	public void Init()
	{
		m_Parameters = new ParameterStruct[TEXT_MAX];
		m_IndexList = new List<int>();

		m_StripeState = new EStripeState[TEXT_MAX];
		m_ActivatingColor = new ETextStripeColor[TEXT_MAX];
		m_ActivatingSize = new ETextStripeSize[TEXT_MAX];
		m_AcivatingIcon = new EStripeIcon[TEXT_MAX];
		m_Activating = new bool[TEXT_MAX];

		m_TextTransition = new Vector3(TEXT_MARGIN_X, 0.0f, 0.0f);
		m_TempVector = new Vector3();

		m_FadeOut = new bool[TEXT_MAX];
		m_StayDuration = new float[TEXT_MAX];

		int textWidth = 0;
		// Wrap width is taken once from the screen width at Init and applied to every text mesh.
		textWidth = PopUp.GetWrapWidth(Screen.width);

		textSysBigMesh = new SysFontText[TEXT_MAX];
		textSysMediumMesh = new SysFontText[TEXT_MAX];
		textSysSmallMesh = new SysFontText[TEXT_MAX];
		m_TextSysBigDefaultPos = new Vector3[TEXT_MAX];
		m_TextSysMediumDefaultPos = new Vector3[TEXT_MAX];
		m_TextSysSmallDefaultPos = new Vector3[TEXT_MAX];
		m_TextSysBigParent = new GameObject[TEXT_MAX];
		m_TextSysMediumParent = new GameObject[TEXT_MAX];
		m_TextSysSmallParent = new GameObject[TEXT_MAX];

		blackStripeObject = new GameObject[TEXT_MAX];
		whiteStripeObject = new GameObject[TEXT_MAX];
		blackStripeScaler = new SpriteScale[TEXT_MAX];
		whiteStripeScaler = new SpriteScale[TEXT_MAX];
		blackStripeGlow = new ParticleSystem[TEXT_MAX];
		whiteStripeGlow = new ParticleSystem[TEXT_MAX];
		// Sized to match iconCount below; icon enum values must stay under 14 to index this and
		// iconObject.
		m_IconDefaultScale = new Vector3[14];
		bool setDefaultIconScale = true;

		iconObject = new GameObject[TEXT_MAX][];

		for (int i = 0; i < TEXT_MAX; ++i)
		{
			m_Parameters[i] = new ParameterStruct();

			GameObject stripeBlack = GameObject.Instantiate(stripeBlackPrefab) as GameObject;
			stripeBlack.transform.parent = this.gameObject.transform;
			stripeBlack.transform.localPosition = Vector3.zero + Vector3.forward * STRIPE_DEPTH;
			blackStripeObject[i] = stripeBlack;
			blackStripeScaler[i] = stripeBlack.GetComponent<SpriteScale>();
			// The glow particle system is taken from a child named "effect" of the stripe prefab.
			blackStripeGlow[i] = ObjectUtils.GetChildObject(stripeBlack, "effect").GetComponent<ParticleSystem>();

			GameObject stripeWhite = GameObject.Instantiate(stripeWhitePrefab) as GameObject;
			stripeWhite.transform.parent = this.gameObject.transform;
			stripeWhite.transform.localPosition = Vector3.zero + Vector3.forward * STRIPE_DEPTH;
			whiteStripeObject[i] = stripeWhite;
			whiteStripeScaler[i] = stripeWhite.GetComponent<SpriteScale>();
			whiteStripeGlow[i] = ObjectUtils.GetChildObject(stripeWhite, "effect").GetComponent<ParticleSystem>();

			GameObject textSysBig = GameObject.Instantiate(textSysBigMeshPrefab) as GameObject;
			textSysBig.transform.parent = contentObject[i].transform;
			textSysBig.transform.localPosition = Vector3.zero;
			textSysBigMesh[i] = ObjectUtils.GetChildSysText(textSysBig);
			textSysBigMesh[i].MaxWidthPixels = textWidth;
			m_TextSysBigParent[i] = textSysBig;
			// Captured just after being set to zero, so the stored default is the origin of
			// contentObject; SetTextDefaultPosition restores it before each show.
			m_TextSysBigDefaultPos[i] = textSysBig.transform.localPosition;

			GameObject textSysMedium = GameObject.Instantiate(textSysMediumMeshPrefab) as GameObject;
			textSysMedium.transform.parent = contentObject[i].transform;
			textSysMedium.transform.localPosition = Vector3.zero;
			textSysMediumMesh[i] = ObjectUtils.GetChildSysText(textSysMedium);
			textSysMediumMesh[i].MaxWidthPixels = textWidth;
			m_TextSysMediumParent[i] = textSysMedium;
			m_TextSysMediumDefaultPos[i] = textSysMedium.transform.localPosition;

			GameObject textSysSmall = GameObject.Instantiate(textSysSmallMeshPrefab) as GameObject;
			textSysSmall.transform.parent = contentObject[i].transform;
			textSysSmall.transform.localPosition = Vector3.zero;
			textSysSmallMesh[i] = ObjectUtils.GetChildSysText(textSysSmall);
			textSysSmallMesh[i].MaxWidthPixels = textWidth;
			m_TextSysSmallParent[i] = textSysSmall;
			m_TextSysSmallDefaultPos[i] = textSysSmall.transform.localPosition;

			int iconCount = 14;
			iconObject[i] = new GameObject[iconCount];
			for (int j = 0; j < iconCount; ++j)
			{
				EStripeIcon icon = (EStripeIcon)j;

				// None and Max are markers rather than real icons, so no object is made for them.
				if (icon == EStripeIcon.None || icon == EStripeIcon.Max)
				{
					continue;
				}

				int index = -1;
				// Linear search for the first lookup entry of this icon.
				for (int k = 0; k < iconLookups.Length; ++k)
				{
					if (iconLookups[k].IconType == icon)
					{
						index = k;
						break;
					}
				}

				if (index == -1)
				{
					continue;
				}

				GameObject iconObj = GameObject.Instantiate(iconLookups[index].IconObject) as GameObject;
				iconObj.transform.parent = contentObject[i].transform;
				iconObj.transform.localPosition = Vector3.zero;
				iconObject[i][j] = iconObj;

				// Only slot 0's instances record the default scale; all slots clone the same
				// prefabs.
				if (setDefaultIconScale)
				{
					int iconInt = (int)icon;
					m_IconDefaultScale[iconInt] = iconObj.transform.localScale;
				}
			}

			setDefaultIconScale = false;
		}

		// Leaves every slot Hidden with all parts on the hidden layer.
		this.Reset();
	}

	/// <summary>
	/// Returns all slots to Hidden and restarts the round-robin search at slot 0.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < TEXT_MAX; ++i)
		{
			this.Reset(i);
		}

		m_CurrentIndex = 0;
	}

	/// <summary>
	/// Puts one slot back to Hidden: clears its timer and moves stripes, icons, text and the
	/// content root to the hidden layer.
	/// </summary>
	private void Reset(int index)
	{
		m_FadeOut[index] = false;
		// Negative sentinel, so the Visible case in Update never counts down for this slot.
		m_StayDuration[index] = -1000.0f;

		this.HideStripes(index);
		this.HideIcons(index);
		this.HideText(index);

		// Only the content root's own layer is set here; its children were hidden by the calls
		// above.
		contentObject[index].layer = LayerUtils.LAYER_ID_HIDDEN;

		// With glow enabled the glow stays active but on the hidden layer; otherwise it is
		// deactivated.
		if (Tuner.EnableTextGlow)
		{
			blackStripeGlow[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			whiteStripeGlow[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
		else
		{
			blackStripeGlow[index].gameObject.SetActive(false);
			whiteStripeGlow[index].gameObject.SetActive(false);
		}

		m_StripeState[index] = EStripeState.Hidden;
	}

	private void Update()
	{
		// The pause check is skipped while menus are flagged, so menu banners still animate.
		if (!m_Menus)
		{
			if (Game.Paused)
			{
				return;
			}
		}

		for (int i = 0; i < TEXT_MAX; ++i)
		{
			if (m_StripeState[i] == EStripeState.Hidden)
			{
				continue;
			}

			// The active colour is recovered from whichever stripe is on the fader layer, black
			// checked first.
			ETextStripeColor color = ETextStripeColor.Invalid;
			if (blackStripeObject[i].layer == LayerUtils.LAYER_ID_FADER)
			{
				color = ETextStripeColor.Black;
			}
			else if (whiteStripeObject[i].layer == LayerUtils.LAYER_ID_FADER)
			{
				color = ETextStripeColor.White;
			}

			// A slot whose stripes are both on the hidden layer, such as one in WaitingToShow
			// after a Reset, is skipped.
			if (color == ETextStripeColor.Invalid)
			{
				continue;
			}

			EStripeState state = m_StripeState[i];
			switch (state)
			{
				case EStripeState.Visible:
				{
					// Example: a stay of 2.0 at 60 fps loses about 0.0167 per frame and reaches
					// zero after roughly 120 frames; SetToFadeOut then sets it to -1000 so this
					// fires once.
					float fadeOutTime = m_StayDuration[i];
					if (fadeOutTime > 0.0f)
					{
						m_StayDuration[i] -= Time.deltaTime;

						if (m_StayDuration[i] <= 0.0f)
						{
							this.SetToFadeOut(i);
						}
					}
					break;
				}
				case EStripeState.FadeIn:
				{
					// The glow is revealed on the fader layer only after the stripe has finished
					// scaling in.
					if (this.IsDoneFadingIn(i))
					{
						m_StripeState[i] = EStripeState.Visible;
						if (color == ETextStripeColor.Black)
						{
							blackStripeGlow[i].gameObject.layer = LayerUtils.LAYER_ID_FADER;
						}
						else if (color == ETextStripeColor.White)
						{
							whiteStripeGlow[i].gameObject.layer = LayerUtils.LAYER_ID_FADER;
						}
					}
					break;
				}
				case EStripeState.FadeOut:
				{
					// Once the stripe has scaled out, the slot is reset and becomes free again.
					if (this.IsDoneFadingOut(i))
					{
						this.Reset(i);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Recolours all three text meshes of every slot, whatever their state; DoFadeIn sets the
	/// colour again for the mesh it uses on its next show.
	/// </summary>
	public static void UpdateTextColor(Color color)
	{
		for (int i = 0; i < TEXT_MAX; ++i)
		{
			Instance.textSysBigMesh[i].FontColor = color;
			Instance.textSysMediumMesh[i].FontColor = color;
			Instance.textSysSmallMesh[i].FontColor = color;
		}
	}

	/// <summary>
	/// Applies the colour with the given alpha to the glow of every stripe currently on the fader
	/// layer; does nothing when glow is disabled.
	/// </summary>
	public static void UpdateStripeGlowColor(Color color, float alpha)
	{
		if (!Tuner.EnableTextGlow)
		{
			return;
		}

		Color c = color;
		c.a = alpha;
		for (int i = 0; i < TEXT_MAX; ++i)
		{
			if (Instance.blackStripeObject[i].layer == LayerUtils.LAYER_ID_FADER)
			{
				Instance.blackStripeGlow[i].startColor = c;
			}
			if (Instance.whiteStripeObject[i].layer == LayerUtils.LAYER_ID_FADER)
			{
				Instance.whiteStripeGlow[i].startColor = c;
			}
		}
	}

	/// <summary>
	/// True while any slot is being set up or is in any state other than Hidden.
	/// </summary>
	public static bool IsShowing()
	{
		for (int i = 0; i < TEXT_MAX; ++i)
		{
			if (Instance.m_Activating[i] || Instance.m_StripeState[i] != EStripeState.Hidden)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The tid is resolved through TextData first, because slots are matched by the displayed text.
	/// </summary>
	public static bool IsShowingTid(string tid)
	{
		string text = TextData.GetText(tid);
		return TextStripe.IsShowingText(text);
	}

	/// <summary>
	/// The slot counts as showing while being set up or while not Hidden.
	/// </summary>
	public static bool IsShowingText(string text)
	{
		int index = TextStripe.GetTextIndex(text);
		if (index != -1)
		{
			if (Instance.m_Activating[index])
			{
				return true;
			}
			return Instance.m_StripeState[index] != EStripeState.Hidden;
		}

		return false;
	}

	public static bool IsFadingOutTid(string tid)
	{
		string text = TextData.GetText(tid);
		return TextStripe.IsFadingOutText(text);
	}

	/// <summary>
	/// Reads the fadeOut flag of the slot's active stripe scaler; false when the text matches no
	/// slot or no stripe is on the fader layer.
	/// </summary>
	public static bool IsFadingOutText(string text)
	{
		int index = TextStripe.GetTextIndex(text);

		if (index != -1)
		{
			if (Instance.blackStripeObject[index].layer == LayerUtils.LAYER_ID_FADER)
			{
				return Instance.blackStripeScaler[index].fadeOut;
			}
			else if (Instance.whiteStripeObject[index].layer == LayerUtils.LAYER_ID_FADER)
			{
				return Instance.whiteStripeScaler[index].fadeOut;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the first slot whose big, medium or small mesh holds exactly this text, or -1. Reset
	/// does not clear text, so a hidden slot, or an unused size in a slot, can still match text
	/// from an earlier show.
	/// </summary>
	private static int GetTextIndex(string text)
	{
		for (int i = 0; i < TEXT_MAX; ++i)
		{
			bool check = false;
			if (Instance.textSysBigMesh[i].Text.Equals(text) || Instance.textSysMediumMesh[i].Text.Equals(text) || Instance.textSysSmallMesh[i].Text.Equals(text))
			{
				check = true;
			}

			if (check)
			{
				return i;
			}
		}

		return -1;
	}
	
	/// <summary>
	/// The shorter overloads use no auto fade-out (-1000), a black stripe, no icon, text wrapping
	/// and no stripe scaling, and treat the text as a tid to resolve.
	/// </summary>
	public static void FadeInText(string text, ETextStripePosition position)
	{
		TextStripe.FadeInText(text, TextColor.White, -1000.0f, position, ETextStripeSize.Normal);
	}

	public static void FadeInText(string text, ETextStripePosition position, ETextStripeSize size)
	{
		TextStripe.FadeInText(text, TextColor.White, -1000.0f, position, size);
	}
	
	public static void FadeInText(string text, TextColor textColor, ETextStripePosition position)
	{
		TextStripe.FadeInText(text, textColor, -1000.0f, position, ETextStripeSize.Normal);
	}															  

	public static void FadeInText(string text, TextColor textColor, float stayDuration, ETextStripePosition position)
	{
		TextStripe.FadeInText(text, textColor, stayDuration, position, ETextStripeSize.Normal);
	}

	public static void FadeInText(string text, TextColor textColor, float stayDuration, ETextStripePosition position, ETextStripeSize size)
	{
		TextStripe.FadeInText(
			text, 
			ETextStripeColor.Black, 
			textColor, 
			stayDuration, 
			position, 
			size, 
			EStripeIcon.None, 
			true, 
			true);
	}

	public static void FadeInText(string text, TextColor textColor, float stayDuration, ETextStripePosition position, ETextStripeSize size, EStripeIcon icon, bool isTid)
	{
		TextStripe.FadeInText(
			text, 
			ETextStripeColor.Black, 
			textColor, 
			stayDuration, 
			position, 
			size, 
			icon, 
			isTid, 
			true);
	}

	public static void FadeInText(string text, ETextStripeColor stripeColor, TextColor textColor, float stayDuration, ETextStripePosition position, ETextStripeSize size, EStripeIcon icon, bool isTid, bool textWrap)
	{
		TextStripe.FadeInText(
			text, 
			stripeColor, 
			textColor, 
			stayDuration, 
			position, 
			size, 
			icon, 
			isTid, 
			textWrap, 
			false);
	}

	/// <summary>
	/// Claims a slot, stores the arguments for it and starts the coroutine that prepares it.
	/// </summary>
	public static void FadeInText(string text, ETextStripeColor stripeColor, TextColor textColor, float stayDuration, ETextStripePosition position, ETextStripeSize size, EStripeIcon icon, bool isTid, bool textWrap, bool scaleStripe)
	{
		int index = -1;
		int count = TEXT_MAX;
		int current = Instance.m_CurrentIndex;
		// Example with current at 2: if slot 2 is busy and slot 3 is free, index becomes 3 and
		// current wraps to 0 for the next call.
		for (int i = 0; i < count; ++i)
		{
			bool found = false;
			if (Instance.m_StripeState[current] == EStripeState.Hidden && !Instance.m_Activating[current])
			{
				index = current;
				found = true;
			}

			++current;
			if (current >= TEXT_MAX)
			{
				current = 0;
			}

			if (found)
			{
				break;
			}
		}

		// If no slot was free, current has advanced TEXT_MAX times and is back where it started.
		Instance.m_CurrentIndex = current;

		// With every slot busy, slot 0 is taken anyway and its parameters are overwritten.
		if (index == -1)
		{
			index = 0;
		}

		// Marked busy before the coroutine runs, so a second call in the same frame picks a
		// different slot.
		Instance.m_Activating[index] = true;
		Instance.m_IndexList.Add(index);

		Instance.m_Parameters[index].m_ParamText = text;
		Instance.m_Parameters[index].m_ParamStripeColor = stripeColor;
		Instance.m_Parameters[index].m_ParamTextColor = textColor;
		Instance.m_Parameters[index].m_ParamStayDuration = stayDuration;
		Instance.m_Parameters[index].m_ParamPosition = position;
		Instance.m_Parameters[index].m_ParamSize = size;
		Instance.m_Parameters[index].m_ParamIcon = icon;
		Instance.m_Parameters[index].m_ParamIsTid = isTid;
		Instance.m_Parameters[index].m_ParamTextWrap = textWrap;
		Instance.m_Parameters[index].m_ParamScaleStripe = scaleStripe;

		Instance.StartFadeIn();
	}

	private void StartFadeIn()
	{
		// Started by name; each call runs one DoFadeIn, which consumes one m_IndexList entry.
		this.StartCoroutine("DoFadeIn");
	}

	/// <summary>
	/// Lays out one slot's text, scale, position and optional icon, waiting for IconUtils when
	/// needed, then leaves the slot WaitingToShow.
	/// </summary>
	private IEnumerator DoFadeIn()
	{
		// A coroutine runs synchronously up to its first yield, so this pop happens inside
		// StartCoroutine and takes the index FadeInText just added.
		int index = m_IndexList[0];
		m_IndexList.RemoveAt(0);

		// The struct is copied, so later writes to m_Parameters for this slot do not change this
		// run.
		ParameterStruct parameters = m_Parameters[index];
		string text = parameters.m_ParamText;
		ETextStripeColor stripeColor = parameters.m_ParamStripeColor;
		TextColor textColor = parameters.m_ParamTextColor;
		float stayDuration = parameters.m_ParamStayDuration;
		ETextStripePosition position = parameters.m_ParamPosition;
		ETextStripeSize size = parameters.m_ParamSize;
		EStripeIcon icon = parameters.m_ParamIcon;
		bool isTid = parameters.m_ParamIsTid;
		bool textWrap = parameters.m_ParamTextWrap;
		bool scaleStripe = parameters.m_ParamScaleStripe;
		
		int i = index;

		if (isTid)
		{
			text = TextData.GetText(text);
		}

		m_StayDuration[i] = stayDuration;

		SysFontText sysFontText = this.GetSysText(size, i);
		
		sysFontText.IsMultiLine = true;
		// Text wraps only when wrapping was asked for and there is no icon; icon layouts use a
		// single line.
		if (!textWrap || icon != EStripeIcon.None)
		{
			sysFontText.IsMultiLine = false;
		}
		sysFontText.Text = text;

		contentObject[i].transform.localScale = Vector3.one;

		// Text parents go back to their default spot before sizing and positioning, so earlier
		// layout moves don't carry over.
		this.SetTextDefaultPosition(i);
		this.SetSize(i, size, stripeColor, icon, scaleStripe);
		this.SetPosition(i, position, size, stripeColor, icon);

		// IconUtils is shared, so this waits until no other icon layout is running, polling once
		// per fixed update.
		while (IconUtils.IsActive)
		{
			yield return new WaitForFixedUpdate();
		}

		if (icon != EStripeIcon.None)
		{
			IconUtils.StripeSource = true;
			GameObject iconObject = this.GetIconObject(icon, i);
			// The icon is laid out against the text parent of the chosen size: medium for Normal,
			// small for Small, big otherwise.
			GameObject parentObject = this.m_TextSysBigParent[i];
			switch (size)
			{
				case ETextStripeSize.Normal:
					parentObject = this.m_TextSysMediumParent[i];
					break;
				case ETextStripeSize.Small:
					parentObject = this.m_TextSysSmallParent[i];
					break;
				default:
					break;
			}

			IconUtils.SetTextWithIcon(parentObject, sysFontText, iconObject, TextAlign.Center);

			// The colour and the WaitingToShow state are applied only after the icon layout is
			// finished.
			while (IconUtils.IsActive)
			{
				yield return new WaitForFixedUpdate();
			}
		}

		sysFontText.FontColor = TextColorData.GetColor(textColor);

		// The slot now waits for ShowStripes or ShowStripeWithText before anything becomes
		// visible.
		this.SetToFadeIn(i, stripeColor, size, icon);
		m_Activating[i] = false;
	}

	private void SetToFadeIn(int index, ETextStripeColor stripeColor, ETextStripeSize size, EStripeIcon icon)
	{
		m_ActivatingColor[index] = stripeColor;
		m_ActivatingSize[index] = size;
		m_AcivatingIcon[index] = icon;

		m_StripeState[index] = EStripeState.WaitingToShow;
	}

	public static bool IsStripeReadyWithTid(string tid)
	{
		string text = TextData.GetText(tid);
		return TextStripe.IsStripeReadyWithText(text);
	}

	/// <summary>
	/// True only when the text matches a slot whose setup is finished; the slot's state is not
	/// checked.
	/// </summary>
	public static bool IsStripeReadyWithText(string text)
	{
		int index = TextStripe.GetTextIndex(text);

		if (index != -1)
		{
			if (Instance.m_Activating[index])
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when no slot is still in setup, including when no slot is in use at all.
	/// </summary>
	public static bool IsStripesReady()
	{
		for (int i = 0; i < Instance.m_Activating.Length; ++i)
		{
			if (Instance.m_Activating[i])
			{
				return false;
			}
		}

		return true;
	}

	public static void ShowStripeWithTid(string tid)
	{
		string text = TextData.GetText(tid);
		ShowStripeWithText(text);
	}

	/// <summary>
	/// Only a matching slot in WaitingToShow is revealed; any other state is left alone.
	/// </summary>
	public static void ShowStripeWithText(string text)
	{
		int index = TextStripe.GetTextIndex(text);

		if (index != -1 && Instance.m_StripeState[index] == EStripeState.WaitingToShow)
		{
			Instance.ShowStripe(index);
		}
	}

	public static void ShowStripes()
	{
		for (int i = 0; i < Instance.m_StripeState.Length; ++i)
		{
			if (Instance.m_StripeState[i] == EStripeState.WaitingToShow)
			{
				Instance.ShowStripe(i);
			}
		}
	}

	/// <summary>
	/// Reveals a prepared slot: starts the stripe scale-in, moves its parts to the fader layer and
	/// starts the content slide.
	/// </summary>
	private void ShowStripe(int index)
	{
		ETextStripeColor color = m_ActivatingColor[index];
		EStripeIcon icon = m_AcivatingIcon[index];
		SpriteScale stripeScaler = this.GetStripeScaler(color, index);
		stripeScaler.fadeIn = true;
		stripeScaler.fadeOut = false;
		stripeScaler.Activate();

		ETextStripeSize size = m_ActivatingSize[index];
		if (icon != EStripeIcon.None)
		{
			GameObject iconObj = this.GetIconObject(icon, index);
			LayerUtils.SetLayerRecursively(iconObj, LayerUtils.LAYER_NAME_FADER);
		}

		if (color == ETextStripeColor.Black)
		{
			LayerUtils.SetLayerRecursively(blackStripeObject[index], LayerUtils.LAYER_NAME_FADER);
			// The glow is turned on but hidden and fully transparent; Update moves it to the fader
			// layer when the scale-in ends.
			if (Tuner.EnableTextGlow)
			{
				blackStripeGlow[index].gameObject.SetActive(true);
				blackStripeGlow[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				Color c = blackStripeGlow[index].startColor;
				c.a = 0.0f;
				blackStripeGlow[index].startColor = c;
			}
			else
			{
				blackStripeGlow[index].gameObject.SetActive(false);
			}
		}
		else if (color == ETextStripeColor.White)
		{
			LayerUtils.SetLayerRecursively(whiteStripeObject[index], LayerUtils.LAYER_NAME_FADER);
			if (Tuner.EnableTextGlow)
			{
				whiteStripeGlow[index].gameObject.SetActive(true);
				whiteStripeGlow[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				Color c = whiteStripeGlow[index].startColor;
				c.a = 0.0f;
				whiteStripeGlow[index].startColor = c;
			}
			else
			{
				whiteStripeGlow[index].gameObject.SetActive(false);
			}
		}

		// Only the text parent of the prepared size is shown; the other two stay hidden.
		switch (size)
		{
			case ETextStripeSize.Big:
				LayerUtils.SetLayerRecursively(this.m_TextSysBigParent[index], LayerUtils.LAYER_NAME_FADER);
				break;
			case ETextStripeSize.Normal:
				LayerUtils.SetLayerRecursively(this.m_TextSysMediumParent[index], LayerUtils.LAYER_NAME_FADER);
				break;
			case ETextStripeSize.Small:
				LayerUtils.SetLayerRecursively(this.m_TextSysSmallParent[index], LayerUtils.LAYER_NAME_FADER);
				break;
		}
		// Only the content root's own layer is set; its visible children were moved above.
		contentObject[index].layer = LayerUtils.LAYER_ID_FADER;

		this.SetContentMoveIn(index);
		m_StripeState[index] = EStripeState.FadeIn;
	}

	/// <summary>
	/// Starts the fade-out of whichever stripe is on the fader layer. If neither is, as for a slot
	/// still WaitingToShow, nothing changes and the slot keeps its state.
	/// </summary>
	private void SetToFadeOut(int index)
	{
		ETextStripeColor color = ETextStripeColor.Invalid;
		SpriteScale stripeScaler = null;
		if (blackStripeObject[index].layer == LayerUtils.LAYER_ID_FADER)
		{
			blackStripeGlow[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			color = ETextStripeColor.Black;
			stripeScaler = blackStripeScaler[index];
		}
		else if (whiteStripeObject[index].layer == LayerUtils.LAYER_ID_FADER)
		{
			whiteStripeGlow[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			color = ETextStripeColor.White;
			stripeScaler = whiteStripeScaler[index];
		}

		if (color != ETextStripeColor.Invalid)
		{
			m_StayDuration[index] = -1000.0f;
			// Resetting the timer stops Update from calling this again for the same slot.
			stripeScaler.fadeIn = false;
			stripeScaler.fadeOut = true;
			stripeScaler.Activate();
			// Slides the content by the same positive translation as the slide-in.
			this.SetContentMoveOut(index);
			m_StripeState[index] = EStripeState.FadeOut;
		}
	}

	/// <summary>
	/// Starts fading every shown slot; slots already fading out or hidden are skipped.
	/// </summary>
	public static void FadeOut()
	{
		for (int i = 0; i < TEXT_MAX; ++i)
		{
			if (Instance.m_StripeState[i] == EStripeState.Hidden || Instance.m_StripeState[i] == EStripeState.FadeOut)
			{
				continue;
			}

			Instance.SetToFadeOut(i);
		}
	}

	public static void FadeOutTid(string tid)
	{
		string text = TextData.GetText(tid);
		TextStripe.FadeOutText(text);
	}

	/// <summary>
	/// Unlike the lookups using GetTextIndex, this fades every matching slot, not just the first.
	/// </summary>
	public static void FadeOutText(string text)
	{
		for (int i = 0; i < TEXT_MAX; ++i)
		{
			bool check = false;
			if (Instance.textSysBigMesh[i].Text.Equals(text) ||
				Instance.textSysMediumMesh[i].Text.Equals(text) ||
				Instance.textSysSmallMesh[i].Text.Equals(text))
			{
				check = true;
			}
			if (!check)
			{
				continue;
			}
			
			if (Instance.m_StripeState[i] == EStripeState.Hidden || Instance.m_StripeState[i] == EStripeState.FadeOut)
			{
				continue;
			}
			
			Instance.SetToFadeOut(i);
		}
	}

	/// <summary>
	/// Moves every existing icon of the slot to the hidden layer; null entries for unmapped icons
	/// are skipped.
	/// </summary>
	private void HideIcons(int index)
	{
		for (int i = 0; i < iconObject[index].Length; ++i)
		{
			if (iconObject[index][i] != null)
			{
				LayerUtils.SetLayerRecursively(iconObject[index][i], LayerUtils.LAYER_NAME_HIDDEN);
			}
		}
	}

	private void HideStripes(int index)
	{
		LayerUtils.SetLayerRecursively(blackStripeObject[index], LayerUtils.LAYER_NAME_HIDDEN);
		LayerUtils.SetLayerRecursively(whiteStripeObject[index], LayerUtils.LAYER_NAME_HIDDEN);
	}

	private void HideText(int index)
	{
		LayerUtils.SetLayerRecursively(this.m_TextSysBigParent[index], LayerUtils.LAYER_NAME_HIDDEN);
		LayerUtils.SetLayerRecursively(this.m_TextSysMediumParent[index], LayerUtils.LAYER_NAME_HIDDEN);
		LayerUtils.SetLayerRecursively(this.m_TextSysSmallParent[index], LayerUtils.LAYER_NAME_HIDDEN);
	}

	/// <summary>
	/// Scales the slot's stripe and icon for the text size. Example: Normal gives a factor of 0.7,
	/// so a scaled stripe gets y = 0.7 + 0.25 = 0.95; Small gives 0.65 and Big 1.25.
	/// </summary>
	private void SetSize(int index, ETextStripeSize size, ETextStripeColor stripeColor, EStripeIcon icon, bool scaleStripe)
	{
		float sizeScale = 1.0f;
		switch (size)
		{
			case ETextStripeSize.Normal:
				sizeScale = 0.7f;
				break;
			case ETextStripeSize.Small:
				sizeScale = 0.4f;
				break;
		}

		// Only the stripe of the chosen colour is reset to unit scale first, so scaling never
		// compounds across shows.
		switch (stripeColor)
		{
			case ETextStripeColor.Black:
				blackStripeObject[index].transform.localScale = Vector3.one;
				break;
			case ETextStripeColor.White:
				whiteStripeObject[index].transform.localScale = Vector3.one;
				break;
		}

		if (scaleStripe)
		{
			switch (stripeColor)
			{
				case ETextStripeColor.Black:
					m_TempVector = blackStripeObject[index].transform.localScale;
					m_TempVector.y = sizeScale + 0.25f;
					blackStripeObject[index].transform.localScale = m_TempVector;
					break;
				case ETextStripeColor.White:
					m_TempVector = whiteStripeObject[index].transform.localScale;
					m_TempVector.y = sizeScale + 0.25f;
					whiteStripeObject[index].transform.localScale = m_TempVector;
					break;
			}
		}

		// The icon scale is the prefab default times the factor on x and y, with z kept.
		if (icon != EStripeIcon.None)
		{
			int iconInt = (int)icon;
			GameObject iconObj = this.GetIconObject(icon, index);
			m_TempVector = m_IconDefaultScale[iconInt];
			m_TempVector.x *= sizeScale;
			m_TempVector.y *= sizeScale;
			iconObj.transform.localScale = m_TempVector;
		}
	}

	/// <summary>
	/// Places the stripe and the content root at the preset x and y for the position, keeping their
	/// z; an unlisted position uses (0, 0).
	/// </summary>
	private void SetPosition(int index, ETextStripePosition position, ETextStripeSize size, ETextStripeColor stripeColor, EStripeIcon icon)
	{
		float x = 0.0f;
		float y = 0.0f;

		Vector2 presetPosition = Vector2.zero;
		switch (position)
		{
			case ETextStripePosition.ScreenTop:
				presetPosition = positionScreenTop;
				break;
			case ETextStripePosition.Top:
				presetPosition = positionTop;
				break;
			case ETextStripePosition.Center:
				presetPosition = positionCenter;
				break;
			case ETextStripePosition.Bottom:
				presetPosition = positionBottom;
				break;
			case ETextStripePosition.ScreenBottom1:
				presetPosition = positionScreenBottom1;
				break;
			case ETextStripePosition.ScreenBottom2Center:
				presetPosition = positionScreenBottom2Center;
				break;
			case ETextStripePosition.ScreenBottom2Left:
				presetPosition = positionScreenBottom2Left;
				break;
			case ETextStripePosition.ScreenBottom2Right:
				presetPosition = positionScreenBottom2Right;
				break;
			case ETextStripePosition.MissionStripe1:
				presetPosition = positionMissionStripe1;
				break;
			case ETextStripePosition.MissionStripe2:
				presetPosition = positionMissionStripe2;
				break;
		}
		x = presetPosition.x;
		y += presetPosition.y;

		if (stripeColor == ETextStripeColor.Black)
		{
			m_TempVector = blackStripeObject[index].transform.localPosition;
			m_TempVector.x = x;
			m_TempVector.y = y;
			blackStripeObject[index].transform.localPosition = m_TempVector;
		}					 

		else if (stripeColor == ETextStripeColor.White)
		{
			m_TempVector = whiteStripeObject[index].transform.localPosition;
			m_TempVector.x = x;
			m_TempVector.y = y;
			whiteStripeObject[index].transform.localPosition = m_TempVector;
		}

		m_TempVector = contentObject[index].transform.localPosition;
		m_TempVector.x = x;
		m_TempVector.y = y;
		contentObject[index].transform.localPosition = m_TempVector;
		
		if (icon != EStripeIcon.None)
		{
			GameObject iconObj = this.GetIconObject(icon, index);
			// The icon sits at its parent's origin, offset by -0.1 on z.
			iconObj.transform.localPosition = Vector3.zero + Vector3.back * 0.1f;
		}
	}

	private void SetTextDefaultPosition(int index)
	{
		this.m_TextSysBigParent[index].transform.localPosition = this.m_TextSysBigDefaultPos[index];
		this.m_TextSysMediumParent[index].gameObject.transform.localPosition = this.m_TextSysMediumDefaultPos[index];
		this.m_TextSysSmallParent[index].gameObject.transform.localPosition = this.m_TextSysSmallDefaultPos[index];
	}

	/// <summary>
	/// Shifts the content left by TEXT_MARGIN_X, then hands MoveObject m_TextTransition and
	/// scaleTime to slide it.
	/// </summary>
	private void SetContentMoveIn(int index)
	{
		m_TempVector = contentObject[index].transform.localPosition;
		m_TempVector.x -= TEXT_MARGIN_X;
		contentObject[index].transform.localPosition = m_TempVector;
		MoveObject.Use.Translation(contentObject[index].transform, m_TextTransition, scaleTime, MoveType.TypeTime);
	}

	private void SetContentMoveOut(int index)
	{
		MoveObject.Use.Translation(contentObject[index].transform, m_TextTransition, scaleTime, MoveType.TypeTime);
	}

	/// <summary>
	/// Fade-in is done when the stripe on the fader layer has its fadeIn flag set and its scaler is
	/// no longer Active.
	/// </summary>
	private bool IsDoneFadingIn(int index)
	{
		if (blackStripeObject[index].layer == LayerUtils.LAYER_ID_FADER && blackStripeScaler[index].fadeIn && !blackStripeScaler[index].Active)
		{
			return true;
		}
		if (whiteStripeObject[index].layer == LayerUtils.LAYER_ID_FADER && whiteStripeScaler[index].fadeIn && !whiteStripeScaler[index].Active)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same test as IsDoneFadingIn, using the fadeOut flag.
	/// </summary>
	private bool IsDoneFadingOut(int index)
	{
		if (blackStripeObject[index].layer == LayerUtils.LAYER_ID_FADER && blackStripeScaler[index].fadeOut && !blackStripeScaler[index].Active)
		{
			return true;
		}
		if (whiteStripeObject[index].layer == LayerUtils.LAYER_ID_FADER && whiteStripeScaler[index].fadeOut && !whiteStripeScaler[index].Active)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Indexed by the icon's integer value; returns null for icons with no lookup entry.
	/// </summary>
	private GameObject GetIconObject(EStripeIcon icon, int index)
	{
		int iconInt = (int)icon;
		return iconObject[index][iconInt];
	}

	/// <summary>
	/// Returns null for any size other than Big, Normal or Small.
	/// </summary>
	private SysFontText GetSysText(ETextStripeSize size, int index)
	{
		switch (size)
		{
			case ETextStripeSize.Big:
				return this.textSysBigMesh[index];
			case ETextStripeSize.Normal:
				return this.textSysMediumMesh[index];
			case ETextStripeSize.Small:
				return this.textSysSmallMesh[index];
			default:
				return null;
		}
	}

	/// <summary>
	/// Gets the same SpriteScale components cached in Init; returns null for a colour other than
	/// Black or White.
	/// </summary>
	private SpriteScale GetStripeScaler(ETextStripeColor color, int index)
	{
		switch (color)
		{
			case ETextStripeColor.Black:
				return this.blackStripeObject[index].GetComponent<SpriteScale>();
			case ETextStripeColor.White:
				return this.whiteStripeObject[index].GetComponent<SpriteScale>();
			default:
				return null;
		}
	}
}
