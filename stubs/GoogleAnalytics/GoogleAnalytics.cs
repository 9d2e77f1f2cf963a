// Stand-in for the Google Analytics plug-in: each event hit is only logged.
using UnityEngine;

public static class GoogleAnalytics
{
    public static class Client
    {
        public static void SendEventHit(string category, string action, string label, long value)
        {
            Debug.Log("[GoogleAnalytics] Event " + category + " | " + action + " | " + label + " | " + value);
        }
    }
}
