/*
 * Lets the player choose a plasma or a laser weapon for the ship shown in the menu hub, then
 * passes the choice on to the ship purchase pop up. Init turns off the tk2d text meshes, so only
 * the system font texts are used; Show fills those texts from TextData. Each selection saves the
 * weapon for the current hull type, opens BuyShip with the current ship and that weapon, and hides
 * this pop up. Back hides the pop up without saving anything.
 */
using UnityEngine;

/// <summary>
/// Select weapon pop up.
/// </summary>
public class SelectWeaponPopUp : PopUp
{
	[SerializeField]
	private tk2dTextMesh textTitle = null;
	[SerializeField]
	private tk2dTextMesh textPlasmaTitle = null;
	[SerializeField]
	private tk2dTextMesh textLaserTitle = null;
	[SerializeField]
	private tk2dTextMesh textPlasmaDescription = null;
	[SerializeField]
	private tk2dTextMesh textLaserDescription = null;

	[SerializeField]
	private SysFontText textSysTitle = null;
	[SerializeField]
	private SysFontText textSysPlasmaTitle = null;
	[SerializeField]
	private SysFontText textSysLaserTitle = null;
	[SerializeField]
	private SysFontText textSysPlasmaDescription = null;
	[SerializeField]
	private SysFontText textSysLaserDescription = null;

	[SerializeField]
	private MenuHub menuHub = null;

	/// <summary>
	/// Called when instantiated.
	/// </summary>
	public override void Init()
	{
		textTitle.gameObject.SetActive(false);
		textPlasmaTitle.gameObject.SetActive(false);
		textLaserTitle.gameObject.SetActive(false);
		textPlasmaDescription.gameObject.SetActive(false);
		textLaserDescription.gameObject.SetActive(false);

		base.Init();
	}

	/// <summary>
	/// Called when the pop up is shown.
	/// </summary>
	public override void Show()
	{
		// Texts are refreshed on every show, before the base class shows the pop up.
		textSysTitle.Text = TextData.GetText("TID_SELECT_WEAPON");
		textSysPlasmaTitle.Text = TextData.GetPerkName(EWeaponType.Plasma);
		textSysLaserTitle.Text = TextData.GetPerkName(EWeaponType.Laser);

		string tid = TextData.GetPerkLiteInfo(EWeaponType.Plasma);
		textSysPlasmaDescription.Text = tid;
		tid = TextData.GetPerkLiteInfo(EWeaponType.Laser);
		textSysLaserDescription.Text = tid;

		base.Show();
	}

	/// <summary>
	/// Plasma button.
	/// </summary>
	private void SelectPlasma() /*HOOK*/
	{
		EShipHull type = menuHub.GetCurrentHullType();
		// The weapon is saved for the hull before BuyShip opens.
		SaveManager.SetWeaponType(type, EWeaponType.Plasma);
		m_PopUpManager.BuyShip.Open(menuHub.GetCurrentShip(), EWeaponType.Plasma);
		Hide();
	}

	/// <summary>
	/// Laser button.
	/// </summary>
	private void SelectLaser() /*HOOK*/
	{
		EShipHull type = menuHub.GetCurrentHullType();
		SaveManager.SetWeaponType(type, EWeaponType.Laser);
		m_PopUpManager.BuyShip.Open(menuHub.GetCurrentShip(), EWeaponType.Laser);
		Hide();
	}

	/// <summary>
	/// Back button.
	/// </summary>
	private void Back() /*HOOK*/
	{
		Hide();
	}
}
