/*
 * Shows a hosted or joined room. initRoom fills one Player slot per member by index, shows the
 * start button only to the host and subscribes to lobby updates. Close empties every slot,
 * returns to the choice panel and unsubscribes, and it also runs on disable.
 */
using UnityEngine;
using DG.Tweening;
using RTLTMPro;
using TMPro;
using Newtonsoft.Json;
namespace PlayWithFriend
{
    public class Room : MonoBehaviour
    {

        [SerializeField] private RTLTextMeshPro roomCode;
        [SerializeField] private GameObject startGameBtn;
        public System.Collections.Generic.List<Player> players;

        public void initRoom(RoomData data)
        {

            this.GetComponent<PanelScript>().SetActive(true);
            roomCode.text = "کد اتاق :" + data.roomCode;
            // Members map to slots by position, so there must be at least as many Player slots as
            // members.
            for (int i = 0; i < data.members.Count; i++)
            {
                players[i].init(data.members[i],i);
            }
            if (PlayWithFriends.instance.areYouHost)
            {
                startGameBtn.SetActive(true);
            }
            else
            {
                startGameBtn.SetActive(false);
            }

            MultiplayerManager.Instance.OnLobbyDataRecive += OnLobbyDataRecive;
        }

        public void Close()
        {
            PlayWithFriends.instance.hostOrJoin.SetActive(true);
            foreach (var item in players)
            {
                item.RemoveThisPlayer();
            }
            this.GetComponent<PanelScript>().SetActive(false);
            MultiplayerManager.Instance.OnLobbyDataRecive -= OnLobbyDataRecive;
        }



        public void OnLobbyDataRecive(LobbyData data)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (i < data.presences_names.Length)
                {
                    players[i].init(new RoomMembers() { userName = data.presences_names[i], ringId = 1, middleId = 1 }, i);
                }
                else
                {
                    players[i].RemoveThisPlayer();
                }
            }
        }
        private void OnDisable()
        {
            Close();

        }

        public void StartGame()
        {
            MultiplayerManager.Instance.SendForceStartGameMessage(true);

        }


    }
}
