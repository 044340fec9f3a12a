/*
 * Button handlers for starting or cancelling online matchmaking. When the player can afford the
 * cost, the match type, online flag and win reward go into MatchMaker.config before the join
 * request is sent; otherwise a popup is shown.
 */
using RTLTMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FindMatchBtn : MonoBehaviour
{
    [SerializeField] private MultiplayerManager.MatchType matchType;

    [SerializeField] private RTLTextMeshPro costText;
    public int cost;

    [SerializeField] private RTLTextMeshPro winPrizeText;
    public int prize;

    public void FindMatch()
    {
        // Equal coins are enough: a cost of 50 with 50 coins proceeds. No coins are deducted here.
        if (cost <= MultiplayerManager.Instance.playerData.coin)
        {
            MatchMaker.config.onlineMatchType = matchType;
            MatchMaker.config.onlineGame = true;
            MatchMaker.config.winReward = prize;
            MultiplayerManager.Instance.MakeOrJoinMatch(matchType);
        }
        else
        {
           CustomPopUpManager.Instance.ShowPopUp("ناموفق","سکه کافی نداری؛ به کسی نگو ولی میتونی از فروشگاه سکه بخری","ای بابا","");
        }
    }

    public void CancleFindingMatch()
    {
        MultiplayerManager.Instance.CancleMakeOrJoinMatch();
    }

   

}
