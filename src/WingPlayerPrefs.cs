/*
 * Stores string preferences under keys and writes them to disk on each save; loading gives the
 * default when the key is absent.
 */
using UnityEngine;

/// <summary>
/// Saved string preferences over PlayerPrefs.
/// </summary>
public static class WingPlayerPrefs
{
    public static void SavePref(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public static string LoadPref(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }
}
