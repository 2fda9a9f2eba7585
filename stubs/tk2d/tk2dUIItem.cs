// Stands in for 2D Toolkit's tk2dUIItem: a press and a release send the named messages (down, up, click, release) to the target, with the item as argument.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = string.Empty;
	public string SendMessageOnUpMethodName = string.Empty;
	public string SendMessageOnClickMethodName = string.Empty;
	public string SendMessageOnReleaseMethodName = string.Empty;
	public bool isPressed;

	// A touch going down on the item; disabled or inactive items ignore it.
	public void Press()
	{
		if (!enabled || !gameObject.activeInHierarchy || isPressed)
		{
			return;
		}
		isPressed = true;
		Send(SendMessageOnDownMethodName);
	}

	public void Release()
	{
		if (isPressed)
		{
			isPressed = false;
			Send(SendMessageOnUpMethodName);
			Send(SendMessageOnClickMethodName);
		}
		Send(SendMessageOnReleaseMethodName);
	}

	// A tap: press, then release.
	public void SimulateClick()
	{
		Press();
		Release();
	}

	private void Send(string methodName)
	{
		if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
		{
			sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.RequireReceiver);
		}
	}
}
