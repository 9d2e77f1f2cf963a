using System;
using System.IO;
using UnityEngine;
using Xunit;

// One engine per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine with the example's scenes, stepped frame by frame as the start does.
/// </summary>
public static class World
{
    public static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".json");

    // Builds a scene on a fresh engine; a new game unless keepSave.
    public static void Load(int scene = 1, bool keepSave = false)
    {
        Engine.Reset();
        PlayerPrefs.path = PrefsFile;
        if (!keepSave)
        {
            File.Delete(PrefsFile);
        }
        Scenes.Register();
        Engine.LoadScene(scene);
    }

    public static void Run(float seconds, float deltaTime = 1f / 30f)
    {
        for (float t = 0; t < seconds; t += deltaTime)
        {
            Engine.Step(deltaTime);
        }
    }

    // Taps one a frame until the current enemy is dead (or the taps run out).
    public static void KillEnemy(int maxTaps = 1000)
    {
        TapEnemyController enemy = Main.instance.currentEnemy;
        for (int i = 0; i < maxTaps && Main.instance.currentEnemy == enemy; i++)
        {
            Commands.Tap();
            Engine.Step(1f / 30f);
        }
    }

    // Clicks each path in turn, letting a few frames run after each, as a player would.
    public static void Click(params string[] paths)
    {
        foreach (string path in paths)
        {
            Assert.True(Commands.Click(path), "nothing at " + path);
            Run(0.2f);
        }
    }

    // What the game logs while the action runs.
    public static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    public static string Text(string path)
    {
        return Commands.Find(path).GetComponent<UILabel>().text;
    }
}
