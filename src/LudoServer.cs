/*
 * Runs the Ludo rules for four seats on one MatchData and reports changes as JSON through
 * onChangeMatchData, which must be set before StartGame. Pieces sit at 0 before entering, on track
 * squares 1 to 40, or in finish lanes 41 to 56 with four slots per seat, and seat i enters at i
 * times RoadLength plus one. Offline, ApplyMessage drives Calcualte directly. Online, only the
 * local seat's moves are sent and applied, server updates arrive through
 * ReciveMatchDataFromServer, and TurnOfServer unsubscribes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class LudoServer
{
    /// <summary>
    /// Squares between two seats' entries, so four seats make a 40-square loop; it also caps the
    /// extra rolls after a six.
    /// </summary>
    public const int RoadLength = 10;
    public MatchData data = new MatchData();
    public List<MatchData> logs = new List<MatchData>();
    internal const int turnTimeNormalSecJustInLocal = 20;
    public Action<string, bool> onChangeMatchData;
    private bool onlineGame;
    /// <summary>
    /// The local player's seat in an online match, found by player id in StartGame.
    /// </summary>
    internal int myIndex;

    private float startTime;

    /// <summary>
    /// Offline needs playerType with at most four entries: robots get fixed skins and a fixed name,
    /// humans get the active skins from playerData, and the first non-empty seat starts with fresh
    /// dice. Online, the server's match data is used and the local seat is located.
    /// </summary>
    public void StartGame(bool onlineGame, MatchData.PlayerType[] playerType = null)
    {
        Debug.Log("start game called");
        this.onlineGame = onlineGame;
        if (!onlineGame)
        {
            data = new MatchData();
            for (int i = 0; i < playerType.Length; i++)
            {
                data.match_players[i].type = playerType[i];
                data.match_players[i].diceSkin = playerType[i] == MatchData.PlayerType.robot ? 1 : MultiplayerManager.Instance.playerData.active_DiceId;
                data.match_players[i].pieceSkin_ring = playerType[i] == MatchData.PlayerType.robot ? 1 : MultiplayerManager.Instance.playerData.active_RingId;
                data.match_players[i].pieceSkin_middle = playerType[i] == MatchData.PlayerType.robot ? -1 : MultiplayerManager.Instance.playerData.active_MiddleId;
                data.match_players[i].player_name = playerType[i] == MatchData.PlayerType.robot ? "ربات" : "بازیکن";

            }
            data.turn = Array.FindIndex(data.match_players, p => p.type != MatchData.PlayerType.empty_user);
            ApplyNewDices(data.turn);
            Debug.Log("ofline game started");
        }
        else
        {
            data = MultiplayerManager.Instance.GetInitMatchData();
            bool find = false;
            for (int i = 0; i < 4; i++)
            {
                if (data.match_players[i].player_id == MultiplayerManager.Instance.GetPlayerID())
                {
                    myIndex = i;
                    find = true;
                    break;
                }
            }
            // A missing id is only logged, and myIndex keeps its previous value.
            if (!find)
            {
                Debug.LogError("Our Id wasn't exist in this match data");
            }
            MultiplayerManager.Instance.OnMatchDataRecive += ReciveMatchDataFromServer;
            Debug.Log("Online game started");
            StartGameEvent();
        }
        onChangeMatchData.Invoke(JsonUtility.ToJson(data), false);
    }

    /// <summary>
    /// Online, a move for any seat but the local one is ignored, and an accepted move is sent to
    /// the server and then applied locally.
    /// </summary>
    public void ApplyMessage(string message)
    {
        MoveMessage moveMessage = JsonUtility.FromJson<MoveMessage>(message);
        if (onlineGame && moveMessage.playerIndex != myIndex)
        {
            return;
        }
        if (onlineGame)
        {
            MultiplayerManager.Instance.SendMoveMessage(moveMessage);
        }
        Calcualte(moveMessage);
        onChangeMatchData.Invoke(JsonUtility.ToJson(data), false);
    }

    /// <summary>
    /// Replaces the match state with the JSON but keeps each seat's current player_id, so the JSON
    /// must hold four players. No change notification is raised here, and online the new state is
    /// also sent to the server.
    /// </summary>
    public void ApplyCustomData(string dataJson)
    {
        MatchData newData = JsonUtility.FromJson<MatchData>(dataJson);
        for (int i = 0; i < 4; i++)
        {
            newData.match_players[i].player_id = data.match_players[i].player_id;
        }
        this.data = newData;
        if (MatchMaker.config.onlineGame)
        {
            MultiplayerManager.Instance.SendCustomData(data);
        }
    }

    /// <summary>
    /// Server data replaces local data when either the incoming turn or the local turn is not the
    /// local seat. When both are the local seat, local data is kept and only the notification goes
    /// out, with the flag true unless the incoming data has a winner. For example, with myIndex 2,
    /// both turns 2 and no winner, the server JSON goes out with true and this.data is unchanged.
    /// </summary>
    public void ReciveMatchDataFromServer(MatchData data)
    {
        if (data.turn != myIndex)
        {
            this.data = data;
            onChangeMatchData.Invoke(JsonUtility.ToJson(data), false);
            return;
        }
        if (this.data.turn != myIndex)
        {
            this.data = data;
            onChangeMatchData.Invoke(JsonUtility.ToJson(data), false);
            return;
        }
        if (data.winnerIndex >= 0)
        {
            onChangeMatchData.Invoke(JsonUtility.ToJson(data), false);
            return;
        }
        onChangeMatchData.Invoke(JsonUtility.ToJson(data), true);
    }

    /// <summary>
    /// Out-of-turn moves change nothing. A negative selectedIndex only picks a die: the state
    /// becomes selecting if some piece can use it, the turn passes if none can and it is the last
    /// die and not a six, and otherwise the state is unchanged. A non-negative index moves that
    /// piece if allowed, sends an opponent on the target back to 0, and a six keeps the turn. The
    /// winner is rechecked after every in-turn message.
    /// </summary>
    public MatchData Calcualte(MoveMessage message)
    {
        if (message.playerIndex != data.turn)
        {
            return data;
        }

        int diceNumber = data.dice[message.diceIndex];
        data.diceIndex = message.diceIndex;
        if (message.selectedIndex < 0)
        {
            if (AbleToMove(diceNumber, data.turn))
            {
                data.match_state = MatchData.MatchState.selecting;
            }
            else if (diceNumber != 6 && data.diceIndex == data.dice.Count - 1)
            {
                NextTurn();
            }
        }
        else
        {
            int myHome = message.playerIndex * RoadLength;
            int lastPos = data.match_players[message.playerIndex].pieces[message.selectedIndex];
            int nextPos = NextPos(lastPos, diceNumber, myHome);
            Debug.Log("next pos : " + nextPos);
            if (AbleToMove(diceNumber, message.playerIndex, message.selectedIndex))
            {
                Debug.Log("areAbleToMove");
                OccupiedWith(nextPos, out int occupikedPlayerIndex, out int occupiedPieceIndex);
                if (occupikedPlayerIndex >= 0)
                {
                    data.match_players[occupikedPlayerIndex].pieces[occupiedPieceIndex] = 0;
                }
                data.match_players[message.playerIndex].pieces[message.selectedIndex] = nextPos;
                if (diceNumber != 6)
                {
                    NextTurn();
                }
                else
                {
                    data.match_state = MatchData.MatchState.rolling;
                }
            }
        }
        data.winnerIndex = CheckWin();
        return data;
    }

    /// <summary>
    /// Steps the turn cyclically past empty and offline seats, ending back at the start after four
    /// steps if no seat qualifies. It then deals fresh dice, clears the chosen die and sets the
    /// rolling state.
    /// </summary>
    void NextTurn()
    {
        for (int i = 0; i < 4; i++)
        {
            data.turn++;
            if (data.turn > 3)
            {
                data.turn = 0;
            }
            if (data.match_players[data.turn].type != MatchData.PlayerType.empty_user &&
            data.match_players[data.turn].type != MatchData.PlayerType.offline)
            {
                break;
            }
        }
        data.diceIndex = -1;
        ApplyNewDices(data.turn);
        data.match_state = MatchData.MatchState.rolling;
    }

    /// <summary>
    /// Three dice when all four pieces are at 0, otherwise one.
    /// </summary>
    private void ApplyNewDices(int playerIndex)
    {
        int count = 1;
        bool allHome = true;
        for (int i = 0; i < 4; i++)
        {
            if (data.match_players[playerIndex].pieces[i] != 0)
            {
                allHome = false;
            }
        }
        if (allHome)
        {
            count = 3;
        }
        data.dice.Clear();
        data.dice.AddRange(RollDice(count));
    }
    /// <summary>
    /// If the last requested die is a six, extra dice follow until a non-six, at most RoadLength
    /// more; for example, one die rolling 6, 6, 3 gives [6, 6, 3].
    /// </summary>
    public List<int> RollDice(int defaultDiceListLength)
    {
        List<int> dice = new List<int>();
        for (int count = 0; count < defaultDiceListLength; count++)
        {
            int diceNumber = UnityEngine.Random.Range(1, 7);
            dice.Add(diceNumber);
            if (count + 1 >= defaultDiceListLength && diceNumber == 6)
            {
                for (int i = 0; i < RoadLength; i++)
                {
                    diceNumber = UnityEngine.Random.Range(1, 7);
                    dice.Add(diceNumber);
                    if (diceNumber != 6)
                    {
                        break;
                    }
                }
            }
        }
        return dice;
    }
    /// <summary>
    /// Returns the target square, or currentPos when the move is impossible. From 0, only a six
    /// enters, landing on home + 1. On the track it counts the steps left before the seat's entry
    /// and wraps around the 40 squares when the die fits. Otherwise it overshoots into the finish
    /// lane of the seat whose turn it is, provided at most 4 steps remain. For example, seat 0 at
    /// 38 with a 5 has 2 steps left and reaches 40 + 3 = 43.
    /// </summary>
    public int NextPos(int currentPos, int dice, int home)
    {
        if (currentPos == 0)
        {
            if (dice == 6)
            {
                return home + 1;
            }
            else
            {
                return currentPos;
            }
        }
        if (currentPos < 41)
        {
            int newPos = currentPos - 1;
            int distanceTo = 0;
            if (newPos >= home)
            {
                distanceTo += 40 - newPos;
                distanceTo += home - 1;
            }
            else
            {
                distanceTo += home - newPos - 1;
            }
            Debug.Log("distanceTo finish : " + distanceTo);
            if (distanceTo >= dice)
            {

                newPos += dice;
                if (newPos >= 40)
                {
                    newPos -= 40;
                }
                return newPos + 1;
            }
            else
            {
                newPos = dice - distanceTo;
                if (newPos <= 4)
                {
                    newPos = 40 + (newPos + data.turn * 4);
                    return newPos;
                }
                else
                {
                    return currentPos;
                }
            }
        }
        // Lane slots 0 to 3 must stay below 4 after adding the die, so slot 3 needs an exact
        // count; for example, seat 1 at 45 with a 2 goes to slot 2, which is square 47.
        int newHomePos = currentPos - 41;
        newHomePos %= 4;
        newHomePos += dice;
        if (newHomePos < 4)
        {
            return 40 + (newHomePos + 1 + (data.turn * 4));
        }
        return currentPos;
    }
    /// <summary>
    /// Scans all sixteen pieces and reports -1, -1 if none is on the square; if several match, the
    /// last one scanned wins.
    /// </summary>
    public void OccupiedWith(int index, out int playerIndex, out int pieceIndex)
    {
        playerIndex = -1;
        pieceIndex = -1;
        for (int p = 0; p < 4; p++)
        {
            for (int pi = 0; pi < 4; pi++)
            {
                if (data.match_players[p].pieces[pi] == index)
                {
                    playerIndex = p;
                    pieceIndex = pi;
                }
            }
        }
    }

    /// <summary>
    /// Returns the lowest seat whose four pieces are all above 40, meaning in a finish lane, or -1
    /// if there is none.
    /// </summary>
    private int CheckWin()
    {
        for (int i = 0; i < 4; i++)
        {
            bool won = true;
            for (int j = 0; j < 4; j++)
            {
                if (data.match_players[i].pieces[j] <= 40)
                {
                    won = false;
                }
            }
            if (won)
            {
                return i;
            }
        }
        return -1;
    }

    private bool AbleToMove(int dice, int playerIndex)
    {
        bool canMove = false;
        for (int pieceIndex = 0; pieceIndex < 4; pieceIndex++)
        {
            if (AbleToMove(dice, playerIndex, pieceIndex))
            {
                canMove = true;
            }
        }
        return canMove;
    }

    /// <summary>
    /// A move is allowed only if the square changes and the target holds neither the mover's own
    /// piece nor another seat's piece standing on that seat's own entry square.
    /// </summary>
    public bool AbleToMove(int dice, int playerIndex, int pieceIndex)
    {
        int lastPos = data.match_players[playerIndex].pieces[pieceIndex];
        int newPos = NextPos(data.match_players[playerIndex].pieces[pieceIndex], dice, playerIndex * RoadLength);

        // Maps entry squares 1, 11, 21 and 31 to seats 0 to 3, and every other square to -1.
        int GetHomeIndexWithHomePos(int pos)
        {
            pos--;
            if (pos <= 30 && pos % RoadLength == 0)
            {
                return (pos / RoadLength);
            }
            return -1;
        }
        if (newPos != lastPos)
        {
            OccupiedWith(newPos, out int occupiedPlayerIndex, out int occupiedPieceIndex);
            if (occupiedPlayerIndex == playerIndex)
            {
                return false;
            }
            if (occupiedPlayerIndex >= 0 && GetHomeIndexWithHomePos(newPos) == occupiedPlayerIndex)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public void TimesUp()
    {

    }

    /// <summary>
    /// Sends the finish analytics event and, online, stops listening for server match data.
    /// </summary>
    public void TurnOfServer()
    {
        EndGame();
        if (onlineGame)
        {
            MultiplayerManager.Instance.OnMatchDataRecive -= ReciveMatchDataFromServer;
        }
    }

    /// <summary>
    /// Sends a design event named from the match type and robot count, and starts the duration
    /// clock.
    /// </summary>
    private void StartGameEvent()
    {
        string eventName = "Start" + MatchMaker.config.onlineMatchType.ToString() + ":";
   
        int robotCount = 0;
        for (int i = 0; i < 4; i++)
        {
            if (data.match_players[i].type == MatchData.PlayerType.robot)
            {
                robotCount++;
            }
        }
        eventName += $"robotCount{robotCount}";
        
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName);
        
        startTime = Time.time;
    }

    /// <summary>
    /// The finish event carries the winner index; when someone won, a second event prefixed full
    /// carries the seconds since StartGameEvent.
    /// </summary>
    public void EndGame()
    {
        string eventName = "Finish" + MatchMaker.config.onlineMatchType.ToString() + ":";
        int robotCount = 0;
        for (int i = 0; i < 4; i++)
        {
            if (data.match_players[i].type == MatchData.PlayerType.robot)
            {
                robotCount++;
            }
        }

        eventName += $"robotCount{robotCount}";
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, data.winnerIndex);
        if (data.winnerIndex >= 0)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("full" + eventName, Time.time - startTime);
        }
    }
}
