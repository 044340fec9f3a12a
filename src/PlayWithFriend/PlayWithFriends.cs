/*
 * Drives the host-or-join screen. HostRoom asks the server for a new room and JoinRoomByCode joins
 * the typed code; each then hands a RoomData to the Room panel and hides the choice panel.
 * areYouHost is set before initRoom, because Room reads it through the static instance to decide
 * whether to show the start button. Enabling this object always returns to the choice panel.
 */
using TMPro;
using UnityEngine;
using static MultiplayerManager;

namespace PlayWithFriend
{
    public class PlayWithFriends : MonoBehaviour
    {
        static PlayWithFriends _Instance;
        public static PlayWithFriends instance
        {
            get
            {
                // The scene is searched only while the cached reference is missing or destroyed,
                // since Unity's object truth test treats destroyed objects as false.
                if (!_Instance)
                {
                    return _Instance = FindObjectOfType<PlayWithFriends>();
                }
                return _Instance;
            }
        }
        [SerializeField] private TMP_InputField roomCode;

        public Room room;
        public PanelScript hostOrJoin;

        public bool areYouHost;
        private void OnEnable()
        {



            room.gameObject.SetActive(false);
            hostOrJoin.gameObject.SetActive(true);



        }



        public async void JoinRoomByCode()
        {
            // Only ServerException is caught. Loading is switched off on both paths, so the
            // overlay does not stay up after a server error.
            try
            {
                Loading.Instance.ActiveLoading(true);
                var result = await MultiplayerManager.Instance.JoinRoom(new JoinRoomRequest()
                {
                    roomId = roomCode.text
                });
                areYouHost = false;
                // A joiner's room starts with an empty member list, so no slots are filled here.
                room.initRoom(new RoomData()
                {
                    roomCode = result.roomId,
                    members = new System.Collections.Generic.List<RoomMembers>()
                });
                roomCode.text = "";
                this.hostOrJoin.SetActive(false);
                Loading.Instance.ActiveLoading(false);

            }
            catch (ServerException e)
            {
                roomCode.text = "";
                Loading.Instance.ActiveLoading(false);
                ErrorHandler.Instance.ShowError(e);
            }
        }
        public async void HostRoom()
        {
            try
            {
                Loading.Instance.ActiveLoading(true);
                var result = await MultiplayerManager.Instance.CreateRoom();
                areYouHost = true;
                // The host is the only member at first and fills slot 0 with its display name and
                // active ring and middle ids.
                var members = new System.Collections.Generic.List<RoomMembers>()
                {
                    new RoomMembers(){ userName=MultiplayerManager.Instance.playerData.displayName, ringId=MultiplayerManager.Instance.playerData.active_RingId, middleId=MultiplayerManager.Instance.playerData.active_MiddleId }
                };
                room.initRoom(new RoomData()
                {
                    roomCode = result.roomId,
                    members = members
                });
                this.hostOrJoin.SetActive(false);
                Loading.Instance.ActiveLoading(false);
            }
            catch (ServerException e)
            {
                Loading.Instance.ActiveLoading(false);
                ErrorHandler.Instance.ShowError(e);
            }

        }




    }

    public class RoomData
    {
        public string roomCode;
        public System.Collections.Generic.List<RoomMembers> members;
    }

    public class RoomMembers
    {
        public string userName;
        public int ringId;
        public int middleId;
    }
}
