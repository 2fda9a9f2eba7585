/*
 * Runs the credits scene. Start prepares the tunnel, the background and the prefab pools, and the
 * first Update calls Show. Show's PrepareToShow coroutine waits for sound, builds the credit text
 * in AddSegments, sets up colours and the title, fades the screen and sets m_Active. While active,
 * Update counts m_ShowTime down, scrolls the text, blends all palette channels from one colour
 * pocket to the next, drives particle glow from MusicBeatData.BandVol and fades the title in and
 * out. When the countdown ends, or Hide is called from outside, PrepareToHide tears everything
 * down and loads the Menus scene through the loading screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreditsManager : MonoBehaviour
{
  /// <summary>
  /// Upper cap for the music-driven glow alpha in UpdateTextEffect; scaled band volumes above it
  /// are clamped to this.
  /// </summary>
  private const float TEXT_EFFECT_ALPHA_MAX = 1.0f;
  
  #region INPUT CONTROLS
  [SerializeField]
  private SceneLoader sceneLoader;
  [SerializeField]
  private Camera cameraSkybox;
  [SerializeField]
  private Camera cameraOrtho;
  [SerializeField]
  private Camera cameraTunnel;
  [SerializeField]
  private Camera cameraBackground;
  /// <summary>
  /// Culling masks swapped onto the cameras: PrepareToShow assigns the ortho, tunnel and background
  /// layers once loading is done, and PrepareToHide puts back fadeLayers on the ortho camera and
  /// emptyLayers on the other two.
  /// </summary>
  [SerializeField]
  private LayerMask emptyLayers;
  [SerializeField]
  private LayerMask fadeLayers;
  [SerializeField]
  private LayerMask orthoLayers;
  [SerializeField]
  private LayerMask tunnelLayers;
  [SerializeField]
  private LayerMask backgroundLayers;
  [SerializeField]
  private SoundManager soundManager;
  [SerializeField]
  private TunnelSegments tunnelSegments;
  [SerializeField]
  private InGameBackground sceneBackground;
  [SerializeField]
  private StructureManager structureManager;
  [SerializeField]
  private PrefabTunnelPieces prefabTunnelPieces;
  [SerializeField]
  private PrefabStructures prefabStructures;
  [SerializeField]
  private PrefabBackgroundObjects prefabBackgroundObjects;
  [SerializeField]
  private GameObject textParent;
  [SerializeField]
  private GameObject titlePrefab;
  [SerializeField]
  private GameObject descriptionPrefab;
  /// <summary>
  /// Only the Sys prefabs are instantiated by AddSegments: titleSysPrefab for titles, and
  /// descriptionSysPrefab for descriptions and for the spacer added after every segment.
  /// </summary>
  [SerializeField]
  private GameObject titleSysPrefab;
  [SerializeField]
  private GameObject descriptionSysPrefab;
  /// <summary>
  /// Particle prefabs placed beside each credit line in AddSegments when Tuner.EnableTextGlow is
  /// set; UpdateTextEffect sets their start colour every frame.
  /// </summary>
  [SerializeField]
  private GameObject titleGlow;
  [SerializeField]
  private GameObject descriptionGlow;
  /// <summary>
  /// Local position and Euler rotation given to each glow particle after it is parented beside its
  /// text.
  /// </summary>
  [SerializeField]
  private Vector3 titleParticlePos;
  [SerializeField]
  private Vector3 descriptionParticlePos;
  [SerializeField]
  private Vector3 textParticleRotation;
  [SerializeField]
  private SimpleFireworkShow fireworks;
  /// <summary>
  /// Start hides this tk2d title and its effect; the SysFont title and effectSysScreenTitle are the
  /// ones driven by UpdateTextColor and UpdateTitleAlpha.
  /// </summary>
  [SerializeField]
  private tk2dTextMesh textScreenTitle;
  [SerializeField]
  private SysFontText textSysScreenTitle;
  [SerializeField]
  private ParticleSystem effectScreenTitle;
  [SerializeField]
  private ParticleSystem effectSysScreenTitle;
  [SerializeField]
  private MaterialScript backgroundMaterial;
  [SerializeField]
  private MaterialScript foregroundMaterial;
  [SerializeField]
  private MaterialScript structureMaterial;
  #endregion
  
  #region VIEW OBJECTS
    
    #region ANIMATION

    /// <summary>
    /// Title fade state: only the x component of these vectors is used, as an alpha from 0 to 1. A
    /// goal of zero marks a fade-out, which makes UpdateTitleAlpha use the fade-out time.
    /// </summary>
    private Vector3 m_TitleAlphaCurrent;
    private Vector3 m_TitleAlphaStart;
    private Vector3 m_TitleAlphaGoal;
    /// <summary>
    /// Seconds into the current title fade, clamped to that fade's duration.
    /// </summary>
    private float m_TitleAlphaTimer;
    /// <summary>
    /// Seconds since the title started showing; once it reaches Tuner.CreditsTitleShowTime, Update
    /// turns the fade around.
    /// </summary>
    private float m_TitleShowTimer;
    /// <summary>
    /// Latest music-driven glow alpha from UpdateTextEffect, scaled again by the title fade before
    /// it reaches the title's particle effect.
    /// </summary>
    private float m_TitleGlowAlpha;

    #endregion

    #region COLOR

    /// <summary>
    /// Final palette colours for the current frame, produced by UpdateColors and exposed through
    /// the public properties.
    /// </summary>
    private Color m_BackgroundColor;
    private Color m_ForegroundColor;
    private Color m_StructureColor;
    private Color m_EffectColor;
    private Color m_Text1Color;
    private Color m_Text2Color;
    
    /// <summary>
    /// For each palette channel, From and To hold the values of the two colour pockets being
    /// blended, and Current holds the blend at m_ColorTimer / m_ColorTime before ColorUtils turns
    /// it into a colour.
    /// </summary>
    private Vector3 m_BackgroundColorCurrent;
    private Vector3 m_BackgroundColorFrom;
    private Vector3 m_BackgroundColorTo;
    private Vector3 m_ForegroundColorCurrent;
    private Vector3 m_ForegroundColorFrom;
    private Vector3 m_ForegroundColorTo;
    private Vector3 m_StructureColorCurrent;
    private Vector3 m_StructureColorFrom;
    private Vector3 m_StructureColorTo;
    private Vector3 m_EffectColorCurrent;
    private Vector3 m_EffectColorFrom;
    private Vector3 m_EffectColorTo;
    private Vector3 m_Text1ColorCurrent;
    private Vector3 m_Text1ColorFrom;
    private Vector3 m_Text1ColorTo;
    private Vector3 m_Text2ColorCurrent;
    private Vector3 m_Text2ColorFrom;
    private Vector3 m_Text2ColorTo;
    /// <summary>
    /// Progress through the current colour segment, clamped to m_ColorTime; reaching that value
    /// exactly starts the next segment.
    /// </summary>
    private float m_ColorTimer;
    private float m_ColorTime;
    /// <summary>
    /// Pool of pocket indices not yet used as a fade target; SetColors refills it when fewer than
    /// two remain.
    /// </summary>
    private List<int> m_ColorIndexes;
    /// <summary>
    /// Pocket the current segment fades towards; it is -1 before the first segment, so SetColors
    /// draws both ends at random.
    /// </summary>
    private int m_ColorIndex;

    #endregion

    #region TEXT
    
    /// <summary>
    /// Runtime root holding every credit text object; Update scrolls it upward and Clear destroys
    /// it.
    /// </summary>
    private GameObject m_TextParent;
    private List<tk2dTextMesh> m_TitleText;
    private List<tk2dTextMesh> m_DescriptionText;
    private List<SysFontText> m_TitleSysText;
    private List<SysFontText> m_DescriptionSysText;
    /// <summary>
    /// Glow particles created in AddSegments; UpdateTextEffect sets their start colour each frame.
    /// </summary>
    private List<ParticleSystem> m_TitleParticles;
    private List<ParticleSystem> m_DescriptionParticles;

    #endregion

  #endregion

  #region VIEW OBJECTS

  /// <summary>
  /// Seconds left before the credits end on their own, counted down in Update once scrolling
  /// starts.
  /// </summary>
  private float m_ShowTime;
  /// <summary>
  /// Value of the shared Tuner.CreditsTunnelSpeed before Update starts raising it; PrepareToHide
  /// restores it.
  /// </summary>
  private float m_OrigTunnelSpeed;

  /// <summary>
  /// m_Loading is true while a show or hide coroutine runs. m_Active enables the per-frame branch
  /// of Update and is only set at the end of PrepareToShow's setup.
  /// </summary>
  private bool m_Loading;
  private bool m_Active;
  /// <summary>
  /// m_ShowTitle lets the title fade advance. m_FadeOutTitle stays set until the show timer
  /// switches the fade to fade-out, so that switch happens once.
  /// </summary>
  private bool m_ShowTitle;
  private bool m_FadeOutTitle;
  /// <summary>
  /// One-shot trigger: the first active frame with the title shown clears it and starts the
  /// countdown and the text scroll.
  /// </summary>
  private bool m_ShowFireworks;
  private bool m_CountDown;
  private bool m_ScrollText;
  private bool m_FadeOut;
  private bool m_Start;
  /// <summary>
  /// Set by AddSegments once all text is laid out; PrepareToShow waits on it.
  /// </summary>
  private bool m_Initialized;

  #endregion
  
  //****************************************************************************

  public bool Loading { get { return m_Loading; } }
  public bool Active { get { return m_Active; } }
  public Color BackgroundColor { get { return m_BackgroundColor; } }
  public Color ForegroundColor { get { return m_ForegroundColor; } }
  public Color StructureColor { get { return m_StructureColor; } }
  public Color EffectColor { get { return m_EffectColor; } }
  public Camera TunnelCamera { get { return cameraTunnel; } }
  public bool ScrollText { get { return m_ScrollText; } }
  public MaterialScript BackgroundMaterial { get { return backgroundMaterial; } }
  public MaterialScript ForegroundMaterial { get { return foregroundMaterial; } }
  public MaterialScript StructureMaterial { get { return structureMaterial; } }

  //****************************************************************************

  // Use this for initialization
  private void Start()
  {
    // Only the prefab pools, tunnel and background are readied here; the rest of the setup waits
    // for the first Update, which sees m_Start and calls Show.
    prefabTunnelPieces.Initialize();
    prefabStructures.Initialize();
    prefabBackgroundObjects.Initialize();

    m_ColorIndexes = new List<int>();

    m_BackgroundColor = Color.white;
    m_ForegroundColor = Color.white;
    m_StructureColor = Color.white;
    m_EffectColor = Color.white;

    tunnelSegments.Activate();
    sceneBackground.Activate();

    // Keeps the shared tunnel speed so the per-frame increase in Update can be undone when the
    // credits close.
    m_OrigTunnelSpeed = Tuner.CreditsTunnelSpeed;

    m_TitleParticles = new List<ParticleSystem>();
    m_DescriptionParticles = new List<ParticleSystem>();

    // Only the SysFont title is used, so the tk2d title and its effect are hidden.
    textScreenTitle.gameObject.SetActive(false);
    effectScreenTitle.gameObject.SetActive(false);

    m_TitleSysText = new List<SysFontText>();
    m_DescriptionSysText = new List<SysFontText>();

    m_Loading = false;
    m_Active = false;
    m_ShowTitle = false;
    m_ShowFireworks = false;
    m_CountDown = false;
    m_ScrollText = false;
    m_FadeOut = false;

    m_Start = true;
  }

  //****************************************************************************

  // Update is called once per frame
  private void Update()
  {
    // Show clears m_Start, so this branch runs for a single frame.
    if (m_Start)
    {
      Show();
    }
    else if (m_Active)
    {
      // Both flags become true together at the end of PrepareToShow; clearing m_ShowFireworks
      // confines this start-up to the first active frame.
      if (m_ShowTitle && m_ShowFireworks)
      {
        m_CountDown = true;
        m_ScrollText = true;
        m_ShowFireworks = false;
      }
      
      if (m_ScrollText)
        UpdateTextScroll();

      // Because of the else, the fade-out is taken the frame after the countdown reaches zero, and
      // clearing m_FadeOut starts Hide only once. m_Active stays true until PrepareToHide clears
      // it, so colours and scrolling keep running during the fade.
      if (m_CountDown)
      {
        if (m_ShowTime <= 0.0f)
        {
          m_CountDown = false;
          m_FadeOut = true;
        }
        else
        {
          m_ShowTime -= Time.deltaTime;
        }
      }
      else if (m_FadeOut)
      {
        Hide();
        m_FadeOut = false;
      }
      
      UpdateColors(false);
      UpdateTextColor();
      UpdateTextEffect();

      // Speeds the shared tunnel up by 0.02 per second: after 50 seconds it is 1.0 above its
      // starting value. The colour timer scales with this speed, so colour segments also get
      // shorter in real time.
      Tuner.CreditsTunnelSpeed += Time.deltaTime * 0.02f;

      // The title fade only advances while m_ShowTitle is set; otherwise the current alpha is just
      // reapplied.
      if (m_ShowTitle)
        UpdateTitleAlpha(true);
      else
        UpdateTitleAlpha(false);

      // After Tuner.CreditsTitleShowTime seconds the title fade restarts from full alpha towards
      // zero; clearing m_FadeOutTitle keeps this from repeating.
      if (m_ShowTitle && m_FadeOutTitle)
      {
        m_TitleShowTimer += Time.deltaTime;
        if (m_TitleShowTimer >= Tuner.CreditsTitleShowTime)
        {
          m_TitleAlphaStart = Vector3.one;
          m_TitleAlphaGoal = Vector3.zero;
          m_TitleAlphaTimer = 0.0f;
          m_FadeOutTitle = false;
        }
      }
    }
  }

  //****************************************************************************

  #region EXTENDED FUNCTIONS
  
  private void Show()
  {
    // Resetting the colour index makes SetColors draw both ends of the first segment at random.
    // m_Loading stays true until PrepareToShow finishes.
    m_Start = false;
    m_ColorIndex = -1;

    m_Loading = true;
    StartCoroutine("PrepareToShow");
  }

  /// <summary>
  /// Public, so the credits can be left early. In that case m_ShowTime is still above zero, which
  /// PrepareToHide checks.
  /// </summary>
  public void Hide()
  {
    m_Loading = true;
    StartCoroutine("PrepareToHide");
  }

  /// <summary>
  /// Picks the next colour segment from the ColorData credit pockets and loads each channel's From
  /// and To values. The pool works like a bag drawn without replacement. For example, with 4
  /// pockets the first call might draw 2 then 1, leaving {0, 3}. The next call starts at 1 and
  /// draws 0 or 3. When one entry is left, the bag is rebuilt from every pocket except the current
  /// target. With one pocket or none, both ends stay 0.
  /// </summary>
  private void SetColors()
  {
    int from = 0;
    int to = 0;
    int colorCount = MonoBehaviourSingletonPersistent<ColorData>.Instance.CreditsPocketCount;
    if (colorCount > 1)
    {
      if (m_ColorIndexes.Count < 2)
      {
        m_ColorIndexes.Clear();
        for (int i = 0; i <= colorCount-1; ++i)
        {
          if (i == m_ColorIndex)
            continue;

          m_ColorIndexes.Add(i);
        }
      }

      int dataIndex;

      // First color is always previous second color
      if (m_ColorIndex == -1)
      {
        // First segment
        dataIndex = Random.Range(0, m_ColorIndexes.Count);
        from = m_ColorIndexes[dataIndex];
        m_ColorIndexes.RemoveAt(dataIndex);
      }
      else // From last color
      {
        from = m_ColorIndex;
      }
 
      // Second segment
      dataIndex = Random.Range(0, m_ColorIndexes.Count);
      // The pool never holds the current target, because each drawn index is removed and refills
      // skip it; so a segment never fades from a pocket to itself.
      to = m_ColorIndexes[dataIndex];
      m_ColorIndexes.RemoveAt(dataIndex);
    }
    
    m_ColorIndex = to;

    // Background
    m_BackgroundColorFrom = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsBackground(from);
    m_BackgroundColorTo = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsBackground(to);

    // Foreground
    m_ForegroundColorFrom = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsForeground(from);
    m_ForegroundColorTo = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsForeground(to);

    // Structures
    m_StructureColorFrom = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsStructure(from);
    m_StructureColorTo = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsStructure(to);

    // Effect
    m_EffectColorFrom = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsEffect(from);
    m_EffectColorTo = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsEffect(to);

    // Text
    m_Text1ColorFrom = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsText1(from);
    m_Text1ColorTo = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsText1(to);
    
    // Text
    m_Text2ColorFrom = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsText2(from);
    m_Text2ColorTo = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsText2(to);

    // Restarting the timer and forcing an update applies the segment's starting colours at once,
    // without advancing time.
    m_ColorTimer = 0.0f;
    m_ColorTime = Tuner.CreditsColorTime;

    UpdateColors(true);
  }

  /// <summary>
  /// Blends every palette channel for the current segment. Unless forced, the timer advances by
  /// deltaTime scaled by Tuner.TunnelSpeedMultiplier and the rising credits tunnel speed, and is
  /// clamped so the ratio stays within 0 to 1. For example, with a segment time of 10 and a scaled
  /// rate of 2 per second, a segment ends after 5 seconds.
  /// </summary>
  private void UpdateColors(bool forced)
  {
    if (!forced)
    {
      m_ColorTimer += Tuner.TunnelSpeedMultiplier * (Time.deltaTime * Tuner.CreditsTunnelSpeed);
      if (m_ColorTimer > m_ColorTime)
        m_ColorTimer = m_ColorTime;
    }

    // Background
    m_BackgroundColorCurrent = Vector3.Lerp(m_BackgroundColorFrom, m_BackgroundColorTo, m_ColorTimer / m_ColorTime);
    m_BackgroundColor = ColorUtils.GetGameColorFromValue(EGameColor.Background, m_BackgroundColorCurrent);
    // The background colour also tints the skybox material's _Tint property.
    RenderSettings.skybox.SetColor("_Tint", m_BackgroundColor);
    
    // Foreground
    m_ForegroundColorCurrent = Vector3.Lerp(m_ForegroundColorFrom, m_ForegroundColorTo, m_ColorTimer / m_ColorTime);
    m_ForegroundColor = ColorUtils.GetGameColorFromValue(EGameColor.Foreground, m_ForegroundColorCurrent);
    
    // Structures
    m_StructureColorCurrent = Vector3.Lerp(m_StructureColorFrom, m_StructureColorTo, m_ColorTimer / m_ColorTime);
    m_StructureColor = ColorUtils.GetGameColorFromValue(EGameColor.Structure, m_StructureColorCurrent);

    // Effect
    m_EffectColorCurrent = Vector3.Lerp(m_EffectColorFrom, m_EffectColorTo, m_ColorTimer / m_ColorTime);
    m_EffectColor = ColorUtils.GetGameColorFromValue(EGameColor.Effect, m_EffectColorCurrent);

    // Text
    m_Text1ColorCurrent = Vector3.Lerp(m_Text1ColorFrom, m_Text1ColorTo, m_ColorTimer / m_ColorTime);
    m_Text1Color = ColorUtils.GetGameColorFromValue(EGameColor.Text1, m_Text1ColorCurrent);
    m_Text2ColorCurrent = Vector3.Lerp(m_Text2ColorFrom, m_Text2ColorTo, m_ColorTimer / m_ColorTime);
    m_Text2Color = ColorUtils.GetGameColorFromValue(EGameColor.Text2, m_Text2ColorCurrent);
    
    // Reset for next color segment
    if (m_ColorTimer == m_ColorTime)
      SetColors();
    
  }
  
  /// <summary>
  /// Moves the text stack up by Tuner.CreditsTextSpeed world units per second.
  /// </summary>
  private void UpdateTextScroll()
  {
    m_TextParent.transform.position = m_TextParent.transform.position + (Vector3.up * (Time.deltaTime * Tuner.CreditsTextSpeed));
  }

  /// <summary>
  /// Titles, including the screen title, take the Text1 colour and descriptions take Text2; spacer
  /// objects are not in these lists and are not recoloured. UpdateTitleAlpha runs after this in
  /// Update and overwrites the screen title's alpha, so the order matters.
  /// </summary>
  private void UpdateTextColor()
  {
    textSysScreenTitle.FontColor = m_Text1Color;
    for (int i = 0; i < m_TitleSysText.Count; ++i)
    {
      m_TitleSysText[i].FontColor = m_Text1Color;
    }
    for (int i = 0; i < m_DescriptionSysText.Count; ++i)
    {
      m_DescriptionSysText[i].FontColor = m_Text2Color;
    }
  }

  /// <summary>
  /// Turns a music band volume into glow: the value is multiplied by 10 and capped at
  /// TEXT_EFFECT_ALPHA_MAX, so 0.05 gives alpha 0.5 and anything from 0.1 up gives full alpha. The
  /// same alpha, combined with the current effect colour, goes to every text particle and is kept
  /// for the title glow.
  /// </summary>
  private void UpdateTextEffect()
  {
    float val = MusicBeatData.BandVol(10, 120.0f);

    // Scale sound up
    val *= 10.0f;

    // Cap value to maximum alpha
    float alpha = Mathf.Min(val, TEXT_EFFECT_ALPHA_MAX);
    Color color = m_EffectColor;
    color.a = alpha;

    m_TitleGlowAlpha = alpha;

    for (int i = 0; i < m_TitleParticles.Count; ++i)
    {
      m_TitleParticles[i].startColor = color;
    }
    for (int i = 0; i < m_DescriptionParticles.Count; ++i)
    {
      m_DescriptionParticles[i].startColor = color;
    }
  }

  /// <summary>
  /// Applies the title fade to the SysFont title's alpha, keeping its colour. The duration is the
  /// fade-in time unless the goal is zero. With advance set, the timer grows by deltaTime and
  /// clamps at the duration. With glow enabled, the particle alpha is the music glow alpha times
  /// the fade progress. During fade-out the progress is inverted so the glow shrinks with the text:
  /// with a 2-second fade-out and 0.5 s elapsed, the glow is scaled by 0.75.
  /// </summary>
  private void UpdateTitleAlpha(bool advance)
  {
    float timeMax = Tuner.CreditsTitleFadeInTime;
    if (m_TitleAlphaGoal.x == 0.0f)
      timeMax = Tuner.CreditsTitleFadeOutTime;

    if (advance)
    {
      m_TitleAlphaTimer += Time.deltaTime;
      if (m_TitleAlphaTimer >= timeMax)
        m_TitleAlphaTimer = timeMax;
    }

    float value = m_TitleAlphaTimer / timeMax;
    m_TitleAlphaCurrent = Vector3.Lerp(m_TitleAlphaStart, m_TitleAlphaGoal, value);
    Color color = textSysScreenTitle.FontColor;
    color.a = m_TitleAlphaCurrent.x;
    textSysScreenTitle.FontColor = color;

    if (Tuner.EnableTextGlow)
    {
      if (m_TitleAlphaGoal.x == 0.0f)
        value = (timeMax - m_TitleAlphaTimer) / timeMax;

      float alpha = m_TitleGlowAlpha * value;
      color = m_EffectColor;
      color.a = alpha;

      effectSysScreenTitle.startColor = color;
    }
  }

  /// <summary>
  /// Drops the references to per-line text and particles and destroys the text root along with the
  /// text objects parented under it. Clearing m_Initialized means a later PrepareToShow would wait
  /// for a fresh AddSegments.
  /// </summary>
  private void Clear()
  {
    m_TitleParticles.Clear();
    m_DescriptionParticles.Clear();

    m_TitleSysText.Clear();
    m_DescriptionSysText.Clear();

    Destroy(m_TextParent);
    m_Initialized = false;
  }

  //****************************************************************************

  // Coroutines

  private IEnumerator PrepareToShow()
  {
    // Wait for sounds
    while (!soundManager.Initialized)
      yield return new WaitForFixedUpdate();

    // Start adding text
    StartCoroutine("AddSegments");
    // AddSegments runs as its own coroutine and sets m_Initialized after laying out all text; the
    // title and colours are set up only after that.
    while (!m_Initialized)
      yield return new WaitForFixedUpdate();

    // Setup title
    bool showGlow = Tuner.EnableTextGlow;
    textSysScreenTitle.Text = TextData.GetText("TID_CREDITS_TITLE");
    effectSysScreenTitle.gameObject.SetActive(showGlow);

    // The title starts fully transparent: the fade runs from 0 to 1, and the non-advancing call
    // applies alpha 0 straight away.
    m_TitleAlphaStart = Vector3.zero;
    m_TitleAlphaGoal = Vector3.one;
    m_TitleAlphaTimer = 0.0f;
    m_TitleShowTimer = 0.0f;
    UpdateTitleAlpha(false);

    // Colours and the show countdown are ready before m_Active lets Update use them.
    SetColors();
    m_ShowTime = Tuner.CreditsShowTime;

    structureManager.Activate();

    // The Out fade runs at scene-load duration and is awaited before the loading screen is
    // disabled and the credits music starts.
    BlackScreenFaderPopUp.SceneLoadFadeDuration();
    yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.Out));
    yield return new WaitForFixedUpdate();

    MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Disable();
    yield return new WaitForFixedUpdate();

    soundManager.PlayMusicCredits();

    // These flags hand control to Update: on the next active frame the countdown and text scroll
    // begin, and the title fade starts advancing.
    m_ShowTitle = true;
    m_FadeOutTitle = true;
    m_ShowFireworks = true;
    m_Loading = false;
    m_Active = true;

    // The cameras start drawing the credits layers only here, after loading is over.
    cameraOrtho.cullingMask = orthoLayers;
    cameraTunnel.cullingMask = tunnelLayers;
    cameraBackground.cullingMask = backgroundLayers;

    yield return new WaitForFixedUpdate();

    // The In fade uses the normal duration and is awaited, so the coroutine ends after the fade.
    BlackScreenFaderPopUp.NormalFadeDuration();
    yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.In));
    yield return new WaitForFixedUpdate();
  }

  private IEnumerator PrepareToHide()
  {
    // Fades the music and the screen out before anything is torn down.
    soundManager.SetFadeOutMain(EMusicFade.Fast);

    BlackScreenFaderPopUp.NormalFadeDuration();
    yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.Out));
    yield return new WaitForFixedUpdate();

    // Glow is hidden and the text destroyed. The scroll flag is cleared in the same step as Clear,
    // so the destroyed root is not moved again, and clearing m_Active stops Update's per-frame
    // branch.
    effectSysScreenTitle.gameObject.SetActive(false);

    Clear();

    m_ShowTitle = false;
    m_CountDown = false;
    m_ScrollText = false;
    
    m_Active = false;

    // Runs only when the countdown ran out, rather than Hide being called early, and only while
    // Tuner.EnableKaikuEasterEgg is unset. It sets that flag, plays the intro noise and waits 1.5
    // seconds before going on.
    if (m_ShowTime <= 0.0f && !Tuner.EnableKaikuEasterEgg)
    {
      // Reset
      Tuner.EnableKaikuEasterEgg = true;
      soundManager.PlayKaikuIntroNoise(false);
      yield return new WaitForSeconds(1.5f);
    }

    // Cameras go back to the fade layers and the empty masks while the next scene loads.
    cameraOrtho.cullingMask = fadeLayers;
    cameraTunnel.cullingMask = emptyLayers;
    cameraBackground.cullingMask = emptyLayers;

    // After this step the shared tunnel speed is put back to the value saved in Start.
    yield return new WaitForFixedUpdate();

    // Reset
    Tuner.CreditsTunnelSpeed = m_OrigTunnelSpeed;

    // The loading screen must report ready before it is given the scene loader, shown without
    // progress and faded in; only then does the Menus scene load start.
    MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Enable();
    while (!MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.IsReady())
      yield return new WaitForFixedUpdate();

    LoadingScreen.SceneLoader = sceneLoader;
    LoadingScreen.ShowProgress(false);
    MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Show();
    yield return new WaitForFixedUpdate();

    BlackScreenFaderPopUp.SceneLoadFadeDuration();
    yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.In));
    yield return new WaitForFixedUpdate();

    MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.StartLoading("Menus");
  }

  private IEnumerator AddSegments()
  {
    // Text is built under a root at the world origin and moved to textParent's position only when
    // the layout is finished.
    m_TextParent = new GameObject("CreditsText");

    int wordWrapWidth = 0;
    // Each text object is wrapped to a width derived from the screen width.
    wordWrapWidth = PopUp.GetWrapWidth(Screen.width);

    Quaternion particleRotation = Quaternion.Euler(textParticleRotation);

    List<CreditSegment> segments = CreditsData.Segments;
    int segmentCount = 0;
    foreach (CreditSegment segment in segments)
    {
      ++segmentCount;
      bool addTitle = true;
      bool addDescription = true;
      // An empty title or description gets no object; a segment with neither still adds its
      // spacer.
      if (segment.Title.Equals(string.Empty))
        addTitle = false;
      if (segment.Description.Equals(string.Empty))
        addDescription = false;

      GameObject titleObject = null;
      GameObject descriptionObject = null;
      GameObject marginObject = null;

      // Set up object
      if (addTitle)
      {
        titleObject = (GameObject)Instantiate(titleSysPrefab);
        
        SysFontText textTitle = ObjectUtils.GetChildSysText(titleObject);
        textTitle.MaxWidthPixels = wordWrapWidth;
        textTitle.Text = segment.Title;

        m_TitleSysText.Add(textTitle);
      }
      if (addDescription)
      {
        descriptionObject = (GameObject)Instantiate(descriptionSysPrefab);

        SysFontText textDescription = ObjectUtils.GetChildSysText(descriptionObject);
        textDescription.MaxWidthPixels = wordWrapWidth;
        textDescription.Text = segment.Description;
        
        m_DescriptionSysText.Add(textDescription);
      }

      // Add some space between segments
      marginObject = (GameObject)Instantiate(descriptionSysPrefab);

      SysFontText textMargin = ObjectUtils.GetChildSysText(marginObject);
      textMargin.MaxWidthPixels = wordWrapWidth;
      textMargin.Text = segment.Margin;

      // The new objects are measured only after this short wait.
      yield return new WaitForSeconds(0.1f);

      GameObject child = null;
      Bounds bounds;
      float marginY = 0.0f;
      float textHeight = 0.0f;
      // Each object is placed below everything already under the root, at the root's current
      // height plus half the object's own height, downward. For example, with 3 units already
      // stacked and a title 1 unit tall, the title goes to local y = -(3 + 0.5) = -3.5.
      if (addTitle)
      {
        // Add next object below
        bounds = BoundsUtils.GetBounds(m_TextParent);
        marginY = bounds.size.y;

        child = ObjectUtils.GetChildObject(titleObject, "PixelPerfectResizer");
        bounds = BoundsUtils.GetBounds(child);
        textHeight = bounds.size.y / 2;

        titleObject.transform.parent = m_TextParent.transform;
        titleObject.transform.localPosition = Vector3.zero;
        titleObject.transform.localPosition += ((marginY + textHeight) * Vector3.down);

        // One fixed-update step is waited after each placement before the root is measured again.
        yield return new WaitForFixedUpdate();
      }
      if (addDescription)
      {
        // Add next object below
        bounds = BoundsUtils.GetBounds(m_TextParent);
        marginY = bounds.size.y;

        child = ObjectUtils.GetChildObject(descriptionObject, "PixelPerfectResizer");
        bounds = BoundsUtils.GetBounds(child);
        textHeight = bounds.size.y / 2;

        descriptionObject.transform.parent = m_TextParent.transform;
        descriptionObject.transform.localPosition = Vector3.zero;
        descriptionObject.transform.localPosition += ((marginY + textHeight) * Vector3.down);

        yield return new WaitForFixedUpdate();
      }

      // Add margin object
      bounds = BoundsUtils.GetBounds(m_TextParent);
      marginY = bounds.size.y;

      child = ObjectUtils.GetChildObject(marginObject, "PixelPerfectResizer");
      bounds = BoundsUtils.GetBounds(child);
      textHeight = bounds.size.y / 2;

      marginObject.transform.parent = m_TextParent.transform;
      marginObject.transform.localPosition = Vector3.zero;
      marginObject.transform.localPosition += ((marginY + textHeight) * Vector3.down);

      yield return new WaitForFixedUpdate();
    }

    // Glow is added only after all text exists; lines whose text is a single space get none.
    if (Tuner.EnableTextGlow)
    {
      foreach (SysFontText title in m_TitleSysText)
      {
        if (!title.Text.Equals(" "))
        {
          // Magical structures...
          GameObject parent = title.gameObject.transform.parent.gameObject.transform.parent.gameObject;
          ParticleSystem particle = ((GameObject)Instantiate(titleGlow)).GetComponent<ParticleSystem>();
          m_TitleParticles.Add(particle);

          particle.gameObject.transform.parent = parent.transform;
          particle.gameObject.transform.localPosition = titleParticlePos;
          particle.gameObject.transform.localRotation = particleRotation;
        }
      }
      foreach (SysFontText description in m_DescriptionSysText)
      {
        if (!description.Text.Equals(" "))
        {
          // Magical structures...
          GameObject parent = description.gameObject.transform.parent.gameObject.transform.parent.gameObject;
          ParticleSystem particle = ((GameObject)Instantiate(descriptionGlow)).GetComponent<ParticleSystem>();
          m_DescriptionParticles.Add(particle);

          particle.gameObject.transform.parent = parent.transform;
          particle.gameObject.transform.localPosition = descriptionParticlePos;
          particle.gameObject.transform.localRotation = particleRotation;
        }
      }
    }

    // Moving the root last carries the whole stack to the scene anchor; setting m_Initialized then
    // releases PrepareToShow.
    m_TextParent.transform.position = textParent.transform.position;
    
    m_Initialized = true;
  }

  #endregion
}
