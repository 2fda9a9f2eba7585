/*
 * Holds the level's scroll speed and runs timed speed shifts. The Set*Speed methods all go through
 * SetLevelSpeed, which keeps the speed and its ratio to the default speed in step. SetSpeedShift
 * sets a duration and restarts a timer. Each frame, UpdateSpeedShift advances that timer in real
 * time and evaluates the shift's curve. The result goes to the global time scale, or to the music
 * pitch for the two shield music shifts. When the timer reaches the duration, any end actions run
 * and the shift returns to None.
 */
using UnityEngine;

public class SpeedManager : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve      playerExplosionCurve;

    [SerializeField]
    private AnimationCurve      boosterActivationCurve;

    [SerializeField]
    private AnimationCurve      shieldLevelMusicUpCurve;

    [SerializeField]
    private AnimationCurve      shieldLevelMusicDownCurve;

    [SerializeField]
    private AnimationCurve      riskyDodgeCurve;

    private float               m_CurrentLevelSpeed;

    private float               m_OriginalLevelSpeed;

    private float               m_SpeedPercentage;

    private float               m_SpeedShiftTime;

    private float               m_SpeedShiftTimer;

    private ESpeedShift         m_SpeedShiftType;

    public float CurrentLevelSpeed
    {
        get { return m_CurrentLevelSpeed; }
    }

    public float SpeedPercentage
    {
        get { return m_SpeedPercentage; }
        set { m_SpeedPercentage = value; }
    }

    public bool SpeedShift
    {
        get { return m_SpeedShiftType != ESpeedShift.None; }
    }

    public ESpeedShift SpeedShiftType
    {
        get { return m_SpeedShiftType; }
    }

    private void Start()
    {
        m_SpeedShiftType = ESpeedShift.None;
        SetDefaultLevelSpeed();
    }
    
    private void Update()
    {
        UpdateSpeedShift(true);
    }

    private void UpdateSpeedShift(bool advance)
    {
        if(m_SpeedShiftType != ESpeedShift.None)
        {
            if(advance)
            {
                // Dividing by the time scale turns scaled frame time back into real seconds. A
                // shift that slows time to 0.25 therefore still lasts its set duration instead of
                // four times longer.
                m_SpeedShiftTimer += Time.deltaTime * (1f / Time.timeScale);
                if(m_SpeedShiftTimer > m_SpeedShiftTime)
                    m_SpeedShiftTimer = m_SpeedShiftTime;
            }

            switch(m_SpeedShiftType)
            {
                case ESpeedShift.PlayerExplosion:
                    Time.timeScale = playerExplosionCurve.Evaluate(m_SpeedShiftTimer);
                    break;
                case ESpeedShift.BoosterActivation:
                    Time.timeScale = boosterActivationCurve.Evaluate(m_SpeedShiftTimer);
                    break;
                case ESpeedShift.RiskyDodge:
                    Time.timeScale = riskyDodgeCurve.Evaluate(m_SpeedShiftTimer);
                    break;
                case ESpeedShift.ShieldLevelMusicUp:
                    float percentageUp = shieldLevelMusicUpCurve.Evaluate(m_SpeedShiftTimer);
                    Game.SoundManager.SetMusicPitch(percentageUp);
                    break;
                case ESpeedShift.ShieldLevelMusicDown:
                    float percentageDown = shieldLevelMusicDownCurve.Evaluate(m_SpeedShiftTimer);
                    Game.SoundManager.SetMusicPitch(percentageDown);
                    break;
            }

            // The physics step follows the time scale: a scale of 0.5 gives 0.01, so fixed updates
            // per scaled second stay constant. Music shifts leave both values untouched.
            if(m_SpeedShiftType != ESpeedShift.ShieldLevelMusicUp && m_SpeedShiftType != ESpeedShift.ShieldLevelMusicDown)
                Time.fixedDeltaTime = 0.02f * Time.timeScale;
            
            // Exact equality holds because the timer is clamped to the duration above. Only
            // RiskyDodge and BoosterActivation have end actions, so PlayerExplosion leaves the
            // time scale at its curve's final value.
            if(m_SpeedShiftTimer == m_SpeedShiftTime)
            {
                if(m_SpeedShiftType == ESpeedShift.RiskyDodge)
                {
                    Game.PlayerManager.ActivateScreenEffect(EScreenEffect.RiskyDodge, false);
                    Game.SoundManager.SetSilentMusic(false);
                }
                else if(m_SpeedShiftType == ESpeedShift.BoosterActivation)
                {
                    Time.timeScale = 1f;
                    Time.fixedDeltaTime = 0.02f * Time.timeScale;
                    Game.SoundManager.SetSilentMusic(false);
                }
                
                SwitchSpeedShift(ESpeedShift.None);
            }
        }
    }

    /// <summary>
    /// Starting a shift replaces any running one without running its end actions. Switching to None
    /// keeps the old duration, which goes unused because nothing updates while the type is None.
    /// </summary>
    private void SwitchSpeedShift(ESpeedShift type)
    {
        switch(type)
        {
            case ESpeedShift.PlayerExplosion:
                m_SpeedShiftTime = Tuner.PlayerExplosionTime;
                break;
            case ESpeedShift.BoosterActivation:
                m_SpeedShiftTime = Tuner.BoosterActivationTime;
                break;
            case ESpeedShift.RiskyDodge:
                m_SpeedShiftTime = Tuner.RiskyDodgeTime;
                break;
            case ESpeedShift.ShieldLevelMusicUp:
            case ESpeedShift.ShieldLevelMusicDown:
                m_SpeedShiftTime = Tuner.ShieldMusicSpeedTime;
                break;
        }
        
        m_SpeedShiftTimer = 0f;
        m_SpeedShiftType = type;
        // Applies the curve's value at time 0 right away rather than waiting for the next frame.
        UpdateSpeedShift(false);
    }

    public void SetSpeedShift(ESpeedShift type)
    {
        SwitchSpeedShift(type);
    }

    public void SetLevelSpeed(float speed)
    {
        m_CurrentLevelSpeed = speed;
        // For example, a default of 10 and a speed of 5 give a percentage of 0.5.
        m_SpeedPercentage = speed / DifficultyData.LevelSpeedDefault;
    }

    public void SetDefaultLevelSpeed()
    {
        SetLevelSpeed(DifficultyData.LevelSpeedDefault);
    }

    public void SetBoostSpeed()
    {
        // Adds ten times the default on top of the current speed: with a default of 10, a speed of
        // 12 becomes 112.
        float boosterSpeed = m_CurrentLevelSpeed+(10 * DifficultyData.LevelSpeedDefault);
        SetLevelSpeed(boosterSpeed);
    }

    public void SetGameOverSpeed()
    {
        float gameOverSpeed = DifficultyData.LevelSpeedDefault/2;
        SetLevelSpeed(gameOverSpeed);
    }

    public void SetIntroSpeed()
    {
        float introSpeed = DifficultyData.LevelSpeedDefault + (Tuner.IntroSpeedMultiplier * DifficultyData.LevelSpeedIncrease);
        SetLevelSpeed(introSpeed);
    }

    public void SetTutorialSpeed()
    {
        SetLevelSpeed(GetTutorialSpeed());
    }

    public float GetTutorialSpeed()
    {
        return DifficultyData.LevelSpeedDefault + (Tuner.TutorialSpeedMultiplier * DifficultyData.LevelSpeedIncrease);
    }

    /// <summary>
    /// Starts at the default speed. For each level from 1 to targetLevel - 1, it adds (n +
    /// increase) / n, which is 1 + increase / n, with n counting up from 2. With default 10,
    /// increase 2 and target 3, the result is 10 + 2 + 1.667 = 13.667. Targets of 0 or 1 return the
    /// default.
    /// </summary>
    public float CalculateLevelSpeed(int targetLevel)
    {
        float levelSpeed = DifficultyData.LevelSpeedDefault;
        float speedIncrease = DifficultyData.LevelSpeedIncrease;
        float moduleIncrease = levelSpeed;

        int incrementCounter = 2;
        for(int i = 0; i < targetLevel; i++)
        {
            if(i == 0)
                continue;

            // Calculate the speed increase
            float increment = (incrementCounter + speedIncrease) / incrementCounter;
            moduleIncrease += increment;
            incrementCounter ++;
        }

        return moduleIncrease;
    }

    /// <summary>
    /// Pairs with ResetOriginalSpeed, which restores the speed stored here through SetLevelSpeed so
    /// that the percentage is recomputed too.
    /// </summary>
    private void SaveOriginalSpeed()
    {
        m_OriginalLevelSpeed = m_CurrentLevelSpeed;
    }

    private void ResetOriginalSpeed()
    {
        SetLevelSpeed(m_OriginalLevelSpeed);
    }
}
