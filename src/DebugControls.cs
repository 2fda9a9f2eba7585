/*
 * Shows debug labels for touch and logic phases on two tk2d text meshes. Start turns the whole
 * object off when Tuner.DebugControls is false; otherwise it fills the label strings and marks the
 * component ready. SetTouch and SetLogic then write the matching label, and they do nothing before
 * Start has run or while the flag is off.
 */
using UnityEngine;

public class DebugControls : MonoBehaviour 
{
	//Variables
	[SerializeField]
	private tk2dTextMesh textTouch;

	[SerializeField]
	private tk2dTextMesh textLogic;
	
	private string m_TouchDown;
	private string m_TouchMove;
	private string m_TouchRelease;

	private string m_LogicStart;
	private string m_LogicProcess;
	private string m_LogicEnd;

	/// <summary>
	/// Set only at the end of Start, so calls that arrive earlier are ignored instead of writing
	/// unset labels.
	/// </summary>
	private bool m_Initialized;
	
	//Functions
	void Start () 
	{
		if (!Tuner.DebugControls)
		{
			gameObject.SetActive(false);
			return;
		}
	
		m_TouchDown = "Down";
		m_TouchMove = "Move";
		m_TouchRelease = "Release";

		m_LogicStart = "Start";
		m_LogicProcess = "Process";
		m_LogicEnd = "End";

		m_Initialized = true;
	}

	public void SetTouch(EDebugControlsTouch touch)
	{
		if (!Tuner.DebugControls)
		{
			return;
		}

		if (!m_Initialized)
		{
			return;
		}

		// Enum values without a case leave the current text unchanged.
		switch (touch)
		{
		case EDebugControlsTouch.Down:
		{
			textTouch.text = m_TouchDown;
		}
			break;

		case EDebugControlsTouch.Move:
		{
			textTouch.text = m_TouchMove;
		}
			break;

		case EDebugControlsTouch.Release:
		{
			textTouch.text = m_TouchRelease;
		}
			break;
		}
	}

	public void SetLogic(EDebugControlsLogic logic)
	{
		if (!Tuner.DebugControls)
		{
			return;
		}

		if (!m_Initialized)
		{
			return;
		}

		switch (logic)
		{
		case EDebugControlsLogic.Start:
		{
			textLogic.text = m_LogicStart;
		}
			break;
			
		case EDebugControlsLogic.Process:
		{
			textLogic.text = m_LogicProcess;
		}
			break;
			
		case EDebugControlsLogic.End:
		{
			textLogic.text = m_LogicEnd;
		}
			break;
		}
	}
}
