// Stand-in for Unity Analytics (UnityEngine.Analytics): each event is one line on standard error with its parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AdvertisingNetwork { UnityAds }

    public static class AnalyticsEvent
    {
        public static void Custom(string customEventName, IDictionary<string, object> eventData = null) => Log(customEventName, eventData);

        public static void GameStart(IDictionary<string, object> eventData = null) => Log("game_start", eventData);

        public static void GameOver(string levelName = null, IDictionary<string, object> eventData = null) => Log("game_over " + levelName, eventData);

        public static void AdStart(bool rewarded, string network, string placementId, IDictionary<string, object> eventData) => Log(Ad("ad_start", rewarded, network, placementId), eventData);

        public static void AdSkip(bool rewarded, AdvertisingNetwork network, string placementId, IDictionary<string, object> eventData) => Log(Ad("ad_skip", rewarded, network, placementId), eventData);

        public static void AdComplete(bool rewarded, AdvertisingNetwork network, string placementId, IDictionary<string, object> eventData) => Log(Ad("ad_complete", rewarded, network, placementId), eventData);

        static string Ad(string name, bool rewarded, object network, string placementId) => name + " rewarded=" + rewarded + " network=" + network + " placementId=" + placementId;

        /// <summary>
        /// Events only go to standard error and nothing is returned; Unity's AnalyticsEvent methods
        /// send to the analytics service and return an AnalyticsResult.
        /// </summary>
        static void Log(string name, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            Console.Error.WriteLine("[UnityAnalytics] " + name + " {" + data + "}");
        }
    }
}
