/*
 * Shows a ship hull's localized name and description in a pop up. ShowPopUp ignores calls while an
 * opening is under way, fills the texts, and then starts the Opening coroutine. Opening waits for
 * icon layout to finish, shows the pop up, waits until it is ready and then enables it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Ship details pop up.
/// </summary>
public class ShipDetailsPopUp : PopUp
{
	[SerializeField]
	private tk2dTextMesh textName = null;
	[SerializeField]
	private tk2dTextMesh textDescription = null;
	[SerializeField]
	private SysFontText textSysName = null;
	[SerializeField]
	private SysFontText textSysDescription = null;

	/// <summary>
	/// Called when instantiated.
	/// </summary>
	public override void Init()
	{
		textName.gameObject.SetActive(false);
		textDescription.gameObject.SetActive(false);

		base.Init();
	}

	public void ShowPopUp(ShipHull ship)
	{
		if (m_Opening == true)
		{
			return;
		}

		m_Opening = true;

		string tid = TextData.GetText(ship.Description);
		textSysName.Text = TextData.GetText(ship.Name);
		textSysDescription.Text = tid;

		StartCoroutine("Opening");
	}

	/// <summary>
	/// Opening procedure.
	/// </summary>
	protected override IEnumerator Opening()
	{
		while (IconUtils.IsActive)
		{
			yield return new WaitForFixedUpdate();
		}

		Show();

		while (IsReady() == false)
		{
			yield return new WaitForFixedUpdate();
		}

		Enable();
	}
}
