/*
 * A ScriptableObject that holds the ids of the owned rings, middles and dice. InsertData rebuilds
 * all three lists from the server inventory result.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "SO/Inventory")]
public class Inventory : ScriptableObject
{
    public List<int> dices = new List<int>();
    public List<int> rings = new List<int>();
    public List<int> middles = new List<int>();
    
    /// <summary>
    /// All three lists are cleared first, so the result replaces the old contents instead of
    /// merging with them. An empty result leaves all three empty.
    /// </summary>
    public void InsertData(List<NakamaShopManager.GetInventoryResult> result)
    {
        rings.Clear();
        middles.Clear();
        dices.Clear();
        
        foreach (var item in result)
        {
            if (item.type == NakamaShopManager.ItemType.PieceRing)
            {
                rings.Add(item.id);
            }else if (item.type == NakamaShopManager.ItemType.PieceMiddle)
            {
                middles.Add(item.id);
            }
            else
            {
                // Any type that is neither PieceRing nor PieceMiddle is stored as a dice.
                dices.Add(item.id);
            }
        }
    }
}
