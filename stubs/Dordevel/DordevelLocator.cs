// Stand-in for the maker's ad plug-in: a rewarded video is always loaded and comes back with a settable
// result; interstitials are counted and logged.
using System;
using UnityEngine;

namespace Dordevel
{
    public class DordevelPlugin
    {
        public bool IsRewardedVideoLoaded { get; set; } = true;

        /// <summary>
        /// What ShowRewardedVideoAd answers: true for watched, false for skipped.
        /// </summary>
        public bool RewardedVideoResult { get; set; } = true;

        public int InterstitialCount { get; private set; }

        public void ShowRewardedVideoAd(Action<bool> onFinished)
        {
            Debug.Log("Dordevel: rewarded video, watched=" + RewardedVideoResult);
            onFinished?.Invoke(RewardedVideoResult);
        }

        public void ShowInterstitialAd()
        {
            InterstitialCount++;
            Debug.Log("Dordevel: interstitial ad #" + InterstitialCount);
        }

        internal void Reset()
        {
            IsRewardedVideoLoaded = true;
            RewardedVideoResult = true;
            InterstitialCount = 0;
        }
    }

    public static class DordevelLocator
    {
        private static readonly DordevelPlugin plugin = new DordevelPlugin();

        public static DordevelPlugin getPlugin()
        {
            return plugin;
        }

        internal static void Reset()
        {
            plugin.Reset();
        }
    }
}
