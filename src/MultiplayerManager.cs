/*
 * Client side of the online game: it loads player data after a connect, asks the server over RPCs
 * for matches, rooms, shop data, news and rewards, and relays match messages both ways over the
 * socket. NakamaManager's connect and disconnect events drive the state, and every change is
 * announced through OnChecngeState with the old and new value. Joining a match stores it in match,
 * which each outgoing message targets until CloseMatch clears it. Incoming payloads are parsed by
 * op code into _matchData; a start or rejoin switches to Playing and loads scene 2, and later
 * updates go to OnMatchDataRecive.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using LanlaVex;
using Newtonsoft.Json;
using Nakama;
using Nakama.Helpers;
using Nakama.TinyJson;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = System.Random;

public class MultiplayerManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start, not Awake, so it stays null until this component's Start has run.
    /// </summary>
    public static MultiplayerManager Instance;

    #region state

    /// <summary>
    /// FindingMatchPanel reacts to entering and leaving lookingForGame, and the match handler uses
    /// Playing to tell a start from an update.
    /// </summary>
    public enum State
    {
        connecting,
        mainMenuOnline,
        tryingToConnectInMainMenu,
        MainMenuOfline,
        lookingForGame,
        Playing
    }

    private State _state;

    /// <summary>
    /// Subscribers are notified before _state changes, so inside a callback the getter still
    /// returns the previous state. The finally block assigns the new value even if the notify loop
    /// throws. Setting the same value again still calls every subscriber.
    /// </summary>
    public State state
    {
        get { return _state; }
        set
        {
            try
            {

                // Each subscriber is called on its own, so one that throws does not skip the rest.
                foreach (Action<State, State> subscriber in OnChecngeState?.GetInvocationList() ?? Array.Empty<Delegate>())
                {
                    try
                    {
                        subscriber(_state, value);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            finally
            {
             _state = value;
            }
        }
    }

    #endregion

    /// <summary>
    /// Each value is sent as the numeric op code of a match message, so the numbers must agree with
    /// the server. START, UPDATE, Message, Leave, ReJoin and LobyUpdate are handled on receipt;
    /// MOVE, CUSTOM, ReJoin, Leave, START and Start_Match_WithOutRobot are sent.
    /// </summary>
    public enum OpCode
    {
        START = 1,
        UPDATE = 2,
        Message = 3,
        MOVE = 4,
        REJECTED = 5,
        CUSTOM = 6,
        Leave = 7,
        ReJoin =8,
        Start_Match_WithOutRobot =9,
        LobyUpdate=10

    }

    public enum MatchType
    {
        a,
        b,
        c
    }

    /// <summary>
    /// Wrapper for match payloads; board holds the game state as parsed by JsonUtility.
    /// </summary>
    [Serializable]
    public class MatchState
    {
        public MatchData board;
    }

    [Serializable]
    public class Metadata
    {
        public List<Equipment> equipment;
        public int all_matches;
    }

    [Serializable]
    public class Equipment
    {
        public int id;
        public NakamaShopManager.ItemType type;
    }

    [Serializable]
    public class Wallet
    {
        public int coins;
    }

    [Serializable]
    public class Profile
    {
        public User user { get; set; }
        public int Wins { get; set; }
    }

    [Serializable]
    public class User
    {
        public string avatarUrl;
        public string timezone;
        public string userId;
        public string displayName;
        public int createTime;
        public Metadata metadata;
        public string langTag;
        public bool online;
        public int updateTime;
        public string username;
        public string location;
        public int edgeCount;
    }

    [Serializable]
    public class Reward
    {
        public int coinsReceived;
    }

    [Serializable]
    public class MessageData
    {
        public int playerIndex;
        public int message;
    }

    /// <summary>
    /// Serialized with Json.NET as the find_match payload. The enum is written as its number, so
    /// type b becomes {"type":1}.
    /// </summary>
    public struct FindMatchRequest
    {
        public MatchType type;
        public FindMatchRequest(MatchType type)
        {
            this.type = type;
        }
    }

    #region private veriable

    /// <summary>
    /// Null until the first START, UPDATE, Leave or ReJoin payload is parsed.
    /// </summary>
    private MatchState _matchData;
    /// <summary>
    /// The joined match that SendMatchMessage targets; it is set by every join and cleared by
    /// CloseMatch.
    /// </summary>
    IMatch match;

    /// <summary>
    /// InitGameData, UpdateDisplayName, GetInventory and GetItems write into these, so they must be
    /// non-null before those run.
    /// </summary>
    public PlayerData playerData;
    public Inventory inventory;
    public Skins skins;

    #endregion


    /// <summary>
    /// OnChecngeState gets (previous, new). OnMatchDataRecive gets boards from UPDATE while Playing
    /// and from Leave. OnLobbyDataRecive gets lobby payloads.
    /// </summary>
    public Action<State,State> OnChecngeState;
    public Action<MatchData> OnMatchDataRecive;
    public Action<LobbyData> OnLobbyDataRecive;

    private void Start()
    {
        print("START");
        Instance = this;
        NakamaManager.Instance.onConnected += Instance_onConnected;
        NakamaManager.Instance.onDisconnected += Disconnected;
    }

    /// <summary>
    /// This is async void, so every failure must be caught here. A ServerException goes to
    /// ErrorHandler unchanged; anything else is wrapped as OtherError with its message. The active
    /// scene decides what a connect means: 0 is the first start, 1 a reconnect in the menu and 2 a
    /// reconnect during a game.
    /// </summary>
    private async void Instance_onConnected()
    {
        try
        {

        
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            // Only the first-start path subscribes to match state, so a reconnect in scene 1 or 2
            // adds no second handler.
            NakamaManager.Instance.Socket.ReceivedMatchState += Socket_ReceivedMatchState;
            // Player data must load before the menu opens; a failure here skips the last-match
            // check and the scene change.
            await InitGameData();
           var lastMatch= await  GetLastMatch();
           // Success means an unfinished match exists. One popup callback rejoins it by id; the
           // other goes online to scene 1.
           if (lastMatch.success)
           {
               CustomPopUpManager.Instance.ShowPopUp("ادامه","یک بازی تمام نشده دارید \n میخوایهد ادامه دهید؟","بیخیال","آره",() => RejoinToMatch(lastMatch.data.matchId), ()=>
               {
                   state = State.mainMenuOnline;
                   SceneManager.LoadScene(1);
               });
           }
           else
           {
               state = State.mainMenuOnline;
               SceneManager.LoadScene(1);
           }
        }else if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            print("REconnected");
            state = State.mainMenuOnline;
        }else if (SceneManager.GetActiveScene().buildIndex == 2)
        {
            print("REconnected in game");
            state = State.Playing;

        }
        }
        catch (ServerException e)
        {
            Debug.LogException(e);
           ErrorHandler.Instance.ShowError(e);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            ErrorHandler.Instance.ShowError(new ServerException(ServerException.ErrorCode.OtherError, e.Message));
        }
    }

    public void Disconnected()
    {
        ErrorHandler.Instance.ShowError(new ServerException(ServerException.ErrorCode.ConnectionError,
            "ارتباط با سرور قطع شد"));
        // Subscribers receive the old state and tryingToConnectInMainMenu. If this happens while
        // looking for a game, FindingMatchPanel restores the menu.
        state = State.tryingToConnectInMainMenu;
    }
    
    
    /// <summary>
    /// Sends the type to find_match, joins the first returned match id and enters lookingForGame.
    /// The game starts later, when a START or UPDATE arrives. A failed RPC, a failed join or an
    /// empty matchIds array all end in the catch, which shows a popup and leaves the state
    /// unchanged.
    /// </summary>
    public async void MakeOrJoinMatch(MatchType matchType)
    {
        print("match making...");
        try
        {
            var payload = JsonConvert.SerializeObject(new FindMatchRequest(matchType));
            var response = await NakamaManager.Instance.SendRPC("find_match",payload);
            print(response.Payload);
            ServerResult<AvalableMatchResult> result = ServerResultConvertor.ConvertToServerResult<AvalableMatchResult>(response.Payload);
                

            var avalableMatchs = result.data;
            match = await NakamaManager.Instance.Socket.JoinMatchAsync(avalableMatchs.matchIds[0]);
            print(avalableMatchs.matchIds.Length);
            print(avalableMatchs.matchIds[0]);
            // Set only after the join succeeds, so the loading panel opens only for a match
            // actually joined.
            state = State.lookingForGame;
            print(match.Label);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            CustomPopUpManager.Instance.ShowPopUp("خطا", "مشکلی سمت سرور وجود دارد...","عجب","");
            print("Join match rejected : " + e.Message);
        }
    }

    /// <summary>
    /// Joins by id, then sends an empty ReJoin message. A ReJoin received while not Playing then
    /// starts the game through Socket_ReceivedMatchState.
    /// </summary>
    public async void RejoinToMatch(string matchId)
    {
        try
        {
            match = await NakamaManager.Instance.Socket.JoinMatchAsync(matchId);
            print(matchId);
            await SendMatchMessage("",OpCode.ReJoin);
        }
        catch (Exception e)
        {
            // The match may have ended meanwhile: say so and go on to the menu.
            Debug.LogException(e);
            CustomPopUpManager.Instance.ShowPopUp("خطا", "مشکلی سمت سرور وجود دارد...","عجب","");
            state = State.mainMenuOnline;
            SceneManager.LoadScene(1);
        }
    }

    /// <summary>
    /// Sets Playing before loading scene 2, so later UPDATE messages go to OnMatchDataRecive
    /// instead of restarting the game. Every slot in MatchMaker.config.playerType is marked active.
    /// </summary>
    public async void StartOnlineGame()
    {
        state = State.Playing;
        MatchMaker.config.onlineGame = true;
        
        for (int i = 0; i < MatchMaker.config.playerType.Length; ++i)
        {
            MatchMaker.config.playerType[i] = MatchData.PlayerType.active;
        }

        SceneManager.LoadScene(2);
        
    }


    /// <summary>
    /// On any failure the state still returns to mainMenuOnline, so FindingMatchPanel closes the
    /// loading panel. In that case match keeps its old value.
    /// </summary>
    public async void CancleMakeOrJoinMatch()
    {
        try
        {
            await CloseMatch();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            state = State.mainMenuOnline;
        }
    }

    /// <summary>
    /// The Leave message needs match.Id, so it is sent before leaving. Afterwards match is null,
    /// and any SendMatchMessage fails until another match is joined.
    /// </summary>
    public async Task CloseMatch()
    {
        await SendLeaveMessage();
        await NakamaManager.Instance.Socket.LeaveMatchAsync(match.Id);
        Debug.Log("Successfully left the match.");
        match = null;
        state = State.mainMenuOnline;
    }


    /// <summary>
    /// Returns the board of the last parsed payload; before any payload arrives, _matchData is null
    /// and this throws.
    /// </summary>
    public MatchData GetInitMatchData()
    {
        return _matchData.board;
    }

    public string GetPlayerID()
    {
        return NakamaManager.Instance.Session.UserId;
    }

    /// <summary>
    /// This is async void, so a failed send is not reported to the caller.
    /// </summary>
    public async void SendMoveMessage(MoveMessage message)
    {
        await SendMatchMessage(JsonUtility.ToJson(message), OpCode.MOVE);
        
    }

    public async Task  SendLeaveMessage()
    {
        await SendMatchMessage("", OpCode.Leave);
    }

   
    
    /// <summary>
    /// Dispatches on the numeric op code. Each handled payload is UTF-8 JSON parsed with
    /// JsonUtility. Exceptions are logged and then rethrown.
    /// </summary>
    private void Socket_ReceivedMatchState(Nakama.IMatchState matchState)
    {
        try { 
        
            switch ((OpCode)matchState.OpCode)
            {
                case OpCode.START:
                {
                    var json = Encoding.UTF8.GetString(matchState.State);
                    print(json);
                    _matchData = JsonUtility.FromJson<MatchState>(json);
                    StartOnlineGame();
                    break;
                }
                case OpCode.UPDATE:
                {
                    // While Playing, an UPDATE is a new board for listeners. Before that it acts
                    // as the start signal, like START.
                    if (state == State.Playing)
                    {
                        var json = Encoding.UTF8.GetString(matchState.State);
                        _matchData = JsonUtility.FromJson<MatchState>(json);
                        print(json);

                        OnMatchDataRecive(_matchData.board);

                    }
                    else
                    {
                        var json = Encoding.UTF8.GetString(matchState.State);
                        print(json);
                        _matchData = JsonUtility.FromJson<MatchState>(json);
                        StartOnlineGame();
                    }

                    break;
                }
               
                case OpCode.Message:
                {
                    var message = Encoding.UTF8.GetString(matchState.State);
                    print("message : "+message);

                    MessageData messageData = JsonUtility.FromJson<MessageData>(message);

                    // Chat is shown only when a chat box exists and the sender is someone else. A
                    // message with playerIndex 2 while myIndex is 2 is dropped.
                    if (Chatbox.Instance != null)
                    {
                        if (messageData.playerIndex != LudoClient.instance.server.myIndex)
                        {
                            Chatbox.ShowMessage(messageData.playerIndex,messageData.message);
                        }
                       
                    }
                    
                    break;
                }
                case OpCode.Leave:
                {
                    var json = Encoding.UTF8.GetString(matchState.State);
                    _matchData = JsonUtility.FromJson<MatchState>(json);
                    print(json);
                    OnMatchDataRecive(_matchData.board);
                    break;
                }
                case OpCode.ReJoin:
                {
                    // Starts the game only if not already Playing, so a repeated ReJoin does not
                    // reload scene 2.
                    if (state != State.Playing)
                    {
                        var json = Encoding.UTF8.GetString(matchState.State);
                        print(json);
                        _matchData = JsonUtility.FromJson<MatchState>(json);
                        StartOnlineGame();
                    }
                    break;

                }

                case OpCode.LobyUpdate:
                {
                    var json = Encoding.UTF8.GetString(matchState.State);
                    print(json);
                    // Lobby updates are optional; with no subscriber they are parsed and dropped.
                    OnLobbyDataRecive?.Invoke(JsonUtility.FromJson<LobbyData>(json));
                    break;
                }

                default:
                    print(matchState.OpCode);
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.LogError("Calcualte reciving had a problem");
            throw;
        }
    }

    /// <summary>
    /// Requires a joined match. The op code is sent as its number, so OpCode.MOVE goes out as 4.
    /// </summary>
    public async Task SendMatchMessage(string message, OpCode opCode)
    {
        await NakamaManager.Instance.Socket.SendMatchStateAsync(match.Id, (long) opCode, message);
    }
    public async void SendCustomData(MatchData custom)
    {
        await SendMatchMessage(JsonUtility.ToJson(custom),OpCode.CUSTOM);
    }

    /// <summary>
    /// The default sends Start_Match_WithOutRobot (9); passing false sends START (1).
    /// </summary>
    public async void SendForceStartGameMessage(bool disableRobot=true)
    {
        if (disableRobot)
        {
            await SendMatchMessage("", OpCode.Start_Match_WithOutRobot);
            
        }
        else
        {
            await SendMatchMessage("", OpCode.START);

        }
    }




    //Inventory
    public async Task InitGameData()
    {
        // Profile and wallet come first because playerData.init needs both, then shop items and
        // inventory. The first failing call stops the rest, and its ServerException reaches the
        // caller.
        try
        {
            var profile = await GetProfile();

            var wallet = await GetWallet();

            playerData.init(profile, wallet.coins);

            await GetItems();
            await GetInventory();
        }
        catch (ServerException e)
        {
            throw e;
        }

        
    }

    public async Task<ServerResult<LastMatch>> GetLastMatch()
    {
        // There is no catch here: RPC and parse failures propagate, and a reply with success false
        // is returned for the caller to check.
        var response = await NakamaManager.Instance.SendRPC("get_last_match", "{}");

        print("get last match : "+response.Payload);
        var result = ServerResultConvertor.ConvertToServerResult<LastMatch>(response.Payload);
        return result;
    }

    public async Task<Profile> GetProfile()
    {
        try
        {
            // Any failure, including parsing, becomes GetProfileError; result.data is returned as
            // parsed.
            var response = await NakamaManager.Instance.SendRPC("get_user", "{}");
            var result = ServerResultConvertor.ConvertToServerResult<Profile>(response.Payload);
            
            return result.data;
        }
        catch (Exception)
        {
            throw new ServerException(ServerException.ErrorCode.GetProfileError, "خطا در دریافت اطلاعات کاربر");
        }
    }

    public async Task<Wallet> GetWallet()
    {
        try
        {
            // Any failure becomes GetWalletError, with the same message text as the profile error.
            var response = await NakamaManager.Instance.SendRPC("get_wallet", "{}");
            var result = ServerResultConvertor.ConvertToServerResult<Wallet>(response.Payload);
            return result.data;
        }
        catch (Exception)
        {
            throw new ServerException(ServerException.ErrorCode.GetWalletError, "خطا در دریافت اطلاعات کاربر");
        }
    }

    //Get Items(Skins, Boards)
    public async Task GetItems()
    {
        try
        {
            var response = await NakamaManager.Instance.SendRPC("get_shop_data", "{}");
             ServerResult<List<NakamaShopManager.ShopItem>> result = ServerResultConvertor.ConvertToServerResult<List<NakamaShopManager.ShopItem>>(response.Payload);
            // A success-false reply is turned into an exception, so it ends as GetShopItemsError
            // just like a transport failure; GetInventory, GetLeaderboard, UpdateDisplayName,
            // GetNews, JoinRoom and CreateRoom do the same.
            if (!result.success)
            {
                throw new Exception();
            }

            // Writes through Instance, which is this same object once Start has run.
            MultiplayerManager.Instance.skins.InsertServerData(result.data);
        }
        catch (Exception)
        {
            throw new ServerException(ServerException.ErrorCode.GetShopItemsError, "خطا در دریافت اطلاعات");
        }
    }

    //GetInventory
    public async Task GetInventory()
    {
        try
        {
            var response = await NakamaManager.Instance.SendRPC("get_inventory", "{}");
            ServerResult<List<NakamaShopManager.GetInventoryResult>> result = ServerResultConvertor.ConvertToServerResult<List<NakamaShopManager.GetInventoryResult>>(response.Payload);
            if (!result.success)
            {
                throw new Exception();
            }

            inventory.InsertData(result.data);
        }
        catch (Exception)
        {
            throw new ServerException(ServerException.ErrorCode.GetInventoryError, "خطا در دریافت اطلاعات");
        }
    }

    //leaderboard
    public async Task<LeaderboardData> GetLeaderboard(string recordType)
    {
        try
        {
            // recordType is the RPC name itself, so the caller chooses which leaderboard RPC runs.
            var response = await NakamaManager.Instance.SendRPC(recordType, "{}");
            var result = ServerResultConvertor.ConvertToServerResult<LeaderboardData>(response.Payload);
            if (!result.success)
            {
                throw new Exception();
            }
            return result.data;
        }
        catch (Exception)
        {
            throw new ServerException(ServerException.ErrorCode.GetLeaderbord, "خطا در دریافت اطلاعات رده بندی");
        }
    }

    //change username
    public async Task UpdateDisplayName(UpdateNameRequest data)
    {
        try
        {
            var payload = JsonConvert.SerializeObject(data);
            var response = await NakamaManager.Instance.SendRPC("update_display_name", payload);
            // Parsed with Json.NET directly rather than ServerResultConvertor. On success the
            // returned name replaces playerData.displayName.
            var result = JsonConvert.DeserializeObject<UpdateNameResult>(response.Payload);
            if (!result.success)
            {
                throw new Exception();
            }

            playerData.displayName = result.data;
        }
        catch (Exception)
        {
            throw new ServerException(ServerException.ErrorCode.UpdateDisplayNameError, "تغییر نام ناموفق بود");
        }
    }

    public async Task<ServerResult<Reward>> ReciveDailyReward()
    {
        // There is no catch: callers handle exceptions and check success themselves.
        var response = await NakamaManager.Instance.SendRPC("daily_reward", "{}");
        ServerResult<Reward> result = ServerResultConvertor.ConvertToServerResult<Reward>(response.Payload);
        return result;
    }

    public async Task<List<MassageResult>> GetNews()
    {
        try
        {
            var response = await NakamaManager.Instance.SendRPC("get_news", "{}");
            var result = ServerResultConvertor.ConvertToServerResult<List<MassageResult>>(response.Payload);
            if (!result.success)
            {
                throw new Exception();
            }

            return result.data;
        }
        catch (Exception)
        {
            throw new ServerException(ServerException.ErrorCode.GetNews, "خطا در دریافت اخبار");
        }
    }


    // friend match
    public class FriendMatchResponse
    {
        public string roomId;
        public string matchId;
    }

    /// <summary>
    /// Sends the request to join_room, then joins the returned match so later sends target it. Any
    /// failure, including null data, becomes a JoinRoom error.
    /// </summary>
    public async Task<FriendMatchResponse> JoinRoom(PlayWithFriend.JoinRoomRequest request)
    {
        try
        {
            var payload = JsonConvert.SerializeObject(request);
            var response = await NakamaManager.Instance.SendRPC("join_room", payload);
            ServerResult<FriendMatchResponse> result =  ServerResultConvertor.ConvertToServerResult<FriendMatchResponse>(response.Payload);

            print(result.data.matchId);
            print(result.data.roomId);
            if (!result.success)
            {
                throw new Exception();
            }

            match = await NakamaManager.Instance.Socket.JoinMatchAsync(result.data.matchId);
                return result.data;
        }
        catch (Exception)
        {
            throw new ServerException(ServerException.ErrorCode.JoinRoom, "خطا در ملحق شدن به اتاق. \nاتاقی با این کد پیدا نشد");
        }

    }


    public async Task<FriendMatchResponse> CreateRoom()
    {
            
        try
        {
            
            var response = await NakamaManager.Instance.SendRPC("create_room", "{}");
            ServerResult<FriendMatchResponse> convertedResult =ServerResultConvertor.ConvertToServerResult<FriendMatchResponse>(response.Payload);
            
            if (!convertedResult.success)
            {
                throw new Exception();
            }
            // Joining the created match sets match, so the host can send messages in the room.
            match = await NakamaManager.Instance.Socket.JoinMatchAsync(convertedResult.data.matchId);

             return convertedResult.data;
        }
        catch (Exception)
        {
            throw new ServerException(ServerException.ErrorCode.CreateRoom, "خطا در ساخت اتاق لطفا دوباره امتحان کنید.");
        }
           
        
        
    }
    
    
    

    private void OnDisable()
    {
        // Removes the handlers added in Start.
        NakamaManager.Instance.onConnected -= Instance_onConnected;
        NakamaManager.Instance.onDisconnected -= Disconnected;
    }
}

/// <summary>
/// Reply of find_match; MakeOrJoinMatch uses only the first id.
/// </summary>
[Serializable]
  class AvalableMatchResult{

      public string[]  matchIds;

}
