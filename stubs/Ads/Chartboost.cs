// Stand-in for the Chartboost ads SDK: an interstitial is cached on a later frame while ads are available.
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public static class Chartboost
    {
        private static HashSet<CBLocation> cached = new HashSet<CBLocation>();

        static Chartboost()
        {
            Engine.Resetting += Reset;
        }

        public static void cacheInterstitial(CBLocation location)
        {
            AdsManager.Later(() =>
            {
                if (AdsManager.isVideoAvailable)
                {
                    cached.Add(location);
                    Debug.Log("[Chartboost] Interstitial cached at " + location);
                }
            });
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return cached.Contains(location);
        }

        /// <summary>
        /// This only logs and drops the cached entry, with no ad shown. The Chartboost SDK shows a
        /// full-screen interstitial and reports it through its delegate events, which this stub
        /// never raises.
        /// </summary>
        public static void showInterstitial(CBLocation location)
        {
            if (cached.Remove(location))
            {
                Debug.Log("[Chartboost] Showing interstitial at " + location);
            }
            else
            {
                Debug.Log("[Chartboost] No interstitial cached at " + location);
            }
        }

        private static void Reset()
        {
            cached.Clear();
        }
    }
}
