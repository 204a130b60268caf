/*
 * Adapts Prime31's Google Play billing plugin to IInAppService by turning the plugin's static
 * GoogleIABManager events into this service's string events. Init starts billing with the license
 * key. Once the plugin reports that billing is supported, an inventory query runs for the two
 * OptionsManager products. That query reports the restored product ids, then one price line per
 * product. Purchase and consume results both come out as SuccessEvent with the product id, or
 * FailedEvent with the error text. Handlers are attached in OnEnable and detached in OnDisable, so
 * events arrive only while the component is enabled.
 */
using System;
using Prime31;
using System.Collections.Generic;

public class InAppPurchaseGoogle : UnityEngine.MonoBehaviour, IInAppService
{
	#region IInAppService Implement
	public event Action<string> SuccessEvent;
	public event Action<string> OnRestoreEvent;
	public event Action<string> OnRestoreFailedEvent;
	public event Action<string> CanceledEvent;
	public event Action<string> FailedEvent;
	public event Action<string> OnIAPInfoEvent;

	public void Init()
	{
		string key = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

		UnityEngine.Debug.Log("Send INIT GPLAY");

		// Only starts the connection; whether billing is supported is reported later through
		// billingSupportedEvent or billingNotSupportedEvent.
		GoogleIAB.init(key);
	}

	public void Buy(string _productId)
	{
		GoogleIAB.purchaseProduct(_productId);
	}

	public void Restore()
	{		
		string[] skus = new string[] { OptionsManager.LevelsOpenedId, OptionsManager.TimerUnlockedId };

		// Results arrive later in queryInventorySucceededEvent or queryInventoryFailedEvent.
		GoogleIAB.queryInventory(skus);
	}

	public void UnInit()
	{
		GoogleIAB.unbindService();
	}
	#endregion
	

	#region MonoBeh

	void Awake() 
	{
		// Renames the GameObject to the type name, "InAppPurchaseGoogle", and keeps it alive
		// across scene loads.
		gameObject.name = GetType().ToString();
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}


    void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	#endregion

	void billingSupportedEvent() 
	{
		UnityEngine.Debug.Log("billingSupportedEvent");

		// Running the inventory query as soon as billing comes up reports owned products and
		// prices without any further call from the caller.
		Restore();
	}

	void billingNotSupportedEvent( string error ) 
	{
		UnityEngine.Debug.Log( "billingNotSupportedEvent: " + error );
	}

	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ) 
	{
		UnityEngine.Debug.Log( string.Format( "queryInventorySucceededEvent:{0} {1}", purchases.Count, skus.Count ) );
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( skus );


		// Joins purchased ids with ';' and trims the trailing separator: purchases "a" and "b"
		// give "a;b;", then "a;b". No purchases give an empty string.
		if (OnRestoreEvent != null)
		{
			string ids = string.Empty;
			foreach (GooglePurchase purchase in purchases)
			{
				ids += purchase.productId + ";";
			}

			ids = ids.TrimEnd(';');

			OnRestoreEvent(ids);
		}

		if (OnIAPInfoEvent != null)
		{
			foreach(GoogleSkuInfo sku in skus)
			{
				string price = string.Empty;

				// First tries the price with '.' as the decimal mark, then with ',' if the current
				// culture rejects it. A parsed value is re-formatted with the current culture's
				// currency format "c". When both attempts fail, the raw store text is kept.
				string inPrice = sku.price.Replace(",", ".");
				float result;
				if (Single.TryParse(inPrice, out result))
				{
					price = result.ToString("c");
				}
				else
				{
					inPrice = inPrice.Replace(".", ",");
					if (Single.TryParse(inPrice, out result))
						price = result.ToString("c");
					else
						price = sku.price; //error fallback
				}

				// Each product is reported as its own event, in the form "productId;price".
				string data = sku.productId + ";" + price;

				OnIAPInfoEvent(data);
			}
		}
	}

	void queryInventoryFailedEvent( string error ) 
	{
		UnityEngine.Debug.Log( "queryInventoryFailedEvent: " + error );
		if (OnRestoreFailedEvent != null)
		{
			OnRestoreFailedEvent(error);
		}
	}
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature ) 
	{
		UnityEngine.Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
	}

	void purchaseSucceededEvent( GooglePurchase purchase ) 
	{
		UnityEngine.Debug.Log( "purchaseSucceededEvent: " + purchase );
		if (SuccessEvent != null)
		{
			SuccessEvent(purchase.productId);
		}
	}

	void purchaseFailedEvent( string error, int response ) 
	{
		UnityEngine.Debug.Log( "purchaseFailedEvent: " + error );
		if (FailedEvent != null)
		{
			FailedEvent(error);
		}
	}

	/// <summary>
	/// A consumed purchase is reported through SuccessEvent just like a completed purchase, so
	/// subscribers receive the product id in both cases.
	/// </summary>
	void consumePurchaseSucceededEvent( GooglePurchase purchase ) 
	{
		UnityEngine.Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
		if (SuccessEvent != null)
		{
			SuccessEvent(purchase.productId);
		}
	}

	void consumePurchaseFailedEvent( string error ) 
	{
		UnityEngine.Debug.Log( "consumePurchaseFailedEvent: " + error );
		if (FailedEvent != null)
		{
			FailedEvent(error);
		}
	}
}
