/*
 * In-app purchases through the Bazaar Poolakey payment library. Start creates the payment client
 * and connects, retrying on failure. Buy runs the store purchase, sends the purchase token to the
 * server RPC "verify_payment", and on a successful reply consumes the purchase and reloads the
 * coin balance. Loading is shown for the length of Buy. Log writes progress to an optional
 * on-screen Text.
 */
using System;
using System.Threading.Tasks;
using Bazaar.Data;
using Bazaar.Poolakey;
using Bazaar.Poolakey.Data;
using Nakama;
using Nakama.Helpers;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class IAPShopManager : MonoBehaviour
{
    public static IAPShopManager Instance;
    
    private Payment payment;
    public Text consoleText;

    /// <summary>
    /// The limit on connect attempts. Each failure decrements it and a retry happens only while it
    /// is above 0. From 10, the tenth failure brings it to 0, so there are at most 10 attempts, 5
    /// seconds apart.
    /// </summary>
    private int counter = 10;
    
    // Start is called before the first frame update
    void Start()
    {
        Instance = this;

        // Builds the payment configuration with SecurityCheck.Disable() and creates the Payment
        // client that the other methods use.
        var config = new PaymentConfiguration(SecurityCheck.Disable());
        payment = new Payment(config);
        
        Log("Poolakey Plugin Version: " + payment.version);
        Connect();
    }

    private async void Connect()
    {
        // Connects with a null callback and reads the status from the awaited result instead.
        var result = await payment.Connect(null);

        Log(result.ToString());
        
        if (result.status != Status.Success)
        {
            counter--;
            if (counter > 0) 
            {
               await Task.Delay(5000);
               // Connect is async void, so the retry is not awaited. It starts a new chain, and
               // this call returns.
               Connect();
            }
        }
    }
    
    public async void Buy(string sku)
    {
        // Loading is turned off again at the end of each branch and in the catch.
        Loading.Instance.ActiveLoading(true);
        var result = await payment.Purchase(sku, SKUDetails.Type.inApp, null, null, "", null);
        
        // Breadcrumb string. Each step appends a marker, so the catch popup shows how far Buy got,
        // followed by the exception message.
        string log = "";
        
        Log(result.ToString());
        try{
            log += "1,";
            if (result.status == Status.Success)
            {
                log += "2,";
                // The validation body holds the app's package name, the sku and the store's
                // purchase token. The JSON keys come from the BuyValidation field names.
                string purchaseJson = JsonConvert.SerializeObject(new BuyValidation()
                {
                    packageName = Application.identifier,
                    productId = sku,
                    purchaseToken = result.data.purchaseToken
                });
            
                log += "2-1,";
                IApiRpc apiResult = await NakamaManager.Instance.SendRPC("verify_payment",purchaseJson);
            
                log += "2-2,";
                // The RPC payload is parsed as ServerResult<ServerResultIAP>. Only success and
                // message are read here.
                ServerResult<ServerResultIAP> RpcResult = ServerResultConvertor.ConvertToServerResult<ServerResultIAP>(apiResult.Payload);
                log += "2-3,";
            
                if (RpcResult.success)
                {
                    log += "3,";
                    // The success popup appears before consume and the balance refresh. Both are
                    // awaited while loading is still visible.
                    CustomPopUpManager.Instance.ShowPopUp("خرید موفق", "ممنون بابت خریدت \nمبارک باشه", "باشه", "", null, null);
                    await Consume(result.data);
                    await MainMenuManager.Instance.balance.UpdateBalance();
                    log += "4,";
                }
                else
                {
                    log += "5,";
                    // The server's message is appended directly after the fixed error text.
                    CustomPopUpManager.Instance.ShowPopUp("خطای خرید", "مشکلی سمت سرور وجود داره" + RpcResult.message, "باشه", "", null, null);
                }
                
                Loading.Instance.ActiveLoading(false);
            }
            else
            {
                log += "6,";
                CustomPopUpManager.Instance.ShowPopUp("خطای خرید", "مشکلی در ردخواست خرید بوجود آمده", "باشه", "", null, null);
                Loading.Instance.ActiveLoading(false);
            log += "7,";
            }
        }
        catch (Exception e)
        {
            Loading.Instance.ActiveLoading(false);
            CustomPopUpManager.Instance.ShowPopUp("error", log + e.Message, "ok", "");
        }
    }

    /// <summary>
    /// Consumes the purchase token with the store. A null purchaseInfo is only logged and skipped.
    /// </summary>
    private async Task Consume(PurchaseInfo purchaseInfo)
    {
        if (purchaseInfo == null) {
            Log("You must purchase an item pefore!");
            return;
        }

        // Your consuming
        var result = await payment.Consume(purchaseInfo.purchaseToken);
        Log(result.ToString());

        // if purchase is Successfull
        if (result.status == Status.Success) {
            Log("==" + purchaseInfo.productId);
            // Only on a successful consume is the passed object marked Consumed.
            purchaseInfo.purchaseState = PurchaseInfo.State.Consumed;
        }
    }

    private void OnApplicationQuit()
    {
        // Disconnects the payment client when the app quits.
        payment.Disconnect();
    }

    public void Log(string message)
    {
        // Logging is skipped when no consoleText is assigned.
        if (consoleText)
            consoleText.text += message + "\n";
    }

    [Serializable]
    class BuyValidation
    {
        public string packageName;
        public string productId;
        public string purchaseToken;
    }

    /// <summary>
    /// The shape of the data part of the verify_payment reply. Buy does not read any of these
    /// fields.
    /// </summary>
    public class ServerResultIAP
    {
        
        
        public int consumptionState;
        public int purchaseState;
        public String kind;
        public String developerPayload;
        public long purchaseTime;
        public String error;
        public String error_description;
        
    }
}
