/*
 * Implements the game's analytics interface by forwarding each event straight to the static
 * GameAnalytics API, and keeps no buffering or state of its own.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour, ICustomAnalytics
{
    public void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
    {
        GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, itemId, cartType, receipt, signature);
    }

    public void NewDesignEvent(string message)
    {
        GameAnalytics.NewDesignEvent(message);
    }

    public void NewDesignEvent(string message, float value)
    {
        GameAnalytics.NewDesignEvent(message, value);
    }

    public void NewProgressionEvent(LevelStatus levelStatus, string levelName)
    {
        // The cast converts by underlying integer value, so each LevelStatus member must keep the
        // same number as the matching GAProgressionStatus member.
        GameAnalytics.NewProgressionEvent((GAProgressionStatus)levelStatus, levelName);
    }


    public void InitializeSDK()
    {

    }

    /// <summary>
    /// Only writes the received conversion data string to the Unity console.
    /// </summary>
    public void didReceiveConversionData(string conversionData)
    {
        print("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);
    }


    public void TrackRichEvent(string eventName, Dictionary<string, string> purchaseEvent)
    {
    }
}
