// Stand-in for the video ads service (AdsManager): a video "plays" and finishes on a later frame while one is available.
using System;
using UnityEngine;

public static class AdsManager
{
    // Whether a video ad is available; tests turn it off. Back to true on Engine.Reset.
    public static bool isVideoAvailable = true;

    static AdsManager()
    {
        Engine.Resetting += Reset;
    }

    public static void ShowVideoAds(string placement, Action onFinished, Action onSkipped = null, Action onFailed = null, Action onStart = null, Action onNotAvailable = null)
    {
        if (isVideoAvailable)
        {
            Debug.Log("[AdsManager] Playing a video ad" + (placement != null ? " for " + placement : ""));
            if (onStart != null)
            {
                onStart();
            }
            Later(onFinished);
        }
        else
        {
            Debug.Log("[AdsManager] No video ad available");
            Later(onNotAvailable);
        }
    }

    // Runs the callback at the start of the next frame.
    internal static void Later(Action callback)
    {
        if (callback != null)
        {
            Engine.RunLater(callback);
        }
    }

    private static void Reset()
    {
        isVideoAvailable = true;
    }
}
