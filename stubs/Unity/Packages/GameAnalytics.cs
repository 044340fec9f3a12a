// Stands in for GameAnalyticsSDK: Initialize and NewDesignEvent only log what they get (an analytics service, not rebuilt).
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public interface IGameAnalyticsATTListener
    {
        void GameAnalyticsATTListenerNotDetermined();
        void GameAnalyticsATTListenerRestricted();
        void GameAnalyticsATTListenerDenied();
        void GameAnalyticsATTListenerAuthorized();
    }

    public static class GameAnalytics
    {
        public static void Initialize() => Debug.Log("GA initialize");
        public static void NewDesignEvent(string eventName) => Debug.Log("GA design event: " + eventName);
        public static void NewDesignEvent(string eventName, float eventValue) =>
            Debug.Log("GA design event: " + eventName + " value " + eventValue.ToString(CultureInfo.InvariantCulture));
    }
}
