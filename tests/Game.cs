// Test harness: starts the game as the example host does (its scenes, its typed commands), on the engine's stepped loop,
// each time with a new data folder, that is a new device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public static class Game
{
    public static readonly List<string> Log = new List<string>();

    public static void Start(int port = 1, bool newPlayer = false, string dataDir = null)
    {
        EngineHost.Reset();
        MatchMaker.config = new MatchConfig();
        lock (Log) Log.Clear();
        EngineHost.Log = line => { lock (Log) Log.Add(line); };
        Environment.SetEnvironmentVariable("LUDO_DATA_DIR", dataDir ?? Directory.CreateTempSubdirectory("ludo").FullName);
        Environment.SetEnvironmentVariable("NAKAMA_PORT", port.ToString());
        if (!newPlayer) PlayerPrefs.SetInt("newPlayer", 0);
        Scenes.RegisterAll();
        EngineHost.LoadFirstScene();
    }

    public static string Do(string command)
    {
        var result = Commands.Execute(command);
        Assert.DoesNotContain("error:", result);
        EngineHost.RunFor(0.1f);
        return result;
    }

    public static void Wait(float seconds) => EngineHost.RunFor(seconds);

    /// <summary>Steps the game until condition holds, for at least the given game seconds and as long in real time.</summary>
    public static void Until(Func<bool> condition, float seconds = 20)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!EngineHost.RunUntil(condition, seconds))
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                lock (Log) Assert.Fail("timed out; log:\n" + string.Join("\n", Log.Skip(Math.Max(0, Log.Count - 25))));
            }
        }
    }

    public static bool Shows(string path) => Commands.Find(path) is GameObject g && g.activeInHierarchy;

    public static string Text(string path) => Commands.Find(path).GetComponent<TMP_Text>().text;

    public static int Scene => SceneManager.GetActiveScene().buildIndex;

    public static bool Logged(string text) { lock (Log) return Log.Any(l => l.Contains(text)); }

    public static string Popup => "ServerObjects/PopUps/PopUp(Clone)";

    /// <summary>No server: the error panel's "continue offline".</summary>
    public static void OfflineMenu(bool newPlayer = false)
    {
        Start(newPlayer: newPlayer);
        Until(() => Shows("Canvas/ErrorPanel/ContinueOffline"));
        Do("click Canvas/ErrorPanel/ContinueOffline");
        Until(() => Scene == 1 || Scene == 2);
    }

    /// <summary>Sets the offline seats (e, h or r each) and clicks MatchMake.</summary>
    public static void Seats(string seats)
    {
        Until(() => Shows("Canvas/OfflineMenu"));
        for (int i = 0; i < 4; i++)
        {
            var path = $"Canvas/OfflineMenu/Seat{i}/" + (seats[i] == 'e' ? "Empty" : seats[i] == 'h' ? "Human" : "Robot");
            if (!Commands.Find(path).GetComponent<UnityEngine.UI.Toggle>().isOn) Do("toggle " + path);
        }
        Do("click Canvas/OfflineMenu/MatchMake");
    }

    public static void OfflineMatch(string seats)
    {
        OfflineMenu();
        Seats(seats);
        Until(() => Scene == 2 && LudoClient.instance && LudoClient.instance.data.match_players != null && LudoClient.instance.state != LudoClient.State.wating);
    }

    /// <summary>Applies one of the CustomDataManager boards through its password panel.</summary>
    public static void CustomBoard(string name)
    {
        Do("type Canvas/CustomData/Password " + GameScene.CustomDataPassword);
        Do("click Canvas/CustomData/Enter");
        int k = 0;
        while (Text($"Canvas/CustomData/Panel/Board(Clone)#{k}/Text") != name) k++;
        Do($"click Canvas/CustomData/Panel/Board(Clone)#{k}");
        Wait(1);
    }

    /// <summary>The game server stand-in, in this process on a free loopback port.</summary>
    public static readonly NakamaStandIn.StandInServer Server = StartServer(0);

    public static NakamaStandIn.StandInServer StartServer(int port) => Task.Run(() => NakamaStandIn.StandInServer.StartAsync(port)).Result;

    /// <summary>Signs in to the server stand-in as a new device and waits for the first menu.</summary>
    public static void Online(bool newPlayer = false)
    {
        Start(Server.Port, newPlayer);
        Until(() => Scene == 1 && Shows("Canvas/FirstMenu") || Scene == 2);
    }

    /// <summary>Closes the daily reward popup of a first sign-in of the day.</summary>
    public static void TakeDailyReward()
    {
        Until(() => Shows(Popup + "/Submit"));
        Do($"click {Popup}/Submit");
    }

    public static Vector3 Square(int pos) => Board.instance.road[pos - 1].position;

    public static void Tap(Vector3 world) => Do($"tap {world.x.ToString(System.Globalization.CultureInfo.InvariantCulture)} {world.y.ToString(System.Globalization.CultureInfo.InvariantCulture)}");

    public static MatchData Data => LudoClient.instance.data;
}
