// Stand-in for Prime31's Google Play billing plug-in: a store that sells nothing. It answers on the next frame:
// init -> billing supported, queryInventory -> no purchases and no sku info, purchaseProduct -> purchase failed.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public static class GoogleIAB
	{
		/// <summary>
		/// The key is ignored; Prime31's init uses it to set up Google Play billing.
		/// </summary>
		public static void init(string _publicKey)
		{
			GoogleIABManager.Answer("init");
		}

		public static void queryInventory(string[] _skus)
		{
			GoogleIABManager.Answer("queryInventory");
		}

		public static void purchaseProduct(string _sku)
		{
			GoogleIABManager.Answer("purchaseProduct");
		}

		/// <summary>
		/// Empty here, where the plug-in unbinds from the Google Play billing service.
		/// </summary>
		public static void unbindService()
		{
		}
	}

	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		static GoogleIABManager mInstance;
		readonly Queue<string> mRequests = new Queue<string>();

		// The answer comes in a later frame, as the plug-in's does from the Java side
		internal static void Answer(string _request)
		{
			if (mInstance == null)
			{
				mInstance = new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
				DontDestroyOnLoad(mInstance.gameObject);
			}
			mInstance.mRequests.Enqueue(_request);
		}

		void Update()
		{
			while (mRequests.Count > 0)
			{
				string request = mRequests.Dequeue();
				if (request == "init")
					billingSupportedEvent?.Invoke();
				else if (request == "queryInventory")
					queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
				else
					purchaseFailedEvent?.Invoke("Billing unavailable: nothing can be bought here", 3);
			}
		}
	}

	public class GooglePurchase
	{
		public string productId { get; private set; }
	}

	public class GoogleSkuInfo
	{
		public string productId { get; private set; }
		public string price { get; private set; }
	}

	public static class Utils
	{
		public static void logObject(object _obj)
		{
			Debug.Log(JsonSerializer.Serialize(_obj));
		}
	}
}
