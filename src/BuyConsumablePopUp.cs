/*
 * Shows the details of a consumable for the current ship and lets the player buy one more unit
 * while the ship is below its maximum. Open picks the hull from the menu hub or the saved player
 * ship, chooses between an OK-only layout when full and a buy layout with price and currency icon,
 * shows the perk icon mapped from the consumable, and lays out the current perk effect lines above
 * the description. Purchase rechecks the count, adds the unit, charges m_Price in the consumable's
 * price currency on both the save and the visible balance, saves and hides.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyConsumablePopUp : PopUp
{	
	[SerializeField]
	private PerkIconLookup[] iconLookups		= null;
	
	[SerializeField]
	private GameObject iconItemParent			= null;

	[SerializeField]
	private GameObject iconPriceOrb				= null;
	
	[SerializeField]
	private GameObject iconPriceCube			= null;
	
	[SerializeField]
	private GameObject buttonBack				= null;

	[SerializeField]
	private tk2dTextMesh textNameSide			= null;
	
	[SerializeField]
	private tk2dTextMesh textNameCenter			= null;
	
	[SerializeField]
	private tk2dTextMesh textDescription		= null;
	
	[SerializeField]
	private tk2dTextMesh textBuy				= null;
	
	[SerializeField]
	private tk2dTextMesh textPrice				= null;
	
	[SerializeField]
	private tk2dTextMesh textOK					= null;
	
	[SerializeField]
	private SysFontText textSysNameSide			= null;
	
	[SerializeField]
	private SysFontText textSysNameCenter		= null;
	
	[SerializeField]
	private SysFontText textSysDescription		= null;

	[SerializeField]
	private SysFontText textSysBuy				= null;
	
	[SerializeField]
	private SysFontText textSysPrice			= null;

	[SerializeField]
	private SysFontText textSysOK				= null;
	
	[SerializeField]
	private tk2dTextMesh[] textPowerNow			= null;
	
	[SerializeField]
	private SysFontText[] textSysPowerNow		= null;
	
	[SerializeField]
	private MenuHub menuHub						= null;

	private EConsumableType m_ConsumableType;
	
	private int m_Price								= 0;

	/// <summary>
	/// Layout heights in local units: two effect lines sit at +5 and -5, a single line at 0, and
	/// the description moves between the top and bottom positions depending on whether an effect is
	/// shown.
	/// </summary>
	private const float POWER_LEVEL_MARGIN_Y		= 5f;
	private const float DESCRIPTION_TOP_Y			= -14.71045f;
	private const float DESCRIPTION_BOTTOM_Y		= -30.81946f;
	
	/// <summary>
	/// Maps each consumable to the ship slot whose icon and upgrade level describe it; filled in
	/// Init.
	/// </summary>
	private Dictionary <EConsumableType, EShipSlot> m_DicConsumableType = null;

	public override void Init()
	{	
		// Only the SysFontText versions display text; the tk2d meshes, including the power texts,
		// are switched off once here.
		textNameSide.gameObject.SetActive(false);
		textNameCenter.gameObject.SetActive(false);
		textDescription.gameObject.SetActive(false);
		textBuy.gameObject.SetActive(false);
		textPrice.gameObject.SetActive(false);
		textOK.gameObject.SetActive(false);
		
		for(int i = 0; i < textPowerNow.Length; i++)
			textPowerNow[i].gameObject.SetActive(false);
		
		for(int i = 0; i < iconLookups.Length; i++)
		{
			GameObject icon = iconLookups[i].Icon;
			
			icon.transform.parent = iconItemParent.transform;
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
			
			icon.SetActive(false);
		}
		
		m_DicConsumableType = new Dictionary<EConsumableType, EShipSlot >();
		m_DicConsumableType.Add(EConsumableType.Bomb, 			EShipSlot.Bomb);
		m_DicConsumableType.Add(EConsumableType.Boost, 			EShipSlot.Boost);
		m_DicConsumableType.Add(EConsumableType.Drone, 			EShipSlot.Drone);
		m_DicConsumableType.Add(EConsumableType.Magnet, 		EShipSlot.Magnet);
		m_DicConsumableType.Add(EConsumableType.Multiplier,		EShipSlot.Multiplier);
		m_DicConsumableType.Add(EConsumableType.Shield,			EShipSlot.Shield);
		
		base.Init();
	}
	
	public void Open(EConsumableType type)
	{
		// Repeated calls while the popup is still opening are ignored.
		if (m_Opening)
			return;
		
		m_Opening = true;
		
		m_ConsumableType = type;
		
		ShipHull hull = null;
		
		// Without a running game the ship comes from the menu hub's current selection, otherwise
		// from the saved player ship; Purchase makes the same choice, so both read the same hull.
		if (Game.Instance == null)
			hull = menuHub.GetCurrentShip();
		else
			hull = SaveManager.PlayerShip;

		string nameText = TextData.GetConsumableName(type);			
		string descriptionText = TextData.GetConsumableDescription(type);	
		
		// Every optional element is hidden first, then each branch below switches on only its own
		// set.
		textSysOK.gameObject.SetActive(false);
		textSysBuy.gameObject.SetActive(false);
		textSysPrice.gameObject.SetActive(false);
		textSysNameSide.gameObject.SetActive(false);
		textSysNameCenter.gameObject.SetActive(false);

		textSysNameSide.Text = nameText;
		textSysNameCenter.Text = nameText;
		textSysDescription.Text = descriptionText;
		
		buttonBack.SetActive(false);
		
		int consumableNum = hull.GetNumOfConsumable(type);
		int consumableMax = hull.GetConsumableMax(type);
	
		iconPriceCube.SetActive(false);
		iconPriceOrb.SetActive(false);
		
		// A ship already holding the maximum gets only a centred name and an OK button, with no
		// price, price icon or back button.
		if (consumableNum == consumableMax)
		{
			textSysOK.gameObject.SetActive(true);
			textSysNameCenter.gameObject.SetActive(true);
			textSysOK.Text = TextData.GetText("TID_OK");
		}
		else
		{
			buttonBack.SetActive(true);
			
			int consumablePrice = ConsumableData.GetConsumablePriceValue(type);
			EPriceType consumablePriceType = ConsumableData.GetConsumablePriceType(type);
			
			// m_Price is set only here, in the buyable branch; Purchase returns before using it
			// when the ship is full.
			m_Price = consumablePrice;
			
			// A price type other than Orbs or Cubes leaves both price icons hidden.
			switch (consumablePriceType)
			{
				case EPriceType.Orbs:
					iconPriceOrb.SetActive(true);
					break;
					
				case EPriceType.Cubes:
					iconPriceCube.SetActive(true);
					break;
			}
			
			textSysBuy.gameObject.SetActive(true);
			textSysPrice.gameObject.SetActive(true);
			textSysNameSide.gameObject.SetActive(true);
			
			textSysPrice.Text = consumablePrice.ToString();
		}
		
		EShipSlot shipType = EShipSlot.Max;
		
		// A consumable missing from the map leaves shipType at EShipSlot.Max, so only icons whose
		// lookup slot is Max are shown and the level lookups below receive Max.
		foreach (KeyValuePair<EConsumableType, EShipSlot> pair in m_DicConsumableType)
		{
			if (pair.Key == type)
			{
				shipType = pair.Value;	
				break;
			}
		}

		for(int i = 0; i < iconLookups.Length; i++)
		{
			if (iconLookups[i].SlotType == shipType)
				iconLookups[i].Icon.SetActive(true);
			else
				iconLookups[i].Icon.SetActive(false);
		}
		
		EWeaponType weaponType = hull.WeaponType;
		// The current level is used, not the next one, so the effect text describes what the perk
		// does now; a magnet at level 2 looks up the level 2 upgrade item.
		int fullPerkLevel = hull.GetSlotLevel(shipType);
		
		if (shipType == EShipSlot.Weapon)
			fullPerkLevel = hull.GetWeaponLevel(weaponType);
		
		ShipUpgrade perkItem = null;
		
		if (shipType == EShipSlot.Weapon)
			perkItem = ShipUpgradeData.GetUpgradeItem(weaponType, fullPerkLevel);
		else
			perkItem = ShipUpgradeData.GetUpgradeItem(shipType, fullPerkLevel);
		
		// Needs at least two power text entries; both are hidden when there is no upgrade item for
		// the current level.
		textSysPowerNow[0].gameObject.SetActive(perkItem != null);
		textSysPowerNow[1].gameObject.SetActive(perkItem != null);
		
		if (perkItem != null)
		{
			string[] effectText = ShipUpgradeData.GetEffectText(perkItem);
			
			textSysPowerNow[0].Text = effectText[0];
			
			// With any effect count other than two, only the first string is shown and the second
			// text stays hidden.
			if (effectText.Length == 2)
			{
				textSysPowerNow[1].Text = effectText[1];
			}
			else
			{
				textSysPowerNow[1].gameObject.SetActive(false);
			}

			// Two lines: the first parent moves to y = +5 and the second to y = -5; otherwise the
			// first parent is centred at y = 0. Only y changes, x and z keep their current values.
			if (effectText.Length == 2)
			{
				m_TempVector = textSysPowerNow[0].gameObject.transform.parent.localPosition;
				m_TempVector.y = 		POWER_LEVEL_MARGIN_Y;
				textSysPowerNow[0].gameObject.transform.parent.localPosition = m_TempVector;
				
				m_TempVector = textSysPowerNow[1].gameObject.transform.parent.localPosition;
				m_TempVector.y = 		-POWER_LEVEL_MARGIN_Y;
				textSysPowerNow[1].gameObject.transform.parent.localPosition = m_TempVector;
			}
			else
			{
				m_TempVector = textSysPowerNow[0].gameObject.transform.parent.localPosition;
				m_TempVector.y = 0f;
				textSysPowerNow[0].gameObject.transform.parent.localPosition = m_TempVector;
			}
		}
		
		// The description starts at the top position and moves down to the bottom one when effect
		// lines take the upper space.
		float posY = DESCRIPTION_TOP_Y;
		
		if (perkItem != null)
			posY = DESCRIPTION_BOTTOM_Y;
			
		m_TempVector = textSysDescription.gameObject.transform.parent.localPosition;
		m_TempVector.y = 		posY;
		textSysDescription.gameObject.transform.parent.localPosition = m_TempVector;

		StartCoroutine("Opening");
	}
	
	
	public override void Show()
	{
		textSysBuy.Text = TextData.GetText("TID_BUY");
		
		base.Show(); 
	}
	
	/// <summary>
	/// Buys one unit, charges m_Price in its price type's currency, refreshes the balances and saves.
	/// </summary>
	private void Purchase()
	{
		bool gameover = false;
		
		if (Game.Instance == null)
		{
			gameover = false;
		}
		else
		{
			gameover = true;
		}
		
		ShipHull hull = null;
		

		if (gameover == false)
			hull = menuHub.GetCurrentShip();
		else
			hull = SaveManager.PlayerShip;
		
		// The count is rechecked so a full ship is not charged: the popup just hides.
		int consumableNum = hull.GetNumOfConsumable(m_ConsumableType);
		int consumableMax = hull.GetConsumableMax(m_ConsumableType);
		
		if (consumableNum == consumableMax)
		{
			base.Hide();
			return;
		}

		// The unit is added to the save before the currency is removed.
		SaveManager.AddShipConsumable(m_ConsumableType);
		
		// Charged in the currency whose price icon was shown.
		bool cubes = ConsumableData.GetConsumablePriceType(m_ConsumableType) == EPriceType.Cubes;
		
		if (cubes)
			SaveManager.RemoveCubes(m_Price);
		else
			SaveManager.RemoveOrbs(m_Price);
		
		// The visible balance is reduced in the same currency as the save: on the game-over screen
		// during a game, otherwise on the menu hub, which also refreshes its elements and texts.
		if (gameover)
		{
			if (cubes)
				Game.PopUpManager.GameOver.RemoveCubes(m_Price);
			else
				Game.PopUpManager.GameOver.RemoveOrbs(m_Price);
		}
		else
		{
			if (cubes)
				menuHub.RemoveCubes(m_Price);
			else
				menuHub.RemoveOrbs(m_Price);
			menuHub.UpdateMenuElements();
			menuHub.UpdateMenuText();
		}
		
		// Saves once after both the unit and the charge are applied, before the sound and hide.
		SaveManager.SaveData();
		
		if (gameover)
			Game.SoundManager.PlayCashRegister();
		else
			menuHub.SoundManager.PlayCashRegister();
		
		base.Hide();    
	}
	
	private void Back()
	{
		base.Hide();    
	}
}
