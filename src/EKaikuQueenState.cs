using UnityEngine;

/// <summary>
/// Kaiku queen states: two intro states, three front and three back open-field swoops, and two
/// waiting states. IntroHovering is 0 and so the default.
/// </summary>
public enum EKaikuQueenState
{
    IntroHovering,
    IntroSwoop,

    OpenFieldFrontSwoopCenter,
    OpenFieldFrontSwoopLeft,
    OpenFieldFrontSwoopRight,

    OpenFieldBackSwoopCenter,
    OpenFieldBackSwoopLeft,
    OpenFieldBackSwoopRight,

    WaitingFront,
    WaitingBack
}
