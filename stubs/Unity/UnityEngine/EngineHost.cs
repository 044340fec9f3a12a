// The shared host API (not a Unity type): how the example host and the tests drive the engine stand-in's player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Where Debug.Log/LogWarning/LogError/LogException and print write.</summary>
        public static Action<string> Log { get; set; } = Console.WriteLine;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>What Input.mousePosition returns (screen pixels).</summary>
        public static Vector3 MousePosition { get; set; }
        public static Vector2 ScreenSize { get; set; } = new Vector2(1080, 1920);

        /// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key) => Engine.PressKey(key);

        /// <summary>Destroys every object (OnApplicationQuit, OnDisable, OnDestroy as on quit), kills tweens, forgets scenes,
        /// zeroes time and input, and installs a fresh main-thread context on the calling thread.</summary>
        public static void Reset()
        {
            Engine.Reset();
            QuitRequested = false;
            MousePosition = Vector3.zero;
            ScreenSize = new Vector2(1080, 1920);
        }

        /// <summary>build creates the scene's objects; their Awake/OnEnable run, in creation order, once build returns.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) => Engine.scenes[buildIndex] = (name, build);

        public static void LoadFirstScene() { Engine.Install(); Engine.LoadNow(0); }

        /// <summary>One frame: pending scene load, time, Start, Update, coroutines, tweens, posted continuations, Destroy.</summary>
        public static void Step(float deltaTime) => Engine.Step(deltaTime);

        public static void RunFor(float seconds, float dt = 1f / 30f)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / dt - 1e-4));
            for (int i = 0; i < frames; i++) Step(dt);
        }

        /// <summary>Steps until condition holds (true) or maxGameSeconds of game time pass (false); sleeps 1 ms a frame
        /// so replies arriving on other threads can land.</summary>
        public static bool RunUntil(Func<bool> condition, float maxGameSeconds = 30f, float dt = 1f / 30f)
        {
            double end = Engine.time + maxGameSeconds - 1e-6;
            while (!condition())
            {
                if (Engine.time >= end) return false;
                Step(dt);
                Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Root GameObjects of the loaded scene and the DontDestroyOnLoad ones, in creation order, inactive included.</summary>
        public static IEnumerable<GameObject> Roots() => Engine.objects.Where(g => !g.destroyed && g.transform.parentT is null).ToList();
    }
}
