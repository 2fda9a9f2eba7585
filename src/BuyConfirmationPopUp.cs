/*
 * Shows a confirmation for buying the next level of a ship perk and, once accepted, applies it to
 * the saved ship. OpenPerkConfirmation looks up the next upgrade item, stores its slot and price
 * in fields, fills the system-font texts and the matching icon, then starts the Opening coroutine.
 * Purchase later reads those fields to raise the level, take the orbs from the save and from the
 * visible balance, and save. Whether a Game instance exists decides whether the game-over screen
 * or the menu hub is updated.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyConfirmationPopUp : PopUp
{
	public enum EItemTypeToBuy
	{
		Premium = 0,
		PerkUpgrade,
		Consumable,
		Ship,
	}
	
	[SerializeField]
	private PerkIconLookup[] iconLookups		= null;
	
	[SerializeField]
	private GameObject iconItemParent			= null;

	[SerializeField]
	private GameObject iconPriceOrb				= null;
	
	[SerializeField]
	private GameObject iconPriceCube			= null;

	[SerializeField]
	private tk2dTextMesh textConfirmation		= null;
	
	[SerializeField]
	private tk2dTextMesh textName				= null;
	
	[SerializeField]
	private tk2dTextMesh textDescription		= null;
	
	[SerializeField]
	private tk2dTextMesh textBuy				= null;
	
	[SerializeField]
	private tk2dTextMesh textPrice				= null;
	
	[SerializeField]
	private SysFontText textSysConfirmation		= null;
	
	[SerializeField]
	private SysFontText textSysName				= null;
	
	[SerializeField]
	private SysFontText textSysDescription		= null;

	[SerializeField]
	private SysFontText textSysBuy				= null;
	
	[SerializeField]
	private SysFontText textSysPrice			= null;
	
	[SerializeField]
	private MenuHub menuHub						= null;
	
	private string[] m_Params						= null;
	private Premium m_PremiumItem					= null;
	private EShipSlot m_SlotType;
	private EConsumableType m_ConsumableType;
	
	private int m_Price								= 0;
	
	private EItemTypeToBuy m_ItemTypeToBuy;
	
	private Dictionary <EConsumableType, EShipSlot> m_DicConsumableType = null;


	public override void Init()
	{	
		// Holds the three placeholders of the perk upgrade message; allocated once here and
		// overwritten on each OpenPerkConfirmation.
		m_Params = new string[3];
		// The tk2d text meshes are hidden once here; the SysFontText fields carry the visible
		// text.
		textConfirmation.gameObject.SetActive(false);
		textName.gameObject.SetActive(false);
		textDescription.gameObject.SetActive(false);
		textBuy.gameObject.SetActive(false);
		textPrice.gameObject.SetActive(false);
		
		// Each lookup icon is moved under iconItemParent at its origin with unit scale and hidden,
		// so opening only has to switch the matching one on.
		for(int i = 0; i < iconLookups.Length; i++)
		{
			GameObject icon = iconLookups[i].Icon;
			
			icon.transform.parent = iconItemParent.transform;
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
			
			icon.SetActive(false);
		}

		m_DicConsumableType = new Dictionary<EConsumableType, EShipSlot >();
		m_DicConsumableType.Add(EConsumableType.Bomb, EShipSlot.Bomb);
		m_DicConsumableType.Add(EConsumableType.Boost, EShipSlot.Boost);
		m_DicConsumableType.Add(EConsumableType.Drone, EShipSlot.Drone);
		m_DicConsumableType.Add(EConsumableType.Magnet, EShipSlot.Magnet);
		m_DicConsumableType.Add(EConsumableType.Multiplier, EShipSlot.Multiplier);
		m_DicConsumableType.Add(EConsumableType.Shield, EShipSlot.Shield);
		
		base.Init();
	}
	
	public void OpenPerkConfirmation(ShipHull ship, EShipSlot slotType)
	{
		// A second call while the popup is still opening is ignored; m_Opening is set before any
		// work so the guard holds from here on.
		if (m_Opening)
			return;
		
		m_Opening = true;
		
		ShipUpgrade item = null;
		
		EWeaponType weaponType = EWeaponType.Max;
		int level = 0;
		
		if (slotType == EShipSlot.Weapon)
		{
			weaponType = ship.WeaponType;
			// The confirmation is for the next level: a weapon or slot at level 2 looks up the
			// level 3 upgrade item.
			level = ship.GetWeaponLevel(weaponType) + 1;
			
			item = ShipUpgradeData.GetUpgradeItem(weaponType, level);
		} else
		{
			level = ship.GetSlotLevel(slotType) + 1;
			
			item = ShipUpgradeData.GetUpgradeItem(slotType, level);
		}

		// GetUpgradeItem may return nothing past the top level; nothing is opened then.
		if (item == null)
		{
			m_Opening = false;
			return;
		}
		
		int price = item.Price;
		
		// These fields are what Purchase later acts on, so they are written only once an item has
		// been found.
		m_ItemTypeToBuy = EItemTypeToBuy.PerkUpgrade;
		
		m_SlotType = slotType;
		m_Price = price;
		
		string message = TextData.GetText("TID_BUYING_PERK_UPGRADE");
		
		// Parameters in order: ship name text, target level, perk name; SetParameters places them
		// into the message.
		m_Params[0] = TextData.GetText(ship.Name);
		m_Params[1] = level.ToString();
		
		if (slotType == EShipSlot.Weapon)
			m_Params[2] = TextData.GetPerkName(ship.WeaponType);
		else
			m_Params[2] = TextData.GetPerkName(slotType);
		
		message = TextUtils.SetParameters(message, m_Params);
		
		// Perk upgrades opened here are priced in orbs, so only the orb price icon is shown.
		iconPriceOrb.SetActive(true);
		iconPriceCube.SetActive(false);
		
		textSysConfirmation.gameObject.SetActive(true);
		textSysName.gameObject.SetActive(false);
		
		textSysConfirmation.Text = TextData.GetText("TID_BUY_CONFIRMATION");
		textSysDescription.Text = message;
		textSysPrice.Text = price.ToString();
		
		// For non-weapon slots weaponType stays EWeaponType.Max, so the icon shown is the one
		// whose lookup pairs the slot with Max; for the weapon slot the ship's current weapon type
		// must match as well.
		for(int i = 0; i < iconLookups.Length; i++)
		{
			if (iconLookups[i].SlotType == slotType && iconLookups[i].WeaponType == weaponType)
				iconLookups[i].Icon.SetActive(true);
			else
				iconLookups[i].Icon.SetActive(false);
		}
		
		StartCoroutine("Opening");
	}
	
	
	public override void Show()
	{
		// The buy label is set on every show, before the base class displays the popup.
		textSysBuy.Text = TextData.GetText("TID_BUY");

		base.Show(); 
	}
	
	private void Purchase()
	{
		bool gameover = false;
		
		// A live Game instance means the purchase is made from the game-over screen rather than
		// the menu; this choice picks where the hull type is read and which balance and sound
		// manager are updated.
		if (Game.Instance != null)
		{
			gameover = true;
		}
		
		EShipHull hullType = EShipHull.Max;
		
		if (gameover)
			hullType = SaveManager.PlayerShip.HullType;
		else
			hullType = menuHub.GetCurrentHullType();

		// Only perk upgrades are handled; the level is raised on the save before the orbs are
		// taken.
		switch (m_ItemTypeToBuy)
		{
			case EItemTypeToBuy.PerkUpgrade:
				if (m_SlotType == EShipSlot.Weapon)
					SaveManager.IncreaseWeaponLevel(hullType);
				else
					SaveManager.IncreaseSlotLevel(hullType, m_SlotType);
				
				// The save's orb count and the balance shown on screen are reduced separately,
				// both by the price stored when the popup opened.
				SaveManager.RemoveOrbs(m_Price);
				
				if (gameover)
					Game.PopUpManager.GameOver.RemoveOrbs(m_Price);
				else
				{
					menuHub.RemoveOrbs(m_Price);
					menuHub.UpdateMenuElements();
					menuHub.UpdateMenuText();
				}
				
				// Persists the level and orb change in one save after both are applied.
				SaveManager.SaveData();
	
				break;
		}
		
		if (gameover)
			Game.SoundManager.PlayCashRegister();
		else
			menuHub.SoundManager.PlayCashRegister();
		
		// The sound plays and the popup hides after the switch whatever item type was stored.
		base.Hide();  
	}
	
	private void Back()
	{
		base.Hide();    
	}
}
