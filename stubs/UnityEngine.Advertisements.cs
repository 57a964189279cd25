// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialised; a shown ad ends at once as Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public string gamerSid;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool s_initialized;

        public static void Initialize(string gameId) { s_initialized = true; }

        public static bool IsReady(string placementId) => s_initialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.Error.WriteLine("[Ads] shown " + placementId);
            showOptions.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
