/*
 * Load-time readout that shows or hides itself by moving its hierarchy between the HUD and hidden
 * layers, not by changing active state. Start disables the tk2d mesh, so text goes only to the
 * SysFontText.
 */
using UnityEngine;

public class DebugLoadTime : MonoBehaviour 
{
	//Variables
	[SerializeField]
	private tk2dTextMesh textLoadTime;

	[SerializeField]
	private SysFontText sysTextLoadTime;

	//Functions
	void Start () 
	{
		textLoadTime.gameObject.SetActive(false);

		Hide();
	}
	
	public void Show()
	{
		LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HUD);
	}
	
	public void Hide()
	{
		LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HIDDEN);
	}

	public void SetText(string text)
	{
		sysTextLoadTime.Text = text;
	}
}
