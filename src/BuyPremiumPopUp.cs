/*
 * Shows a confirmation for buying a premium item, lives or currency, and carries out the purchase
 * once accepted. Open stores the item, sets name, description, price text and the price and item
 * icons from its type and price type, then starts the Opening coroutine. Purchase hands the item
 * to its own Purchase method, runs the forced-purchase checks and, during a game, mirrors the
 * price and reward on the game-over screen. Back reopens the shop on the category matching the
 * item's type.
 */
using UnityEngine;

public class BuyPremiumPopUp : PopUp
{	
	[SerializeField]
	private GameObject iconItemOrb				= null;
	
	[SerializeField]
	private GameObject iconItemLife				= null;

	[SerializeField]
	private GameObject iconPriceOrb				= null;
	
	[SerializeField]
	private GameObject iconPriceCube			= null;

	[SerializeField]
	private tk2dTextMesh textName				= null;
	
	[SerializeField]
	private tk2dTextMesh textDescription		= null;
	
	[SerializeField]
	private tk2dTextMesh textBuy				= null;
	
	[SerializeField]
	private tk2dTextMesh textPrice				= null;
	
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
	
	private Premium m_PremiumItem					= null;

	public override void Init()
	{	
		textName.gameObject.SetActive(false);
		textDescription.gameObject.SetActive(false);
		textBuy.gameObject.SetActive(false);
		textPrice.gameObject.SetActive(false);
		
		base.Init();	
	}
	
	public void Open(Premium item)
	{
		if (m_Opening)
			return;
		
		m_Opening = true;
		
		m_PremiumItem = item;
		
		EPremiumType itemType = item.ItemType;
		
		string nameText = TextData.GetPremiumName(itemType);
		// Item types without a case below, such as Cubes, keep an empty description.
		string descriptionText = string.Empty;
		
		switch(itemType)
		{
			case EPremiumType.ExtraLife:	
				descriptionText = TextData.GetText("TID_BUYING_EXTRA_LIFE");
				break;
			
			case EPremiumType.FullLives:	
				descriptionText = TextData.GetText("TID_BUYING_FULL_LIVES");	
				break;

			case EPremiumType.Orbs:			
				descriptionText = TextData.GetText("TID_BUYING_ORBS");
				
				// The Orbs description gets the item's amount as its parameter, so a value of 500
				// is placed into the text.
				descriptionText = TextUtils.SetParameter(descriptionText, item.Value.ToString());
				break;
		}
		
		
		iconPriceOrb.SetActive(false);
		iconPriceCube.SetActive(false);
		
		EPriceType priceType = item.PriceType;
		
		switch (priceType)
		{
			case EPriceType.Orbs:
				iconPriceOrb.SetActive(true);
				break;

			case EPriceType.Cubes:
				iconPriceCube.SetActive(true);
				break;
		}

		textSysName.Text 		= nameText;
		textSysDescription.Text = descriptionText;
		// PriceString is shown rather than Price, so the displayed text is whatever formatting the
		// item provides.
		textSysPrice.Text 		= item.PriceString; 
		
		iconItemOrb.SetActive(false);
		iconItemLife.SetActive(false);
		
		// Both life types share the life icon; Cubes has no case here, so no item icon is shown
		// for it.
		switch (itemType)
		{
			case EPremiumType.ExtraLife:
			case EPremiumType.FullLives:
				iconItemLife.SetActive(true);
				break;

			case EPremiumType.Orbs:
				iconItemOrb.SetActive(true);
				break;
		}

		StartCoroutine("Opening");
	}
	
	
	public override void Show()
	{
		textSysBuy.Text = TextData.GetText("TID_BUY");
		
		base.Show(); 
	}
	
	private void Purchase()
	{
		bool gameover = false;
		
		if (Game.Instance != null)
		{
			gameover = true;
		}

		m_PremiumItem.Purchase(null);
		
		// CheckForcedPurchaseScreen runs only when CheckForcedPremiumItem returns false.
		if (!PopUpManager.CheckForcedPremiumItem())
			PopUp.CheckForcedPurchaseScreen();
		
		// During a game the game-over screen's displayed totals are adjusted: the price comes off
		// in the paying currency and the item's value is added. In the menu only the sound plays
		// here.
		if (gameover)
		{
			GameOverPopUp gameOverPopUp = Game.PopUpManager.GameOver;
			
			EPremiumType itemType = m_PremiumItem.ItemType;
			EPriceType priceType = m_PremiumItem.PriceType;
			int value = m_PremiumItem.Value;
			int price = m_PremiumItem.Price;
			
			switch (priceType)
			{
				case EPriceType.Cubes:
					gameOverPopUp.RemoveCubes(price);
					break;

				case EPriceType.Orbs:
					gameOverPopUp.RemoveOrbs(price);
					break;
			}
			
			switch (itemType)
			{
				case EPremiumType.Cubes:	gameOverPopUp.AddCubes(value);	
					break;
				
				case EPremiumType.Orbs:		gameOverPopUp.AddOrbs(value);	
					break;

				case EPremiumType.ExtraLife:	
					gameOverPopUp.AddLives(1);
					break;
					
				case EPremiumType.FullLives:
					// Full lives add the gap to the maximum: a maximum of 5 with 2 lives adds 3.
					int addValue = SaveManager.PlayerLivesMax - SaveManager.PlayerLives;
					gameOverPopUp.AddLives(addValue);
					break;
			}
		}
		
		if (gameover)
			Game.SoundManager.PlayCashRegister();
		else
			menuHub.SoundManager.PlayCashRegister();
		
		base.Hide();
	}
	
	private void Back()
	{
		EPremiumType itemType = m_PremiumItem.ItemType;
		
		// Cancelling reopens the shop on the category matching the item before this popup hides.
		switch (itemType)
		{
			case EPremiumType.ExtraLife:	
			case EPremiumType.FullLives:	
				m_PopUpManager.Shop.Open(ShopPopUp.ECategory.Lives);
				break;
				
			case EPremiumType.Cubes:	
				m_PopUpManager.Shop.Open(ShopPopUp.ECategory.Cubes);
				break;
			
			case EPremiumType.Orbs:		
				m_PopUpManager.Shop.Open(ShopPopUp.ECategory.Orbs);
				break;
	
		}
		
		base.Hide();    
	}
}
