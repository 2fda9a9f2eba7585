/*
 * Shows the end-of-run screen. SetStats saves, fills the localized labels and the run's score,
 * distance and orb values, shows the ship consumables and starts RefreshLifeBar, which loops and
 * mirrors the life count and life timer gauge. The add and remove methods for orbs, cubes and
 * lives refresh the counters at once and raise flags that Update turns into one floating text
 * each, once the popup is visible or nearly moved in. UpdateNextUpgrade chooses between a finished
 * message, an upgrade button and a progress bar toward the cheapest upgrade. The button handlers
 * go to shops, retry, the main menu or perk upgrades, then hide the popup.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GameOverPopUp : PopUp
{
    [SerializeField] private tk2dTextMesh textHangar;
    [SerializeField] private tk2dTextMesh textRetry;
    [SerializeField] private tk2dTextMesh textUpgrade;

    [SerializeField] private tk2dTextMesh textGainedScore;
    [SerializeField] private tk2dTextMesh textGainedDistance;
    [SerializeField] private tk2dTextMesh textGainedOrbs;

    [SerializeField] private tk2dTextMesh valueGainedScore;
    [SerializeField] private tk2dTextMesh valueGainedDistance;
    [SerializeField] private tk2dTextMesh valueGainedOrbs;

    [SerializeField] private tk2dTextMesh textProgressBar;
    [SerializeField] private tk2dTextMesh textProgressBarCentered;
    [SerializeField] private tk2dTextMesh textLivesCurrent;
    [SerializeField] private tk2dTextMesh textLivesMax;
    [SerializeField] private tk2dTextMesh textLivesSlash;
    [SerializeField] private tk2dTextMesh textOrbs;
    [SerializeField] private tk2dTextMesh textCubes;

    [SerializeField] private SysFontText textSysHangar;
    [SerializeField] private SysFontText textSysRetry;
    [SerializeField] private SysFontText textSysUpgrade;

    [SerializeField] private SysFontText textSysGainedScore;
    [SerializeField] private SysFontText textSysGainedDistance;
    [SerializeField] private SysFontText textSysGainedOrbs;

    [SerializeField] private SysFontText valueSysGainedScore;
    [SerializeField] private SysFontText valueSysGainedDistance;
    [SerializeField] private SysFontText valueSysGainedOrbs;

    [SerializeField] private SysFontText textSysProgressBar;
    [SerializeField] private SysFontText textSysProgressBarCentered;
    [SerializeField] private SysFontText textSysLives;
    [SerializeField] private SysFontText textSysOrbs;
    [SerializeField] private SysFontText textSysCubes;

    [SerializeField] private GameObject     parentProgressBar;
    [SerializeField] private tk2dClippedSprite progressBar;
    [SerializeField] private tk2dClippedSprite lifeBar;
    [SerializeField] private GameObject buttonUpgrade;
    [SerializeField] private ShipConsumables consumables;
    [SerializeField] private GameObject orbCounter;
    [SerializeField] private GameObject cubeCounter;
    [SerializeField] private GameObject lifeCounter;
    [SerializeField] private FloatingText floatingTextAdd;
    [SerializeField] private FloatingText floatingTextRemove;

    private List<tk2dTextMesh> m_TextParams;

    /// <summary>
    /// Each add or remove method sets one of these flags with its amount, and Update clears the
    /// flag once it has shown the text. A call made while the popup is off screen therefore waits
    /// until the popup appears. A second call before Update overwrites the amount, and adding and
    /// removing orbs share one value.
    /// </summary>
    private bool m_AddOrbs;
    private bool m_RemoveOrbs;
    private int  m_OrbChangeValue;

    private bool m_AddCubes;
    private bool m_RemoveCubes;
    private int  m_CubeChangeValue;

    private bool  m_AddLives;
    private int   m_LifeChangeValue;

    private float m_NextUpgradeCost;

    /// <summary>
    /// Full clip widths captured in Init; the gauge fractions are multiplied by these to get the
    /// visible width.
    /// </summary>
    private float m_LifeBarWidthMax;
    private float m_ProgressBarWidthMax;

    public override void Init()
    {
        m_TextParams = new List<tk2dTextMesh>();

        textHangar          .gameObject.SetActive(false);
        textRetry           .gameObject.SetActive(false);
        textUpgrade         .gameObject.SetActive(false);

        textGainedScore     .gameObject.SetActive(false);
        textGainedDistance  .gameObject.SetActive(false);
        textGainedOrbs      .gameObject.SetActive(false);

        valueGainedScore    .gameObject.SetActive(false);
        valueGainedDistance .gameObject.SetActive(false);
        valueGainedOrbs     .gameObject.SetActive(false);

        textProgressBar        .gameObject.SetActive(false);
        textProgressBarCentered.gameObject.SetActive(false);
        textLivesCurrent       .gameObject.SetActive(false);
        textLivesMax           .gameObject.SetActive(false);
        textLivesSlash         .gameObject.SetActive(false);
        textOrbs               .gameObject.SetActive(false);
        textCubes              .gameObject.SetActive(false);

        consumables    .Init();
        consumables    .Hide();
        floatingTextAdd   .Init();
        floatingTextRemove.Init();

        // Read before base Init, from the clip rects as they are set up at load, so these are the
        // widths of a full bar.
        m_LifeBarWidthMax     = lifeBar    .ClipRect.width;
        m_ProgressBarWidthMax = progressBar.ClipRect.width;

        base.Init();
    }

    protected override void Update()
    {
        // && binds tighter than ||, so this reads: Visible, or MovingIn and AlmostMovedIn.
        if (m_State == EPopUpState.Visible || m_State == EPopUpState.MovingIn && AlmostMovedIn())
        {
            if (m_AddOrbs)
            {
                string changeText = "+" + m_OrbChangeValue.ToString();
                floatingTextAdd.ShowText(changeText, orbCounter, true, false);

                m_AddOrbs = false;
            }

            if (m_RemoveOrbs)
            {
                string changeText = "-" + m_OrbChangeValue.ToString();
                floatingTextRemove.ShowText(changeText, orbCounter, true, false);

                m_RemoveOrbs = false;
            }

            if (m_AddCubes)
            {
                string changeText = "+" + m_CubeChangeValue.ToString();
                floatingTextAdd.ShowText(changeText, cubeCounter, false, true);

                m_AddCubes = false;
            }

            if (m_RemoveCubes)
            {
                string changeText = "-" + m_CubeChangeValue.ToString();
                floatingTextRemove.ShowText(changeText, cubeCounter, false, true);

                m_RemoveCubes = false;
            }

            if (m_AddLives)
            {
                string changeText = "+" + m_LifeChangeValue.ToString();
                floatingTextAdd.ShowText(changeText, lifeCounter);

                m_AddLives = false;
            }
        }
        
        base.Update();
    }

    public void AddOrbs(int value)
    {
        m_AddOrbs         = true;
        m_OrbChangeValue = value;

        UpdateCurrency();
        UpdateNextUpgrade();
    }

    public void RemoveOrbs(int value)
    {
        m_RemoveOrbs      = true;
        m_OrbChangeValue = value;

        UpdateCurrency();
        UpdateNextUpgrade();

        ShipHull currentShip = SaveManager.PlayerShip;
        // Only an orb removal shows the consumables again, for the player's current ship after the
        // balance has changed.
        consumables.Show(currentShip);
    }

    public void AddCubes(int value)
    {
        m_AddCubes       = true;
        m_CubeChangeValue = value;

        // Cube changes refresh only the counters, because UpdateNextUpgrade reads the orb balance
        // alone.
        UpdateCurrency();
    }

    public void RemoveCubes(int value)
    {
        m_RemoveCubes    = true;
        m_CubeChangeValue = value;

        UpdateCurrency();
    }

    public void AddLives(int value)
    {
        m_AddLives        = true;
        m_LifeChangeValue = value;

        UpdateLives();
    }

    private void UpdateStats()
    {
        UpdateCurrency   ();
        UpdateNextUpgrade();
        UpdateLives      ();
    }

    private void UpdateCurrency()
    {
        textSysOrbs .Text = SaveManager.GetOrbs ().ToString();
        textSysCubes.Text = SaveManager.GetCubes().ToString();
    }

    private void UpdateNextUpgrade()
    {
        string text = null;

        ShipHull currentShipHull = SaveManager.PlayerShip;
        // A result of -1 switches to the finished message; zero or any other negative value
        // matches neither branch and leaves the bar and the button as they were.
        int nextCheapestUpgradePrice = ShipUpgradeData.GetNextCheapestUpgradePrice(currentShipHull);

        if (nextCheapestUpgradePrice == -1)
        {
            parentProgressBar.SetActive(false);
            buttonUpgrade    .SetActive(false);

            text = TextData.GetText("TID_SHIP_UPGRADE_FINISHED");
            textSysProgressBarCentered.Text = text;

            textSysProgressBarCentered.gameObject.SetActive(true);
            textSysProgressBar        .gameObject.SetActive(false);
        }
        else if (nextCheapestUpgradePrice > 0)
        {
            // With enough orbs for the cheapest upgrade, the bar and both labels are hidden and
            // only the upgrade button shows.
            if (SaveManager.GetOrbs() >= nextCheapestUpgradePrice)
            {
                parentProgressBar.SetActive(false);
                textSysProgressBar        .gameObject.SetActive(false);
                textSysProgressBarCentered.gameObject.SetActive(false);
                buttonUpgrade    .SetActive(true);
            }
            else
            {
                parentProgressBar.SetActive(true);
                buttonUpgrade    .SetActive(false);

                text = TextData.GetText("TID_SHIP_UPGRADE_PROGRESS");
                textSysProgressBar.Text = text;

                textSysProgressBar        .gameObject.SetActive(true);
                textSysProgressBarCentered.gameObject.SetActive(false);

                int   value = SaveManager.GetOrbs();
                int   max   = nextCheapestUpgradePrice;
                // The float casts keep the division from truncating; for example, 150 orbs against
                // a price of 600 gives 0.25, and with a full width of 200 the clip becomes 50
                // wide.
                float gauge = (float)value / (float)max;

                gauge *= m_ProgressBarWidthMax;

                Rect clip = progressBar.ClipRect;

                clip.width = gauge;

                progressBar.ClipRect = clip;
            }
        }
    }

    private void UpdateExperience()
    {
        int current = SaveManager.CurrentExp;
        int max     = SaveManager.MaxExp;

        textSysProgressBar.Text = current.ToString() + " / " + max.ToString();

        textSysProgressBar        .gameObject.SetActive(true);
        textSysProgressBarCentered.gameObject.SetActive(false);

        // This fraction is scaled by 0.5 rather than by m_ProgressBarWidthMax, so 30 of 60 exp
        // gives a clip width of 0.25; a max of zero yields NaN or infinity instead of throwing.
        float gauge = (float)current / (float)max;

        gauge *= 0.5f;

        Rect clip = progressBar.ClipRect;

        clip.width = gauge;

        progressBar.ClipRect = clip;
    }

    private void UpdateLives()
    {
        textSysLives.Text = SaveManager.PlayerLives.ToString() + " / " + SaveManager.PlayerLivesMax.ToString();
    }

    public IEnumerator SetStats(int score, int distance, int xpGain, int orbs, int cubes)
    {
        // m_Opening stays true through the whole stat setup and is cleared only after three
        // fixed-update waits.
        m_Opening = true;

        // Saves before reading balances, lives and the player ship for display.
        SaveManager.SaveData();

        UpdateStats();

        textSysHangar        .Text = TextData.GetText("TID_HANGAR");
        textSysRetry         .Text = TextData.GetText("TID_RETRY");
        textSysUpgrade       .Text = TextData.GetText("TID_UPGRADE");
        textSysGainedScore   .Text = TextData.GetText("TID_POINTS");
        textSysGainedDistance.Text = TextData.GetText("TID_DISTANCE");
        textSysGainedOrbs    .Text = TextData.GetText("TID_ORBS");

        valueSysGainedScore   .Text = score   .ToString();
        valueSysGainedDistance.Text = distance.ToString();
        valueSysGainedOrbs    .Text = orbs    .ToString();

        // The waits place the consumables display and the life bar refresh on separate fixed
        // updates after the text setup.
        yield return new WaitForFixedUpdate();

        ShipHull ship = SaveManager.PlayerShip;
        consumables.Show(ship);

        yield return new WaitForFixedUpdate();

        // RefreshLifeBar never ends on its own; it keeps running until coroutines on this
        // component are stopped or the component is disabled.
        StartCoroutine("RefreshLifeBar");

        yield return new WaitForFixedUpdate();

        m_Opening = false;
    }

    private IEnumerator RefreshLifeBar()
    {
        // Starting the cached percent at 0 forces the first pass to apply any non-zero gauge. The
        // life text was already set by UpdateStats, so it changes here only when the saved counts
        // differ from the values cached at start.
        float lifeCaugePercent = 0.0f;

        float lifeCurrent = SaveManager.PlayerLives;
        float lifeMax     = SaveManager.PlayerLivesMax;

        while (true)
        {
            if (lifeCurrent != SaveManager.PlayerLives ||
                lifeMax     != SaveManager.PlayerLivesMax)
            {
                textSysLives.Text = SaveManager.PlayerLives.ToString() + " / " + SaveManager.PlayerLivesMax.ToString();

                lifeCurrent = SaveManager.PlayerLives;
                lifeMax     = SaveManager.PlayerLivesMax;
            }

            if (lifeCaugePercent != LifeTimeUpdater.LifeCaugePercent)
            {
                lifeCaugePercent = LifeTimeUpdater.LifeCaugePercent;

                // For example, a full width of 120 and a gauge of 0.4 give a clip width of 48.
                float clipWidth = m_LifeBarWidthMax * lifeCaugePercent;

                Rect clip = lifeBar.ClipRect;

                clip.width = clipWidth;

                lifeBar.ClipRect = clip;
            }

            yield return new WaitForFixedUpdate();
        }
    }

    private void OpenLifeShop()
    {
        // When lives are at or above the maximum, the FullLives popup opens instead of the shop.
        if (SaveManager.PlayerLives >= SaveManager.PlayerLivesMax)
        {
            StartCoroutine(Game.PopUpManager.Show(EPopupType.FullLives));
        }
        else
        {
            // The loader is shown before the shop opens on its Lives category; the cube and orb
            // handlers below follow the same order.
            Game.SharedLogic.ShowLoader();

            Game.PopUpManager.Shop.Open(ShopPopUp.ECategory.Lives);
        }

        Hide();
    }

    private void OpenCubeShop()
    {
        Game.SharedLogic.ShowLoader();

        Game.PopUpManager.Shop.Open(ShopPopUp.ECategory.Cubes);

        Hide();
    }

    private void OpenOrbShop()
    {
        Game.SharedLogic.ShowLoader();

        Game.PopUpManager.Shop.Open(ShopPopUp.ECategory.Orbs);

        Hide();
    }

    private void OnRetry()
    {
        // Retrying needs at least one life; with none, the NoLives popup opens instead, and this
        // popup hides in both cases.
        if (SaveManager.PlayerLives > 0)
        {
            Game.Instance.Restart();
        }
        else
        {
            StartCoroutine(Game.PopUpManager.Show(EPopupType.NoLives));
        }
            
        Hide();
    }

    private void OnExit()
    {
        Game.Instance.GoToMainMenu();

        Hide();
    }

    private void OnUpgrade()
    {
        // The flag is static on MenuHub and is set before GoToMainMenu, so it does not depend on
        // this popup's object.
        MenuHub.NextOpenPerkUpgrades = true;

        Game.Instance.GoToMainMenu();

        Hide();
    }
}
