/*
 * Asks a yes or no question whose answers are handled by another object. SetStats points both
 * buttons at a caller's target object and method names, so a click sends that message to the
 * target. It also sets the message and the localized yes and no labels. ForceClose presses and
 * releases the No button instead of hiding the pop up directly.
 */
using UnityEngine;

/// <summary>
/// Yes/no pop up.
/// </summary>
public class YesNoPopUp : PopUp
{
	[SerializeField]
	private tk2dTextMesh textMessage = null;
	[SerializeField]
	private tk2dTextMesh textYes = null;
	[SerializeField]
	private tk2dTextMesh textNo = null;

	[SerializeField]
	private SysFontText textSysMessage = null;
	[SerializeField]
	private SysFontText textSysYes = null;
	[SerializeField]
	private SysFontText textSysNo = null;

	[SerializeField]
	private tk2dUIItem buttonYes = null;
	[SerializeField]
	private tk2dUIItem buttonNo = null;

	/// <summary>
	/// Called when instantiated.
	/// </summary>
	public override void Init()
	{
		textMessage.gameObject.SetActive(false);
		textYes.gameObject.SetActive(false);
		textNo.gameObject.SetActive(false);

		base.Init();
	}

	/// <summary>
	/// Sets the stats.
	/// </summary>
	public void SetStats(string description, GameObject messageTarget, string messageOnYesMethodName, string messageOnNoMethodName)
	{
		buttonYes.sendMessageTarget = messageTarget;
		buttonNo.sendMessageTarget = messageTarget;
		buttonYes.SendMessageOnClickMethodName = messageOnYesMethodName;
		buttonNo.SendMessageOnClickMethodName = messageOnNoMethodName;

		textSysMessage.Text = description;
		textSysYes.Text = TextData.GetText("TID_YES");
		textSysNo.Text  = TextData.GetText("TID_NO");
	}

	/// <summary>
	/// Close the popup by force.
	/// </summary>
	public override void ForceClose()
	{
		// Pressing and then releasing No makes a forced close go through the No button's release
		// handling.
		buttonNo.isPressed = true;
		buttonNo.Release();
	}
}
