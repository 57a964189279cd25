// Stand-in for the AppsFlyer SDK (global AppsFlyer class): each call is one line on standard error.
using System;
using System.Collections.Generic;
using System.Linq;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) => Console.Error.WriteLine("[AppsFlyer] setAppsFlyerKey " + key);

    public static void setAppID(string appID) => Console.Error.WriteLine("[AppsFlyer] setAppID " + appID);

    public static void init(string devKey, string callbackObject) => Console.Error.WriteLine("[AppsFlyer] init " + devKey + " " + callbackObject);

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Console.Error.WriteLine("[AppsFlyer] " + eventName + " {" + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)) + "}");
    }
}
