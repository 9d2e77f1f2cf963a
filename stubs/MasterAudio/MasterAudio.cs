// Stand-in for the MasterAudio audio plug-in: keeps the mute state and logs what would be heard.
using System.Collections.Generic;
using UnityEngine;

public static class MasterAudio
{
    // Every sound the game plays goes through this bus.
    private const string SoundBus = "FX";

    private static HashSet<string> mutedBuses = new HashSet<string>();
    private static bool playlistMuted;
    private static string playlist;

    static MasterAudio()
    {
        Engine.Resetting += Reset;
    }

    public static void PlaySound(string sound)
    {
        // This checks the fixed FX bus whatever the sound, whereas MasterAudio mutes a sound by
        // the bus its sound group is assigned to.
        if (mutedBuses.Contains(SoundBus))
        {
            return;
        }
        Debug.Log("[MasterAudio] PlaySound " + sound);
    }

    public static void StartPlaylist(string name)
    {
        playlist = name;
        if (!playlistMuted)
        {
            Debug.Log("[MasterAudio] StartPlaylist " + name);
        }
    }

    public static void MuteBus(string bus)
    {
        if (mutedBuses.Add(bus))
        {
            Debug.Log("[MasterAudio] MuteBus " + bus);
        }
    }

    public static void UnmuteBus(string bus)
    {
        if (mutedBuses.Remove(bus))
        {
            Debug.Log("[MasterAudio] UnmuteBus " + bus);
        }
    }

    public static void MutePlaylist()
    {
        if (!playlistMuted)
        {
            playlistMuted = true;
            Debug.Log("[MasterAudio] MutePlaylist");
        }
    }

    public static void UnmutePlaylist()
    {
        if (playlistMuted)
        {
            playlistMuted = false;
            Debug.Log("[MasterAudio] UnmutePlaylist" + (playlist != null ? " " + playlist : ""));
        }
    }

    private static void Reset()
    {
        mutedBuses.Clear();
        playlistMuted = false;
        playlist = null;
    }
}
