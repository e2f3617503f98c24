using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start. It does the engine's part for the game's scripts: it registers the scenes (built in
/// code by Scenes), loads the first one and then reads typed input, one command a line:
///   press NAME | release NAME      a virtual button (P1_Jump, P1_B, PauseMenue, ...) or a key (Escape, L, ...)
///   axis NAME VALUE                an axis (P1_Horizontal, P1_Vertical, P1_Horizontal_keyboard, ...)
///   wait SECONDS                   runs frames of 1/60 s
/// Usage: dotnet run --project example [-- SCENE] [--pads N] [--log]
/// </summary>
public static class Program
{
    public const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        string scene = "MainMenue";
        Input.PadCount = 4;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--pads")
            {
                Input.PadCount = int.Parse(args[++i]);
            }
            else if (args[i] == "--log")
            {
                Scenes.LogOn = true;
            }
            else
            {
                scene = args[i];
            }
        }
        Scenes.Register();
        Host.SceneLoaded = name => Console.WriteLine("Scene loaded: " + name);
        Host.LoadScene(scene);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
        return 0;
    }

    /// <summary>
    /// Carries out one line of typed input; blank lines and lines starting with # are skipped.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        switch (words[0])
        {
            case "press":
                Input.Press(words[1]);
                break;
            case "release":
                Input.Release(words[1]);
                break;
            case "axis":
                Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }

    public static void Wait(float seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
        for (int i = 0; i < frames; i++)
        {
            Host.Step(FrameTime);
        }
    }
}
