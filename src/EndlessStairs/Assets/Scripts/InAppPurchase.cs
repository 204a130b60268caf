/*
 * Singleton front for in-app purchases. Awake chooses a store backend by build type, subscribes to
 * its result events and initialises it. Buy and Restore each allow only one request in flight,
 * tracked by mLastProductId and mRestoreRequested, which the result callbacks clear. Successful or
 * restored purchases of the two known product ids set the matching OptionsManager flags, save them
 * and raise the unlock callbacks. Prices arrive as "id;price" strings and are cached for
 * GetIAPPrice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InAppPurchase : MonoBehaviour
{
    public InAppPurchaseIOS mInAppIos;
    public InAppPurchaseGoogle mInAppGoogle;

    /// <summary>
    /// Product of the pending purchase; non-empty blocks further Buy calls.
    /// </summary>
    private string mLastProductId = null;

    private bool mRestoreRequested = false;

    private Dictionary<string, string> mPriceData = new Dictionary<string, string>();

    public static InAppPurchase Instance { get; private set; }

    public event System.Action mOnOperationComplete = null;

    public System.Action mOnLevelsOpened = null;
    public System.Action mOnTimerUnlocked = null;

    private IInAppService mCurrent = null;

    public void Awake()
    {
        // The most recently awakened instance becomes the shared Instance.
        Instance = this;

        if (OptionsManager.CurrentBuildType == OptionsManager.BuildType.OEM)
        {
            mCurrent = new InAppPurchaseUnity();
        }
        else
        {
            mCurrent = mInAppGoogle;
        }

        // Subscribes before Init so that results raised during initialisation are received.
        mCurrent.CanceledEvent += Canceled;
        mCurrent.FailedEvent += Failed;
        mCurrent.OnIAPInfoEvent += OnIAPInfo;
        mCurrent.OnRestoreEvent += OnRestore;
        mCurrent.OnRestoreFailedEvent += OnRestoreFailed;
        mCurrent.SuccessEvent += Success;

        mCurrent.Init();
    }

    public string GetIAPPrice(string _productId)
    {
        string res;
        if (mPriceData.TryGetValue(_productId, out res))
        {
            return res;
        }
        else
        {
            // Returned until OnIAPInfo has cached a price for the id.
            return "N/A";
        }
    }

    public void Buy(string _productId)
    {
        Debug.Log("Buy : " + _productId);

        // A purchase still pending makes this call return silently.
        if (!string.IsNullOrEmpty(mLastProductId)) return;

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("iap", _productId);
        Statistic.SendEvent("purchaseProcessing", param);

        mLastProductId = _productId;
        mCurrent.Buy(mLastProductId);
    }

    public void Restore()
    {
        Debug.Log("Restore");
        
        if (mRestoreRequested) return;
        mRestoreRequested = true;
        mCurrent.Restore();
    }

    public void OnRestore(string _ids)
    {
        Debug.Log("OnRestore : " + _ids);

        mRestoreRequested = false;
        if (mOnOperationComplete != null)
        {
            mOnOperationComplete();
        }

        // Ids are separated by semicolons. Empty segments, such as one after a trailing semicolon,
        // are skipped, and ids other than the two known unlocks are ignored.
        string[] ids = _ids.Split(';');
        foreach (string s in ids)
        {
            if (string.IsNullOrEmpty(s)) continue;
            
            if (s == OptionsManager.TimerUnlockedId)
            {
                OptionsManager.Instance.mTimerUnlocked = true;
                OptionsManager.Instance.SaveOptions();
                if (mOnTimerUnlocked != null)
                {
                    mOnTimerUnlocked();
                }
            } else if (s == OptionsManager.LevelsOpenedId)
            {
                OptionsManager.Instance.mLevelsOpened = true;
                OptionsManager.Instance.SaveOptions();
                if (mOnLevelsOpened != null)
                {
                    mOnLevelsOpened();
                }
            }
        }
    }

    public void OnRestoreFailed(string _e)
    {
        Debug.Log("OnRestoreFailed : " + _e);
        mRestoreRequested = false;
        if (mOnOperationComplete != null)
        {
            mOnOperationComplete();
        }
    }
	
	public void OnDestroy()
	{
		Debug.Log("Store Close");
        mLastProductId = string.Empty;
        mCurrent.UnInit();
	}

    public void Canceled(string _e)
    {
        Debug.Log("IAP Canceled : " + _e);
        
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("reason", _e);
        param.Add("iap", mLastProductId);
        Statistic.SendEvent("purchaseCanceled", param);

        if (mOnOperationComplete != null)
        {
            mOnOperationComplete();
        }
        mLastProductId = string.Empty;
    }

    public void Success(string _e)
    {
        Debug.Log("IAP Success : " + _e);

        if (mOnOperationComplete != null)
        {
            mOnOperationComplete();
        }
        
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("iap", _e);
        // Checked before either flag is set below, so the paying-user event marks a player's first
        // unlock purchase.
        if (!OptionsManager.Instance.mTimerUnlocked && !OptionsManager.Instance.mLevelsOpened)
        {
            Statistic.SendEvent("uniquePayingUser", param);
        }
        Statistic.SendEvent("purchaseSuccess", param);

        // mLastProductId is cleared only inside a branch that matches one of the two known ids.
        if (mLastProductId == OptionsManager.TimerUnlockedId)
        {
            OptionsManager.Instance.mTimerUnlocked = true;
            OptionsManager.Instance.SaveOptions();
            mLastProductId = string.Empty;
            if (mOnTimerUnlocked != null)
            {
                mOnTimerUnlocked();
            }
        }

        if (mLastProductId == OptionsManager.LevelsOpenedId)
        {
            OptionsManager.Instance.mLevelsOpened = true;
            OptionsManager.Instance.SaveOptions();
            mLastProductId = string.Empty;
            if (mOnLevelsOpened != null)
            {
                mOnLevelsOpened();
            }
        }
    }

    public void Failed(string _e)
    {
        Debug.Log("IAP Failed : " + _e);

        if (mOnOperationComplete != null)
        {
            mOnOperationComplete();
        }
        mLastProductId = string.Empty;

        
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("iap", _e);
        Statistic.SendEvent("iapFailed", param);
    }

    public void OnIAPInfo(string _data)
    {
        Debug.Log("OnIAPInfo : " + _data);

        // Expects exactly two fields, e.g. "abc;1.99" stores "1.99" under "abc"; a later entry for
        // the same id overwrites the earlier one.
        string[] infoItems = _data.Split(';');
        if (infoItems.Length != 2)
        {
            Debug.LogError("Bad IAP Info");
            return;
        }

        mPriceData[infoItems[0]] = infoItems[1];
    }
}
