/*
 * Fade directions In and Out. Count equals 2, their number.
 */
using UnityEngine;

public enum EFade
{
    In,
    Out,
    Count
}
