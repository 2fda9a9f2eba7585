/*
 * Two kinds of object a fader can act on: Model and Image.
 */
using UnityEngine;

public enum EFaderObjectType
{
	Model,
	Image
}
