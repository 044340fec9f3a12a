/*
 * Keeps the per-player stats panels in step with match data, indexing the stats array by player
 * index. init fills every panel from the first state. In an online match it also animates the
 * local player's avatar in from the startStats position at double size, starting after one second
 * and lasting two. UpdateStats pushes each later state's players to their panels.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    public static PlayerStats Instance;
    [SerializeField] stats[] stats;
    [SerializeField] Transform startStats;
    private void Awake()
    {
        Instance = this;
    }
    public void init(MatchData data)
    {
        int myIndex = -1;

        for (int i = 0; i < data.match_players.Length; i++)
        {
            stats[i].init(data.match_players[i], i);
        }

        if (!LudoClient.instance.isLocalGame)
        {
            myIndex = LudoClient.instance.server.myIndex;
            var pos = stats[myIndex].avatar.transform.position;
            var scaleOriginal = stats[myIndex].avatar.transform.localScale;

            var profile = DOTween.Sequence();
            profile.AppendInterval(1);
            profile.Append(stats[myIndex].avatar.transform.DOMove(pos, 2).From(startStats.transform.position))
            .Join(stats[myIndex].avatar.transform.DOScale(scaleOriginal, 2).From(scaleOriginal * 2));
            profile.Play();
        }


    }
    public void UpdateStats(MatchData.Player[] players)
    {
        for (int i = 0; i < players.Length; i++)
        {
            stats[i].UpdateProfile(players[i]);
        }


    }
    public void ActivePlayer(int playerIndex,bool active){
        print("player index => "+playerIndex);
        stats[playerIndex].HoverPlayer(active);
    }
}
