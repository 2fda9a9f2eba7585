/*
 * Offers paid resurrection choices, one button for each ResurrectData entry the player can afford.
 * SetStats is a coroutine: it hides every button, fills the first free ones with a price and a
 * currency icon, and records each shown button's name, price and currency. It sets CanBeShown only
 * if at least one button was filled. When a button is tapped, Resurrect looks up that button's
 * record by name and takes the price from the run's earnings first, then from saved currency.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Resurrect pop up.
/// </summary>
public class ResurrectPopUp : PopUp
{
	[SerializeField]
	private GameObject[] buttons = null;
	[SerializeField]
	private GameObject[] iconOrb = null;
	[SerializeField]
	private GameObject[] iconCube = null;
	[SerializeField]
	private tk2dTextMesh[] textPrice = null;
	[SerializeField]
	private SysFontText[] textSysPrice = null;
	[SerializeField]
	private GameObject[] sysPriceParent = null;

	/// <summary>
	/// Record of a shown button, matched against the tapped button's name in Resurrect.
	/// </summary>
	private struct ButtonStruct
	{
		public string buttonName;
		public int price;
		public EPriceType type;
	}

	private List<ButtonStruct> m_ButtonInfo;
	private bool m_CanBeShown;

	public bool CanBeShown
	{
		get { return m_CanBeShown; }
	}

	/// <summary>
	/// Called when instantiated.
	/// </summary>
	public override void Init()
	{
		m_ButtonInfo = new List<ButtonStruct>();

		// Prices are shown with the system font texts, so the tk2d price meshes are turned off.
		for (int index = 0; index < buttons.Length; ++index)
		{
			textPrice[index].gameObject.SetActive(false);
		}

		base.Init();
	}

	/// <summary>
	/// Called when the pop up is shown.
	/// </summary>
	public override void Show()
	{
		TextStripe.FadeInText("TID_RESURRECT", TextColor.Golden, -1000.0f, ETextStripePosition.ScreenTop, ETextStripeSize.Big);
		ShowCurrencyStripes();
		m_WaitingStripes = true;
	}

	/// <summary>
	/// Sets the stats.
	/// </summary>
	public IEnumerator SetStats()
	{
		m_CanBeShown = false;

		// Once the resurrect limit is reached, the coroutine stops with CanBeShown false.
		if (Game.PlayerManager.ResurrectCount >= Tuner.AllowedResurrectCount)
		{
			yield break;
		}

		m_ButtonInfo.Clear();

		for (int index = 0; index < buttons.Length; ++index)
		{
			LayerUtils.SetLayerRecursively(buttons[index], LayerUtils.LAYER_NAME_HIDDEN);
		}

		int btnIndex = 0;

		List<ResurrectStruct> resurrectInfo = ResurrectData.Data;

		foreach (ResurrectStruct resurrect in resurrectInfo)
		{
			int price = resurrect.priceValue;
			EPriceType type = resurrect.priceType;
			bool canAfford = false;

			// With the resurrection cheat on, the listed price is kept and every entry is shown.
			if (Tuner.CheatResurrection == false)
			{
				switch (type)
				{
					case EPriceType.Orbs:
				{
					// A percentage price is half the current balance, rounded down by integer
					// division: 7 orbs give a price of 3, and a balance of 0 gives a price of 0,
					// which passes the affordability check.
					if (resurrect.percentage)
					{
						price = SaveManager.GetOrbs() / 2;
					}

					canAfford = SaveManager.GetOrbs() >= price;
					break;
				}

					case EPriceType.Cubes:
				{
					if (resurrect.percentage)
					{
						price = SaveManager.GetCubes() / 2;
					}

					canAfford = SaveManager.GetCubes() >= price;
					break;
				}
				}
			}

			if (Tuner.CheatResurrection || canAfford)
			{
				// btnIndex advances only for shown entries, so affordable entries fill the buttons
				// from the first one, in data order; the button and icon arrays need a slot for
				// each shown entry.
				LayerUtils.SetLayerRecursively(buttons[btnIndex], LayerUtils.LAYER_NAME_HUD);

				// Both icons are hidden, and then only the matching one is moved to the HUD layer.
				LayerUtils.SetLayerRecursively(iconOrb[btnIndex], LayerUtils.LAYER_NAME_HIDDEN);
				LayerUtils.SetLayerRecursively(iconCube[btnIndex], LayerUtils.LAYER_NAME_HIDDEN);

				switch (type)
				{
					case EPriceType.Orbs:
				{
					iconOrb[btnIndex].layer = LayerUtils.LAYER_ID_HUD;
					break;
				}

					case EPriceType.Cubes:
				{
					iconCube[btnIndex].layer = LayerUtils.LAYER_ID_HUD;
					break;
				}
				}

				textSysPrice[btnIndex].Text = price.ToString();

				switch (type)
				{
					case EPriceType.Orbs:
					{
						IconUtils.SetTextWithIcon(sysPriceParent[btnIndex], textSysPrice[btnIndex], iconOrb[btnIndex], TextAlign.ScreenCenter);
						break;
					}

					case EPriceType.Cubes:
					{
						IconUtils.SetTextWithIcon(sysPriceParent[btnIndex], textSysPrice[btnIndex], iconCube[btnIndex], TextAlign.ScreenCenter);
						break;
					}
				}

				// Waits on fixed updates until the icon layout finishes before recording the
				// button.
				while (IconUtils.IsActive)
				{
					yield return new WaitForFixedUpdate();
				}

				ButtonStruct buttonInfo;
				buttonInfo.buttonName = buttons[btnIndex].name;
				buttonInfo.price = price;
				buttonInfo.type = type;
				m_ButtonInfo.Add(buttonInfo);
				btnIndex++;
			}
		}

		if (m_ButtonInfo.Count > 0)
		{
			m_CanBeShown = true;
		}
	}

	/// <summary>
	/// Resurrect without advertisement.
	/// </summary>
	private void Resurrect(tk2dUIItem item) /*HOOK*/
	{
		string name = item.name;
		int price = 0;
		EPriceType type = EPriceType.Orbs;

		// If no record matches, price stays 0 and nothing is deducted.
		foreach (ButtonStruct buttonInfo in m_ButtonInfo)
		{
			if (name.Equals(buttonInfo.buttonName))
			{
				price = buttonInfo.price;
				type = buttonInfo.type;
				break;
			}
		}

		if (Tuner.CheatResurrection == false)
		{
			int orbs = (int) Game.PlayerManager.OrbsPerRun;
			int cubes = Game.PlayerManager.CubesPerRun;

			switch (type)
			{
				case EPriceType.Orbs:
				{
					// Example: 30 orbs earned this run and a price of 50 leave -20, so 20 orbs are
					// removed from the saved balance and the run total becomes 0.
					orbs -= price;

					if (orbs < 0)
					{
						SaveManager.RemoveOrbs(System.Math.Abs(orbs));
						orbs = 0;
					}

					break;
				}

				case EPriceType.Cubes:
				{
					cubes -= price;

					if (cubes < 0)
					{
						SaveManager.RemoveCubes(System.Math.Abs(cubes));
						cubes = 0;
					}

					break;
				}
			}

			// Both run totals are written back, including the currency that was not spent.
			Game.PlayerManager.OrbsPerRun = orbs;
			Game.PlayerManager.CubesPerRun = cubes;

			SaveManager.SaveCollectables();
			PlayerPrefs.Save();
		}

		// The selection is hidden in both the cheat path and the paid path.
		Game.Level.HideResurrectSelection(true);
	}
}
