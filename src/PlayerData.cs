/*
 * A ScriptableObject that holds the signed-in player's equipped item ids, coins, names and
 * win/loss counts. init rebuilds it from a server profile plus a separate wallet value.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "SO/PlayerData", fileName = "PlayerData")]
public class PlayerData : ScriptableObject
{
    /// <summary>
    /// 1 is the fallback id for each slot, used when no equipment is present or the equipment
    /// entry's id is 0.
    /// </summary>
    public int active_RingId = 1;
    public int active_MiddleId = 1;
    public int active_DiceId = 1;

    public int coin;
    public string userName;
    public string displayName;
    public int wins;
    public int loses;
    
    /// <summary>
    /// ResetData runs first, so fields the profile does not set return to defaults instead of
    /// keeping values from before.
    /// </summary>
    public void init(MultiplayerManager.Profile data, int walet)
    {
        ResetData();
        if (data.user.metadata.equipment != null)
        {
            // When several entries share a type, the last one wins. Types that are not listed are
            // ignored.
            foreach (var item in data.user.metadata.equipment)
            {
                switch (item.type)
                {
                    case NakamaShopManager.ItemType.PieceRing:
                        active_RingId = item.id == 0 ? 1 : item.id;
                        break;
                    case NakamaShopManager.ItemType.PieceMiddle:
                        active_MiddleId = item.id == 0 ? 1 : item.id;
                        break;
                    case NakamaShopManager.ItemType.Dice:
                        active_DiceId = item.id == 0 ? 1 : item.id;
                        break;
                }
            }
        }

        // Coins come from the walet argument, not from the profile.
        coin = walet;
        userName = data.user.username;
        displayName = data.user.displayName;
        wins = data.Wins;
        // Losses are derived: with all_matches 10 and Wins 4, loses becomes 6.
        loses = data.user.metadata.all_matches - wins;
    }

    private void ResetData()
    {
        active_RingId = 1;
        active_MiddleId = 1;
        active_DiceId = 1;
        coin = 0;
        userName = "";
        displayName = "";
        wins = 0;
        loses = 0;
    }
}
