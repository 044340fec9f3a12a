/*
 * Shows the player's coin balance and keeps the stored coin count in step with it. A rise in coins
 * is handed to CoinManager to animate. Any other change is written straight to the label. Either
 * way, the label is then resized to fit its text.
 */
using System.Threading.Tasks;
using RTLTMPro;
using UnityEngine;

public class Balance : MonoBehaviour
{
    [SerializeField] private RTLTextMeshPro Amount = null;
    
    public static int clientCoin;

    public void UpdateBalance(int amount,Vector2 pos = default)
    {
        // The comparison uses the coin value stored before this call. For example, going from 100
        // to 150 runs AddCoin(100, 150, pos), while going from 150 to 100 sets the label to "100"
        // directly.
        if (MultiplayerManager.Instance.playerData.coin < amount)
        {
            CoinManager.instance.AddCoin(MultiplayerManager.Instance.playerData.coin, amount , pos);
        }
        else
        {
            Amount.text = amount.ToString();
            UpdateTextSize();
        }
        
        // This runs after both branches, so the stored coin always ends up equal to amount.
        MultiplayerManager.Instance.playerData.coin = amount;
    }

    /// <summary>
    /// Fetches the wallet from the server and passes its coins through the int overload, so the
    /// animate-or-set rule still applies.
    /// </summary>
    public async Task UpdateBalance()
    {
        var result = await MultiplayerManager.Instance.GetWallet();
        UpdateBalance(result.coins , new Vector2(0 , 0));
    }

    /// <summary>
    /// Changes only the label. The stored coin in playerData is left as it was.
    /// </summary>
    public void ExtendBalance(int amount)
    {
        Amount.text = amount.ToString();
        UpdateTextSize();
    }

    public void UpdateTextSize()
    {
        // Sets the RectTransform size to the text's preferred width and height so the layout fits
        // the current number.
        Amount.GetComponent<RectTransform>().sizeDelta = new Vector2(Amount.preferredWidth, Amount.preferredHeight);
    }
}
