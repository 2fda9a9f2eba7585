using System;
using UnityEngine;

/// <summary>
/// Main score manager for the game.
/// </summary>
public class ScoreManager: MonoBehaviour
{
    /// <summary>
    /// Float so a base score can be kept before the sector multiplier is applied.
    /// </summary>
    private float           m_BaseScore;
    /// <summary>
    /// Gets the base score.
    /// </summary>
    public float            BaseScore { get { return m_BaseScore; } }
    private int             m_FinalScore;
    /// <summary>
    /// Gets the final score after calculating all visual effects.
    /// </summary>
    public int              FinalScore { get { return m_FinalScore; } }
    private int             m_Evaded;
    public int              Evaded { 
        get { return m_Evaded; } 
        set { m_Evaded = value; }
    }
    private int             m_Fragged;
    public int              Fragged {
        get { return m_Fragged; }
        set { m_Fragged = value; }
    }

    private bool            m_Init = true;

    /// <summary>
    /// Activates the ScoreManager instance.
    /// </summary>
	public void Activate () { 
        // Counters are reset each time Activate runs, not only the first.
        Init();
        m_BaseScore = 0f;
        m_FinalScore = 0;
        m_Evaded = 0;
        m_Fragged = 0;
    }
    private void Init() {
        if(m_Init)
        {
            m_Init = false;
        }
    }
    /// <summary>
    /// Add a specified amount of score.
    /// </summary>
    /// <param name="score">Amount of score.</param>
    public void AddScore(int score) {
        m_BaseScore += score;
    }
    /// <summary>
    /// Add score by an obstacle type and action.
    /// </summary>
    /// <param name="obstacle">Type of the obstacle.</param>
    /// <param name="type">Type of the action.</param>
    /// <returns>The amount of score added.</returns>
    public int AddScore(EObstacleType obstacle, EScoreType type) {
        int score = Tuner.GetScore(obstacle, type);
        AddScore(score);
        // Only positive scores count as an evade or a frag; a zero or negative result still
        // changes the base score.
        if(score > 0) {
            switch(type) {
                case EScoreType.Evade:
                    m_Evaded++;
                    break;
                case EScoreType.Destroy:
                    m_Fragged++;
                    break;
            }
        }
        return score;
    }
    /// <summary>
    /// Add score by an obstacle type and action on a bonus range.
    /// </summary>
    /// <param name="obstacle">Type of the obstacle.</param>
    /// <param name="type">Type of the action.</param>
    /// <param name="firstPiece">If the position is the first of a set of consecutive obstacles of the same type.</param>
    /// <param name="backObstacle">If the obstacle comes from behind.</param>
    /// <returns>The amount of score earned.</returns>
    public int AddScore(EObstacleType obstacle, EScoreType type, bool firstPiece, bool backObstacle) {
        int score = Tuner.GetScore(obstacle, type, firstPiece, backObstacle);
        AddScore(score);
        if(score > 0) {
            switch(type) {
                case EScoreType.Evade:
                    m_Evaded++;
                    break;
                case EScoreType.Destroy:
                    m_Fragged++;
                    break;
            }
        }
        return score;
    }
    public int AddScore(EObstacleType obstacle, EScoreType type, bool firstPiece, bool backObstacle, int obstacleLength) {
        int extraBonus = 0;
        if (obstacle == EObstacleType.Train) {
            if (type == EScoreType.Evade) {
                // Train bonus is length times the multiplier: a train of length 4 with multiplier
                // 10 adds 40.
                extraBonus = obstacleLength * Tuner.ScoreEvadeTrainMultiplier;
            } else if (type == EScoreType.Destroy) {
                extraBonus = obstacleLength * Tuner.ScoreDestroyTrainMultiplier;
            }
        }
        int score = Tuner.GetScore(obstacle, type, firstPiece, backObstacle);
        // The bonus applies only when the base score is positive, so a zero score stays zero.
        if (score > 0) {
            score += extraBonus;
        }

        AddScore(score);
        if (score > 0) {
            switch (type) {
            case EScoreType.Evade:
                m_Evaded++;
                break;
            case EScoreType.Destroy:
                m_Fragged++;
                break;
            }
        }
        return score;
    }
    /// <summary> 
    /// REMOVE a specific amount of score. 
    /// </summary>
    /// <param name="score">The amount of score to remove.</param>
    public void RemoveScore(int score) {
        // No floor, so the base score can go negative.
        m_BaseScore -= score;
    }

    /// <summary>
    /// Calculates the Final Score with the sector multiplyer.
    /// </summary>
    public void CalculateFinalScore() {
        int currentSector = Game.Level.CurrentLevel; // sector
        // Each sector adds 25%: base 1000 at sector 3 gives 1000 * 1.75 = 1750, rounded to the
        // nearest integer with ties going to even.
        m_FinalScore = (int)Math.Round((double)(m_BaseScore * (1f + ((float)currentSector * 0.25f))));
    }
	    
}
