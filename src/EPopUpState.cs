using UnityEngine;

/// <summary>
/// Popup states Hidden, Visible, MovingIn and MovingOut. Hidden is 0 and so the default.
/// </summary>
public enum EPopUpState
{
	Hidden,
	Visible,
    MovingIn,
    MovingOut
}
