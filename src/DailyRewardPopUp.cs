/*
 * Offers the daily cube reward. OpenPopUp sets the localized title and collect label and starts
 * the overridden Opening. Opening fills the current and next reward amounts from the persistent
 * DailyRewardManager, lays out each amount with its cube icon one after the other, then shows and
 * enables the popup. Collect takes the granted amount from the manager, adds it as cubes to both
 * the save data and the menu counter, plays the register sound and hides.
 */
using System.Collections;
using UnityEngine;

public class DailyRewardPopUp : PopUp
{
    [SerializeField] private MenuHub   menuHub;

    [SerializeField] private tk2dTextMesh textTitle;
    [SerializeField] private tk2dTextMesh textReward;
    [SerializeField] private tk2dTextMesh textNext;
    [SerializeField] private tk2dTextMesh textCollect;

    [SerializeField] private SysFontText textSysTitle;
    [SerializeField] private SysFontText textSysReward;
    [SerializeField] private SysFontText textSysNext;
    [SerializeField] private SysFontText textSysCollect;

    [SerializeField] private GameObject textSysRewardParent;
    [SerializeField] private GameObject textSysNextParent;
    [SerializeField] private GameObject iconRewardCube;
    [SerializeField] private GameObject iconNextCube;

    public override void Init()
    {
        textTitle      .gameObject.SetActive(false);
        textReward     .gameObject.SetActive(false);
        textNext       .gameObject.SetActive(false);
        textCollect    .gameObject.SetActive(false);

        base.Init();
    }

    public void OpenPopUp()
    {
        // Repeated calls are ignored while an opening is already in progress.
        if (m_Opening)
        {
            return;
        }

        m_Opening = true;

        textSysTitle  .Text = TextData.GetText("TID_DAILY_REWARD_TITLE");
        textSysCollect.Text = TextData.GetText("TID_COLLECT");;

        StartCoroutine("Opening");
    }

    private void Collect()
    {
        // The value returned by the manager's Collect is what gets credited, not the CurrentReward
        // shown in the text.
        int reward = MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.Collect();

        SaveManager.AddCubes(reward);
        menuHub   .AddCubes (reward);

        menuHub.SoundManager.PlayCashRegister();

        Hide();
    }

    protected override IEnumerator Opening()
    {
        string rewardText = MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.CurrentReward.ToString();
        string nextText   = TextData.GetText("TID_DAILY_REWARD_NEXT");

        // The next reward amount is put into the localized template by TextUtils.SetParameter.
        nextText = TextUtils.SetParameter(nextText, MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.NextReward.ToString());

        textSysReward.Text = rewardText;
        IconUtils.SetTextWithIcon(textSysRewardParent, textSysReward, iconRewardCube, TextAlign.ScreenCenter);

        // IconUtils.IsActive is checked once per fixed update, so the second text-with-icon layout
        // does not start until the first one has finished.
        while (IconUtils.IsActive)
        {
            yield return new WaitForFixedUpdate();
        }

        textSysNext.Text = nextText;
        IconUtils.SetTextWithIcon(textSysNextParent, textSysNext, iconNextCube, TextAlign.ScreenCenter);

        while (IconUtils.IsActive)
        {
            yield return new WaitForFixedUpdate();
        }

        Show();

        // Enable runs only after IsReady reports true, which is checked once per fixed update
        // after Show.
        while (!IsReady())
        {
            yield return new WaitForFixedUpdate();
        }

        Enable();
    }
}
