// Stand-in for the AppsFlyer SDK for Unity (global namespace): events are written to the log.
// AppsFlyerTrackerCallbacks is the SDK's callback behaviour; here it only exists as a component.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void init(string devKey, string appId) => Debug.Log("AppsFlyer started for " + appId);

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) =>
        Debug.Log("AppsFlyer event: " + eventName + " {" + string.Join(", ", (eventValues ?? new Dictionary<string, string>()).Select(p => p.Key + "=" + p.Value)) + "}");
}

public class AppsFlyerTrackerCallbacks : MonoBehaviour { }
