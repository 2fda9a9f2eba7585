using UnityEngine;
using System.Collections;

public class TimedLaunchInGame : MonoBehaviour
{
    [SerializeField]
    private SceneLoader sceneLoader;
    [SerializeField]
    private float waitTime;                         // Time for showing intro illustration before starting transition to the game
    [SerializeField]
    private bool showIntro;                         // TRUE shows intro

    //-----

    private float m_WaitTimer;

    //-----

    void Start()
    {
        m_WaitTimer = waitTime;

        MonoBehaviourSingletonPersistent<TextStripe>.Instance.Init();
        VectorUtils.Init();
    }

    //-----

    void Update()
    {
        // Counts down waitTime once, then starts the transition exactly once.
        if (m_WaitTimer > 0f)
        {
            // Give the player some time to read tipps before the game will be launch
            m_WaitTimer -= Time.deltaTime;
            if (m_WaitTimer <= 0f)
            {
                StartCoroutine(FadeToGameWithTransition());
            }
        }
    }

    //-----

    IEnumerator FadeToGameWithTransition()
    {
        if (Tuner.DebugInGameLoading)
        {
            MonoBehaviourSingletonPersistent<InGameLoadingWriter>.Instance.Activate();
        }

        BlackScreenFaderPopUp.SceneLoadFadeDuration();
        yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.Out));
        yield return new WaitForFixedUpdate();

        Game.Intro = showIntro;

        SaveManager.DecreseKaikuSwoopSessions();

        // The loading screen must report ready before it is shown behind the black screen;
        // otherwise it would appear half set up when the fade opens.
        MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Enable();                  // Must be called in the background, until LoadingScreen is ready!
        while (!MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.IsReady())
            yield return new WaitForFixedUpdate();

        // Hands over the parked loader so the loading screen can show progress and then activate
        // the InGame scene.
        LoadingScreen.SceneLoader = sceneLoader;
        LoadingScreen.ShowProgress(true);
        MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Show();                    // Start a transition to the game
        yield return new WaitForFixedUpdate();                                              // Fading also uses the next frame, so wait before disabling the black screen

        BlackScreenFaderPopUp.SceneLoadFadeDuration();
        yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.In));
        yield return new WaitForFixedUpdate();

        if (Tuner.DebugInGameLoading)
        {
            // Timestamp for measuring load time, taken once the screen is visible and just before
            // loading begins.
            MonoBehaviourSingletonPersistent<InGameLoadingWriter>.Instance.StartTime = System.DateTime.UtcNow;
        }

        MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.StartLoading("InGame");
    }

    //-----
}
