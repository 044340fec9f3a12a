/*
 * Runs a shop for piece skins with two horizontal carousels, one of ring skins and one of middle
 * skins, built from the loaded skin catalogue. Each carousel keeps a current index. Moving it
 * fades and resizes items, slides the strip, updates the preview images, then recomputes the price
 * and the apply button. The apply button either buys the unowned part of the selection through the
 * shop server and equips what was bought, or equips an already owned pair. UpdateTotalPrice must
 * run before UpdateApplyButton, because the button label and the buy or equip mode both come from
 * totalPrice.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using RTLTMPro;

public class Shop_Pieces : MonoBehaviour
{
    #region membears
    /// <summary>
    /// Preview images that show the sprites of the currently selected ring and middle.
    /// </summary>
    [SerializeField] Image ring;
    [SerializeField] Image middle;

    [Header("Item")]
    [SerializeField] Transform RingsPlaceHolder;
    [SerializeField] Transform MiddlesPlaceHolder;

    /// <summary>
    /// Template item that init clones once per skin; its width also sets the step between carousel
    /// positions.
    /// </summary>
    [SerializeField] PiecesContent content;

    [Header("Apply Button")]
    [SerializeField] RTLTextMeshPro ApplyButtonText;
    [SerializeField] GameObject ApplyButton;
    [SerializeField] GameObject ChoosenText;
    [SerializeField] Image coinIcon;

    [Header("Move")]
    [SerializeField] float moveDuration;
    [SerializeField] Vector2 activeItemSize;
    /// <summary>
    /// Item size read from the template in OnEnable; items that lose the selection shrink back to
    /// it.
    /// </summary>
    Vector2 nonActiveItemSize;

    /// <summary>
    /// Indexes into _Rings and _Middles for the selected items; every price, button and apply step
    /// reads these two.
    /// </summary>
    int current_ring_index;
    int current_middle_index;
    /// <summary>
    /// Coins needed for the selection: the sum of the prices of the selected ring and middle that
    /// are not yet owned.
    /// </summary>
    int totalPrice;


    /// <summary>
    /// Distance between neighbouring items, so strip x = -moveAmount * index puts that item in
    /// view.
    /// </summary>
    float moveAmount;
    /// <summary>
    /// Set by UpdateApplyButton and read by Apply to choose between buying and equipping.
    /// </summary>
    bool isAttemptingToBuy;
    #endregion

    #region Unity methods

    private void Awake()
    {
        // init must run first so the lists are filled before OnEnable calls Fetch. For example, a
        // template width of 200 with spacing 20 gives a moveAmount of 220, and index 3 puts the
        // strip at x = -660.
        init();

        moveAmount = content.gameObject.GetComponent<RectTransform>().sizeDelta.x;
        moveAmount += RingsPlaceHolder.GetComponent<HorizontalLayoutGroup>().spacing;
    }
    
    /// <summary>
    /// Runs each time the shop opens, so the selection resets to the equipped skins.
    /// </summary>
    private void OnEnable()
    {
        nonActiveItemSize = content.gameObject.GetComponent<RectTransform>().sizeDelta;
        Fetch();
    }


    #endregion

    #region Public methods
    /// <summary>
    /// Selects the items whose ids match the player's active ring and middle, highlights them and
    /// jumps each strip there without animation. Each block runs only when its list has items, but
    /// price and button updates read both lists.
    /// </summary>
    public void Fetch()
    {
        // The items browsed while the shop was last open go back to the non-active look.
        if (_Rings.Count > 0)
        {
            _Rings[current_ring_index].image.color = new Color(1, 1, 1, .5f);
            _Rings[current_ring_index].GetComponent<RectTransform>().sizeDelta = nonActiveItemSize;
        }
        if (_Middles.Count > 0)
        {
            _Middles[current_middle_index].image.color = new Color(1, 1, 1, .5f);
            _Middles[current_middle_index].GetComponent<RectTransform>().sizeDelta = nonActiveItemSize;
        }

        current_ring_index = _Rings.FindIndex(p => p.id == MultiplayerManager.Instance.playerData.active_RingId);
        current_middle_index = _Middles.FindIndex(p => p.id == MultiplayerManager.Instance.playerData.active_MiddleId);

        if(_Rings.Count > 0)
        {
            Switch(RingsPlaceHolder.GetComponent<RectTransform>(), -moveAmount * current_ring_index, () =>
            {
                _Rings[current_ring_index].image.color = Color.white;
                _Rings[current_ring_index].GetComponent<RectTransform>().sizeDelta = activeItemSize;
                ring.sprite = _Rings[current_ring_index].image.sprite;                
            }, true);

            UpdateTotalPrice();
            UpdateApplyButton();
        }

        if (_Middles.Count > 0)
        {
            Switch(MiddlesPlaceHolder.GetComponent<RectTransform>(), -moveAmount * current_middle_index, () =>
            {
                _Middles[current_middle_index].image.color = Color.white;
                _Middles[current_middle_index].GetComponent<RectTransform>().sizeDelta = activeItemSize;
                middle.sprite = _Middles[current_middle_index].image.sprite;
            }, true);

            UpdateTotalPrice();
            UpdateApplyButton();
        }
    }

    /// <summary>
    /// Any value other than "right" moves left, and at either end the method returns with nothing
    /// changed. The old item fades to half and shrinks while the new one fades in and grows over
    /// 0.2 s. Switch runs the preview and price update before the strip starts sliding.
    /// </summary>
    public void SwitchRing(string leftOrRight)
    {
        if (leftOrRight == "right")
        {
            if (current_ring_index == _Rings.Count - 1) return;
            _Rings[current_ring_index].image.DOFade(0.5f, 0.2f);
            _Rings[current_ring_index].GetComponent<RectTransform>().DOSizeDelta(nonActiveItemSize, 0.2f);
            current_ring_index++;
        }
        else
        {
            if (current_ring_index == 0) return;
            _Rings[current_ring_index].image.DOFade(0.5f, 0.2f);
            _Rings[current_ring_index].GetComponent<RectTransform>().DOSizeDelta(nonActiveItemSize, 0.2f);
            current_ring_index--;
        }

        _Rings[current_ring_index].image.DOFade(1f, 0.2f);
        _Rings[current_ring_index].GetComponent<RectTransform>().DOSizeDelta(activeItemSize, 0.2f);
        Switch(RingsPlaceHolder.GetComponent<RectTransform>(), -moveAmount * current_ring_index, () =>
        {
            ring.sprite = _Rings[current_ring_index].image.sprite;
            UpdateTotalPrice();
            UpdateApplyButton();
        }); 
    }
    /// <summary>
    /// Same steps as SwitchRing, applied to the middle carousel.
    /// </summary>
    public void SwitchMiddle(string leftOrRight)
    {
        if(leftOrRight == "right")
        {
            if (current_middle_index == _Middles.Count - 1) return;
            _Middles[current_middle_index].image.DOFade(0.5f, 0.2f);
            _Middles[current_middle_index].GetComponent<RectTransform>().DOSizeDelta(nonActiveItemSize, 0.2f);
            current_middle_index++;
        }
        else
        {
            if (current_middle_index == 0) return;
            _Middles[current_middle_index].image.DOFade(0.5f, 0.2f);
            _Middles[current_middle_index].GetComponent<RectTransform>().DOSizeDelta(nonActiveItemSize, 0.2f);
            current_middle_index--;
        }

        _Middles[current_middle_index].image.DOFade(1f, 0.2f);
        _Middles[current_middle_index].GetComponent<RectTransform>().DOSizeDelta(activeItemSize, 0.2f);
        Switch(MiddlesPlaceHolder.GetComponent<RectTransform>(), -moveAmount * current_middle_index, () =>
        {
            middle.sprite = _Middles[current_middle_index].image.sprite;
            UpdateTotalPrice();
            UpdateApplyButton();
        });
    }

    /// <summary>
    /// The task always runs at once, before any movement. When forced, the position is set directly
    /// and y becomes 0; otherwise only x tweens over moveDuration.
    /// </summary>
    private void Switch(RectTransform placeHolder, float amount, System.Action task, bool forced = false)
    {        
        task.Invoke();
        if (forced)
        {
            placeHolder.anchoredPosition = new Vector2(amount, 0);
            return;
        }
        placeHolder.DOAnchorPosX(amount, moveDuration);        
    } 

    /// <summary>
    /// For example, an unowned middle priced 50 with an owned ring gives 50, and an owned pair
    /// gives 0.
    /// </summary>
    public void UpdateTotalPrice()
    {
        totalPrice = 0;

        if(!_Middles[current_middle_index].IsBuyed())
            totalPrice += _Middles[current_middle_index].Price;

        if(!_Rings[current_ring_index].IsBuyed())
            totalPrice += _Rings[current_ring_index].Price;
    }

    /// <summary>
    /// Both elements are hidden first so only one shows. If anything is unowned, the buy label
    /// appears, or the free label without the coin icon when the price is 0. An owned and fully
    /// equipped pair shows only the chosen text. Otherwise the confirm label switches Apply to
    /// equipping.
    /// </summary>
    public void UpdateApplyButton()
    {
        ChoosenText.SetActive(false);
        ApplyButton.SetActive(false);

        if(!_Rings[current_ring_index].IsBuyed() || !_Middles[current_middle_index].IsBuyed())
        {
            if(totalPrice == 0)
            {
                coinIcon.enabled = false;
                ApplyButtonText.text = "رایگان";
            }
            else
            {
                coinIcon.enabled = true;
                ApplyButtonText.text = "خرید با " + totalPrice;
            }
            
            ApplyButton.SetActive(true);

            isAttemptingToBuy = true;
        }
        else
        {
            if (_Rings[current_ring_index].IsEquip() && _Middles[current_middle_index].IsEquip())
            {
                ChoosenText.SetActive(true);
                print("sag");
                return;
            }

            coinIcon.enabled = false;

            ApplyButton.SetActive(true);

            ApplyButtonText.text = "تایید";

            isAttemptingToBuy = false;
        }
    }

    public void Apply()
    {
        if (isAttemptingToBuy)
        {
            Buy(current_ring_index, current_middle_index);
        }
        else
        {
            Equip(_Rings[current_ring_index]);
            Equip(_Middles[current_middle_index]);
        }
    }

    #endregion

    #region Pravate methods
    /// <summary>
    /// The lists follow catalogue order, and the carousel indexes depend on that order.
    /// </summary>
    private void init()
    {
        foreach (LanlaVex.Ring r in MultiplayerManager.Instance.skins.rings)
        {
            PiecesContent item = Instantiate(content, RingsPlaceHolder);
            item.init(r.id, NakamaShopManager.ItemType.PieceRing,  r.sprite, r.price);
            _Rings.Add(item);
        }

        foreach (LanlaVex.Middle m in MultiplayerManager.Instance.skins.middles)
        {
            PiecesContent item = Instantiate(content, MiddlesPlaceHolder);
            item.init(m.id, NakamaShopManager.ItemType.PieceMiddle, m.sprite, m.price);
            _Middles.Add(item);
        }
    }


    private List<PiecesContent> _Rings = new List<PiecesContent>();
    private List<PiecesContent> _Middles = new List<PiecesContent>();


    #endregion

    #region Buy

    /// <summary>
    /// The local coin check runs first, yet the server can still answer CoinNotEnough. Only the
    /// unowned items of the selection are sent. On Ok, each purchased item is added to the
    /// inventory, marked owned and equipped, then the balance is set to the coin count the server
    /// returns.
    /// </summary>
    public async void Buy(int ring, int middle)
    {
        if(totalPrice <= MultiplayerManager.Instance.playerData.coin)
        {
            try
            {
                List<NakamaShopManager.BuyItem> buyItems = new List<NakamaShopManager.BuyItem>();

                if (!_Middles[middle].IsBuyed())
                    buyItems.Add(new NakamaShopManager.BuyItem() { itemId = _Middles[middle].id, itemType = NakamaShopManager.ItemType.PieceMiddle});

                if (!_Rings[ring].IsBuyed())
                    buyItems.Add(new NakamaShopManager.BuyItem() { itemId = _Rings[ring].id, itemType = NakamaShopManager.ItemType.PieceRing});

                NakamaShopManager.BuyRequest request = new NakamaShopManager.BuyRequest(buyItems);

                NakamaShopManager.BuyResult result = await NakamaShopManager.Instance.Buy(request);

                switch (result.result_type)
                {
                    case NakamaShopManager.BuyResultType.Ok:
                        foreach(NakamaShopManager.BuyItem item in result.purchased_items)
                        {
                            // Any item type other than ring is treated as a middle.
                            if(item.itemType == NakamaShopManager.ItemType.PieceRing)
                            {
                                MultiplayerManager.Instance.inventory.rings.Add(item.itemId);
                                PiecesContent boughtRing = _Rings.Find(p => p.id == item.itemId);
                                boughtRing.SetAsBuyed();
                                Equip(boughtRing);
                            }
                            else
                            {
                                MultiplayerManager.Instance.inventory.middles.Add(item.itemId);
                                PiecesContent boughtMiddle = _Middles.Find(p => p.id == item.itemId);
                                boughtMiddle.SetAsBuyed();
                                Equip(boughtMiddle);
                            }
                        }

                        MainMenuManager.Instance.balance.UpdateBalance(result.new_coin);
                        break;
                    case NakamaShopManager.BuyResultType.CoinNotEnough:
                        CustomPopUpManager.Instance.ShowPopUp("ناموفق", "سکه کافی برای خرید نداری؛ به کسی نگو ولی میتونی از فروشگاه سکه بخری", "ای بابا", "");
                        break;
                    case NakamaShopManager.BuyResultType.OtherError:
                        // Thrown so that the catch below reports it the same way as other server
                        // errors.
                        throw new ServerException(ServerException.ErrorCode.BuyError, "خرید ناموفق بود");
                }
            }
            catch(ServerException e)
            {
                ErrorHandler.Instance.ShowError(e);
                return;
            }
        }
        else
        {
            CustomPopUpManager.Instance.ShowPopUp("ناموفق", "سکه کافی برای خرید نداری؛ به کسی نگو ولی میتونی از فروشگاه سکه بخری", "ای بابا", "");
        }
    }

    /// <summary>
    /// Waits for SetAsEquiped so the refresh sees the new equip state. Apply starts two of these
    /// without waiting, so the refresh runs twice.
    /// </summary>
    public async void Equip(PiecesContent item)
    {
        await item.SetAsEquiped();

        UpdateTotalPrice();
        UpdateApplyButton();
    }
    #endregion
}
