// Stand-in for the OpenClik ads SDK's manager, an object in the game scene: ready while ads are available, showing only logs.
using UnityEngine;

public class OpenClikManager : MonoBehaviour
{
    public enum AdType
    {
        Interstitial
    }

    public static OpenClikManager instance { get; private set; }

    static OpenClikManager()
    {
        Engine.Resetting += Reset;
    }

    public bool IsAdReady
    {
        get { return AdsManager.isVideoAvailable; }
    }

    void Awake()
    {
        instance = this;
    }

    public void Show(AdType type)
    {
        Debug.Log("[OpenClik] Showing " + type + " ad");
    }

    private static void Reset()
    {
        instance = null;
    }
}
