// Stand-in for the Facebook SDK (FB): Init succeeds at once, nobody is logged in.
using UnityEngine;

public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isGameShown);

public static class FB
{
    private static bool initialized;

    static FB()
    {
        Engine.Resetting += Reset;
    }

    public static bool IsInitialized
    {
        get { return initialized; }
    }

    public static bool IsLoggedIn
    {
        get { return false; }
    }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        initialized = true;
        Debug.Log("[FB] Init");
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }

    public static void ActivateApp()
    {
        // Only logs, whereas the Facebook SDK records an app activation event.
        Debug.Log("[FB] ActivateApp");
    }

    private static void Reset()
    {
        initialized = false;
    }
}
