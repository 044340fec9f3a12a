// A second device for the online tests: the real NakamaClient signed in to the server stand-in with its own device id,
// kept off the engine's main thread.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Nakama;

public class Device
{
    readonly Client client = new Client("http", "127.0.0.1", Game.Server.Port, NakamaStandIn.StandInServer.ServerKey);
    readonly ISession session;
    readonly ISocket socket;
    IMatch match;
    /// <summary>
    /// Each match-state message that reaches this device's socket is appended here as its opcode
    /// and its payload decoded as UTF-8 text; Got searches it, and the concurrent queue lets the
    /// socket's callback add to it while the test reads.
    /// </summary>
    public readonly ConcurrentQueue<(long op, string data)> Received = new ConcurrentQueue<(long, string)>();

    public Device(string name, string deviceId = null)
    {
        // Without a deviceId a fresh Guid is used, so each such Device authenticates with a new
        // device id.
        session = Off(() => client.AuthenticateDeviceAsync(deviceId ?? Guid.NewGuid().ToString(), name));
        socket = Socket.From(client);
        // The handler is attached before the socket connects, so no match state that arrives after
        // connecting goes unrecorded.
        socket.ReceivedMatchState += s => Received.Enqueue((s.OpCode, Encoding.UTF8.GetString(s.State)));
        Off(async () => { await socket.ConnectAsync(session); return 0; });
    }

    /// <summary>
    /// Runs the async call on the thread pool and blocks on Result, so its awaits never resume on
    /// the calling thread; failures surface as an AggregateException.
    /// </summary>
    static T Off<T>(Func<Task<T>> call) => Task.Run(call).Result;

    public ServerResult<T> Rpc<T>(string id, string payload) =>
        ServerResultConvertor.ConvertToServerResult<T>(Off(() => client.RpcAsync(session, id, payload)).Payload);

    public void Join(string matchId) => match = Off(() => socket.JoinMatchAsync(matchId));

    /// <summary>
    /// Send and Leave read match.Id, so Join must have run first.
    /// </summary>
    public void Send(MultiplayerManager.OpCode op, string data) => Off(async () => { await socket.SendMatchStateAsync(match.Id, (long)op, data); return 0; });

    public void Leave() => Off(async () => { await socket.LeaveMatchAsync(match.Id); return 0; });

    /// <summary>
    /// With the default empty contains, any received message with this opcode matches, because
    /// every string contains "".
    /// </summary>
    public bool Got(MultiplayerManager.OpCode op, string contains = "") => Received.Any(m => m.op == (long)op && m.data.Contains(contains));
}
