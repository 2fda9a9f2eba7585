/*
 * Turns a JSON list of products from a native Android plugin into purchasable cube premiums, and
 * sends purchases back through that plugin. Start creates the Java wrapper object and checks a
 * permission. AddPremiums maps each product id to a cube count and a price string, builds one
 * PaymentMethod whose PaymentFunction calls the wrapper, and RegisterPremium stores the premium in
 * PremiumData.CubePremiums and the method in PaymentMethods. PurchaseResponse later finds the
 * method by provider and product and grants the goods, so it can only match methods that an
 * earlier AddPremiums call registered.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class IAPAgent : MonoBehaviourSingletonPersistent<IAPAgent>
{
	/// <summary>
	/// Created in Start, and used by ChinaPaymentFunction to call the Java-side "purchase" method,
	/// so payments need Start to have run first.
	/// </summary>
	private AndroidJavaObject							m_IAPPluginWrapper			= null;

	/// <summary>
	/// Collects every payment method from every AddPremiums call, in registration order;
	/// PurchaseResponse searches it by provider and product pair.
	/// </summary>
	public List<PaymentMethod>							PaymentMethods				= new List<PaymentMethod>();
	
	void Start()
	{  
		if(Tuner.OutputPurchase == true)
		{
			Debug.Log(GetType().Name + " initializing China IAP");
		}
		
		m_IAPPluginWrapper = new AndroidJavaObject ("org.bravirix.pluginwrapper.IAPPluginWrapper");

		// Gets the PackageManager of the current Unity activity and asks whether the named package
		// holds SEND_SMS; Android's checkPermission returns 0 when granted and -1 when denied.
		AndroidJavaClass playerclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject playeractivity = playerclass.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packagemanager = playeractivity.Call<AndroidJavaObject>("getPackageManager");
		int hasperm  =packagemanager.Call<int>
				("checkPermission",new object[2]{"android.permission.SEND_SMS","org.bravirix.kaikuch"});
		// A denied permission is only logged, and only when Tuner.OutputPurchase is on;
		// initialization carries on either way.
		if (hasperm == -1)
		{
			if (Tuner.OutputPurchase == true)
			{
				Debug.Log(GetType().Name + " detected anomaly in permissions");
			}
		}
	}

	void AddPremiums(string json)
	{
		if(Tuner.OutputPurchase == true)
		{
			Debug.Log(GetType().Name + " " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + json);
		}
		
		// The JSON needs a "provider" string and a "products" string array; missing keys keep the
		// defaults in AddPremiumsJson, so an absent product list registers nothing.
		AddPremiumsJson jsontype = JsonReader.Deserialize<AddPremiumsJson>(json);
		
		//iterate through the list of provided premium packages,
		//then create a list of payment methods for each one and
		//register all of it into the premium db
		foreach(string product in jsontype.products)
		{
			// Example: "cube60" gives value 60 and the price "1.39" followed by the TID_EURO text;
			// an unknown id falls to the default case of both lookups.
			int newvalue = IAPIdToValue(product);
			string pricestring = IAPIdToPrice(product);
			
			// Each product gets its own single-entry list, with the provider id taken from the
			// JSON, so the same product id sent by two providers becomes two separate methods.
			List<PaymentMethod> paymethods = new List<PaymentMethod>();
			paymethods.Add(new PaymentMethod
			               {
							   Name = jsontype.provider,
							   Description = string.Empty,
							   IconSprite = string.Empty,
					           PaymentFunction = ChinaPaymentFunction,
					           ProviderId = jsontype.provider,
					           ProductId = product,
						   	});
			
			RegisterPremium(newvalue, pricestring, paymethods);
		}
	}
	
	/// <summary>
	/// Passes provider and product to the plugin; the result comes back later through
	/// PurchaseResponse, not as a return value.
	/// </summary>
	void ChinaPaymentFunction(string provider, string product)
	{
		m_IAPPluginWrapper.Call("purchase", provider, product);
	}
	
	void PurchaseResponse(string json)
	{
		if(Tuner.OutputPurchase == true)
		{
			Debug.Log(GetType().Name + " " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + json);
		}
		
		// When retval is false, nothing changes; goods are granted only on success.
		PurchaseResponseJson response = JsonReader.Deserialize<PurchaseResponseJson>(json);

		//after we hear back from the native plugin, find which product this response was for,
		//and if it's valid give them the loot
		if(response.retval == true)
		{
			// Both provider and product must match; List.Find returns the earliest registered
			// match, so repeated registrations of one pair resolve to the first.
			PaymentMethods.Find(i => i.ProviderId == response.provider && i.ProductId == response.product).ReceiveGoods();
		}
	}
	
	void InfoResponse(string json)
	{
		if(Tuner.OutputPurchase == true)
		{
			Debug.Log(GetType().Name + " " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + json);
		}
	}

	/// <summary>
	/// Maps a product id to a cube count; the long numeric ids and the short "00x" ids share
	/// branches in pairs, for example "003" and its long partner both give 60.
	/// </summary>
	private int IAPIdToValue (string IAPId)
	{
		switch (IAPId)
		{
			case			"cube25":
							return 25;
			case			"cube60":
							return 60;
			case			"cube150":
							return 150;
			case			"cube500":
							return 500;
			case			"cube2000":
							return 2000;
			case			"30000849010601":
			case 			"001":
							return 10;
			case			"30000849010602":
			case			"002":
							return 25;
			case			"30000849010603":
			case			"003":
							return 60;
			case			"30000849010604":
			case			"004":
							return 100;
			case			"30000849010605":
			case			"005":
							return 150;
			case			"30000849010606":
			case 			"006":
							return 250;
			default:
							if (Tuner.OutputPurchase == true)
							{
								Debug.Log (GetType().Name + " IAPIdToValue unknown value: " + IAPId);
							}
							return 0;
		}
	}
	/// <summary>
	/// Uses the same keys as IAPIdToValue, putting a fixed number in front of the localized
	/// currency text taken from TextData.
	/// </summary>
	private string IAPIdToPrice (string IAPId)
	{
		switch (IAPId)
		{
			case			"cube25":
							return "0.69" + TextData.GetText("TID_EURO");
			case			"cube60":
							return "1.39" + TextData.GetText("TID_EURO");
			case			"cube150":
							return "2.99" + TextData.GetText("TID_EURO");
			case			"cube500":
							return "8.99" + TextData.GetText("TID_EURO");
			case			"cube2000":
							return "29.99" + TextData.GetText("TID_EURO");
			case			"30000849010601":
			case			"001":
							return "2" + TextData.GetText("TID_YUAN");
			case			"30000849010602":
			case			"002":
							return "5" + TextData.GetText("TID_YUAN");
			case			"30000849010603":
			case			"003":
							return "10" + TextData.GetText("TID_YUAN");
			case			"30000849010604":
			case			"004":
							return "15" + TextData.GetText("TID_YUAN");
			case			"30000849010605":
			case			"005":
							return "20" + TextData.GetText("TID_YUAN");
			case			"30000849010606":
			case 			"006":
							return "30" + TextData.GetText("TID_YUAN");
			default:
							if (Tuner.OutputPurchase == true)
							{
								Debug.Log (GetType().Name + " IAPIdToPrice unknown value: " + IAPId);
							}
							return "ERRORe";
		}
	}
	
	void RegisterPremium(int value, string priceString, List<PaymentMethod> paymethods)
	{
		// Price stays fixed at 1 while PriceString carries the displayed amount; the description
		// fills the TID_MANY_CUBES text parameter with the cube count.
		Premium thisItem = new Premium
		                   {
							   Value = value,
							   ItemType = EPremiumType.Cubes,
							   Price = 1,
							   PriceString = priceString,
							   PriceType = EPriceType.IAP,
							   Description = TextUtils.SetParameter(TextData.GetText("TID_MANY_CUBES"), value.ToString()),
							   PriceSprite = "icon_cash",
							   PaymentMethods = paymethods,
						   };

		// Links each method back to its premium, so PaymentMethod.ReceiveGoods can forward to
		// Premium.ReceiveGoods.
		paymethods.ForEach(delegate(PaymentMethod i) { i.Item = thisItem; });
		
		PaymentMethods.AddRange(paymethods);
		PremiumData.CubePremiums.Add(thisItem);
	}
	
	/// <summary>
	/// JsonFx fills these fields by name, so they must match the keys in the plugin's JSON.
	/// </summary>
	private class AddPremiumsJson
	{
		public string		provider	= string.Empty;
		public List<string> products	= new List<string>();
	}
	
	
	/// <summary>
	/// Shape of the purchase result JSON; provider and product identify which registered method to
	/// pay out.
	/// </summary>
	private class PurchaseResponseJson
	{
		public bool retval				= false;
		
		public string		provider	= string.Empty;
		public string		product		= string.Empty;
		public string		extra		= string.Empty;
	}
}
