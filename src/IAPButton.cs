/*
 * A coin-pack button. Start fills its labels from fields set in the inspector, and a click starts
 * the in-app purchase for its sku through IAPShopManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IAPButton : MonoBehaviour
{
    public string title;
    public int price;
    public int coin;
    
    public string sku;
    
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI coinText;
    public TextMeshProUGUI priceText;

    // Start is called before the first frame update
    void Start()
    {
        titleText.text = title;
        // The coin and price labels get a suffix appended after the number.
        coinText.text = coin.ToString() + " سکه ";
        priceText.text = price.ToString() + " تومان ";
    }

    public void Click()
    {
        // Only the sku is passed. The price and coin fields are used for display only.
        IAPShopManager.Instance.Buy(sku);
    }
}
