// Unity's player: registers the three scenes, loads the first one and runs the frame loop in real time,
// reading typed commands (console or pipe) on a background thread and running them between frames.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Scenes
{
    public static void RegisterAll()
    {
        GameAssets.Reset();
        EngineHost.RegisterScene(0, "Loading", LoadingScene.Build);
        EngineHost.RegisterScene(1, "MainMenu", MainMenuScene.Build);
        EngineHost.RegisterScene(2, "GameScene", GameScene.Build);
    }
}

public static class Program
{
    public static void Main()
    {
        var input = new ConcurrentQueue<string>();
        bool eof = false;
        new Thread(() =>
        {
            string l;
            while ((l = Console.ReadLine()) != null) input.Enqueue(l);
            eof = true;
        }) { IsBackground = true }.Start();

        Console.WriteLine(Commands.Help);
        Scenes.RegisterAll();
        EngineHost.LoadFirstScene();

        var clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        while (!EngineHost.QuitRequested)
        {
            double now = clock.Elapsed.TotalSeconds;
            EngineHost.Step((float)Math.Min(now - last, 0.1));
            last = now;

            while (now >= waitUntil && input.TryDequeue(out var line))
            {
                line = line.Trim();
                if (line == "" || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts[0] == "quit") return;
                if (parts[0] == "wait" && parts.Length == 2 && double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double s))
                    waitUntil = now + s;
                else
                    Console.WriteLine(Commands.Execute(line));
            }
            if (eof && input.IsEmpty && now >= waitUntil) return;
            Thread.Sleep(Math.Max(1, 16 - (int)((clock.Elapsed.TotalSeconds - now) * 1000)));
        }
    }
}
