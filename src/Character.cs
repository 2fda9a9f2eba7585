/*
 * Slider element whose read-only Type returns the ECharacter value set in the inspector.
 */
using UnityEngine;

public class Character : SliderElement
{
	//Variables
	[SerializeField]
	ECharacter character;

	//Properties
	public ECharacter Type
	{
		get { return character; }
	}
}
