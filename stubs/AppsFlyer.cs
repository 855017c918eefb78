// Stand-in for the AppsFlyer analytics SDK: each call logs what it was given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) => Debug.Log("AppsFlyer key " + key);
    public static void setAppID(string appID) => Debug.Log("AppsFlyer app " + appID);
    public static void init(string key) => Debug.Log("AppsFlyer init " + key);
    /// <summary>
    /// No conversion data is ever delivered to callbackObject here, while the real SDK later sends
    /// it to that object.
    /// </summary>
    public static void loadConversionData(string callbackObject) => Debug.Log("AppsFlyer conversion data to " + callbackObject);

    public static void createValidateInAppListener(string callbackObject, string validateCallback, string validateErrorCallback) =>
        Debug.Log($"AppsFlyer in-app listener {callbackObject} {validateCallback} {validateErrorCallback}");

    public static void trackEvent(string eventName, string eventValue) => Debug.Log($"AppsFlyer event {eventName} {eventValue}");

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) =>
        Debug.Log($"AppsFlyer event {eventName} " + string.Join(" ", eventValues.Select(p => p.Key + "=" + p.Value)));
}
