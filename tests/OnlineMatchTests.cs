/*
 * Plays online matches end to end against the local Game.Server: matchmaking against the server's
 * robot, friend rooms, chat, leaving, rewards and rejoining after a restart. MatchAgainstRobot and
 * RoomWithFriend bring the client into a match or a room. The tests then act through UI clicks,
 * taps and the sends of a second Device, and use Game.Until to wait for the client. Match state is
 * read back from Game.Data and LudoClient.instance.server.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineMatchTests
{
    /// <summary>
    /// Starts the client against the test server, optionally with a data directory that a later
    /// start can reuse. It then picks MatchA from the online menu and waits up to 30 for scene 2
    /// with the client out of the wating state.
    /// </summary>
    static void MatchAgainstRobot(string dataDir = null)
    {
        Game.Start(Game.Server.Port, dataDir: dataDir);
        Game.Until(() => Game.Scene == 1 && Game.Shows("Canvas/FirstMenu"));
        Game.Do("click Canvas/FirstMenu/PlayOnline");
        Game.Do("click Canvas/OnlineMenu/MatchA");
        Game.Until(() => Game.Scene == 2 && LudoClient.instance && LudoClient.instance.state != LudoClient.State.wating, 30);
    }

    /// <summary>Plays the own turns (roll, then the first piece that may move) until the turn passes.</summary>
    static void PlayOwnTurn()
    {
        var client = LudoClient.instance;
        // The loop below only acts while IsMyTurn holds, so this first waits until the turn is
        // ours and the client is not wating.
        Game.Until(() => client.IsMyTurn() && client.state != LudoClient.State.wating, 30);
        // A turn can hold several roll and select steps, so this repeats until IsMyTurn turns
        // false.
        while (client.IsMyTurn())
        {
            if (client.state == LudoClient.State.roling) Game.Do("click Canvas/SafeArea/Dice/Roll");
            else if (client.state == LudoClient.State.selecting)
            {
                // Picks the lowest piece index, 0 to 3, that the server's AbleToMove accepts for
                // the current die (dice at diceIndex) and the seat on turn. First throws if no
                // piece qualifies.
                int piece = Enumerable.Range(0, 4).First(i => client.server.AbleToMove(Game.Data.dice[Game.Data.diceIndex], Game.Data.turn, i));
                // The tap goes to the piece's world position, which is found by the seat number
                // and the clone index of the chosen piece.
                Game.Tap(Commands.Find($"piece {Game.Data.turn}/Piece(Clone)#{piece}").transform.position);
            }
            // The pause lets the client change state after each action before the loop checks it
            // again.
            Game.Wait(0.5f);
        }
    }

    /// <summary>
    /// Hosts a room as the signed-in player and reads the room code from the room screen. A second
    /// Device named "friend" joins through the join_room RPC and the match socket, and the method
    /// returns once the host's Player1 slot shows "friend".
    /// </summary>
    static Device RoomWithFriend()
    {
        Game.Online();
        Game.TakeDailyReward();
        Game.Do("click Canvas/FirstMenu/PlayWithFriends");
        Game.Do("click Canvas/PlayWithFriends/HostOrJoin/Host");
        Game.Until(() => Game.Shows("Canvas/PlayWithFriends/Room/Start"));
        // Keeps only the digits of the code label, so a label such as "Code: 12345" gives "12345".
        var code = new string(Game.Text("Canvas/PlayWithFriends/Room/Code").Where(char.IsDigit).ToArray());
        var friend = new Device("friend");
        var joined = friend.Rpc<MultiplayerManager.FriendMatchResponse>("join_room", "{\"roomId\":\"" + code + "\"}");
        Assert.True(joined.success);
        friend.Join(joined.data.matchId);
        Game.Until(() => Game.Shows("Canvas/PlayWithFriends/Room/Player1/Name") && Game.Text("Canvas/PlayWithFriends/Room/Player1/Name") == "friend");
        return friend;
    }

    /// <summary>
    /// Seat index of the named player in the current match data, or -1 when Array.FindIndex finds
    /// none.
    /// </summary>
    static int Seat(string name) => System.Array.FindIndex(Game.Data.match_players, p => p.player_name == name);

    [Fact]
    public void HostARoomAFriendJoinsByCodeAndTheHostStarts()
    {
        var friend = RoomWithFriend();
        Assert.Equal(GameAssets.PlayerData.displayName, Game.Text("Canvas/PlayWithFriends/Room/Player0/Name"));
        Assert.False(Game.Shows("Canvas/PlayWithFriends/Room/Player2/Name"));
        Game.Do("click Canvas/PlayWithFriends/Room/Start");
        // Reaching scene 2 is not enough; it also waits until the client's server data lists the
        // friend.
        Game.Until(() => Game.Scene == 2 && LudoClient.instance && LudoClient.instance.server?.data.match_players.Any(p => p.player_name == "friend") == true, 30);
        // An update that comes while the first board waits is applied after it, and the timer follows it.
        var custom = JsonUtility.FromJson<MatchData>(JsonUtility.ToJson(LudoClient.instance.server.data));
        int friendSeat = System.Array.FindIndex(custom.match_players, p => p.player_name == "friend");
        custom.turn = friendSeat;
        friend.Send(MultiplayerManager.OpCode.CUSTOM, JsonUtility.ToJson(custom));
        Game.Until(() => LudoClient.instance.server.data.turn == friendSeat);
        // Right after the turn update the client is still wating.
        Assert.Equal(LudoClient.State.wating, LudoClient.instance.state);
        // After this wait and the end of wating, the turn must still be friendSeat, so the first
        // board did not overwrite the later update.
        Game.Wait(3);
        Game.Until(() => LudoClient.instance.state != LudoClient.State.wating);
        Game.Wait(0.1f);
        Assert.Equal(friendSeat, Game.Data.turn);
        // Only the seat on turn runs its timer: the friend's fill is above zero and seat 0's is
        // exactly zero.
        Assert.True(Commands.Find($"Canvas/SafeArea/PlayerStats/Player {friendSeat}/Timer").GetComponent<UnityEngine.UI.Image>().fillAmount > 0);
        Assert.Equal(0, Commands.Find("Canvas/SafeArea/PlayerStats/Player 0/Timer").GetComponent<UnityEngine.UI.Image>().fillAmount);
        Assert.True(friend.Got(MultiplayerManager.OpCode.START));
        // A friend room seats only the two humans, with no robot filling the free seats.
        Assert.Equal(2, Game.Data.match_players.Count(p => p.type == MatchData.PlayerType.active));
        Assert.DoesNotContain(Game.Data.match_players, p => p.type == MatchData.PlayerType.robot);
    }

    [Fact]
    public void AWrongRoomCodeShowsTheError()
    {
        Game.Online();
        Game.TakeDailyReward();
        Game.Do("click Canvas/FirstMenu/PlayWithFriends");
        Game.Do("type Canvas/PlayWithFriends/HostOrJoin/Code 00000");
        Game.Do("click Canvas/PlayWithFriends/HostOrJoin/Join");
        Game.Until(() => Game.Shows("Canvas/ErrorPanel"));
        // The error text is matched by substring, and the join panel stays open for another try.
        Assert.Contains("اتاقی با این کد پیدا نشد", Game.Text("Canvas/ErrorPanel/Text"));
        Assert.True(Game.Shows("Canvas/PlayWithFriends/HostOrJoin"));
    }

    [Fact]
    public void ChatGoesToTheOthersAndTheirsShowsInTheSendersBubbleAndLeaverIsMarked()
    {
        var friend = RoomWithFriend();
        Game.Do("click Canvas/PlayWithFriends/Room/Start");
        Game.Until(() => Game.Scene == 2 && LudoClient.instance && LudoClient.instance.state != LudoClient.State.wating, 30);
        // The seat is read after the match starts because the seating comes from the server's
        // data.
        int friendSeat = Seat("friend");
        Game.Do("click Canvas/SafeArea/TopBar/Chat");
        // Sends the quick message at index 2 of the first group, and the friend must receive
        // "message":2.
        Game.Do("click Canvas/Chat/ChatPanel/Content/Messages(Clone)#0/Message(Clone)#2");
        Game.Until(() => friend.Got(MultiplayerManager.OpCode.Message, "\"message\":2"));
        // The friend sends message 1 for its own seat, and the host must show "Good luck" in that
        // seat's bubble.
        friend.Send(MultiplayerManager.OpCode.Message, "{\"playerIndex\":" + friendSeat + ",\"message\":1}");
        Game.Until(() => Game.Shows($"Canvas/SafeArea/PlayerStats/Player {friendSeat}/ChatBubble/Bubble"));
        Assert.Equal("Good luck", Game.Text($"Canvas/SafeArea/PlayerStats/Player {friendSeat}/ChatBubble/Bubble/Text"));
        friend.Send(MultiplayerManager.OpCode.Leave, "");
        // A Leave keeps the friend's seat in the list and changes its type to offline.
        Game.Until(() => Game.Data.match_players[friendSeat].type == MatchData.PlayerType.offline);
    }

    [Fact]
    public void OwnMovesGoToTheServerRobotsPlayAndTheWinnerIsRewarded()
    {
        MatchAgainstRobot();
        Assert.True(Game.Logged("GA design event: Starta:robotCount1"));
        // The local player holds seat 0 in a robot match.
        Assert.Equal(0, LudoClient.instance.server.myIndex);
        int engineThread = System.Environment.CurrentManagedThreadId, stateThread = 0;
        // Records the thread that runs OnMatchDataRecive; it must match the test's thread, so
        // match data reaches handlers on the engine thread.
        MultiplayerManager.Instance.OnMatchDataRecive += _ => stateThread = System.Environment.CurrentManagedThreadId;
        PlayOwnTurn();
        // After our turn play passes to seat 2, the robot, and then comes back to seat 0 in roling
        // without any input.
        Game.Until(() => Game.Data.turn == 2, 30);
        Game.Until(() => Game.Data.turn == 0 && LudoClient.instance.state == LudoClient.State.roling, 30);
        Assert.Equal(engineThread, stateThread);
        // After a roll on the named board, the tap on square 40 wins. The reward is 180, and the
        // balance on return is 1000 + 180 = 1180.
        Game.CustomBoard("Win next move 1v1");
        Game.Until(() => LudoClient.instance.state == LudoClient.State.roling);
        Game.Do("click Canvas/SafeArea/Dice/Roll");
        Game.Until(() => LudoClient.instance.state == LudoClient.State.selecting);
        Game.Tap(Game.Square(40));
        Game.Until(() => Game.Shows("Canvas/GameOver/WinPanel"), 30);
        Assert.Equal("180", Game.Text("Canvas/GameOver/WinPanel/Reward"));
        Game.Do("click Canvas/GameOver/WinPanel/MainMenu");
        Game.Until(() => Game.Scene == 1 && Game.Shows("Canvas/FirstMenu") && Game.Text("Canvas/TopBar/Balance/Amount") == "1180");
    }

    [Fact]
    public void RestartingDuringAMatchOffersToRejoin()
    {
        // The three starts share one temporary directory, so each one reads the same stored data,
        // including the device_id file used below.
        var dir = Directory.CreateTempSubdirectory("ludo").FullName;
        MatchAgainstRobot(dir);
        var myId = Game.Data.match_players[0].player_id;
        Game.Start(Game.Server.Port, dataDir: dir);
        // A restart during a match offers a popup; Cancel goes to the first menu without
        // rejoining.
        Game.Until(() => Game.Shows(Game.Popup + "/Cancel"));
        Assert.Equal("ادامه", Game.Text(Game.Popup + "/Title"));
        Game.Do($"click {Game.Popup}/Cancel");
        Game.Until(() => Game.Scene == 1 && Game.Shows("Canvas/FirstMenu"));
        // A second restart still offers the rejoin. Submit returns to the same match with the same
        // seat 0 player id, and the game is online.
        Game.Start(Game.Server.Port, dataDir: dir);
        Game.Until(() => Game.Shows(Game.Popup + "/Submit"));
        Game.Do($"click {Game.Popup}/Submit");
        Game.Until(() => Game.Scene == 2 && LudoClient.instance && LudoClient.instance.state != LudoClient.State.wating, 30);
        Assert.Equal(myId, Game.Data.match_players[0].player_id);
        Assert.False(LudoClient.instance.isLocalGame);
        // The match ends before the answer: the rejoin shows the error and opens the menu.
        Game.Start(Game.Server.Port, dataDir: dir);
        Game.Until(() => Game.Shows(Game.Popup + "/Submit"));
        // A Device named self uses the stored device_id, gets the last match id over RPC, then
        // joins that match and leaves it.
        var self = new Device("self", File.ReadAllText(Path.Combine(dir, "device_id")).Trim());
        var matchId = self.Rpc<LastMatch>("get_last_match", "{}").data.matchId;
        self.Join(matchId);
        self.Send(MultiplayerManager.OpCode.Leave, "");
        // Polls until a new join throws AggregateException, which the test takes as the match
        // having ended.
        Game.Until(() => { try { self.Join(matchId); return false; } catch (System.AggregateException) { return true; } });
        Game.Do($"click {Game.Popup}/Submit");
        // Submitting the rejoin then lands on the first menu with the error popup.
        Game.Until(() => Game.Scene == 1 && Game.Shows("Canvas/FirstMenu") && Game.Shows(Game.Popup + "/Cancel"));
        Assert.Equal("خطا", Game.Text(Game.Popup + "/Title"));
    }

    [Fact]
    public void LeavingAnOnlineMatchReturnsToTheMenuAndEndsTheSeat()
    {
        MatchAgainstRobot();
        Game.Do("click Canvas/SafeArea/TopBar/Close");
        Game.Do("click Canvas/ClosePopup/Yes");
        Game.Until(() => Game.Scene == 1 && Game.Shows("Canvas/FirstMenu"));
        Assert.True(Game.Logged("Successfully left the match."));
        // After leaving, GetLastMatch answers with success false, so the seat is no longer offered
        // for a rejoin.
        var lastMatch = MultiplayerManager.Instance.GetLastMatch();
        Game.Until(() => lastMatch.IsCompleted);
        Assert.False(lastMatch.Result.success);
    }
}
