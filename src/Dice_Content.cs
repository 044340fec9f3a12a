/*
 * One dice card in the dice shop. init spawns the card's 3D model, records its starting transform,
 * and sets the price and equip visuals from the shared inventory and player data. Buy either
 * equips an owned dice or asks NakamaShopManager to buy it and then equips it. Equip confirms with
 * the server before updating the local active id and telling Shop_Dice to refresh the cards.
 * Shop_Dice drives Rotate, Stop and ResetDice while the player inspects cards and when the shop
 * closes.
 */
using System.Collections.Generic;
using DG.Tweening;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Dice_Content : MonoBehaviour
{
    #region Control

    [Header("Refrences")] 
    [SerializeField] private Transform ContentPlaceHolder = null;

    [SerializeField] private GameObject EquipText = null;
    [SerializeField] private GameObject ApplyButton = null;
    [Space]
        
    [Header("Texts")]
    [SerializeField] private RTLTextMeshPro PriceText = null;
    [SerializeField] private RTLTextMeshPro NameText = null;
    [Space]
        
    [Header("Background")]
    [SerializeField] private Image background = null;
    [SerializeField] private Sprite equipedSprite = null;
    [SerializeField] private Sprite unEquipedSprite = null;

    /// <summary>
    /// The spawned model instance. Shop_Dice rescales it while scrolling and tweens its rotation.
    /// </summary>
    [HideInInspector] public GameObject Content = null;
    [HideInInspector] public Vector3 OriginalContentPos;
    /// <summary>
    /// Captured after the 1200 scale is applied, so it holds 1200 on each axis. Shop_Dice's scroll
    /// scaling uses it as the upper limit.
    /// </summary>
    [HideInInspector] public Vector3 OriginalContentScale;
    [HideInInspector] public Quaternion OriginalContentRotate;

    [HideInInspector] public int id = 0;
    
    private int price = 0;
    #endregion
    /// <summary>
    /// The order matters: the model is created and scaled before the original transform is
    /// recorded. Then SetPrice and CheckForEquiption read the current inventory and the active dice
    /// id.
    /// </summary>
    public void init(int id , GameObject content ,int price , string name)
    {
        this.price = price;
        this.id = id;
        Content = Instantiate(content , ContentPlaceHolder);
        Content.transform.localScale = new Vector3(1200f, 1200f, 1200f);

        OriginalContentPos = Content.transform.position;
        OriginalContentScale = Content.transform.localScale;
        OriginalContentRotate = Content.transform.rotation;

        SetPrice();
        CheckForEquiption();

        NameText.text = name.ToString();
    }

    /// <summary>
    /// There are three label states. An owned dice shows the select text. An unowned dice shows the
    /// free text when its price is 0, or the number otherwise.
    /// </summary>
    public void SetPrice()
    {
        if (IsBuyed())
        {
            PriceText.text = "انتخاب";
        }
        else
        {
            if (price == 0)
            {
                PriceText.text = "رایگان";
            }
            else
            {
                PriceText.text = price.ToString();
            }
        }
    }
    
    /// <summary>
    /// Exactly one of ApplyButton and EquipText is shown, and the background sprite follows the
    /// same state.
    /// </summary>
    public void CheckForEquiption()
    {
        if (IsEquiped())
        {
            ApplyButton.SetActive(false);
            EquipText.SetActive(true);
            background.sprite = equipedSprite;
            
        }
        else
        {
            ApplyButton.SetActive(true);
            EquipText.SetActive(false);
            background.sprite = unEquipedSprite;
        }
    }
    
    public bool IsBuyed()
    {
        // Ownership is looked up by id in the shared inventory's dice list.
        return MultiplayerManager.Instance.inventory.dices.Contains(id);
    }

    /// <summary>
    /// An owned dice goes straight to Equip. Otherwise CanBuy first checks the local coin count; if
    /// it is too low, CanBuy shows its own popup and no request is sent.
    /// </summary>
    public async void Buy()
    {
        if (IsBuyed())
        {
            Equip();
        }
        else if (Shop_Dice.Instance.CanBuy(price))
        {
            try
            {
                List<NakamaShopManager.BuyItem> items = new List<NakamaShopManager.BuyItem>();
                items.Add(new NakamaShopManager.BuyItem() { itemId = id, itemType = NakamaShopManager.ItemType.Dice });
                
                var result = await NakamaShopManager.Instance.Buy(new NakamaShopManager.BuyRequest(items));
                switch (result.result_type)
                {
                    // The server's purchased ids are added to the inventory first, so SetPrice at
                    // the end sees the dice as owned. new_coin then updates the balance.
                    case NakamaShopManager.BuyResultType.Ok:
                        foreach (var item in result.purchased_items)
                        {
                            MultiplayerManager.Instance.inventory.dices.Add(item.itemId);
                        }
                        MainMenuManager.Instance.balance.UpdateBalance(result.new_coin);

                        Equip();
                        break;
                    case NakamaShopManager.BuyResultType.CoinNotEnough:
                        CustomPopUpManager.Instance.ShowPopUp("ناموفق", "سکه کافی برای خرید نداری؛ به کسی نگو ولی میتونی از فروشگاه سکه بخری", "ای بابا", "");
                        break;
                    case NakamaShopManager.BuyResultType.OtherError:
                        // Thrown inside the try, so the catch below shows it through ErrorHandler.
                        throw new ServerException(ServerException.ErrorCode.BuyError, "خرید ناموفق بود");
                }
                
            }
            catch (ServerException e)
            {
                ErrorHandler.Instance.ShowError(e);
            }
        }
        
        // In the owned branch, Equip is async void and not awaited, so this runs before the equip
        // finishes. In the purchase branch it runs after the server reply.
        SetPrice();
    }

    public bool IsEquiped()
    {
        return MultiplayerManager.Instance.playerData.active_DiceId == id;
    }

    /// <summary>
    /// The local active id and the card visuals change only after the server call returns. If it
    /// throws a ServerException, the error is shown and the local state stays as it was.
    /// </summary>
    public async void Equip()
    {
        try
        {
            await NakamaShopManager.Instance.Equip(new NakamaShopManager.EquipItem() { id = id, type = NakamaShopManager.ItemType.Dice });
            MultiplayerManager.Instance.playerData.active_DiceId = id;

            // This has to come after active_DiceId is updated, because Shop_Dice has the old and
            // new cards recheck IsEquiped.
            Shop_Dice.Instance.Equip(this);
        }
        catch (ServerException e)
        {
            ErrorHandler.Instance.ShowError(e);
        }
    }

    public void Rotate()
    {
        // Spins the model a relative 360 degrees on y every 2 seconds at a linear ease, looping
        // forever (-1), until Stop kills the tween.
        Content.transform.DORotate(new Vector3(0 , 360 , 0) , 2 , RotateMode.FastBeyond360).SetRelative(true).SetEase(Ease.Linear).SetLoops(-1);
    }

    public void Stop()
    {
        // Kills the tweens on the transform. The model keeps the angle it had reached until
        // ResetDice restores it.
        Content.transform.DOKill();
    }

    public void Inspect()
    {
        Shop_Dice.Instance.inspect(this);
    }

    public void ResetDice()
    {
        // Restores rotation and scale only; position is not restored.
        Content.transform.rotation = OriginalContentRotate;
        Content.transform.localScale = OriginalContentScale;
    }
}
