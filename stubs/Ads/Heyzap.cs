// Stand-in for the Heyzap ad-mediation SDK (namespace Heyzap: HeyzapAds, HZInterstitialAd,
// HZIncentivizedAd), the ad network that src/HeyzapAd.cs drives. It is a stand-in: there is no ad
// network here, so no ad is ever ready, and showing one reports "failed" to the display listener on
// the next frame. Only a test may change that, through HeyzapStandIn.AdsFinish (default off, read by
// nothing else): then an ad is ready, and showing it reports "show", the completed result (for a
// rewarded ad) and "hide" on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    /// <summary>
    /// The only switch of the stand-in, for tests.
    /// </summary>
    public static class HeyzapStandIn
    {
        public static bool AdsFinish = false;

        private static readonly Queue<Action> s_pending = new Queue<Action>();
        private static Pump s_pump;

        /// <summary>
        /// Runs the action on the next frame of the engine loop.
        /// </summary>
        internal static void NextFrame(Action action)
        {
            s_pending.Enqueue(action);
            if (s_pump == null)
            {
                GameObject go = new GameObject("HeyzapStandIn");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_pump = go.AddComponent<Pump>();
            }
        }

        internal sealed class Pump : MonoBehaviour
        {
            private void Update()
            {
                int count = s_pending.Count;
                for (int i = 0; i < count; i++)
                {
                    Action action = s_pending.Dequeue();
                    action();
                }
            }

            private void OnDestroy()
            {
                if (s_pump == this)
                {
                    s_pump = null;
                }
            }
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
            bool finish = HeyzapStandIn.AdsFinish;
            HeyzapStandIn.NextFrame(() =>
            {
                if (s_listener == null)
                {
                    return;
                }
                if (finish)
                {
                    s_listener("show", string.Empty);
                    s_listener("hide", string.Empty);
                }
                else
                {
                    s_listener("failed", string.Empty);
                }
            });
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
            bool finish = HeyzapStandIn.AdsFinish;
            HeyzapStandIn.NextFrame(() =>
            {
                if (s_listener == null)
                {
                    return;
                }
                if (finish)
                {
                    s_listener("show", string.Empty);
                    s_listener("incentivized_result_complete", string.Empty);
                    s_listener("hide", string.Empty);
                }
                else
                {
                    s_listener("failed", string.Empty);
                }
            });
        }
    }
}
