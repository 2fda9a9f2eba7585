using System.Collections.Generic;

/// <summary>
/// One shop offer (orbs, cubes, an extra life or full lives), paid with orbs, cubes or an in-app
/// payment. Built by PremiumData from the XML and by IAPAgent for the store's cube packs.
/// </summary>
public class Premium
{
	public EPremiumType ItemType;
	public EPriceType PriceType;
	/// <summary>Amount of goods given.</summary>
	public int Value;
	public int Price;
	public string PriceString = string.Empty;
	public string PriceSprite = string.Empty;
	public string Description = string.Empty;
	public List<PaymentMethod> PaymentMethods = new List<PaymentMethod>();
	/// <summary>Menu whose counters are updated; set by ShopPopUp in the menu scene.</summary>
	public MenuHub MenuHub;

	/// <summary>
	/// Orbs and cubes need the balance; in-app payments are always offered.
	/// </summary>
	public bool CanPurchase()
	{
		switch(PriceType)
		{
			case EPriceType.Orbs:	return SaveManager.GetOrbs() >= Price;
			case EPriceType.Cubes:	return SaveManager.GetCubes() >= Price;
			default:				return true;
		}
	}

	/// <summary>
	/// Orbs and cubes are charged and the goods given at once. An in-app purchase starts the
	/// payment (the given method, else the first one); the goods come later through
	/// PaymentMethod.ReceiveGoods when billing confirms.
	/// </summary>
	public void Purchase(PaymentMethod method)
	{
		if(!CanPurchase())
			return;

		switch(PriceType)
		{
			case EPriceType.Orbs:
				SaveManager.RemoveOrbs(Price);
				if(MenuHub != null)
					MenuHub.RemoveOrbs(Price);
				ReceiveGoods();
				break;

			case EPriceType.Cubes:
				SaveManager.RemoveCubes(Price);
				if(MenuHub != null)
					MenuHub.RemoveCubes(Price);
				ReceiveGoods();
				break;

			case EPriceType.IAP:
				if(method == null && PaymentMethods != null && PaymentMethods.Count > 0)
					method = PaymentMethods[0];
				if(method != null)
					method.DoPayment();
				break;
		}
	}

	/// <summary>
	/// Gives the goods, saves, and refreshes the menu when there is one.
	/// </summary>
	public void ReceiveGoods()
	{
		switch(ItemType)
		{
			case EPremiumType.Orbs:
				SaveManager.AddOrbs(Value);
				if(MenuHub != null)
					MenuHub.AddOrbs(Value);
				break;

			case EPremiumType.Cubes:
				SaveManager.AddCubes(Value);
				if(MenuHub != null)
					MenuHub.AddCubes(Value);
				break;

			case EPremiumType.ExtraLife:
				if(SaveManager.GainLife() && MenuHub != null)
					MenuHub.AddLives(1);
				break;

			case EPremiumType.FullLives:
				int missing = SaveManager.PlayerLivesMax - SaveManager.PlayerLives;
				if(SaveManager.RefillAllLives() && MenuHub != null)
					MenuHub.AddLives(missing);
				break;
		}

		SaveManager.SaveData();

		if(MenuHub != null)
		{
			MenuHub.UpdateMenuElements();
			MenuHub.UpdateMenuText();
		}
	}
}
