/*
 * Fills one member slot in the room. init shows the name, looks up the ring and middle sprites in
 * the shared skins catalogue and tints the avatar by slot. RemoveThisPlayer hides the avatar and
 * name to empty the slot.
 */
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;

namespace PlayWithFriend
{
    public class Player : MonoBehaviour
    {
        [Header("Avatar")]
        [SerializeField] private Image ring;
        [SerializeField] private Image middle;
        [SerializeField] private Image avatar;
        [SerializeField] private Colors colors;
        [Space]
        [Header("Name")]
        [SerializeField] private RTLTextMeshPro userName;

        public void init(RoomMembers player,int colorIndex)
        {
            // This re-enables what RemoveThisPlayer hid, so a slot can be reused.
            avatar.gameObject.SetActive(true);
            userName.gameObject.SetActive(true);
            userName.text = player.userName;
            ring.sprite = MultiplayerManager.Instance.skins.GetRing(player.ringId);
            middle.sprite = MultiplayerManager.Instance.skins.GetMiddle(player.middleId);
            avatar.color = colors.GetNormalColor(colorIndex);
        }
        public void RemoveThisPlayer()
        {
            avatar.gameObject.SetActive(false);
            userName.gameObject.SetActive(false);
        }

        public void OnClick()
        {

        }

    }

}
