/*
 * Runs a persistent loading screen that shows a spinning random ship, a hint, the player's life
 * counter and refill timer, and either a clipped progress bar or a static loading text. Enable
 * starts the two life coroutines and IsReady turns true once each has done a pass. Show turns on
 * the cameras and sets m_EnableAsync, which StartLoading's UpdateConnection coroutine later reads,
 * so Show must run before StartLoading. The async path hands the scene to the assigned SceneLoader
 * and starts AutoUpdateProgressBar; the other path loads the scene directly. Disable stops all
 * four coroutines by name and hides the screen if it is shown.
 */
using UnityEngine;
using System;
using System.Collections;
using JsonFx.Json;

public class LoadingScreen : MonoBehaviourSingletonPersistent<LoadingScreen>
{
    [SerializeField] private float shipRotationSpeed;
    [SerializeField] private GameObject cameraBackground;
    [SerializeField] private GameObject cameraOrtho;
    [SerializeField] private GameObject cameraShip;
    [SerializeField] private GameObject lightSource;
    /// <summary>
    /// Parallel to shipScales: ShowRandomShip uses shipScales[i] for shipPrefabs[i], so shipScales
    /// needs at least as many entries.
    /// </summary>
    [SerializeField] private ShipLookup[] shipPrefabs;
    [SerializeField] private Vector3[] shipScales;
    [SerializeField] private GameObject shipParent;
    [SerializeField] private GameObject playerLives;

    //load game stuff
    [SerializeField] private tk2dTextMesh textLoading;
    [SerializeField] private tk2dTextMesh textHint;
    [SerializeField] private SysFontText textSysLoading;
    [SerializeField] private SysFontText textSysHint;
    [SerializeField] private GameObject parentLifeCounter;
    [SerializeField] private tk2dSprite iconLifeCounter;
    [SerializeField] private tk2dTextMesh textLifeCounter;
    [SerializeField] private tk2dTextMesh textLifeTimer;
    [SerializeField] private SysFontText textSysLifeCounter;
    [SerializeField] private SysFontText textSysLifeTimer;
    [SerializeField] private GameObject loadingBarParent;
    [SerializeField] private tk2dClippedSprite spriteLoadingBar;

    private SceneLoader m_SceneLoader;

    private Rect m_ClipRect;
    /// <summary>
    /// Bar width captured in Start, treated as 100% progress.
    /// </summary>
    private float m_LoadingBarMaxWidth;
    /// <summary>
    /// Progress in 0..1 that the bar has settled at; AddProgress animates from here to the new
    /// value.
    /// </summary>
    private float m_LoadingProgress;
    private GameObject m_ShipModel;
    private Transform m_ShipTransform;
    private string m_LifeCounterText;
    private string[] m_ParamsCounter;
    private string[] m_ParamsTimer;
    private float m_ShipRotationTimer;
    private Vector3 m_ShipRotation;
    private bool m_LifeCounterReady;
    private bool m_LifeTimerReady;
    private bool m_Active;

    //smooth loading bar progress vars
    private Vector2 m_ProgressCurrent;
    private Vector2 m_ProgressStart;
    private Vector2 m_ProgressEnd;
    private float m_ProgressTimer;
    private float m_ProgressTime;
    private bool m_AddProgress;

    //load stuff
    private bool m_EnableAsync;
    private string m_NextScene;
    private bool m_Finalizing;
    private bool m_SceneLoaded;

    //smooth loading bar constants
    const float FULL_PROGRESS_TIME = 2f;

    /// <summary>
    /// Static, so it stays false across scene loads once UpdateConnection has run MenuFlowData's
    /// Init the first time.
    /// </summary>
    static bool s_FirstLoadingTime = true;

    /// <summary>
    /// Write-only; it must be set before an async load, because UpdateConnection and
    /// AutoUpdateProgressBar call into it.
    /// </summary>
    public static SceneLoader SceneLoader
    {
        set { Instance.m_SceneLoader = value; }
    }

    public static void ShowProgress(bool enable)
    {
        Instance.loadingBarParent.SetActive(enable);
    }

    public static bool IsProgressShown()
    {
        return Instance.loadingBarParent.activeSelf;
    }

    public static bool Active { get { return Instance.m_Active; } }

    public static bool SceneLoaded { get { return Instance.m_SceneLoaded; } }

    #region MonoBehaviour
    void Start()
    {
        m_ShipRotationTimer = 0;
        m_ShipRotation = Vector3.zero;

        int wrapWidth = PopUp.GetWrapWidth(Screen.width);
        // The tk2d text meshes stay hidden; the SysFontText labels are the visible ones.
        LayerUtils.SetLayerRecursively(textLoading.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        LayerUtils.SetLayerRecursively(textHint.gameObject, LayerUtils.LAYER_NAME_HIDDEN);

        textSysHint.MaxWidthPixels = wrapWidth;
        InitLifeTimer();

        // Must be read before UpdateLoadingBar first narrows the clip rect, or later widths are
        // scaled from a reduced base.
        m_LoadingBarMaxWidth = spriteLoadingBar.ClipRect.width;
        m_ClipRect = new Rect();

        m_ProgressCurrent = new Vector2();
        m_ProgressStart = new Vector2();
        m_ProgressEnd = new Vector2();

        Hide();
    }
    void Update()
    {
        if (m_Active)
            UpdateShipRotation();
    }
    #endregion

    #region UpdateShip
    void UpdateShipRotation()
    {
        m_ShipRotationTimer += Time.deltaTime;
        // The angle is computed from total elapsed time instead of being incremented; with speed
        // 30, two seconds gives 60 degrees. The timer is only reset in Start, so a newly shown
        // ship continues from the current angle.
        m_ShipRotation.y = m_ShipRotationTimer * shipRotationSpeed;
        m_ShipTransform.localRotation = Quaternion.Euler(m_ShipRotation);
    }
    #endregion
    
    #region UpdateLoadingBar
    void UpdateLoadingBar (float progress)
    {
        m_ClipRect = spriteLoadingBar.ClipRect;
        // A 400-wide bar at progress 0.25 is clipped to 100.
        m_ClipRect.width = m_LoadingBarMaxWidth * progress;
        spriteLoadingBar.ClipRect = m_ClipRect;
    }
    #endregion UpdateLoadingBar

    #region Enable and Disable
    public void Enable()
    {
        string nextHint = HintData.Instance.GetNextHint();
        textSysHint.Text=(nextHint);

        // Cleared so IsReady reports false until both restarted coroutines have finished a pass.
        m_LifeCounterReady = false;
        m_LifeTimerReady = false;

        // Started by string name so Disable can stop them with StopCoroutine by the same name.
        StartCoroutine("UpdateLifeCounter");
        StartCoroutine("UpdateLifeTimer");
    }

    public void Disable()
    {

        StopCoroutine("UpdateLifeCounter");

        StopCoroutine("UpdateLifeTimer");

        StopCoroutine("UpdateConnection");

        StopCoroutine("AutoUpdateProgressBar");

        if (m_Active)
            Hide();
    }
    #endregion

    #region Show and Hide
    public void Show()
    {
        LayerUtils.SetLayerRecursively(textSysLoading.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        LayerUtils.SetLayerRecursively(textSysHint.gameObject, LayerUtils.LAYER_NAME_HUD);

        ShowRandomShip();
        ShowLifeCounter();

        cameraBackground.SetActive(true);
        cameraOrtho.SetActive(true);
        cameraShip.SetActive(true);
        lightSource.SetActive(true);

        // The sync/async choice is only made while the bar is active; once the fallback hides it,
        // later Show calls skip this block and m_EnableAsync keeps its previous value.
        if (loadingBarParent.activeSelf)
        {
            bool pro = Application.HasProLicense();
            // Unity reports both sizes in megabytes, so this is total RAM plus VRAM compared
            // against the settings threshold.
            float mem = (float)SystemInfo.systemMemorySize + (float)SystemInfo.graphicsMemorySize;
            if (pro && mem > GameSettings.RAM_LIMIT_TO_ENABLE_ASYNC)
            {
                m_EnableAsync = true;
                UpdateLoadingBar(0);
            }
            else
            {
                // Fallback: no progress bar, only the localized loading text on the HUD layer.
                LayerUtils.SetLayerRecursively(textSysLoading.gameObject, LayerUtils.LAYER_NAME_HUD);
                textSysLoading.Text = TextData.GetText("TID_LOADING");
                ShowProgress(false);
                m_EnableAsync = false;
            }
        }

        m_Active = true;
    }

    void ShowLifeCounter()
    {
        LayerUtils.SetLayerRecursively(iconLifeCounter.gameObject, LayerUtils.LAYER_NAME_HUD);
        LayerUtils.SetLayerRecursively(textSysLifeCounter.gameObject, LayerUtils.LAYER_NAME_HUD);
        // The refill timer is only shown while lives are below the maximum.
        if (SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
        {
            LayerUtils.SetLayerRecursively(textSysLifeTimer.gameObject, LayerUtils.LAYER_NAME_HUD);
        }
    }

    void ShowRandomShip()
    {
        // The integer Range excludes 10, so ids 0 to 9 are cast to EShipHull; the first lookup
        // entry with that hull is spawned, and none is spawned if no entry matches.
        int id = UnityEngine.Random.Range(0, 10);
        EShipHull shipHull = (EShipHull)id;
        for (int i = 0; i < shipPrefabs.Length; i++)
        {
            if (shipPrefabs[i].ShipHull == shipHull)
            {
                GameObject instantiatedObject = (GameObject)GameObject.Instantiate(shipPrefabs[i].NormalDiffuse);
                instantiatedObject.transform.parent = shipParent.transform;
                instantiatedObject.transform.localPosition = Vector3.zero;
                instantiatedObject.transform.localScale = shipScales[i];

                m_ShipModel = instantiatedObject;
                m_ShipTransform = instantiatedObject.transform;
                m_ShipTransform.localRotation = Quaternion.Euler(m_ShipRotation);

                // Only the root object's layer is set here, not its children's.
                m_ShipModel.layer = LayerUtils.LAYER_ID_LOADING;
                m_ShipModel.SetActive(true);
                break;
            }
        }
    }

    void Hide()
    {
        cameraBackground.SetActive(false);
        cameraOrtho.SetActive(false);
        cameraShip.SetActive(false);
        lightSource.SetActive(false);

        // Destroy is deferred to the end of the frame.
        if (Instance.m_ShipModel != null)
            Destroy(Instance.m_ShipModel);

        LayerUtils.SetLayerRecursively(textSysLoading.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        LayerUtils.SetLayerRecursively(textSysHint.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        HideLifeCounter();

        m_Active = false;
    }

    void HideLifeCounter()
    {
        LayerUtils.SetLayerRecursively(iconLifeCounter.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        LayerUtils.SetLayerRecursively(textSysLifeCounter.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        LayerUtils.SetLayerRecursively(textSysLifeTimer.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
    }
    #endregion

    #region Interface
    public bool IsReady()
    {
        return m_LifeCounterReady && m_LifeTimerReady;
    }

    public void StartLoading(string nextScene)
    {
        m_NextScene = nextScene;

        StartCoroutine("UpdateConnection");
    }
    #endregion

    #region smooth progress
    private void AddProgress (float progress)
    {
        m_ProgressStart.x = m_LoadingProgress;
        m_ProgressEnd.x = progress;
        m_ProgressTimer = 0;
        // Duration is proportional to the distance covered, so every step moves the bar at the
        // same rate.
        m_ProgressTime = (progress - m_LoadingProgress) * FULL_PROGRESS_TIME;
        m_AddProgress = true;
    }

    void UpdateProgress()
    {
        float deltaTime = Time.deltaTime;
        // Clamping deltaTime to 20 ms means one long frame, such as a stall while a scene loads,
        // advances the animation only a little.
        if (deltaTime > 0.02f)
            deltaTime = 0.02f;
        m_ProgressTimer += deltaTime;
        if (m_ProgressTimer > m_ProgressTime)
            m_ProgressTimer = m_ProgressTime;
        // m_ProgressTime is positive because AutoUpdateProgressBar only calls AddProgress with a
        // value above m_LoadingProgress.
        float timer = m_ProgressTimer / m_ProgressTime;
        m_ProgressCurrent = Vector2.Lerp(m_ProgressStart, m_ProgressEnd, timer);
        UpdateLoadingBar(m_ProgressCurrent.x);
        // Exact comparison works because the timer was clamped to m_ProgressTime just above.
        if (m_ProgressTimer == m_ProgressTime)
        {
            m_LoadingProgress = m_ProgressCurrent.x;
            m_AddProgress = false;
        }
    }
    #endregion

    #region LifeTimer
    void InitLifeTimer()
    {
        m_ParamsCounter = new string[2];
        m_ParamsTimer = new string[2];
        // The label's initial text is kept as the parameter template, since its Text is
        // overwritten on every update.
        m_LifeCounterText = textSysLifeCounter.Text;
        LayerUtils.SetLayerRecursively(textLifeCounter.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        LayerUtils.SetLayerRecursively(textLifeTimer.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
    }

    IEnumerator UpdateLifeCounter()
    {
        // -1 sentinels force the first pass to render the counter.
        int lifeCurrent = -1;
        int lifeMax = -1;
        while (true)
        {
            if (lifeCurrent != SaveManager.PlayerLives || lifeMax != SaveManager.PlayerLivesMax)
            {
                // Waits for IconUtils to finish any other layout before touching the label, and
                // again after SetTextWithIcon, so readiness is only flagged after the icon is
                // placed.
                while (IconUtils.IsActive)
                    yield return new WaitForFixedUpdate();
                lifeCurrent = SaveManager.PlayerLives;
                lifeMax = SaveManager.PlayerLivesMax;

                // Set life counter position base on player lives max
                Vector3 pos = parentLifeCounter.transform.localPosition;
                // At full lives the counter moves down to y = -6; otherwise it sits at y = 6,
                // leaving room for the timer.
                if (lifeCurrent == lifeMax)
                    pos.y = -6;
                else
                    pos.y = 6;
                parentLifeCounter.transform.localPosition = pos;

                m_ParamsCounter[0] = lifeCurrent.ToString();
                m_ParamsCounter[1] = lifeMax.ToString();

                string text = m_LifeCounterText;
                text = TextUtils.SetParameters(text, m_ParamsCounter);

                textSysLifeCounter.Text = text;

                IconUtils.SetTextWithIcon(null, textSysLifeCounter, iconLifeCounter.gameObject, TextAlign.ScreenCenter);
                while (IconUtils.IsActive)
                    yield return new WaitForFixedUpdate();
            }
            // Set on every pass, including passes where nothing changed.
            m_LifeCounterReady = true;
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator UpdateLifeTimer()
    {
        int minutes = -1;
        int seconds = -1;
        while (true)
        {
            if (SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
            {
                // The text is rebuilt only when minutes or seconds differ from the last shown
                // values.
                if (minutes != LifeTimeUpdater.TimerMinutes || seconds != LifeTimeUpdater.TimerSeconds)
                {
                    minutes = LifeTimeUpdater.TimerMinutes;
                    seconds = LifeTimeUpdater.TimerSeconds;

                    m_ParamsTimer[0] = minutes.ToString();
                    m_ParamsTimer[1] = seconds.ToString();

                    string text = TextData.GetText("TID_LIFE_TIME");
                    text = TextUtils.SetParameters(text, m_ParamsTimer);

                    LayerUtils.SetLayerRecursively(textSysLifeTimer.gameObject, LayerUtils.LAYER_NAME_HUD);
                    textSysLifeTimer.Text = text;
                }
            }
            else
            {
                LayerUtils.SetLayerRecursively(textSysLifeTimer.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
            }
            m_LifeTimerReady = true;
            yield return new WaitForFixedUpdate();
        }
    }
    #endregion

    #region Automate Loading Bar
    IEnumerator AutoUpdateProgressBar()
    {
        m_AddProgress = false;
        m_Finalizing = false;
        m_SceneLoaded = false;
        m_LoadingProgress = 0;
        bool loop = true;
        // The loop is never left; the coroutine runs until Disable stops it or the object is
        // destroyed.
        while (loop)
        {
            if (m_SceneLoader.IsLoading && m_SceneLoaded == false)
            {
                // An animation in flight always finishes before new loader progress is read; once
                // finalizing and idle, the next pass marks the scene loaded.
                if (m_AddProgress)
                    UpdateProgress();
                else if (m_Finalizing)
                    m_SceneLoaded = true;
                else if (m_SceneLoader.Progress > m_LoadingProgress)
                {
                    float progress = m_SceneLoader.Progress;
                    // An exact 0.9 tells the loader to StartScene and an exact 1 marks finalizing;
                    // either way the bar animates to the value, e.g. 0 to 0.9 over 1.8 s.
                    if (progress == 0.9f)
                        m_SceneLoader.StartScene();
                    else if (progress == 1)
                        m_Finalizing = true;
                    AddProgress(progress);
                }
            }
            yield return new WaitForFixedUpdate();
        }
    }
    #endregion

    #region Sync
    IEnumerator UpdateConnection()
    {
        // only fetch on first application boot
        if (s_FirstLoadingTime || MenuFlowData.PrivateMode)
        {
            // MenuFlowData is initialized on the first load of the run, or on every load in
            // private mode.
            MenuFlowData.Instance.Init();
            s_FirstLoadingTime = false;
        }

        // Yields one fixed step before any load is started.
        yield return new WaitForFixedUpdate();

        if (m_EnableAsync)
        {
            m_SceneLoader.Activate(m_NextScene);
            StartCoroutine("AutoUpdateProgressBar");
        }
        else
        {
        // Sync path: the scene is loaded directly, with no progress animation.
        Application.LoadLevel(m_NextScene);
    }
    }
    #endregion
}
