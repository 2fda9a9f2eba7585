using UnityEngine;

/// <summary>
/// Transition states. Visible is 0 here, unlike EPopUpState, where Hidden is 0.
/// </summary>
public enum ETransitionState
{
	Visible,
	Hidden,
	MovingIn,
	MovingOut
}
