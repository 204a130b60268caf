/*
 * Thin static layer over the DeltaDNA SDK; each method does nothing when
 * OptionsManager.NeedStatistic is false. Init must run first, starting the SDK with the app key
 * and the collect and engage endpoints. NewSession and SendEvent then forward to the same
 * singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using DeltaDNA;

public static class Statistic
{
    public static void Init()
    {
        if (OptionsManager.NeedStatistic)
        {
            Singleton<DDNA>.Instance.ClientVersion = "1.0.1";
            Singleton<DDNA>.Instance.SetLoggingLevel(Logger.Level.WARNING);
            Singleton<DDNA>.Instance.StartSDK(OptionsManager.DdnaKey, "https://collect-APP-ID.deltadna.net/collect/api", "https://engage-APP-ID.deltadna.net");
        }
    }

    public static void NewSession()
    {
        if (!OptionsManager.NeedStatistic)
            return;

        Singleton<DDNA>.Instance.NewSession();
    }

    public static void SendEvent(string name, Dictionary<string, object> prms)
    {
        if (!OptionsManager.NeedStatistic)
            return;

        GameEvent gameEvent = new GameEvent(name);

        // A null prms is accepted and sends the event with no parameters.
        if(null != prms)
        {
            foreach (var pair in prms)
            {
                gameEvent.AddParam(pair.Key, pair.Value);
            }
        }

        Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        // Each event is uploaded right after it is recorded, one call per event.
        Singleton<DDNA>.Instance.Upload();
    }
}
