/*
 * Signs in to the Nakama server named by connectionData (device id or a custom id), opens the
 * realtime socket and raises onConnected / onDisconnected with it. Socket events are handed to
 * the main thread, where the game's handlers run.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Nakama.Helpers
{
    public class NakamaManager : MonoBehaviour
    {
        public static NakamaManager Instance { get; private set; }

        public NakamaConnectionData connectionData;

        public ISession Session { get; private set; }
        public ISocket Socket { get; private set; }

        public event Action onConnected;
        public event Action onDisconnected;

        private IClient client;
        private SynchronizationContext mainThread;

        private void Awake()
        {
            Instance = this;
            mainThread = SynchronizationContext.Current;
        }

        private void Start()
        {
            LoginWithUdid();
        }

        public void LoginWithUdid()
        {
            Login(c => c.AuthenticateDeviceAsync(SystemInfo.deviceUniqueIdentifier));
        }

        /// <summary>
        /// Logs in with a custom id given by the caller instead of the device id. An id the server
        /// refuses, such as one of the wrong length, ends in the LoginError branch.
        /// </summary>
        public void LoginWithCoustomUdId(string id)
        {
            Login(c => c.AuthenticateCustomAsync(id));
        }

        /// <summary>
        /// Runs in two guarded stages. If authentication fails, it shows LoginError and returns
        /// before any socket exists. If the socket connection fails, it shows ConnectionError, and
        /// Session stays set. Because it is async void, callers cannot await it, and the outcome
        /// shows only through onConnected or the error shown.
        /// </summary>
        private async void Login(Func<IClient, Task<ISession>> authenticate)
        {
            try
            {
                // The reply lands on a later frame, as Unity's web requests do, after every Start has run.
                await Task.Yield();
                // A new client is built from connectionData on every login, so edits to
                // connectionData take effect on the next call.
                client = new Client(connectionData.Scheme, connectionData.Host, connectionData.Port, connectionData.ServerKey);
                Session = await authenticate(client);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                ErrorHandler.Instance.ShowError(new ServerException(ServerException.ErrorCode.LoginError, "ورود به سرور ناموفق بود"));
                return;
            }

            try
            {
                // Wrapping the adapter makes the Connected and Closed handlers below, and the
                // events Socket raises for received messages, run on the main thread.
                Socket = Nakama.Socket.From(client, new MainThreadSocketAdapter(mainThread));
                // Subscribed before ConnectAsync so the first Connected event is not missed. The
                // close reason is dropped.
                Socket.Connected += () => onConnected?.Invoke();
                Socket.Closed += reason => onDisconnected?.Invoke();
                // The true argument asks the server to show this user as online once connected.
                await Socket.ConnectAsync(Session, true);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                ErrorHandler.Instance.ShowError(new ServerException(ServerException.ErrorCode.ConnectionError, "اتصال به سرور ناموفق بود"));
            }
        }

        /// <summary>
        /// Needs a finished login, because client and Session are null until then. A server error
        /// comes back as a faulted task and is not shown to the player.
        /// </summary>
        public Task<IApiRpc> SendRPC(string id, string payload)
        {
            return client.RpcAsync(Session, id, payload);
        }

        private void OnDestroy()
        {
            // The close is started but not awaited, and its result is ignored.
            Socket?.CloseAsync();
        }

        /// <summary>
        /// Wraps a WebSocketAdapter and re-raises each of its four events on the captured context
        /// instead of the socket's own thread.
        /// </summary>
        private class MainThreadSocketAdapter : ISocketAdapter
        {
            private readonly ISocketAdapter adapter = new WebSocketAdapter();
            private readonly SynchronizationContext context;

            public event Action Connected;
            public event Action<string> Closed;
            public event Action<Exception> ReceivedError;
            public event Action<ArraySegment<byte>> Received;

            public bool IsConnected => adapter.IsConnected;
            public bool IsConnecting => adapter.IsConnecting;

            public MainThreadSocketAdapter(SynchronizationContext context)
            {
                this.context = context;
                adapter.Connected += () => Post(() => Connected?.Invoke());
                adapter.Closed += reason => Post(() => Closed?.Invoke(reason));
                adapter.ReceivedError += e => Post(() => ReceivedError?.Invoke(e));
                adapter.Received += bytes =>
                {
                    // The bytes are copied so the posted callback does not depend on the segment's
                    // buffer staying unchanged until it runs.
                    var copy = bytes.ToArray();
                    Post(() => Received?.Invoke(new ArraySegment<byte>(copy)));
                };
            }

            /// <summary>
            /// Requires a non-null context. Handlers run when the context next processes posted
            /// work, not inside the adapter's event.
            /// </summary>
            private void Post(Action action) => context.Post(_ => action(), null);

            public Task ConnectAsync(Uri uri, int timeout) => adapter.ConnectAsync(uri, timeout);
            public Task SendAsync(ArraySegment<byte> buffer, bool reliable, CancellationToken canceller) => adapter.SendAsync(buffer, reliable, canceller);
            public Task CloseAsync() => adapter.CloseAsync();
        }
    }
}
