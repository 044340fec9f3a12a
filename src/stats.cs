/*
 * One player's profile panel: name, piece skin, avatar and three health icons. init stores the
 * player index and applies the profile. UpdateProfile runs for each new state: it greys out lost
 * health, closes the match when the local player's health reaches zero, and clears the slot once
 * the player is an empty user.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class stats : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI Name;
    [SerializeField] GameObject nameGameObj;
    [SerializeField] Image middle, ring;
    public GameObject avatar;
    [SerializeField] GameObject healthGameObj;
    [SerializeField] Image[] healths;
    [SerializeField] Sprite deActiveHealth;
    [SerializeField] GameObject leaveObject;
    [SerializeField] GameObject shadow;
    int health = 3, playerIndex;
     
    public void init(MatchData.Player player, int Playerindex)
    {
        playerIndex = Playerindex;
        // UpdateProfile runs before the empty-user check, so empty slots are still removed from
        // the board and hidden.
        UpdateProfile(player);
     
    
        if (player.type == MatchData.PlayerType.empty_user)
        {
           
            return;
        }
        middle.sprite = MultiplayerManager.Instance.skins.GetMiddle(player.pieceSkin_middle);
        ring.sprite = MultiplayerManager.Instance.skins.GetRing(player.pieceSkin_ring);
        Name.text = player.player_name;
    }
    public void SetPlayerActive(bool yes)
    {
        // Online, a departed player's panel stays and only the leave marker appears; locally the
        // whole panel is hidden.
        if(!LudoClient.instance.isLocalGame){
            leaveObject.SetActive(!yes);
            return;
        }
        nameGameObj.SetActive(yes);
        avatar.gameObject.SetActive(yes);
        healthGameObj.SetActive(yes);
    }
    private void UpdateHealth(int health)
    {
        // Icons above the new health are greyed from the top, so health 1 replaces healths[2] and
        // healths[1]; none are re-enabled.
        for (int i = 3; i > health; i--)
        {
            healths[i - 1].sprite = deActiveHealth;
        }
        // The sound plays only on a drop from the stored value, which starts at 3.
        if (this.health > health)
        {
            BoardSoundEffectManager.PlayeEffect("health");
        }
        this.health = health;
    }
    public void UpdateProfile(MatchData.Player data)
    {
        UpdateHealth(data.health);

        if (data.health <= 0)
        {
            if (LudoClient.instance.server.myIndex == playerIndex)
            {
                LudoClient.instance.CloseMatch();
            }
        }
     

        if (data.type == MatchData.PlayerType.empty_user)
        {
            Board.instance.RemoveNonActivePlayer(playerIndex);
            SetPlayerActive(false);
        }

    }
    public void HoverPlayer(bool hover)
    {
        shadow.SetActive(!hover);
    }


}
