// Stand-in for a Nakama game server running the game's server-side module: device and custom
// authentication, RPCs over HTTP and the realtime socket (/ws) as NakamaClient 3.23.0 speaks them.
// Loopback only, state in memory.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace NakamaStandIn
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            string p = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("NAKAMA_PORT");
            var server = await StandInServer.StartAsync(string.IsNullOrEmpty(p) ? 7350 : int.Parse(p));
            Console.WriteLine($"Nakama stand-in listening on http://127.0.0.1:{server.Port} (server key {StandInServer.ServerKey})");
            await server.app.WaitForShutdownAsync();
            await server.StopAsync();
        }
    }

    public class StandInServer
    {
        public const string ServerKey = "defaultkey";
        internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        internal WebApplication app;
        internal readonly Game game = new Game();
        readonly ConcurrentDictionary<Conn, bool> conns = new ConcurrentDictionary<Conn, bool>();
        public int Port { get; private set; }

        public static async Task<StandInServer> StartAsync(int port)
        {
            var s = new StandInServer();
            var b = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            b.Logging.SetMinimumLevel(LogLevel.Warning);
            b.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            s.app = b.Build();
            s.app.UseWebSockets();
            s.app.MapPost("/v2/account/authenticate/device", ctx => s.Authenticate(ctx, "device"));
            s.app.MapPost("/v2/account/authenticate/custom", ctx => s.Authenticate(ctx, "custom"));
            s.app.MapPost("/v2/rpc/{id}", s.Rpc);
            s.app.Map("/ws", s.Socket);
            s.app.Lifetime.ApplicationStopping.Register(() => s.CloseAll().Wait(2000));
            await s.app.StartAsync();
            s.Port = new Uri(s.app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>()
                .Features.Get<IServerAddressesFeature>().Addresses.First()).Port;
            return s;
        }

        public async Task StopAsync()
        {
            await CloseAll();
            await app.StopAsync();
            await app.DisposeAsync();
            game.Dispose();
        }

        Task CloseAll() => Task.WhenAll(conns.Keys.Select(c => c.Close()));

        static Task Error(HttpContext ctx, int status, int code, string message)
        {
            ctx.Response.StatusCode = status;
            return ctx.Response.WriteAsJsonAsync(new JsonObject { ["error"] = message, ["code"] = code, ["message"] = message });
        }

        async Task Authenticate(HttpContext ctx, string kind)
        {
            string auth = ctx.Request.Headers.Authorization.ToString();
            if (auth != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(ServerKey + ":")))
            {
                await Error(ctx, 401, 16, "Server key invalid");
                return;
            }
            var body = await JsonNode.ParseAsync(ctx.Request.Body);
            string id = (string)body?["id"];
            if (id == null || id.Length < (kind == "device" ? 10 : 6) || id.Length > 128)
            {
                await Error(ctx, 400, 3, kind + " ID invalid, must be " + (kind == "device" ? 10 : 6) + "-128 bytes.");
                return;
            }
            bool create = ctx.Request.Query["create"] != "false";
            var acc = game.Login(kind + ":" + id, create, ctx.Request.Query["username"], out bool created);
            if (acc == null)
            {
                await Error(ctx, 404, 5, "User account not found.");
                return;
            }
            // Session tokens last a day and refresh tokens a week here, much longer than Nakama's
            // defaults of 60 seconds and one hour.
            await ctx.Response.WriteAsJsonAsync(new JsonObject
            {
                ["created"] = created, ["token"] = game.Token(acc, 86400), ["refresh_token"] = game.Token(acc, 604800)
            });
        }

        async Task Rpc(HttpContext ctx, string id)
        {
            var acc = game.Session(ctx.Request.Headers.Authorization.ToString().Replace("Bearer ", ""));
            if (acc == null)
            {
                await Error(ctx, 401, 16, "Auth token invalid");
                return;
            }
            string body = await new System.IO.StreamReader(ctx.Request.Body).ReadToEndAsync();
            string payload = string.IsNullOrWhiteSpace(body) ? "{}" : JsonSerializer.Deserialize<string>(body);
            JsonObject req;
            try { req = JsonNode.Parse(string.IsNullOrWhiteSpace(payload) ? "{}" : payload) as JsonObject ?? new JsonObject(); }
            catch (JsonException) { await Error(ctx, 400, 3, "Invalid payload"); return; }
            var result = game.Rpc(acc, id, req);
            if (result == null)
            {
                await Error(ctx, 404, 5, "RPC function not found");
                return;
            }
            await ctx.Response.WriteAsJsonAsync(new JsonObject { ["id"] = id, ["payload"] = result });
        }

        async Task Socket(HttpContext ctx)
        {
            // Only the token query value is read, so messages are always JSON. Nakama also speaks
            // protobuf when format=protobuf is requested.
            var acc = game.Session(ctx.Request.Query["token"]);
            if (!ctx.WebSockets.IsWebSocketRequest || acc == null)
            {
                ctx.Response.StatusCode = 401;
                return;
            }
            var conn = new Conn { Account = acc, Ws = await ctx.WebSockets.AcceptWebSocketAsync() };
            conns[conn] = true;
            conn.Writer = conn.WriteLoop();
            try
            {
                var buf = new byte[16384];
                var msg = new System.IO.MemoryStream();
                while (conn.Ws.State == WebSocketState.Open)
                {
                    var r = await conn.Ws.ReceiveAsync(buf, conn.Stop.Token);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    msg.Write(buf, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    string text = Encoding.UTF8.GetString(msg.ToArray());
                    msg.SetLength(0);
                    Handle(conn, text);
                }
            }
            catch (Exception e) when (e is WebSocketException || e is OperationCanceledException) { }
            finally
            {
                conns.TryRemove(conn, out _);
                game.Disconnected(conn);
                await conn.Close();
            }
        }

        void Handle(Conn conn, string text)
        {
            JsonObject env;
            try { env = JsonNode.Parse(text) as JsonObject; }
            catch (JsonException) { env = null; }
            string cid = (string)env?["cid"];
            var answer = new JsonObject();
            if (cid != null) answer["cid"] = cid;
            string kind = env?.Select(p => p.Key).FirstOrDefault(k => k != "cid");
            var body = kind == null ? null : env[kind] as JsonObject ?? new JsonObject();
            try
            {
                // Only ping, match_join, match_leave and match_data_send are served here. Other
                // envelopes that Nakama handles, such as rpc, channel_join or matchmaker_add, get
                // error 1 in this stub.
                switch (kind)
                {
                    case "ping": answer["pong"] = new JsonObject(); break;
                    case "match_join": game.Join(conn, (string)body["match_id"], answer); return;
                    case "match_leave": game.Leave(conn, (string)body["match_id"]); break;
                    case "match_data_send":
                        game.Data(conn, (string)body["match_id"], long.Parse(body["op_code"]?.ToString() ?? "0"),
                            body["data"] == null ? "" : Encoding.UTF8.GetString(Convert.FromBase64String((string)body["data"])));
                        if (cid == null) return;
                        break;
                    default: throw new RealtimeError(kind == null ? 2 : 1, kind == null ? "Missing or invalid payload" : "Unrecognized message");
                }
            }
            catch (Exception e)
            {
                answer["error"] = new JsonObject { ["code"] = e is RealtimeError r ? r.Code : 0, ["message"] = e.Message };
            }
            conn.Send(answer);
        }
    }

    class RealtimeError : Exception
    {
        public readonly int Code;
        public RealtimeError(int code, string message) : base(message) { Code = code; }
    }

    class Conn
    {
        public Account Account;
        public WebSocket Ws;
        public readonly string SessionId = Guid.NewGuid().ToString();
        public readonly CancellationTokenSource Stop = new CancellationTokenSource();
        public Task Writer;
        readonly Channel<string> outbox = Channel.CreateUnbounded<string>();

        public JsonObject Presence() => new JsonObject
        {
            ["user_id"] = Account.Id, ["session_id"] = SessionId, ["username"] = Account.Username, ["persistence"] = true
        };

        public void Send(JsonObject envelope) => outbox.Writer.TryWrite(envelope.ToJsonString());

        public async Task WriteLoop()
        {
            try
            {
                await foreach (var s in outbox.Reader.ReadAllAsync(Stop.Token))
                    await Ws.SendAsync(Encoding.UTF8.GetBytes(s), WebSocketMessageType.Text, true, Stop.Token);
            }
            catch (Exception e) when (e is WebSocketException || e is OperationCanceledException) { }
        }

        public async Task Close()
        {
            if (!outbox.Writer.TryComplete()) return;
            await Task.WhenAny(Writer, Task.Delay(1000));
            try
            {
                if (Ws.State == WebSocketState.Open || Ws.State == WebSocketState.CloseReceived)
                {
                    using var t = new CancellationTokenSource(1000);
                    await Ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", t.Token);
                }
            }
            catch (Exception) { }
            Stop.Cancel();
            Ws.Abort();
        }
    }
}
