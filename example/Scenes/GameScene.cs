// Scene 2 "GameScene": the camera, the 11x11 cross board with its squares and pieces, dice, player stats,
// timer, chat, tutorial, game over, close popup, door, sounds and the developer's custom boards.
using System.Collections.Generic;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UPersian.Components;
using B = Build;

public static class GameScene
{
    public const string TouchAreaName = "TouchArea";
    public const string CustomDataPassword = "1234";

    // Road squares in play order on an 11x11 grid, one unit apart; seat i starts on road[i*10].
    static readonly Vector2[] Path = MakePath();
    static readonly Vector2[] Corners = { new Vector2(-4.5f, 4.5f), new Vector2(4.5f, 4.5f), new Vector2(4.5f, -4.5f), new Vector2(-4.5f, -4.5f) };
    static readonly Vector2[] LaneDir = { new Vector2(1, 0), new Vector2(0, -1), new Vector2(-1, 0), new Vector2(0, 1) };

    static Vector2[] MakePath()
    {
        // One arm: five squares in, four squares out, the tip; turned a quarter for each seat.
        var arm = new List<Vector2>();
        for (int i = -5; i <= -1; i++) arm.Add(new Vector2(i, 1));
        for (int i = 2; i <= 5; i++) arm.Add(new Vector2(-1, i));
        arm.Add(new Vector2(0, 5));
        var path = new Vector2[40];
        for (int s = 0; s < 4; s++)
            for (int k = 0; k < 10; k++)
            {
                var p = arm[k];
                for (int r = 0; r < s; r++) p = new Vector2(p.y, -p.x);
                path[s * 10 + k] = p;
            }
        return path;
    }

    public static void Build()
    {
        var colors = GameAssets.Colors;

        var camera = B.Add<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.orthographicSize = 5;
        camera.transform.position = new Vector3(0, 0, -10);
        B.Set(camera.gameObject.AddComponent<CameraSizeManager>(), "targetWidth", 12f);

        var prefabs = B.Obj("Templates", null, false).transform;
        var piece = PiecePrefab(prefabs, colors);

        // ---- board
        var board = B.Add<Board>("Board");
        var bt = board.transform;
        B.Set(board, "moveSpeed", 0.15f);
        B.Set(board, "maxDistanceToSelectPiece", 0.45f);
        B.Set(board, "piece", piece);
        var boards = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            boards[i] = B.Obj("Board " + (MultiplayerManager.MatchType)i, bt, false);
            boards[i].AddComponent<SpriteRenderer>().sprite = B.Sprite("board_" + (MultiplayerManager.MatchType)i);
        }
        B.Set(board, "boards", boards);
        var road = B.Obj("Road", bt).transform;
        board.road = new Transform[40];
        for (int i = 0; i < 40; i++) board.road[i] = Square("Square " + (i + 1), road, Path[i], colors);
        board.finish = new Board.TransformList[4];
        board.pieceHolder = new Board.TransformList[4];
        var turns = new GameObject[4];
        for (int s = 0; s < 4; s++)
        {
            var lane = B.Obj("Finish " + s, bt).transform;
            var holder = B.Obj("Holder " + s, bt).transform;
            board.finish[s] = new Board.TransformList { list = new Transform[4] };
            board.pieceHolder[s] = new Board.TransformList { list = new Transform[4] };
            var entry = Path[(s * 10 + 39) % 40];
            for (int k = 0; k < 4; k++)
            {
                board.finish[s].list[k] = Square("Lane " + (k + 1), lane, entry + LaneDir[s] * (k + 1), colors);
                board.pieceHolder[s].list[k] = Square("Home " + (k + 1), holder, Corners[s] + new Vector2(k % 2 == 0 ? -0.5f : 0.5f, k < 2 ? 0.5f : -0.5f), colors);
            }
            turns[s] = B.Obj("Turn " + s, bt, false);
            turns[s].transform.position = Path[s * 10] * 1.2f;
            turns[s].AddComponent<SpriteRenderer>().sprite = B.Sprite("turnArrow");
        }
        B.Set(board, "PlayerTurnEfect", turns);
        var kill = B.Add<ParticleSystem>("KillEffect", bt);
        B.Set(board, "killEffect", kill.transform);
        B.Set(board.gameObject.AddComponent<StepRotationSetter>(), "rotation", new Vector3(0, 0, 90));

        // ---- the match client and its robot
        var client = B.Add<LudoClient>("LudoClient");
        client.ai = client.gameObject.AddComponent<AIplayer>();
        B.Set(client, "LOG", B.Add<Text>("Log", client.transform, false));

        var sounds = B.Add<BoardSoundEffectManager>("BoardSoundEffects");
        var effects = new List<SoundEffect>();
        foreach (var n in new[] { "spown", "turn", "dice", "health" }) effects.Add(Sound(n, sounds.transform));
        B.Set(sounds, "effects", effects);

        // ---- UI
        var canvas = B.Obj("Canvas").transform;
        var ui = canvas.gameObject.AddComponent<GameSceneUi>();
        var safe = B.Obj("SafeArea", canvas).transform;
        safe.gameObject.AddComponent<SafeAreaSeter>();
        B.Button(TouchAreaName, safe, board.selectPiece);

        var closePopup = B.Add<PanelScript>("ClosePopup", canvas, false);
        ui.ClosePopup = closePopup;
        B.Text("Text", closePopup.transform, "Leave the match?");
        Sounded(B.Button("Yes", closePopup.transform, client.CloseMatch, "Yes"));
        Sounded(B.Button("No", closePopup.transform, () => closePopup.SetActive(false), "No"));
        canvas.gameObject.AddComponent<BackBtnEvent>().onBackClick.AddListener(() => closePopup.SetActive(true));

        var top = B.Obj("TopBar", safe).transform;
        Sounded(B.Button("Close", top, () => closePopup.SetActive(true), "X"));
        var sound = Sounded(B.Button("Sound", top, ui.ManageSound));
        B.Set(ui, "soundBtnIcon", sound.GetComponent<Image>());
        B.Set(ui, "soundOn", B.Sprite("soundOn"));
        B.Set(ui, "soundOff", B.Sprite("soundOff"));
        Sounded(B.Button("Chat", top, Chatbox.ShowChatBoxPanel, "Chat"));
        var fps = B.Add<FPScounter>("FPS", top);
        B.Set(fps, "counter", B.Add<Text>("Text", fps.transform));

        // ---- players: stats, turn timers, chat bubbles, dice places
        var playerStats = B.Add<PlayerStats>("PlayerStats", safe);
        B.Set(playerStats, "startStats", B.Obj("StartStats", playerStats.transform).transform);
        var statList = new stats[4];
        var timers = new Image[4];
        var dice = B.Add<Dice>("Dice", safe);
        dice.dicePlaceHolder = new List<Transform>();
        dice.dices = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            statList[i] = Stats("Player " + i, playerStats.transform);
            timers[i] = B.Image("Timer", statList[i].transform, B.Sprite("timer"));
            timers[i].fillAmount = 0;
            var bubble = B.Add<ChatBubble>("ChatBubble", statList[i].transform);
            var bubblePanel = B.Add<PanelScript>("Bubble", bubble.transform, false);
            B.Set(bubble, "index", i);
            B.Set(bubble, "panel", bubblePanel);
            B.Set(bubble, "text", B.Text("Text", bubblePanel.transform));
            dice.dicePlaceHolder.Add(B.Obj("Place " + i, dice.transform).transform);
        }
        B.Set(playerStats, "stats", statList);
        B.Set(B.Add<Timer>("Timer", safe), "timerImage", timers);
        B.Set(dice, "diceResults", new[] { new Vector3(0, 0, 0), new Vector3(90, 0, 0), new Vector3(0, 90, 0), new Vector3(0, -90, 0), new Vector3(-90, 0, 0), new Vector3(180, 0, 0) });
        var roll = Sounded(B.Button("Roll", dice.transform, dice.RequestRoll, "Roll"));
        roll.gameObject.SetActive(false);
        B.Set(dice, "roll", roll);

        // ---- chat
        var chat = B.Add<Chatbox>("Chat", canvas);
        var chatPanel = B.Add<PanelScript>("ChatPanel", chat.transform, false);
        var content = B.Obj("Content", chatPanel.transform).transform;
        Sounded(B.Button("Close", chatPanel.transform, () => chatPanel.SetActive(false), "X"));
        var title = B.Add<MenuTitle>("Title", prefabs);
        B.Set(title, "title", B.Text("Text", title.transform));
        var msgBtn = B.Add<MessageBtn>("Message", prefabs);
        msgBtn.gameObject.AddComponent<Image>();
        msgBtn.gameObject.AddComponent<Button>().onClick.AddListener(msgBtn.Click);
        B.Set(msgBtn, "messageText", B.Text("Text", msgBtn.transform));
        B.Set(chat, "panel", chatPanel);
        B.Set(chat, "contetnParent", content);
        B.Set(chat, "menuTitle", title);
        B.Set(chat, "messageListParent", B.Obj("Messages", prefabs).transform);
        B.Set(chat, "messageBtn", msgBtn);
        B.Set(chat, "categories", new List<Chatbox.Category>
        {
            Category("Greetings", "Hi!", "Good luck", "Good game"),
            Category("Match", "Nice move!", "Hurry up", "Oops"),
        });

        // ---- tutorial hints and the onboarding levels (a new player's first match)
        var tutorial = B.Add<Tutorial>("Tutorial", safe);
        var frame = B.Obj("Frame", tutorial.transform, false);
        B.Set(tutorial, "frame", frame);
        B.Set(tutorial, "announcer", B.Add<RTLTextMeshPro>("Announcer", frame.transform));

        var onBoarding = B.Add<OnBoarding>("OnBoarding", canvas);
        onBoarding.gameObject.AddComponent<Image>().sprite = B.Sprite("dim");
        var levelPanel = B.Obj("Panel", onBoarding.transform, false);
        var levels = new List<GameObject>();
        string[] hints =
        {
            "Welcome! Each turn you roll the dice and move a piece. Press Next to begin.",
            "A six brings a piece out of home and rolls again. Roll, then tap the piece that glows. Press Next when done.",
            "Land on another piece to send it home. Roll and capture! Press Next to learn the home lane.",
        };
        foreach (var hint in hints)
        {
            var level = B.Obj("Level " + (levels.Count + 1), levelPanel.transform, false);
            B.Text("Text", level.transform, hint);
            Sounded(B.Button("Next", level.transform, onBoarding.NextStep, "Next"));
            levels.Add(level);
        }
        B.Set(onBoarding, "panelParent", levelPanel);
        B.Set(onBoarding, "levels", levels);
        B.Set(onBoarding, "datas", new List<CustomDataSO>(GameAssets.TutorialBoards));

        // ---- game over
        var gameOver = B.Add<GameOver>("GameOver", canvas);
        B.Set(gameOver, "Colors", colors);
        var win = B.Obj("WinPanel", gameOver.transform, false);
        B.Text("Title", win.transform, "You won!");
        B.Set(gameOver, "reward", B.Add<RTLTextMeshPro>("Reward", win.transform));
        Sounded(B.Button("MainMenu", win.transform, client.CloseMatch, "Main menu"));
        var lose = B.Obj("LosePanel", gameOver.transform, false);
        B.Set(gameOver, "Winner", B.Add<RTLTextMeshPro>("Winner", lose.transform));
        Sounded(B.Button("MainMenu", lose.transform, client.CloseMatch, "Main menu"));
        B.Set(gameOver, "WinPanel", win);
        B.Set(gameOver, "LosePanel", lose);

        // ---- developer's custom boards behind a password
        var custom = B.Add<CustomDataManager>("CustomData", canvas);
        var password = B.Input("Password", custom.transform);
        B.Button("Enter", custom.transform, custom.Click, "Enter");
        var customPanel = B.Obj("Panel", custom.transform, false);
        var template = B.Add<CustomDataButton>("Board", customPanel.transform, false);
        template.gameObject.AddComponent<Image>();
        template.gameObject.AddComponent<Button>().onClick.AddListener(template.Click);
        B.Set(template, "nameText", B.Text("Text", template.transform));
        B.Button("Close", customPanel.transform, () => customPanel.SetActive(false), "X");
        B.Set(custom, "password", CustomDataPassword);
        B.Set(custom, "customDatas", new List<CustomDataSO>(GameAssets.CustomBoards));
        B.Set(custom, "customDataButton", template);
        B.Set(custom, "passwordInput", password);
        B.Set(custom, "panel", customPanel);

        var door = B.Add<Door>("Door", canvas);
        var doorPanel = B.Add<PanelScript>("Loading", door.transform);
        B.Text("Text", doorPanel.transform, "Loading...");
        B.Set(door, "loading", doorPanel);

        var persian = B.Add<UPersianTextExample>("UPersianExample", canvas);
        B.Set(persian, "upText", B.Add<RtlText>("Text", persian.transform));
    }

    static Transform Square(string name, Transform parent, Vector2 pos, Colors colors)
    {
        var steps = B.Add<Steps>(name, parent);
        steps.transform.position = pos;
        steps.gameObject.AddComponent<SpriteRenderer>().sprite = B.Sprite("square");
        B.Set(steps, "Effect", Renderer("Effect", steps.transform, "squareGlow", false));
        B.Set(steps, "color", Renderer("Color", steps.transform, "squareColor", false));
        B.Set(steps, "Colors", colors);
        return steps.transform;
    }

    static SpriteRenderer Renderer(string name, Transform parent, string sprite, bool enabled = true)
    {
        var r = B.Add<SpriteRenderer>(name, parent);
        r.sprite = B.Sprite(sprite);
        r.enabled = enabled;
        return r;
    }

    static Piece PiecePrefab(Transform prefabs, Colors colors)
    {
        var piece = B.Add<Piece>("Piece", prefabs);
        var t = piece.transform;
        B.Set(piece, "Shadow", Renderer("Shadow", t, "pieceShadow"));
        piece.playerColor = Renderer("Color", t, "pieceColor");
        B.Set(piece, "ringImage", Renderer("Ring", t, "ring1"));
        B.Set(piece, "middleImage", Renderer("Middle", t, "middle1"));
        B.Set(piece, "Glow", Renderer("Glow", t, "pieceGlow", false));
        B.Set(piece, "GlowTransformDuration", 0.4f);
        B.Set(piece, "Colors", colors);
        B.Set(piece, "effect", B.Add<ParticleSystem>("Effect", t));
        var fx = piece.gameObject.AddComponent<PieceEffects>();
        B.Set(fx, "spownParticles", B.Add<ParticleSystem>("SpownParticles", t));
        B.Set(fx, "killParticles", B.Add<ParticleSystem>("KillParticles", t));
        fx.moveStepSound = Sound("step", t);
        fx.spownSound = Sound("spown", t);
        fx.killSound = Sound("kill", t);
        piece.effects = fx;
        return piece;
    }

    static SoundEffect Sound(string name, Transform parent)
    {
        var source = B.Add<AudioSource>(name + "Sound", parent);
        source.clip = B.Clip(name);
        return new SoundEffect { source = source, clips = new List<AudioClip> { B.Clip(name) }, effectName = name };
    }

    static stats Stats(string name, Transform parent)
    {
        var s = B.Add<stats>(name, parent);
        var t = s.transform;
        var nameObj = B.Obj("Name", t);
        B.Set(s, "nameGameObj", nameObj);
        B.Set(s, "Name", B.Text("Text", nameObj.transform));
        var avatar = B.Obj("Avatar", t);
        s.avatar = avatar;
        B.Set(s, "ring", B.Image("Ring", avatar.transform));
        B.Set(s, "middle", B.Image("Middle", avatar.transform));
        var health = B.Obj("Health", t);
        B.Set(s, "healthGameObj", health);
        var hearts = new Image[3];
        for (int i = 0; i < 3; i++) hearts[i] = B.Image("Heart " + (i + 1), health.transform, B.Sprite("heart"));
        B.Set(s, "healths", hearts);
        B.Set(s, "deActiveHealth", B.Sprite("heartEmpty"));
        var left = B.Obj("Left", t, false);
        B.Text("Text", left.transform, "Left the match");
        B.Set(s, "leaveObject", left);
        B.Set(s, "shadow", B.Image("Shadow", t, B.Sprite("shadow")).gameObject);
        return s;
    }

    static Chatbox.Category Category(string name, params string[] texts)
    {
        var messages = new Chatbox.Message[texts.Length];
        for (int i = 0; i < texts.Length; i++) messages[i] = new Chatbox.Message { text = texts[i], clip = B.Clip("chat") };
        return new Chatbox.Category { name = name, messages = messages };
    }

    static Button Sounded(Button b)
    {
        b.gameObject.AddComponent<ButtonSound>();
        return b;
    }
}
