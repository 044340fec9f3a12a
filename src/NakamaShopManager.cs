/*
 * Shop panel logic. Each time the panel is enabled it refreshes the shop catalog and the player's
 * inventory through MultiplayerManager, then shows the tab group. Buy and Equip send their request
 * as JsonUtility JSON to an RPC and show the loading indicator while waiting. They return the
 * parsed reply data, or throw a ServerException with BuyError or EquipError. Back hides this panel
 * and reopens the first menu.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class NakamaShopManager : MonoBehaviour
{
    public static int coin { get; private set; }

    public TabGroup tabGroup;

    public static NakamaShopManager Instance { get; private set; }

    public enum BuyResultType
    {
        Ok,
        CoinNotEnough,
        OtherError
    }

    /// <summary>
    /// The explicit numbers are what JsonUtility writes for these enums, so Dice goes out as 1.
    /// </summary>
    public enum ItemType
    {
        Dice = 1,
        PieceRing = 2,
        PieceMiddle = 3,
    }

    [Serializable]
    public class GetShopResult
    {
        public List<ShopItem> data;
    }  [Serializable]
    public class ShopItem
    {
        public int id;
        public string name;
        public int price ;
        public ItemType type;
    }


    [Serializable]
    public class GetInventoryResult
    {
        public int id;
        public ItemType type;
    }
    
    [Serializable]
    public class BuyRequest
    {
        public List<BuyItem> items;
        public BuyRequest(List<BuyItem> items)
        {
            this.items = items;
        }
    }
    
    [Serializable]
    public class BuyItem
    {
        public ItemType itemType;
        public int itemId;
    }
    
    [Serializable]
    public class BuyResult
    {
        public int new_coin;
        public BuyResultType result_type;
        public List<BuyItem> purchased_items;
    }
    
    
    [Serializable]
    public class EquipItem
    {
        public int id;
        public ItemType type;
    }






    #region !!!! api functions  !!!!

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Runs on every enable, so reopening the shop always refetches. GetItems and GetInventory wrap
    /// every failure as ServerException, so this catch sees their errors and turns the loading
    /// indicator off.
    /// </summary>
    private async void OnEnable()
    {
        try
        {
            Loading.Instance.ActiveLoading(true);
            
            await MultiplayerManager.Instance.GetItems();

            await MultiplayerManager.Instance.GetInventory();

            
            tabGroup.Show();

            Loading.Instance.ActiveLoading(false);
        }
        catch (ServerException e)
        {
            Loading.Instance.ActiveLoading(false);
            ErrorHandler.Instance.ShowError(e);
        }
    }

    public async Task<BuyResult> Buy(BuyRequest request)
    {
        try
        {
            Loading.Instance.ActiveLoading(true);

            var payload = JsonUtility.ToJson(request);
            var response = await Nakama.Helpers.NakamaManager.Instance.SendRPC("buy_item", payload);
            ServerResult<BuyResult> result = ServerResultConvertor.ConvertToServerResult<BuyResult>(response.Payload);
            
            // The indicator is turned off once the reply is parsed, before success is checked, so
            // a success-false reply also clears it.
            Loading.Instance.ActiveLoading(false);
            if (!result.success)
            {
                // A refusal from the server, such as not enough coins, arrives with success false
                // and becomes BuyError here.
                throw new Exception();

            }

            return result.data;
        }  
        catch (Exception)
        {
            throw new ServerException(ServerException.ErrorCode.BuyError, "خرید ناموفق بود");
        }
       
    }
    
    public async Task<EquipItem> Equip(EquipItem request)
    {
        try
        {
            Loading.Instance.ActiveLoading(true);

            var payload = JsonUtility.ToJson(request);
            var response = await Nakama.Helpers.NakamaManager.Instance.SendRPC("equip_item", payload);
            // The reply is parsed as the same EquipItem shape that was sent.
            ServerResult<EquipItem> result = ServerResultConvertor.ConvertToServerResult<EquipItem>(response.Payload);

            Loading.Instance.ActiveLoading(false);

            if (!result.success)
            {
                throw new Exception();

            }

            return result.data;
        }
        catch (Exception)
        {
            throw new ServerException(ServerException.ErrorCode.EquipError, "ثبت انتخاب ناموفق بود");
        }

    }

    public void Back()
    {
        // Expects a PanelScript on this same GameObject.
        GetComponent<PanelScript>().SetActive(false);
        MainMenuManager.Instance.firstMenu.SetActive(true);
    }
    #endregion
}
