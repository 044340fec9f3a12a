/*
 * Plays offline matches through the Game harness and checks the board, the robot, the tutorial,
 * chat, sound, editor tools and screen layout. Most tests start a fresh device with
 * Game.OfflineMatch. They then either play by clicks and taps that step the engine, or call
 * Board.ApplyPos and the robot's MoveScore directly with hand-built MatchData. Positions are
 * compared as Vector2, so only x and y count, and square n is Board.road[n - 1], as in
 * Game.Square.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
    /// <summary>
    /// Waits for the Roll button before clicking, then steps until the client leaves its wating
    /// state, so the caller sees what follows the roll, such as selecting.
    /// </summary>
    static void Roll()
    {
        Game.Until(() => Game.Shows("Canvas/SafeArea/Dice/Roll"));
        Game.Do("click Canvas/SafeArea/Dice/Roll");
        Game.Until(() => LudoClient.instance.state != LudoClient.State.wating);
    }

    /// <summary>
    /// Drops z so the result compares directly with Game.Square and Holder.
    /// </summary>
    static Vector2 PiecePos(int seat, int piece) => Commands.Find($"piece {seat}/Piece(Clone)#{piece}").transform.position;

    /// <summary>
    /// Home slot of a piece whose position is 0; a captured piece is expected back here.
    /// </summary>
    static Vector2 Holder(int seat, int piece) => Board.instance.pieceHolder[seat].list[piece].position;

    [Fact]
    public void OfflineMatchRollTapCaptureAndTurn()
    {
        Game.OfflineMatch("hhee");
        Game.CustomBoard("Capture");
        Roll();
        Assert.Equal(LudoClient.State.selecting, LudoClient.instance.state);
        // Tapping square 5 moves seat 0's piece to 8, onto seat 1's first piece, which goes back
        // to 0 and its holder; the turn then passes to seat 1, whose Roll button shows because
        // that seat is human too.
        Game.Tap(Game.Square(5));
        Game.Until(() => Game.Data.turn == 1 && LudoClient.instance.state == LudoClient.State.roling);
        Assert.Equal(8, Game.Data.match_players[0].pieces[0]);
        Assert.Equal(0, Game.Data.match_players[1].pieces[0]);
        Assert.Equal((Vector2)Game.Square(8), PiecePos(0, 0));
        Assert.Equal(Holder(1, 0), PiecePos(1, 0));
        Assert.True(Game.Shows("Canvas/SafeArea/Dice/Roll"));

        // A second match on a new device: seat 0 is empty, so the first turn is seat 1's.
        Game.OfflineMatch("ehhe");
        Assert.Equal(1, Game.Data.turn);
        // Replaces the server's dice with a six then a one; the wait below checks that seat 1's
        // home piece then leaves 0.
        LudoClient.instance.server.data.dice.Clear();
        LudoClient.instance.server.data.dice.AddRange(new[] { 6, 1 });
        Roll();
        Game.Tap(PiecePos(1, 0));
        Game.Until(() => Game.Data.match_players[1].pieces[0] != 0);
    }

    [Fact]
    public void RobotRollsAndPicksTheCapture()
    {
        Game.OfflineMatch("hree");
        // The robot's capturing piece is its second movable one.
        var board = Build.Asset<CustomDataSO>("Robot capture, second piece");
        // Round-trips the stored board through JsonUtility, so changing pieces below alters only
        // this copy and not the "Robot capture" entry in GameAssets.CustomBoards.
        board.data = JsonUtility.FromJson<MatchData>(JsonUtility.ToJson(GameAssets.CustomBoards.First(b => b.name == "Robot capture").data));
        // From pieces 20 and 5, the expected result shows the piece at 5 moved three to 8 and sent
        // seat 0's first piece back to 0.
        board.data.match_players[1].pieces = new[] { 20, 5, 0, 0 };
        CustomServerApplyer.Apply(board);
        Game.Until(() => Game.Data.turn == 0 && LudoClient.instance.state == LudoClient.State.roling);
        Assert.Equal(new[] { 20, 8, 0, 0 }, Game.Data.match_players[1].pieces);
        Assert.Equal(0, Game.Data.match_players[0].pieces[0]);
    }

    [Fact]
    public void MoveScoreRanksCaptureHomeLaneAndProgress()
    {
        Game.OfflineMatch("hhee");
        var data = LudoClient.instance.server.data;
        data.turn = 0;
        data.match_players[0].pieces = new[] { 5, 38, 20, 0 };
        data.match_players[1].pieces = new[] { 8, 0, 0, 0 };
        var ai = LudoClient.instance.ai;
        // Each expected score is the piece's position plus bonuses: a three takes piece 0 from 5
        // onto seat 1's piece at 8 for 35 more, piece 1 from 38 into the lane at 41 for 10 more,
        // and piece 2 from 20 to a plain square for nothing; seat 1's two from 8 adds two bonuses.
        Assert.Equal(5 + 35, ai.MoveScore(data, 0, 0, 3));
        Assert.Equal(38 + 10, ai.MoveScore(data, 0, 1, 3));
        Assert.Equal(20, ai.MoveScore(data, 0, 2, 3));
        Assert.Equal(8 + 30 + 45, ai.MoveScore(data, 1, 0, 2));
    }

    /// <summary>
    /// Indexes match_players at once, so it needs a new MatchData to hold its player entries; seats
    /// 2 and 3 keep their defaults.
    /// </summary>
    static MatchData Board2(int[] seat0, int[] seat1)
    {
        var data = new MatchData();
        data.match_players[0].type = data.match_players[1].type = MatchData.PlayerType.active;
        data.match_players[0].pieces = seat0;
        data.match_players[1].pieces = seat1;
        return data;
    }

    [Fact]
    public void ApplyPosSpawnsAnimatesWrapsAndTeleportsLongJumps()
    {
        Game.OfflineMatch("hhee");
        var a = Board2(new[] { 0, 5, 10, 38 }, new int[4]);
        // Coming from an all-home board spawns seat 0's pieces on 0, 5, 10 and 38; a second of
        // play lets them settle.
        Board.instance.ApplyPos(Board2(new int[4], new int[4]), a, () => { }, false);
        Game.Wait(1);
        int done = 0;
        // Piece 2's jump from 10 to 30 is placed at once, while piece 1's step from 5 to 8 is
        // still at 5 right after the call; piece 3 wraps from 38 past 40 to 2.
        Board.instance.ApplyPos(a, Board2(new[] { 1, 8, 30, 2 }, new int[4]), () => done++, false);
        Assert.Equal((Vector2)Game.Square(30), PiecePos(0, 2));
        Assert.Equal((Vector2)Game.Square(5), PiecePos(0, 1));
        Game.Wait(2);
        // Four pieces moved, yet the callback ran once, so it fires per call, not per piece.
        Assert.Equal(1, done);
        Assert.Equal((Vector2)Game.Square(1), PiecePos(0, 0));
        Assert.Equal((Vector2)Game.Square(8), PiecePos(0, 1));
        Assert.Equal((Vector2)Game.Square(2), PiecePos(0, 3));
        // road[29] is square 30, now taken, and road[9] is square 10, left by piece 2.
        Assert.True(Board.instance.road[29].GetComponent<Steps>().IsAnyOneInside());
        Assert.False(Board.instance.road[9].GetComponent<Steps>().IsAnyOneInside());
    }

    [Fact]
    public void ApplyPosCapturesEntersTheLaneAndForcesMoves()
    {
        Game.OfflineMatch("hhee");
        var a = Board2(new[] { 5, 38, 41, 0 }, new[] { 8, 0, 0, 0 });
        Board.instance.ApplyPos(Board2(new int[4], new int[4]), a, () => { }, false);
        Game.Wait(1);
        Board.instance.ApplyPos(Board2(new[] { 5, 38, 0, 0 }, new[] { 8, 0, 0, 0 }), a, () => { }, true);
        var b = Board2(new[] { 8, 42, 43, 0 }, new int[4]);
        // Seat 0 moves 5 to 8 onto seat 1's piece, which goes home, and 38 to 42 and 41 to 43 into
        // the lane, where position p sits on finish[seat].list[p - 41], so 42 is list[1] and 43 is
        // list[2].
        Board.instance.ApplyPos(a, b, () => { }, false);
        Game.Wait(3);
        Assert.Equal(Holder(1, 0), PiecePos(1, 0));
        Assert.Equal((Vector2)Game.Square(8), PiecePos(0, 0));
        Assert.Equal((Vector2)Board.instance.finish[0].list[1].position, PiecePos(0, 1));
        Assert.Equal((Vector2)Board.instance.finish[0].list[2].position, PiecePos(0, 2));
        // With the last argument true, the move from 8 to 12 is in place with no wait at all.
        Board.instance.ApplyPos(b, Board2(new[] { 12, 42, 43, 0 }, new int[4]), () => { }, true);
        Assert.Equal((Vector2)Game.Square(12), PiecePos(0, 0));
        // Seat 1: a piece sent home with no capturer frees its square; a lane move of two is animated.
        var c = Board2(new[] { 12, 42, 43, 0 }, new[] { 20, 41, 0, 0 });
        Board.instance.ApplyPos(Board2(new[] { 12, 42, 43, 0 }, new int[4]), c, () => { }, true);
        Game.Wait(1);
        // Seat 1's lane piece is still on list[0], 41, right after the call and reaches list[2],
        // 43, only after two seconds; the piece on 20 goes home without a capturer and frees
        // road[19], square 20.
        Board.instance.ApplyPos(c, Board2(new[] { 12, 42, 43, 0 }, new[] { 0, 43, 0, 0 }), () => { }, false);
        Assert.Equal((Vector2)Board.instance.finish[1].list[0].position, PiecePos(1, 1));
        Game.Wait(2);
        Assert.Equal((Vector2)Board.instance.finish[1].list[2].position, PiecePos(1, 1));
        Assert.Equal(Holder(1, 0), PiecePos(1, 0));
        Assert.False(Board.instance.road[19].GetComponent<Steps>().IsAnyOneInside());
    }

    [Fact]
    public void ChatShowsOwnBubbleAndLogsTheEvent()
    {
        Game.OfflineMatch("hhee");
        // The bubble must show at once and be hidden within 1.5 game seconds, so a longer bubble
        // time fails the last check.
        Game.Do("click Canvas/SafeArea/TopBar/Chat");
        Assert.True(Game.Shows("Canvas/Chat/ChatPanel/Content/Title(Clone)#1"));
        Game.Do("click Canvas/Chat/ChatPanel/Content/Messages(Clone)#1/Message(Clone)#0");
        Assert.Equal("Nice move!", Game.Text("Canvas/SafeArea/PlayerStats/Player 0/ChatBubble/Bubble/Text"));
        Assert.True(Game.Shows("Canvas/SafeArea/PlayerStats/Player 0/ChatBubble/Bubble"));
        Assert.False(Game.Shows("Canvas/Chat/ChatPanel"));
        Assert.True(Game.Logged("GA design event: Chat:msg3"));
        Game.Wait(1.5f);
        Assert.False(Game.Shows("Canvas/SafeArea/PlayerStats/Player 0/ChatBubble/Bubble"));
    }

    [Fact]
    public void LeaveMatchThroughTheClosePopupAndFinishEvent()
    {
        // One robot seat, so the finish event logged on leaving carries robotCount1 and the value
        // -1.
        Game.OfflineMatch("hree");
        Assert.True(Game.Logged("GA initialize"));
        Game.Do("click Canvas/SafeArea/TopBar/Close");
        Assert.True(Game.Shows("Canvas/ClosePopup"));
        Game.Do("click Canvas/ClosePopup/Yes");
        Game.Until(() => Game.Scene == 1 && Game.Shows("Canvas/OfflineMenu"));
        Assert.True(Game.Logged("GA design event: Finisha:robotCount1 value -1"));
    }

    [Fact]
    public void TutorialLeavesHomeCapturesAndReturnsToTheMenu()
    {
        // newPlayer true keeps Game.Start from writing newPlayer = 0, so onboarding runs;
        // finishing level 3 must write 0.
        Game.OfflineMenu(newPlayer: true);
        Game.Until(() => Game.Scene == 2 && Game.Shows("Canvas/OnBoarding/Panel/Level 1/Next"));
        Game.Do("click Canvas/OnBoarding/Panel/Level 1/Next");
        Roll();
        // Level 1: after a roll, tapping the home slot brings the piece to square 1 and the turn
        // stays with seat 0.
        Game.Tap(Holder(0, 0));
        Game.Until(() => Game.Data.match_players[0].pieces[0] == 1 && LudoClient.instance.state == LudoClient.State.roling);
        Assert.Equal(0, Game.Data.turn);
        Game.Until(() => Game.Shows("Canvas/OnBoarding/Panel/Level 2/Next"));
        Game.Do("click Canvas/OnBoarding/Panel/Level 2/Next");
        Roll();
        Game.Tap(Game.Square(5));
        Game.Until(() => Game.Data.match_players[1].pieces[0] == 0);
        Game.Until(() => Game.Shows("Canvas/OnBoarding/Panel/Level 3/Next"));
        Game.Do("click Canvas/OnBoarding/Panel/Level 3/Next");
        Assert.Equal(0, PlayerPrefs.GetInt("newPlayer", 1));
        Game.Until(() => Game.Shows(Game.Popup + "/Submit"));
        Game.Do($"click {Game.Popup}/Submit");
        Game.Until(() => Game.Scene == 1);
    }

    [Fact]
    public void CustomBoardNeedsThePasswordAndEndsTheMatch()
    {
        Game.OfflineMatch("hhee");
        Game.Do("type Canvas/CustomData/Password wrong");
        Game.Do("click Canvas/CustomData/Enter");
        Assert.False(Game.Shows("Canvas/CustomData/Panel"));
        Game.CustomBoard("Win next move");
        Roll();
        // Moving the piece on square 40 ends the match; only the lose panel shows, and its winner
        // text is checked for two fixed Persian phrases.
        Game.Tap(Game.Square(40));
        Game.Until(() => Game.Shows("Canvas/GameOver/LosePanel"));
        Assert.Contains("برنده شد", Game.Text("Canvas/GameOver/LosePanel/Winner"));
        Assert.Contains("سبز", Game.Text("Canvas/GameOver/LosePanel/Winner"));
        Assert.False(Game.Shows("Canvas/GameOver/WinPanel"));
    }

    [Fact]
    public void SoundButtonMusicCrossfadeAndEffects()
    {
        Game.OfflineMenu();
        var menuTrack = Commands.Find("ServerObjects/Music/Menu").GetComponent<AudioSource>();
        // The menu track is at full volume after its fade in; after the match scene loads the same
        // source is faded to 0, so it outlives the scene change.
        Game.Wait(2.5f);
        Assert.True(menuTrack.isPlaying);
        Assert.Equal(1f, menuTrack.volume, 2);
        Game.Seats("hhee");
        Game.Until(() => Game.Scene == 2);
        Game.Wait(2.5f);
        Assert.Equal(0f, menuTrack.volume, 2);
        Game.Do("click Canvas/SafeArea/TopBar/Sound");
        Assert.True(Commands.Find("ServerObjects/ButtonSound").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Contains("[soundOff]", Game.Do("show Canvas/SafeArea/TopBar/Sound"));
        Game.Do("click Canvas/SafeArea/TopBar/Sound");
        Assert.Equal(1f, AudioListener.volume);
        Roll();
        Assert.True(Commands.Find("BoardSoundEffects/diceSound").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void EditorToolsBuildTheCatalogueWriteShopAndTurnSquares()
    {
        Game.OfflineMatch("hhee");
        // InsertMudels fills 4 rings, 4 middles and 3 dice; ConvertToJson then writes Shop.txt
        // with 4 + 4 + 3 = 11 entries, a dice last.
        Game.Do("call PieceSkins Skins.InsertMudels");
        Assert.Equal(new[] { 4, 4, 3 }, new[] { GameAssets.Skins.rings.Count, GameAssets.Skins.middles.Count, GameAssets.Skins.dices.Count });
        Assert.Equal("ring#2", GameAssets.Skins.rings[1].name);
        Game.Do("call PieceSkins Skins.ConvertToJson");
        var shop = Newtonsoft.Json.JsonConvert.DeserializeObject<LanlaVex.ShopDataJson[]>(File.ReadAllText(Application.dataPath + "/Shop.txt"));
        Assert.Equal(11, shop.Length);
        Assert.Equal(NakamaShopManager.ItemType.Dice, shop[10].type);
        Game.Do("call Board StepRotationSetter.Set");
        Assert.All(Object.FindObjectsOfType<Steps>(), s => Assert.Equal(90f, s.transform.eulerAngles.z, 2));
    }

    [Fact]
    public void ScreenFitting()
    {
        Game.OfflineMatch("hhee");
        var camera = Camera.main;
        // For an orthographic camera the visible width is orthographicSize * 2 * aspect, so the
        // board must span 12 world units across.
        Assert.Equal(12f, camera.orthographicSize * 2 * camera.aspect, 2);
        var safe = Commands.Find("Canvas/SafeArea").GetComponent<RectTransform>();
        Assert.Equal(Vector2.zero, safe.anchorMin);
        Assert.Equal(Vector2.one, safe.anchorMax);
        Assert.Contains(Commands.Find("Canvas/SafeArea/TopBar/FPS/Text").GetComponent<UnityEngine.UI.Text>().text, new[] { "29FPS", "30FPS" });
        Assert.True(Game.Logged("!نتم رییغت هب زاین نودب مالس"));
    }
}
