// Stands in for the SysFont plugin's SysFontText (text drawn with the device's system font): keeps its text and layout values; nothing is drawn.
using UnityEngine;

public class SysFontText : MonoBehaviour
{
	public string Text = string.Empty;
	public Color FontColor = Color.white;
	public int FontSize = 30;
	public int MaxWidthPixels = 2048;
	public bool IsMultiLine;
	public SysFont.Alignment Alignment = SysFont.Alignment.Left;
}
