/*
 * A score entry holding an obstacle type, a score type, two flags and an int score.
 */
using UnityEngine;

public struct ScoreData
{
    public EObstacleType obstacleType;
    public EScoreType scoreType;
    public bool firstPiece;
    public bool backObstacle;
    public int score;
}
