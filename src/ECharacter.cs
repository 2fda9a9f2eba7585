/*
 * Declares the character enum, whose single value is Senpai.
 */
using UnityEngine;

public enum ECharacter {
	Senpai
}
