/*
 * Stands in for a real store. Buy reports success at once for any product id. Restore reports both
 * OptionsManager products as owned, in the same "id;id" form the Google service produces. Init and
 * UnInit do nothing.
 */
using System;

public class InAppPurchaseUnity : IInAppService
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
	}
	
	public void Buy(string _productId)
	{		
		if (SuccessEvent != null)
		{
			SuccessEvent(_productId);
		}
	}

	public void Restore()
	{
		string ids = OptionsManager.LevelsOpenedId + ";" + OptionsManager.TimerUnlockedId;

		if (OnRestoreEvent != null)
		{
			OnRestoreEvent(ids);
		}
	}

	public void UnInit()
	{
	}
	#endregion
}
