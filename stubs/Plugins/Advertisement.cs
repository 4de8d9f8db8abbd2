// Stand-in for the Unity Ads plug-in (UnityEngine.Advertisements, rewarded video): ad services are
// not rebuilt. A video is ready after Initialize and, when shown, is printed and reports Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Stand-in only: false models a network with no video to show.
        public static bool VideoLoaded = true;

        static bool initialized;

        public static void Initialize(string gameId)
        {
            initialized = true;
            Host.Print("[Ad] Unity Ads initialized for " + gameId);
        }

        public static bool IsReady(string placementId = null)
        {
            return initialized && VideoLoaded;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ShowResult.Failed;
            if (IsReady(placementId))
            {
                Host.Print("[Ad] rewarded video shown");
                result = ShowResult.Finished;
            }
            else
            {
                Host.Print("[Ad] rewarded video not ready");
            }
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }
    }
}
