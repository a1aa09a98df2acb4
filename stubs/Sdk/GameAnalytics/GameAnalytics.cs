/*
 * Stands in for the GameAnalytics SDK (GameAnalyticsSDK): no analytics service here, each event is
 * written to the log.
 */
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail
    }

    public enum GAResourceFlowType
    {
        Source,
        Sink
    }

    public static class GameAnalytics
    {
        /// <summary>
        /// Names and values are logged as given, with no check of their form, unlike the real SDK,
        /// which validates each event's fields and drops an invalid event.
        /// </summary>
        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics design event: " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics design event: " + eventName + " = " + eventValue);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Debug.Log("GameAnalytics progression event: " + progressionStatus + " " + progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Debug.Log("GameAnalytics progression event: " + progressionStatus + " " + progression01 + " score " + score);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Debug.Log("GameAnalytics business event: " + amount + " " + currency + " " + itemType + "/" + itemId + " (" + cartType + ")");
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Debug.Log("GameAnalytics resource event: " + flowType + " " + amount + " " + currency + " " + itemType + "/" + itemId);
        }
    }
}
