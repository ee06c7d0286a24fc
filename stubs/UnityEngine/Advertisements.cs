// Stand-in for the Unity Ads 1.x package (UnityEngine.Advertisements). The ad service is not here:
// no ads are served on this machine, so the game sees an unsupported platform and no ready ad.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported
        {
            get { return false; }
        }

        public static bool allowPrecache { get; set; }

        public static void Initialize(string appId, bool testMode = false)
        {
            Debug.Log("Advertisement.Initialize(" + appId + "): no ad service here");
        }

        public static bool isReady(string zoneId = null)
        {
            return false;
        }

        public static void Show(string zoneId = null, ShowOptions options = null)
        {
            Debug.Log("Advertisement.Show: no ads are served here");
        }
    }

    public class ShowOptions
    {
        public bool pause { get; set; }

        public Action<ShowResult> resultCallback { get; set; }
    }

    // Real numeric value (Failed = 0 and Skipped = 1 are not used by the game).
    public enum ShowResult
    {
        Finished = 2
    }
}
