/*
 * Initializes GameAnalytics in Start, and again from every App Tracking Transparency status
 * callback, whatever the status reported.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class GA : MonoBehaviour, IGameAnalyticsATTListener
{
    private void Start()
    {
        GameAnalytics.Initialize();
    }

    public void GameAnalyticsATTListenerNotDetermined()
    {
        // The not-determined, restricted, denied and authorized callbacks all make the same
        // Initialize call.
        GameAnalytics.Initialize();
    }

    public void GameAnalyticsATTListenerRestricted()
    {
        GameAnalytics.Initialize();
    }

    public void GameAnalyticsATTListenerDenied()
    {
        GameAnalytics.Initialize();
    }

    public void GameAnalyticsATTListenerAuthorized()
    {
        GameAnalytics.Initialize();
    }
}
