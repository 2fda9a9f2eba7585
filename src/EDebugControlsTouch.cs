/*
 * Three touch phases for debug controls: Down, Move, Release.
 */
using UnityEngine;

public enum EDebugControlsTouch
{
    Down,
    Move,
    Release
}
