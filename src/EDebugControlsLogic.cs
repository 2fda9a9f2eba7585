/*
 * Three debug-control logic phases, in order: Start, Process, End.
 */
using UnityEngine;

public enum EDebugControlsLogic
{
    Start,
    Process,
    End
}
