// Stand-in for the GameAnalytics SDK, GameAnalyticsSDK (the analytics service is not available here):
// every event is recorded as text in GameAnalytics.Events, e.g. "design:Multiplayer:Bot".
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void NewDesignEvent(string eventName)
        {
            Events.Add("design:" + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Events.Add("design:" + eventName + "=" + eventValue);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Events.Add("progression:" + progressionStatus + ":" + progression01);
        }

        /// <summary>
        /// Nothing is sent to the service here, and the receipt and signature are left out of the
        /// recorded text.
        /// </summary>
        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Events.Add("business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + cartType);
        }
    }
}
