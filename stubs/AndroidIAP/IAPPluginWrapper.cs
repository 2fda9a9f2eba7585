// Stands in for the Android in-app-purchase plugin (org.bravirix.pluginwrapper.IAPPluginWrapper): billing is not rebuilt; it offers the listed products and answers every purchase unpaid, by message to the IAPAgent object.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class IAPPluginWrapper
{
	public const string JavaClass = "org.bravirix.pluginwrapper.IAPPluginWrapper";

	// Settings, read when the game creates the wrapper: the provider and the product ids offered.
	public static string Provider = "store";
	public static List<string> Products = new List<string> { "cube25", "cube60", "cube150", "cube500", "cube2000" };
	// Name of the object that receives the plugin's messages (the one carrying IAPAgent).
	public static string ReceiverName = "IAPAgent";

	// Every purchase the game asked for, as "provider/product".
	public static readonly List<string> Purchases = new List<string>();

	private static readonly Queue<KeyValuePair<string, string>> s_Pending = new Queue<KeyValuePair<string, string>>();
	private static Postman s_Postman;

	internal static void OnCreated()
	{
		Post("AddPremiums", JsonConvert.SerializeObject(new { provider = Provider, products = Products }));
	}

	internal static void OnPurchase(string provider, string product)
	{
		Purchases.Add(provider + "/" + product);
		Post("PurchaseResponse", Response(false, provider, product));
	}

	// For tests only: the store confirms a payment, delivered at once.
	public static void SendPaidResponse(string provider, string product)
	{
		Deliver("PurchaseResponse", Response(true, provider, product));
	}

	private static string Response(bool paid, string provider, string product)
	{
		return JsonConvert.SerializeObject(new { retval = paid, provider = provider, product = product, extra = string.Empty });
	}

	// Like UnitySendMessage, the message arrives on the next frame.
	private static void Post(string method, string json)
	{
		if (s_Postman == null)
		{
			s_Pending.Clear();
			GameObject go = new GameObject("IAPPluginWrapper");
			Object.DontDestroyOnLoad(go);
			s_Postman = go.AddComponent<Postman>();
		}
		s_Pending.Enqueue(new KeyValuePair<string, string>(method, json));
	}

	private static void Deliver(string method, string json)
	{
		GameObject receiver = GameObject.Find(ReceiverName);
		if (receiver == null)
		{
			Debug.LogError("IAPPluginWrapper: no object named " + ReceiverName + " for " + method);
			return;
		}
		receiver.SendMessage(method, json, SendMessageOptions.RequireReceiver);
	}

	private class Postman : MonoBehaviour
	{
		private void Update()
		{
			while (s_Pending.Count > 0)
			{
				KeyValuePair<string, string> message = s_Pending.Dequeue();
				Deliver(message.Key, message.Value);
			}
		}
	}
}
