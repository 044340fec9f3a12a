/*
 * Runs the client side of a match by creating a LudoServer and turning each match state it reports
 * as JSON into board, dice, timer and stats updates. Player and robot moves go back to the server
 * as JSON. States are queued and animated one at a time, each chosen by comparing it with the last
 * committed state. Only when the queue empties does the client let the turn owner roll or pick a
 * piece.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LudoClient : MonoBehaviour
{
    /// <summary>
    /// wating holds input while states are animated; roling and selecting are set from match_state
    /// once the queue is empty.
    /// </summary>
    public enum State
    {
        wating,
        roling,
        selecting,
    }
    public static LudoClient _instance;
    /// <summary>
    /// Falls back to a scene search whenever the cached reference is unset, which OnDisable does.
    /// </summary>
    public static LudoClient instance
    {
        get
        {
            if (!_instance)
            {

                return _instance = FindObjectOfType<LudoClient>();
            }
            return _instance;

        }
    }

    public MatchData data;
    internal State state;
    bool gameStarted;
    /// <summary>
    /// True while a queued state is being animated; new states then only join the queue.
    /// </summary>
    bool applingResult;
    internal bool isLocalGame = true;
    public AIplayer ai;
    public LudoServer server;
    /// <summary>
    /// States not yet shown; index 0 is the one being animated and becomes data when its animation
    /// ends.
    /// </summary>
    List<MatchData> dataQueue = new List<MatchData>();
    [SerializeField] bool enablePrintLog = true;

    [SerializeField] Text LOG;
    public Action<State> onFinishApplyingData;
    private void Start()
    {
        DOTween.useSafeMode = false;
        var delay = DOTween.Sequence();
        delay.AppendInterval(.1f).OnComplete(() =>
        {
            StartGame();
        }).Play();
    }
    public void StartGame()
    {
        Debug.Log("Start game");

        isLocalGame = !MatchMaker.config.onlineGame;
        server = new LudoServer();
        // The handler is attached before the server starts, so states it reports from then on
        // reach ReciveData.
        server.onChangeMatchData += ReciveData;

        server.StartGame(!isLocalGame, MatchMaker.config.playerType);

    }
    public void SendMessage(MoveMessage msg)
    {

        var json = JsonUtility.ToJson(msg);
        print(json);
        server.ApplyMessage(json);


    }
    /// <summary>
    /// limitedApply_onlyProfile marks updates that patch names, player types and turn time instead
    /// of being queued. Any exception is logged and a popup offers a full restart.
    /// </summary>
    public void ReciveData(string dataJson, bool limitedApply_onlyProfile)
    {

        print("ReciveData");

        MatchData newDataFromServer;
        try
        {
            newDataFromServer = JsonUtility.FromJson<MatchData>(dataJson);
            // The first state builds the scene: pieces, board layout, an immediate placement of
            // all pieces, stats, dice skins and the turn timer.
            if (!gameStarted)
            {
                Board.instance.InitPieces(newDataFromServer);
                if (!isLocalGame)
                {
                    Board.instance.initBoard((int)MatchMaker.config.onlineMatchType);//one vs one /one vs three /two vs two
                }
                else
                {
                    Board.instance.initBoard(0);//local game
                                                //unavailable for multiplayerMatch
                }
                Board.instance.ApplyPos(newDataFromServer, newDataFromServer, () =>
                {
                }, true);

                PlayerStats.Instance.init(newDataFromServer);
                // One entry per player slot, -1 for an empty one, so dice skins stay aligned with
                // player indices.
                List<int> skinList = new List<int>();
                foreach (var item in newDataFromServer.match_players)
                {
                    if (item.type != MatchData.PlayerType.empty_user)
                    {
                        skinList.Add(item.diceSkin);
                    }
                    else
                    {
                        skinList.Add(-1);
                    }
                }
                Dice.instance.InitDice(skinList);
                gameStarted = true;

                Timer.Instance.StartTimer(newDataFromServer.turnTime, newDataFromServer.turn);
                if (!isLocalGame)
                {
                    // The first state is queued now and the queue is held for the wait, so updates
                    // that come meanwhile stay behind it, and profile updates reach it too.
                    applingResult = true;
                    dataQueue.Add(newDataFromServer);
                    var wait = DOTween.Sequence();
                    wait.AppendInterval(3);
                    wait.AppendCallback(() =>
                    {
                        applingResult = false;
                        // Index 0 is the first state added above, so only arrivals from the wait
                        // are kept. Clearing lets DataApplyerAgent put the first state back at the
                        // head, with the later ones appended behind it.
                        var later = dataQueue.GetRange(1, dataQueue.Count - 1);
                        dataQueue.Clear();
                        DataApplyerAgent(newDataFromServer, limitedApply_onlyProfile);
                        dataQueue.AddRange(later);
                    });
                    wait.Play();
                    return;
                }

            }

            DataApplyerAgent(newDataFromServer, limitedApply_onlyProfile);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            CustomPopUpManager.Instance.ShowPopUp("خطا",
            "خطایی رخ داد",
            "", "تلاش مجدد",
            () =>
            {
                GameRestarter.RestartComplatly();
            }, null);
        }


    }

    /// <summary>
    /// Profile-only updates go into the committed state and every queued one without touching the
    /// queue. Other states are appended, the previous committed state is added to the server logs,
    /// and animation starts if none is running.
    /// </summary>
    private void DataApplyerAgent(MatchData newDataFromServer, bool limitedApply_onlyProfile)
    {
        if (limitedApply_onlyProfile)
        {
            ApplyLimited(newDataFromServer, data);
            foreach (var item in dataQueue)
            {
                ApplyLimited(newDataFromServer, item);
            }
            PlayerStats.Instance.UpdateStats(newDataFromServer.match_players);
            return;
        }
        server.logs.Add(data);
        dataQueue.Add(newDataFromServer);
        if (!applingResult)
            StartApplyingData();

        // Animates the queue head against the committed state. Its callback commits the head,
        // drops it and calls this again until the queue is empty, so states show in arrival order.
        void StartApplyingData()
        {
            if (!gameStarted) return;
            applingResult = true;
            state = State.wating;
            Dice.instance.DisableButton();
            Dice.instance.SelectingState();

            Board.instance.ShowCurrentTurn(-1);
            bool forced = false;
            // A backlog of more than three states, for example four, passes forced down to the
            // board or dice animation; this is checked again for each head.
            if (dataQueue.Count > 3)
            {
                forced = true;
            }
            ApplyData(() =>
            {
                print("StartApplyingData");

                // data changes only here, after the animation, so ApplyData always compares the
                // last shown state with the next one.
                data = dataQueue[0];

                if (!isLocalGame)
                {
                    Timer.Instance.StartTimer(data.turnTime, data.turn);
                }
                PlayerStats.Instance.UpdateStats(data.match_players);

                Dice.instance.UpdateDice(data.turn);

                dataQueue.RemoveAt(0);



                if (dataQueue.Count > 0)
                {
                    print("Apply next");
                    StartApplyingData();


                }
                else
                {
                    applingResult = false;
                    // Input is only enabled once no state is left to show, so it always acts on
                    // the newest state.
                    state = data.match_state == MatchData.MatchState.rolling ? State.roling : State.selecting;

                    if (data.winnerIndex != -1)
                    {
                        print("GameOver");
                        GameOver.instance.init(data.winnerIndex);

                    }


                    Board.instance.ShowCurrentTurn(data.turn);
                    if (state == State.roling)
                    {

                        if (IsMyTurn())
                        {

                            Dice.instance.EnableButton();
                        }
                        Dice.instance.WaitForRollState();
                    }
                    else if (state == State.selecting)
                    {
                        // While a piece is being chosen the turn marker is hidden again, and
                        // movable pieces are highlighted only when this client may act.
                        Board.instance.ShowCurrentTurn(-1);
                        if (IsMyTurn())
                        {

                            Board.instance.SetForSelectable(data.dice[data.diceIndex], data.turn);
                        }
                        else
                        {
                            Board.instance.UnSetForSelectable(data.turn);
                        }
                    }
                    print("Finish ApplyingData");
                    if (isLocalGame)
                    {

                        // The robot's answer goes through SendMessage; the resulting state comes
                        // back through ReciveData and, on another robot turn, ends up here again.
                        if (data.match_players[data.turn].type == MatchData.PlayerType.robot)
                        {
                            ai.AICalculate(data, data.turn, (m) =>
                            {
                                SendMessage(m);
                            });
                        }


                    }
                    if (IsMyTurn())
                    {
                        onFinishApplyingData?.Invoke(state);
                    }
                }

            }, forced);


        }
    }

    /// <summary>
    /// Picks the animation for the queue head by comparing it with the committed state. With an
    /// empty queue or no committed state it returns without calling onComplated.
    /// </summary>
    void ApplyData(Action onComplated, bool forced = false)
    {
        if (dataQueue.Count == 0)
        {
            Debug.LogError("queue is empty");
            return;
        }
        var data = this.data;
        var newerData = dataQueue[0];
        Debug.Log("new data = " + newerData.turn + "_last data = " + data.turn);

        print("board appling");
        if (data == null)
        {
            return;
        }

        bool hasMove = false;
        // Assumes four players with four pieces each; any changed piece position counts as a move.
        for (int playerIndex = 0; playerIndex < 4; playerIndex++)
        {
            for (int pieceIndex = 0; pieceIndex < 4; pieceIndex++)
            {
                if (data.match_players[playerIndex].pieces[pieceIndex] != newerData.match_players[playerIndex].pieces[pieceIndex])
                {
                    hasMove = true;
                }
            }
        }

        if (hasMove)//there is a move
        {
            print("have A move");
            Board.instance.ApplyPos(data, newerData, onComplated, forced);
            return;
        }
        else if (newerData.diceIndex != data.diceIndex && newerData.turn == data.turn)//is rolling
        {
            // The same player with a new dice index means a roll, shown by the dice animation.
            print("rolling dice");
            RoleDiceVisual(newerData.dice[newerData.diceIndex], onComplated, forced);
            return;
        }
        else if (newerData.turn != data.turn && newerData.match_state == MatchData.MatchState.rolling && data.match_state == MatchData.MatchState.rolling && data.match_players[data.turn].health == newerData.match_players[data.turn].health && data.dice.Count > 0)// back to last player
        {
            // The turn passed while both states are rolling, with the previous player's health
            // unchanged and a die recorded. That player's last die is animated before the turn
            // moves on.
            print("false rolling");

            RoleDiceVisual(data.dice[data.dice.Count - 1], onComplated, forced);
            return;
        }


        print("anything else");
        Board.instance.ApplyPos(data, newerData, onComplated, forced);

    }
    /// <summary>
    /// Only names and player types for four slots plus turnTime are copied; positions, dice and
    /// turn stay as they were.
    /// </summary>
    void ApplyLimited(MatchData input, MatchData targetData)
    {
        for (int i = 0; i < 4; i++)
        {
            targetData.match_players[i].player_name = input.match_players[i].player_name;
            targetData.match_players[i].type = input.match_players[i].type;
        }
        targetData.turnTime = input.turnTime;

    }
    public void RequestRoll()
    {
        if (state == State.roling && IsMyTurn())
        {
            Tutorial.Instance.StopGuiding();

            print("roll request accepted");

            // diceIndex + 1 with no selected piece is the roll request form, the same one the AI
            // sends.
            MoveMessage msg = new MoveMessage();
            msg.playerIndex = data.turn;
            msg.diceIndex = data.diceIndex + 1;
            msg.selectedIndex = -1;

            SendMessage(msg);
        }
        else
        {
            print("roll request rejected");
        }
    }

    public void SelectPiece(Vector2 touch)
    {
        if (state != State.selecting) return;

        MoveMessage msg = new MoveMessage();

        msg.playerIndex = data.turn;
        msg.selectedIndex = Board.instance.GetNearestPieceIndex(data.turn, touch);
        msg.diceIndex = data.diceIndex;

        // Nothing is sent if no piece is near the touch or the server says it cannot move with the
        // current die; highlights then remain.
        if (msg.selectedIndex != -1)
            if (server.AbleToMove(data.dice[data.diceIndex], data.turn, msg.selectedIndex))
            {
                SendMessage(msg);
                Board.instance.UnSetForSelectable(data.turn);
                Tutorial.Instance.StopGuiding();

            }
    }
    public bool IsMyTurn()
    {
        bool isMyTurn = false;
        // Online, only the seat the server assigned this client counts; locally, every non-robot
        // player is played from this device.
        if (!isLocalGame && (data.turn == server.myIndex))
        {
            isMyTurn = true;
        }
        if (isLocalGame && data.match_players[data.turn].type != MatchData.PlayerType.robot)
        {
            isMyTurn = true;
        }
        return isMyTurn;
    }
    /// <summary>
    /// Dont call this methode if you want to resrart or some thing else , cause this will restart all of game services
    /// </summary>
    public async void CloseMatch()
    {
        if (!isLocalGame) //send Notification
        {
            try
            {
                MultiplayerManager.Instance.CloseMatch();

            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
        state = State.wating;
        gameStarted = false;

        Door.mainLoading.CloseDoor(() =>
        {
            SceneManager.LoadSceneAsync(1);

        });
    }
    void RoleDiceVisual(int dice, Action onComplated, bool fourced)
    {

        Dice.instance.DoRoll(dice, onComplated, fourced);

    }
    void print(string text)
    {
        if (enablePrintLog)
            Debug.Log(text);
    }
    private void OnDisable()
    {
        print("On disable");
        server.TurnOfServer();
        server.onChangeMatchData -= ReciveData;
        // Clearing the static reference makes the next access search the scene again. Killing all
        // tweens stops pending callbacks such as the delayed start and the three-second wait.
        _instance = null;
        this.onFinishApplyingData = null;
        DOTween.KillAll();
    }



}
/// <summary>
/// selectedIndex -1 marks a roll request; otherwise it names the piece of playerIndex to move with
/// dice[diceIndex].
/// </summary>
[Serializable]
public class MoveMessage
{
    public int diceIndex;
    public int selectedIndex;
    public int playerIndex;
}
