// Stand-in for the Heyzap ad-mediation SDK (namespace Heyzap: HeyzapAds, HZInterstitialAd,
// HZIncentivizedAd), the ad network that src/HeyzapAd.cs drives. It is a stand-in: there is no ad
// network here, so no ad is ever ready, and showing one reports "failed" to the display listener on
// the next frame. Only a test may change that, through HeyzapStandIn.AdsFinish (default off, read by
// nothing else): then an ad is ready, and showing it reports "show", the completed result (for a
// rewarded ad) and "hide" on the next frame.
using System;
using UnityEngine;

namespace Heyzap
{
    /// <summary>
    /// The only switch of the stand-in, for tests.
    /// </summary>
    public static class HeyzapStandIn
    {
        public static bool AdsFinish = false;

        /// <summary>
        /// Answers a Show on the next frame of the engine loop: the states a finished ad reports, else "failed".
        /// </summary>
        internal static void Answer(Action<string> report, params string[] finishedStates)
        {
            string[] states = AdsFinish ? finishedStates : new[] { "failed" };
            EngineHost.FinishLater(null, () =>
            {
                foreach (string state in states)
                {
                    report(state);
                }
            });
        }
    }

    public static class HeyzapAds
    {
        public static void Start(string publisherId, int options)
        {
        }

        public static void ShowMediationTestSuite()
        {
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private static AdDisplayListener s_listener;

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            s_listener = listener;
        }

        public static bool IsAvailable()
        {
            return HeyzapStandIn.AdsFinish;
        }

        public static void Show()
        {
            HeyzapStandIn.Answer(Report, "show", "hide");
        }

        private static void Report(string state)
        {
            if (s_listener != null)
            {
                s_listener(state, string.Empty);
            }
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private static AdDisplayListener s_listener;

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            s_listener = listener;
        }

        public static void Fetch()
        {
        }

        public static bool IsAvailable()
        {
            return HeyzapStandIn.AdsFinish;
        }

        public static void Show()
        {
            HeyzapStandIn.Answer(Report, "show", "incentivized_result_complete", "hide");
        }

        private static void Report(string state)
        {
            if (s_listener != null)
            {
                s_listener(state, string.Empty);
            }
        }
    }
}
