/*
 * Plain stand-in for the Unity Ads plug-in (rewarded video): no ad service is reached and no video
 * is drawn. Once initialized, every placement is ready, and Show reports its result at once to the
 * caller's callback: Finished, unless a test set nextResult to Skipped or Failed.
 */
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static string gameId = "";
        public static bool isInitialized { get; private set; }
        public static bool isSupported { get { return true; } }
        /// <summary>What the next Show reports; a test may set Skipped or Failed.</summary>
        public static ShowResult nextResult = ShowResult.Finished;

        public static void Initialize(string appId, bool testMode) { isInitialized = true; }

        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = nextResult;
            nextResult = ShowResult.Finished;
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}
