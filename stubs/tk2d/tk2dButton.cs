// Stands in for 2D Toolkit's tk2dButton (old button component): keeps its camera and sprite names.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public Camera viewCamera;
	public string buttonDownSprite = string.Empty;
	public string buttonUpSprite = string.Empty;
	public string buttonPressedSprite = string.Empty;
}
