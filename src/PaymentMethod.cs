using UnityEngine;

public class PaymentMethod
{
	/// <summary>
	/// A closure containing the actual function to be passed into the Premium constructor later. This is assumed to
	/// interact with native IAP plugin and to awaken ReceiveGoods in some way
	/// </summary>
	public System.Action<string, string>	PaymentFunction = null;

	/// <summary>
	/// what IAP company is in charge of the transaction
	/// </summary>
	public string			ProviderId		= null;
	
	/// <summary>
	/// what product from the company are we purchasing, this can
	/// be used to differentiate a cube500 for MOL from a cube500
	/// for amazon, for example
	/// </summary>
	public string			ProductId		= null;

	/// <summary>
	/// name in the native purchase supplier
	/// </summary>
	public string			Name			= string.Empty;
	public string			Description		= string.Empty;
	public string			IconSprite		= string.Empty;

	/// <summary>
	/// Reference to the premium item we're payment ultimately for
	/// </summary>
	public Premium			Item			= null;

	/// <summary>
	/// Do the paymentFunction, natives will call ReceiveGoods after they are done with transaction confirmation
	/// </summary>
	public void DoPayment()
	{
		// Throws if PaymentFunction was never assigned. IAPAgent sets it to ChinaPaymentFunction.
		PaymentFunction(ProviderId, ProductId);
	}
	
	public void ReceiveGoods()
	{
		// Item must be linked first. IAPAgent.RegisterPremium sets it on each method before adding
		// them to its list.
		Item.ReceiveGoods();
	}
}
