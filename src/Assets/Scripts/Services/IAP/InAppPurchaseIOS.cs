/*
 * Binds IInAppService to native store functions linked into the iOS build through
 * DllImport("__Internal"). Public relay methods raise this service's events from incoming strings.
 * Init registers the same two OptionsManager products as the Google service.
 */
using System;

using System.Runtime.InteropServices;

public class InAppPurchaseIOS : UnityEngine.MonoBehaviour, IInAppService
{
	#region IInAppService Implement
	public event Action<string> SuccessEvent;
	public event Action<string> OnRestoreEvent;
	public event Action<string> OnRestoreFailedEvent;
	public event Action<string> CanceledEvent;
	public event Action<string> FailedEvent;
	public event Action<string> OnIAPInfoEvent;

	[DllImport ("__Internal")]
	public static extern void _storeBuy(string productID);
	
	[DllImport ("__Internal")]
	public static extern void _storeClose();
	
	[DllImport ("__Internal")]
	public static extern void _storeRestore();

	[DllImport ("__Internal")]
	public static extern void _init(string[] productIdentifiers, int count);

	public void Init()
	{
		string[] skus = new string[] { OptionsManager.LevelsOpenedId, OptionsManager.TimerUnlockedId };

		// The native side receives the array and its length as separate arguments.
		_init(skus, skus.Length);
	}
	
	public void Buy(string _productId)
	{
		_storeBuy(_productId);
	}

	public void Restore()
	{
		_storeRestore();
	}

	/// <summary>
	/// Like the other relay methods below, raises its event only when there are subscribers and
	/// passes the string on unchanged.
	/// </summary>
	public void OnRestore(string _ids)
	{
		if (OnRestoreEvent != null)
		{
			OnRestoreEvent(_ids);
		}
	}

	public void OnRestoreFailed(string _e)
	{
		if (OnRestoreFailedEvent != null)
		{
			OnRestoreFailedEvent(_e);
		}
	}
	public void UnInit()
	{
		_storeClose();
	}
	#endregion


	public void Canceled(string _e)
	{
		if (CanceledEvent != null)
		{
			CanceledEvent(_e);
		}
	}

	public void Success(string _e)
	{
		if (SuccessEvent != null)
		{
			SuccessEvent(_e);
		}
	}

	public void Failed(string _e)
	{
		if (FailedEvent != null)
		{
			FailedEvent(_e);
		}
	}

	/// <summary>
	/// Unlike the Google service, the data string is forwarded as given, with no price parsing.
	/// </summary>
	public void OnIAPInfo(string _data)
	{
		if (OnIAPInfoEvent != null)
		{
			OnIAPInfoEvent(_data);
		}
	}
}
