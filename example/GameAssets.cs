// The project's assets (ScriptableObjects, sprites and prefabs), made once per EngineHost.Reset cycle and shared by the scenes.
using System;
using System.Collections.Generic;
using System.Reflection;
using LanlaVex;
using Nakama.Helpers;
using UnityEngine;

public static class GameAssets
{
    static Colors colors;
    static Skins skins;
    static PlayerData playerData;
    static Inventory inventory;
    static NakamaConnectionData local, second;
    static List<CustomDataSO> customBoards, tutorialBoards;
    static Transform prefabs;

    public static void Reset()
    {
        colors = null; skins = null; playerData = null; inventory = null; local = null; second = null;
        customBoards = null; tutorialBoards = null; prefabs = null;
    }

    // Prefabs live under an inactive root kept across scene loads, so they never wake and clones of them do.
    public static Transform Prefabs
    {
        get
        {
            if (prefabs) return prefabs;
            var go = new GameObject("Prefabs");
            go.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(go);
            return prefabs = go.transform;
        }
    }

    public static Colors Colors => colors ? colors : colors = MakeColors();
    public static Skins Skins => skins ? skins : skins = MakeSkins();
    public static PlayerData PlayerData => playerData ? playerData : playerData = Build.Asset<PlayerData>("PlayerData");
    public static Inventory Inventory => inventory ? inventory : inventory = Build.Asset<Inventory>("Inventory");
    public static NakamaConnectionData Local => local ? local : local = Connection("Local",
        int.TryParse(Environment.GetEnvironmentVariable("NAKAMA_PORT"), out var p) ? p : 7350);
    public static NakamaConnectionData Second => second ? second : second = Connection("Second",
        int.TryParse(Environment.GetEnvironmentVariable("NAKAMA_PORT_2"), out var p) ? p : 7351);

    // CustomDataManager's boards: seat 0 one move from winning (for two seats as the offline menu starts, for seats 0
    // and 2 as an online 1v1 seats them, for four seats), a capture, and a robot's choice of a capture.
    public static List<CustomDataSO> CustomBoards => customBoards ??= new List<CustomDataSO>
    {
        Board("Win next move", 0, new[] { 1 }, Seat(0, 40, 42, 43, 44), Seat(0), Seat(null), Seat(null)),
        Board("Win next move 1v1", 0, new[] { 1 }, Seat(0, 40, 42, 43, 44), Seat(null), Seat(0), Seat(null)),
        Board("Win next move 4p", 0, new[] { 1 }, Seat(0, 40, 42, 43, 44), Seat(-1), Seat(-1), Seat(-1)),
        Board("Capture", 0, new[] { 3 }, Seat(0, 5, 0, 0, 0), Seat(0, 8, 0, 0, 0), Seat(null), Seat(null)),
        Board("Robot capture", 1, new[] { 3 }, Seat(0, 8, 0, 0, 0), Seat(-1, 5, 20, 0, 0), Seat(null), Seat(null)),
    };

    // OnBoarding's boards, one per tutorial level: leave home on a six, capture, enter the home lane.
    public static List<CustomDataSO> TutorialBoards => tutorialBoards ??= new List<CustomDataSO>
    {
        Board("Tutorial 1", 0, new[] { 6, 3 }, Seat(0), Seat(-1), Seat(-1), Seat(-1)),
        Board("Tutorial 2", 0, new[] { 3 }, Seat(0, 5, 0, 0, 0), Seat(-1, 8, 0, 0, 0), Seat(-1), Seat(-1)),
        Board("Tutorial 3", 0, new[] { 5 }, Seat(0, 38, 0, 0, 0), Seat(-1), Seat(-1), Seat(-1)),
    };

    // Every asset by name, for the host's `call` command (the inspector's context menu).
    public static IEnumerable<ScriptableObject> All()
    {
        var list = new List<ScriptableObject> { Colors, Skins, PlayerData, Inventory, Local, Second };
        list.AddRange(CustomBoards);
        list.AddRange(TutorialBoards);
        return list;
    }

    static Colors MakeColors()
    {
        var c = Build.Asset<Colors>("Colors");
        c.normalColor = new[] { new Color(0.2f, 0.7f, 0.3f), new Color(0.55f, 0.3f, 0.75f), new Color(0.2f, 0.45f, 0.85f), new Color(0.85f, 0.2f, 0.2f) };
        c.brighterColor = new[] { new Color(0.5f, 1f, 0.6f), new Color(0.8f, 0.6f, 1f), new Color(0.5f, 0.75f, 1f), new Color(1f, 0.5f, 0.5f) };
        return c;
    }

    static Skins MakeSkins()
    {
        var s = Build.Asset<Skins>("PieceSkins");
        var rings = new Sprite[4];
        var middles = new Sprite[4];
        for (int i = 0; i < 4; i++) { rings[i] = Build.Sprite("ring" + (i + 1)); middles[i] = Build.Sprite("middle" + (i + 1)); }
        var dices = new GameObject[3];
        for (int i = 0; i < 3; i++) dices[i] = DicePrefab("dice" + (i + 1));
        Build.Set(s, "_rings", rings);
        Build.Set(s, "_middles", middles);
        Build.Set(s, "_dices", dices);
        Build.Set(s, "robot", Build.Sprite("robotMiddle"));
        s.rings = new List<Ring>(); s.middles = new List<Middle>(); s.dices = new List<LanlaVex.Dice>();
        typeof(Skins).GetMethod("InsertMudels", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(s, null);
        return s;
    }

    static GameObject DicePrefab(string name)
    {
        var go = Build.Obj(name, Prefabs);
        go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
        return go;
    }

    static NakamaConnectionData Connection(string name, int port)
    {
        var c = Build.Asset<NakamaConnectionData>(name);
        Build.Set(c, "scheme", "http");
        Build.Set(c, "host", "127.0.0.1");
        Build.Set(c, "port", port);
        Build.Set(c, "serverKey", "defaultkey");
        return c;
    }

    // skin -1: a robot seat, 0: the player's seat, null: an empty seat.
    static (int? skin, int[] pieces) Seat(int? skin, params int[] pieces) => (skin, pieces.Length == 4 ? pieces : new int[4]);

    static CustomDataSO Board(string name, int turn, int[] dice, params (int? skin, int[] pieces)[] seats)
    {
        var d = new MatchData { turn = turn, dice = new List<int>(dice), diceIndex = -1, match_state = MatchData.MatchState.rolling };
        for (int i = 0; i < 4; i++)
        {
            var p = d.match_players[i];
            p.pieces = seats[i].pieces;
            if (seats[i].skin == null) continue;
            bool robot = seats[i].skin == -1;
            p.type = robot ? MatchData.PlayerType.robot : MatchData.PlayerType.active;
            p.player_name = robot ? "ربات" : "بازیکن";
            p.pieceSkin_ring = 1;
            p.pieceSkin_middle = robot ? -1 : 1;
            p.diceSkin = 1;
        }
        var so = Build.Asset<CustomDataSO>(name);
        so.data = d;
        return so;
    }
}
