using System;

// A store that InAppPurchase buys and restores the game's products through.
public interface IInAppService
{
	event Action<string> SuccessEvent;
	event Action<string> OnRestoreEvent;
	event Action<string> OnRestoreFailedEvent;
	event Action<string> CanceledEvent;
	event Action<string> FailedEvent;
	event Action<string> OnIAPInfoEvent;

	void Init();
	/// <summary>
	/// The outcome arrives through the events, not a return value.
	/// </summary>
	void Buy(string _productId);
	void Restore();
	void UnInit();
}
