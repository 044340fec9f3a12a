/*
 * Checks sign-in and connection handling against a Nakama server. It covers the profile, wallet,
 * shop and inventory loaded at sign-in, the error and restart panels when no server is reachable
 * or the server stops, the developer panel with a second server and a custom id, and matchmaking
 * cancel and start. FreePort gives a port with nothing listening, which is how connection failures
 * are produced.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Nakama.Helpers;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    static int FreePort()
    {
        // Port 0 makes the OS pick a free loopback port. The listener stops right away, so a
        // client started on that port fails to connect until StartServer binds it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public void SignInLoadsProfileWalletShopAndInventory()
    {
        Game.Online();
        Assert.Equal(MultiplayerManager.State.mainMenuOnline, MultiplayerManager.Instance.state);
        Assert.NotNull(NakamaManager.Instance.Session.UserId);
        // A fresh account starts with 1000 coins and owns only ring 1 and dice 1.
        Assert.Equal(1000, GameAssets.PlayerData.coin);
        Assert.Equal(new[] { 1 }, GameAssets.Inventory.rings);
        Assert.Equal(new[] { 1 }, GameAssets.Inventory.dices);
        Assert.Equal(150, GameAssets.Skins.rings[3].price);
        Assert.Equal(0, GameAssets.Skins.middles[0].price);
        Assert.True(Game.Logged("get last match : "));
    }

    [Fact]
    public void ErrorPanelRetryAndRestartWhenTheServerStops()
    {
        int port = FreePort();
        // With nothing listening the client shows the error panel. A server is then started on the
        // same port, so Retry reaches the first menu.
        Game.Start(port);
        Game.Until(() => Game.Shows("Canvas/ErrorPanel"));
        Assert.Equal("ورود به سرور ناموفق بود", Game.Text("Canvas/ErrorPanel/Text"));
        var server = Game.StartServer(port);
        try
        {
            Game.Do("click Canvas/ErrorPanel/Retry");
            Game.Until(() => Game.Scene == 1 && Game.Shows("Canvas/FirstMenu"));
            // Task.Run with Wait blocks until the server has stopped, after which the client must
            // show the restart panel.
            Task.Run(server.StopAsync).Wait();
            Game.Until(() => Game.Shows("Canvas/RestartPanel"));
            Assert.Equal("ارتباط با سرور قطع شد", Game.Text("Canvas/RestartPanel/Text"));
            Game.Do("click Canvas/RestartPanel/Restart");
            Game.Until(() => Game.Scene == 0 && Game.Shows("Canvas/ErrorPanel"));
            // Restart returns to scene 0 with exactly one ServerObjects.
            Assert.Single(Object.FindObjectsOfType<ServerObjects>());
        }
        finally
        {
            // The finally block stops the server even if an assert failed, and it can run after
            // the stop above has already run.
            Task.Run(server.StopAsync).Wait();
        }
    }

    [Fact]
    public void DeveloperConnectionWithACustomId()
    {
        // The second connection reads its port from NAKAMA_PORT_2, which points at the shared test
        // server. The default start uses a free port and fails.
        System.Environment.SetEnvironmentVariable("NAKAMA_PORT_2", Game.Server.Port.ToString());
        Game.Start(FreePort());
        Game.Until(() => Game.Shows("Canvas/ErrorPanel"));
        Game.Do("click Canvas/Dev/Server1");
        Assert.Equal("Second", Commands.Find("Canvas/Dev/Server").GetComponent<UnityEngine.UI.Text>().text);
        Game.Do("click Canvas/Dev/ClearPrefs");
        // ClearPrefs deleted newPlayer, so GetInt returns the default -1.
        Assert.Equal(-1, PlayerPrefs.GetInt("newPlayer", -1));
        Game.Do("type Canvas/Dev/CustomId tester-custom-1");
        Game.Do("click Canvas/Dev/Connect");
        Game.Until(() => Game.Scene == 2);
        // The developer connect uses the Second connection data and signs in with the typed custom
        // id.
        Assert.Same(GameAssets.Second, NakamaManager.Instance.connectionData);
        Assert.NotNull(NakamaManager.Instance.Session.UserId);
    }

    [Fact]
    public void FindMatchCancelAndStartAgainstTheServersRobot()
    {
        Game.Online();
        Game.TakeDailyReward();
        Game.Do("click Canvas/FirstMenu/PlayOnline");
        Game.Do("click Canvas/OnlineMenu/MatchC");
        Game.Until(() => Game.Shows(Game.Popup));
        // MatchC is refused with a popup, and Cancel keeps the online menu.
        Assert.Equal("ناموفق", Game.Text(Game.Popup + "/Title"));
        Game.Do($"click {Game.Popup}/Cancel");
        Game.Do("click Canvas/OnlineMenu/MatchA");
        Game.Until(() => Game.Shows("Canvas/FindingMatch"));
        Assert.False(Game.Shows("Canvas/OnlineMenu"));
        Game.Do("click Canvas/FindingMatch/Cancel");
        // Cancelling the search closes FindingMatch, reopens the online menu and restores
        // mainMenuOnline.
        Game.Until(() => Game.Shows("Canvas/OnlineMenu") && !Game.Shows("Canvas/FindingMatch"));
        Assert.Equal(MultiplayerManager.State.mainMenuOnline, MultiplayerManager.Instance.state);
        Game.Do("click Canvas/OnlineMenu/MatchA");
        Game.Until(() => Game.Scene == 2 && LudoClient.instance && LudoClient.instance.state != LudoClient.State.wating, 30);
        Assert.False(LudoClient.instance.isLocalGame);
        // In a robot match seat 2 is the robot and seat 0 is the signed-in player.
        Assert.Equal(MatchData.PlayerType.robot, Game.Data.match_players[2].type);
        Assert.Equal(MultiplayerManager.Instance.GetPlayerID(), Game.Data.match_players[0].player_id);
        Assert.Equal(180, MatchMaker.config.winReward);
        var wallet = MultiplayerManager.Instance.GetWallet();
        Game.Until(() => wallet.IsCompleted);
        // The server wallet still reads 1000 coins once the match has started.
        Assert.Equal(1000, wallet.Result.coins);
    }
}
