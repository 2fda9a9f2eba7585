/*
 * Runs the tutorial step by step on top of the live game when the save data marks it as due.
 * Activate shows a welcome text; Update then polls UpdateTutorialState, which watches orbs, cars
 * and trains and calls StartNextStep once a step's goal is met. StartNextType asks the save
 * manager for the next tutorial type, and StartNextStep either marks that type done or advances to
 * its next step and spawns what that step needs. GameOver, DestroyCar and SwipeGate are called
 * from outside; a game over shows a hint for the current step and restarts the game after a short
 * wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Seconds between a tutorial game over and the restart; the restart also waits until no text
    /// stripe is showing.
    /// </summary>
    private const float GAME_OVER_WAIT = 1f;

    //-----

    [SerializeField]
    private Camera orthoCamera;
    [SerializeField]
    private float textInfoStayTime;
    [SerializeField]
    private float textApplauseStayTime;

    //-----

    private ETutorialType m_TutorialType;
    private ETutorialStep m_TutorialStep;
    private float m_EndWaitTimer;
    private float m_GameOverTimer;
    /// <summary>
    /// Each hint flag limits its hint to once per Activate, and the flag also decides whether a
    /// cheer text follows the finished step.
    /// </summary>
    private bool m_OrbHintShown;
    private bool m_CarHintShown;
    private bool m_TrainHintShown;
    private bool m_GateHintShown;
    private bool m_Init = true;
    private bool m_Active;

    //-----

    public bool Active { get { return m_Active; } }
    public ETutorialStep TutorialStep { get { return m_TutorialStep; } }

    //-----

    public void Init()
    {
        if (m_Init)
        {
            m_Init = false;
        }
    }

    //-----

    public void Activate()
    {
        if (SaveManager.IsTutorial())
        {
            m_OrbHintShown = false;
            m_CarHintShown = false;
            m_TrainHintShown = false;
            m_GateHintShown = false;

            m_Active = true;
            ShowWelcomeText();
        }
        else
        {
            m_Active = false;
        }
    }

    //-----

    void Update()
    {
        if (m_Active)
        {
            if (TextStripe.IsStripesReady())
                TextStripe.ShowStripes();

            UpdateTutorialState();
        }
    }

    //----

    public void DestroyCar()
    {
        // Advances the step by one without checking which step is active.
        StartNextStep();
    }

    //-----

    public void SwipeGate()
    {
        StartNextStep();
    }

    //-----

    public void GameOver()
    {
        // Shows the hint for the failed step only the first time that step fails; other steps get
        // no hint but still restart.
        switch (m_TutorialStep)
        {
            case ETutorialStep.Weapon:
            if (!m_CarHintShown)
            {
                TextStripe.FadeInText("TID_TUTORIAL_ENEMY_GLOW", TextColor.White, textInfoStayTime, ETextStripePosition.Top, ETextStripeSize.Small);
                m_CarHintShown = true;
            }
            break;

            case ETutorialStep.Train:
            if (!m_TrainHintShown)
            {
                TextStripe.FadeInText("TID_TUTORIAL_DODGE", TextColor.White, textInfoStayTime, ETextStripePosition.Top, ETextStripeSize.Small);
                m_TrainHintShown = true;
            }
            break;

            case ETutorialStep.Gate:
            if (!m_GateHintShown)
            {
                TextStripe.FadeInText("TID_TUTORIAL_GATE", TextColor.White, textInfoStayTime, ETextStripePosition.Top, ETextStripeSize.Small);
                m_GateHintShown = true;
            }
            break;
        }

        if (Game.SoundManager.IsPlayingMusicMain)
            Game.SoundManager.SetFadeOutMain(EMusicFade.Fast);

        // Switching to GameOver stops the step checks until the timer has run out and no text is
        // showing.
        m_GameOverTimer = GAME_OVER_WAIT;
        m_TutorialStep = ETutorialStep.GameOver;
    }

    //-----

    private void ShowWelcomeText()
    {
        TextStripe.FadeInText("TID_TUTORIAL", TextColor.Golden, textInfoStayTime, ETextStripePosition.Center, ETextStripeSize.Big);       // "Tutorial"
        m_TutorialStep = ETutorialStep.WelcomeText;
    }

    private void ShowEndingText()
    {
        TextStripe.FadeInText("TID_GO_FOR_IT", TextColor.White, textApplauseStayTime, ETextStripePosition.Center, ETextStripeSize.Normal);    // "Go for it!"
        m_TutorialStep = ETutorialStep.EndingText;
    }

    //-----

    private void UpdateTutorialState()
    {
        switch (m_TutorialStep)
        {
            case ETutorialStep.WelcomeText:
            // Waits for the welcome stripe to disappear before the first tutorial type is chosen.
            if (!TextStripe.IsShowing())
            {
                StartNextType();
            }
            break;

            case ETutorialStep.EndingText:
            // StartNextType sets this timer from TutorialEndWaitTime; when it runs out, the
            // tutorial turns inactive and the level switches to its tutorial break speed.
            m_EndWaitTimer -= Time.deltaTime;
            if (m_EndWaitTimer <= 0f)
            {
                m_Active = false;
                Game.Level.SetTutorialBreakSpeed();
            }
            break;

            case ETutorialStep.OrbLeft:
            List<Orb> orbsLeft = Game.OrbManager.ActiveOrbs;
            // The left line counts as done once no orbs are active, whether they were collected or
            // passed.
            if (orbsLeft.Count == 0)
                StartNextStep();
            break;

            case ETutorialStep.OrbRight:
            List<Orb> orbsRight = Game.OrbManager.ActiveOrbs;
            if (orbsRight.Count == 0)
            {
                // Either a positive orb total or a running HUD orb adder counts as having
                // collected something.
                if (Game.PlayerManager.OrbsTotal > 0f || Game.HudOrbAdder.Active)
                {
                    StartNextStep();
                }
                else
                {
                    // No orbs collected: start again at OrbLeft
                    m_TutorialStep = ETutorialStep.OrbLeft;
                    // The step is set directly rather than through StartNextStep, so the showing
                    // stripe is not faded, and the orb hint appears only on the first miss.
                    Game.OrbManager.GenerateOrbLine(ELevelPath.Left, 5);

                    if (!m_OrbHintShown)
                    {
                        TextStripe.FadeInText("TID_TUTORIAL_ORBS", TextColor.White, textInfoStayTime, ETextStripePosition.Top, ETextStripeSize.Small);
                        m_OrbHintShown = true;
                    }
                }
            }
            break;

            case ETutorialStep.Weapon:
            List<Car> cars = Game.EnemyManager.ActiveCars;
            if (cars.Count == 0)
            {
                // With no active car, an easy car phase is enabled on the middle path so there is
                // always a target; this step ends only through DestroyCar.
                Game.EnemyManager.Enable(EHazardZonePhase.CarEasy, ELevelPath.Middle, ELevelDepth.MiddleLayer, 1, 1, 0f, -1f);
            }
            else
            {
                foreach (Car c in cars)
                {
                    // A car at z -10 or lower counts as missed and triggers the glow hint once;
                    // the loop stops at the first such car.
                    if (c.MyTransform.position.z <= -10)
                    {
                        if (!m_CarHintShown)
                        {
                            TextStripe.FadeInText("TID_TUTORIAL_ENEMY_GLOW", TextColor.White, textInfoStayTime, ETextStripePosition.Top, ETextStripeSize.Small);
                            m_CarHintShown = true;
                        }
                        break;
                    }
                }
            }
            break;

            case ETutorialStep.Train:
            if (Game.PlayerManager.Player != null)
            {
                bool allTrainsBehind = true;

                List<Train> list = Game.EnemyManager.ActiveFrontTrains;
                foreach (Train t in list)
                {
                    // The step passes once every active front train is at z -50 or lower; an empty
                    // list passes too, but a missing player holds the step.
                    if (t.gameObject.transform.position.z > -50)
                    {
                        allTrainsBehind = false;
                        break;
                    }
                }

                if (allTrainsBehind)
                    StartNextStep();
            }
            break;

            case ETutorialStep.OrbFinished:
            case ETutorialStep.WeaponFinished:
            case ETutorialStep.TrainFinished:
            case ETutorialStep.GateFinished:
            // A finished step waits for its cheer text, if any, to disappear; the StartNextStep
            // that follows finds the type finished.
            if (!TextStripe.IsShowing())
            {
                StartNextStep();
            }
            break;

            case ETutorialStep.GameOver:
            m_GameOverTimer -= Time.deltaTime;
            if (m_GameOverTimer <= 0f && !TextStripe.IsShowing())
            {
                // Restart has no case in this switch, so no further step runs from here.
                Game.Instance.Restart();
                m_TutorialStep = ETutorialStep.Restart;
            }
            break;
        }
    }

    //-----

    private bool IsTypeFinished()
    {
        switch (m_TutorialType)
        {
            case ETutorialType.Orbs:
            return m_TutorialStep == ETutorialStep.OrbFinished;
            case ETutorialType.Shoot:
            return m_TutorialStep == ETutorialStep.WeaponFinished;
            case ETutorialType.Dodge:
            return m_TutorialStep == ETutorialStep.TrainFinished;
            case ETutorialType.Gate:
            return m_TutorialStep == ETutorialStep.GateFinished;
        }
        // Any type without a case reports itself as finished.
        return true;
    }

    //-----

    private void StartNextType()
    {
        m_TutorialType = SaveManager.GetNextTutorial();
        m_TutorialStep = ETutorialStep.Invalid;
        // Count means the save manager has no type left, so the ending text runs and no step is
        // started.
        if (m_TutorialType == ETutorialType.Count)
        {
            ShowEndingText();
            m_EndWaitTimer = Tuner.TutorialEndWaitTime;
        }
        else
        {
            StartNextStep();
        }
    }

    //-----

    private void StartNextStep()
    {
        // Trace for orbs: Invalid becomes OrbLeft; once the left orbs are gone it becomes
        // OrbRight, then OrbFinished; the call after that finds the type finished, stores the
        // type's save flag as false and moves on to the next type.
        if (IsTypeFinished())
        {
            SaveManager.SetTutorial(m_TutorialType, false);
            StartNextType();
            return;
        }

        // Update step after finishing required type data
        if (m_TutorialStep == ETutorialStep.Invalid)
        {
            switch (m_TutorialType)
            {
                case ETutorialType.Orbs:    m_TutorialStep = ETutorialStep.OrbLeft; break;
                case ETutorialType.Shoot:   m_TutorialStep = ETutorialStep.Weapon; break;
                case ETutorialType.Dodge:   m_TutorialStep = ETutorialStep.Train; break;
                case ETutorialType.Gate:    m_TutorialStep = ETutorialStep.Gate; break;
            }
        }
        else
        {
            // Stepping by enum value depends on ETutorialStep listing each type's steps in a row,
            // e.g. OrbLeft, OrbRight, OrbFinished.
            int newStep = (int)m_TutorialStep;
            ++newStep;
            m_TutorialStep = (ETutorialStep)newStep;
        }

        // Any stripe still showing is faded before the new step spawns content or cheers.
        TextStripe.FadeOut();
        switch (m_TutorialStep)
        {
            case ETutorialStep.OrbLeft:

            Game.OrbManager.GenerateOrbLine(ELevelPath.Left, 5);
            break;

            case ETutorialStep.OrbRight:

            Game.OrbManager.GenerateOrbLine(ELevelPath.Right, 5);
            break;

            case ETutorialStep.OrbFinished:

            // The cheer shows only if the hint was needed; otherwise the Finished step ends as
            // soon as no stripe is showing.
            if (m_OrbHintShown)
                TextStripe.FadeInText(TextData.GetCheerTid(), TextColor.White, textApplauseStayTime, ETextStripePosition.Center, ETextStripeSize.Normal);
            break;

            case ETutorialStep.WeaponFinished:

            if (m_CarHintShown)
                TextStripe.FadeInText(TextData.GetCheerTid(), TextColor.White, textApplauseStayTime, ETextStripePosition.Center, ETextStripeSize.Normal);
            break;

            case ETutorialStep.Train:

            // Enables front trains on the middle path; UpdateTutorialState then waits for them to
            // pass.
            Game.EnemyManager.Enable(EHazardZonePhase.TrainFront, ELevelPath.Middle, ELevelDepth.MiddleLayer, 6, 1, 0f, -1f);
            break;

            case ETutorialStep.Gate:

            // Spawns a pillar for the gate step, which only SwipeGate advances.
            Game.EnemyManager.GenerateTutorialPillar();
            break;
        }
    }

    //-----
}
