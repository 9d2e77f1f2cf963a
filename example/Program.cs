/*
 * Runs the game without a window, driven by text commands. A background thread moves each line of
 * standard input into a queue, and the main loop alternates one command step with one frame. Each
 * pass first fires a pending tap; if there is none, it reads a queued command once any wait has
 * passed. It then sleeps until the next frame deadline and steps the engine unless paused. Taps,
 * waits and the paused flag are local to the loop, so every command takes effect between two
 * engine steps.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds scene 0, runs frames in real time at
/// Application.targetFrameRate and, between frames, carries out the commands read from standard
/// input: tap [N], click PATH, press PATH, type PATH TEXT, wait SECONDS, pause, resume, ads on|off,
/// screen, poll [popup], quit (end of input = quit). While paused no frames run.
/// </summary>
public static class Program
{
    public static void Main()
    {
        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        bool inputEnded = false;
        // ReadLine blocks, so reading runs on its own thread and the frame loop only polls the
        // queue. inputEnded is set after the last line is queued, so lines already read are still
        // carried out before the loop quits.
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
            inputEnded = true;
        });
        // A background thread does not keep the process alive, so returning from Main ends the
        // program even while ReadLine is still waiting.
        reader.IsBackground = true;
        reader.Start();

        // The scene builders must be registered before LoadScene(0) asks for scene 0.
        Scenes.Register();
        Engine.LoadScene(0);

        Stopwatch clock = Stopwatch.StartNew();
        // nextFrame is an absolute deadline on the clock, moved forward by one frame period per
        // pass, so a late sleep does not push back later frames. When the loop is behind, passes
        // run without sleeping until it is back on schedule.
        double nextFrame = 0;
        // No command is read before this time, but frames keep running meanwhile.
        double waitUntil = 0;
        int taps = 0;
        bool paused = false;
        while (true)
        {
            // Pending taps come first, one per pass and each followed by a frame. For example, tap
            // 3 gives three taps on three successive frames, and no command is read until all
            // three are done.
            if (taps > 0)
            {
                Commands.Tap();
                taps--;
            }
            else if (clock.Elapsed.TotalSeconds >= waitUntil)
            {
                string line;
                if (lines.TryDequeue(out line))
                {
                    // The line splits into at most two words, so the argument keeps its inner
                    // spaces, as in a PATH that goes through "UI Root".
                    string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    string command = words.Length > 0 ? words[0] : "";
                    string argument = words.Length > 1 ? words[1].Trim() : "";
                    switch (command)
                    {
                        case "":
                            break;
                        case "tap":
                            // A non-numeric N makes int.Parse throw here.
                            taps = argument == "" ? 1 : int.Parse(argument);
                            // continue skips the frame for the tap line itself, so the first tap
                            // lands at once. tap 0 or a negative N sets no tap, and the next
                            // command is read without a frame in between.
                            continue;
                        case "click":
                            Commands.Click(argument);
                            break;
                        case "press":
                            Commands.Press(argument);
                            break;
                        case "type":
                            // TEXT is everything after the first space of the argument; with no
                            // space, the label is set to the empty string.
                            string[] pathAndText = argument.Split(new[] { ' ' }, 2);
                            Commands.Type(pathAndText[0], pathAndText.Length > 1 ? pathAndText[1] : "");
                            break;
                        case "wait":
                            // Invariant culture makes "0.5" parse as half a second under any
                            // system locale. At 60 fps, wait 0.5 lets about 30 frames run before
                            // the next command is read.
                            waitUntil = clock.Elapsed.TotalSeconds + float.Parse(argument, CultureInfo.InvariantCulture);
                            break;
                        case "pause":
                        case "resume":
                            // While paused, frames are still paced; only Engine.Step is skipped.
                            paused = command == "pause";
                            Engine.Pause(paused);
                            break;
                        case "ads":
                            // Any argument other than "off", including none at all, turns videos
                            // on.
                            AdsManager.isVideoAvailable = argument != "off";
                            break;
                        case "screen":
                            Console.Write(Commands.Screen());
                            break;
                        case "poll":
                            Commands.Poll(argument == "popup");
                            break;
                        case "quit":
                            Quit();
                            return;
                        default:
                            Console.WriteLine("Commands: tap [N], click PATH, press PATH, type PATH TEXT, wait SECONDS, pause, resume, ads on|off, screen, poll [popup], quit");
                            break;
                    }
                }
                else if (inputEnded)
                {
                    Quit();
                    return;
                }
            }

            // The rate is read on every pass, so a rate the game sets applies from the next frame.
            // A value of zero or less falls back to 60.
            int frameRate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            nextFrame += 1.0 / frameRate;
            double ahead = nextFrame - clock.Elapsed.TotalSeconds;
            if (ahead > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
            if (!paused)
            {
                // Each step is the fixed period (1/60 s at 60 fps), not the measured time, so a
                // loop behind schedule catches up with more steps rather than longer ones.
                Engine.Step(1f / frameRate);
            }
        }
    }

    static void Quit()
    {
        Engine.Quit();
        Console.WriteLine("Bye.");
    }
}
