/*
 * Request body for joining a room; it carries the code the player typed.
 */
using UnityEngine;
using Nakama;
using GameAnalyticsSDK;
using Nakama.TinyJson;
using Newtonsoft.Json;
using static MultiplayerManager;

namespace PlayWithFriend
{
    [System.Serializable]
    public class JoinRoomRequest
    {
        public string roomId;
    }
}
