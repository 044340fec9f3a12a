/*
 * Asset created in the editor that holds the Nakama scheme, host, port and server key as
 * serialized fields. They are exposed only through read-only properties, so code cannot change
 * them at runtime.
 */
using UnityEngine;

namespace Nakama.Helpers
{
    [CreateAssetMenu(menuName = "Nakama/Connection data")]
    public class NakamaConnectionData : ScriptableObject
    {
        [SerializeField]
        private string scheme;
        public string Scheme { get { return this.scheme; } }

        [SerializeField]
        private string host;
        public string Host { get { return this.host; } }

        [SerializeField]
        private int port;
        public int Port { get { return this.port; } }

        [SerializeField]
        private string serverKey;
        public string ServerKey { get { return this.serverKey; } }
    }
}
