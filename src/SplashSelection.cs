/*
 * On start, caps the frame rate at 60, initializes the text stripe and vector helpers, and
 * activates daily rewards. Once the save manager has initialized, it acts a single time: it quits
 * if the time limit check passes and otherwise loads splash_CHS.
 */
using UnityEngine;

public class SplashSelection : MonoBehaviour
{
    [SerializeField]
    private string splash_EN;
    [SerializeField]
    private string splash_CHS;

    private bool m_LoadSplash;

    //-----

    void Start()
    {
        Application.targetFrameRate = 60;

        m_LoadSplash = true;

        //-----

        MonoBehaviourSingletonPersistent<TextStripe>.Instance.Init();
        VectorUtils.Init();
        MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.Activate();
    }

    //-----

    void Update()
    {
        if (m_LoadSplash && SaveManager.Initialized)
        {
            m_LoadSplash = false;//-----

            if (SaveManager.IsTimeLimit())
            {
                Application.Quit();
            }
            else
            {
                Application.LoadLevel(splash_CHS);
            }
        }
    }

    //-----
}
