// Stand-in for the install-attribution SDK (AppsFlyer): setup and tracking calls only write a log line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    /// <summary>
    /// Does nothing in this stub; the real SDK uses this switch to turn its own debug logging on or
    /// off.
    /// </summary>
    public static void setIsDebug(bool shouldEnable)
    {
    }

    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("[AppsFlyer] key set");
    }

    public static void setAppID(string appID)
    {
        Debug.Log("[AppsFlyer] app id " + appID);
    }

    public static void initSDK(string devKey, string appID)
    {
        Debug.Log("[AppsFlyer] init " + appID);
    }

    public static void startSDK()
    {
        Debug.Log("[AppsFlyer] start");
    }

    public static void trackAppLaunch()
    {
        Debug.Log("[AppsFlyer] app launch");
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        sendEvent(eventName, eventValues);
    }

    public static void sendEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string values = eventValues == null ? string.Empty : string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value));
        Debug.Log("[AppsFlyer] " + eventName + " (" + values + ")");
    }
}
