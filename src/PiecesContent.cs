/*
 * A shop card for a piece ring or piece middle. init sets the sprite and price and hides the price
 * when the item is owned or free. IsBuyed and IsEquip read the shared inventory and player data
 * for the card's type. SetAsEquiped asks the server to equip the item and stores the returned id
 * in the matching active slot.
 */
using System.Threading.Tasks;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class PiecesContent : MonoBehaviour
{
    public Image image;
    
    public RTLTextMeshPro PriceText;

    [SerializeField] private GameObject PricePlaceHolder;
    
    [HideInInspector]
    public int Price;
    
    public int id;
    private NakamaShopManager.ItemType type;
    
    /// <summary>
    /// Hides the price placeholder when the item is owned or costs 0. The price text is still set
    /// either way.
    /// </summary>
    public void init(int id , NakamaShopManager.ItemType type , Sprite sprite ,int price)
    {
        this.type = type;
        this.id = id;
        image.sprite = sprite;
        Price = price;
        PriceText.text = Price.ToString();

        if (IsBuyed() || Price == 0)
        {
            PricePlaceHolder.SetActive(false);
        }
    }

    /// <summary>
    /// Any type other than PieceRing is checked against the middles list.
    /// </summary>
    public bool IsBuyed()
    {
        if (type == NakamaShopManager.ItemType.PieceRing)
        {
            return MultiplayerManager.Instance.inventory.rings.Contains(id);
        }
        else
        {
            return MultiplayerManager.Instance.inventory.middles.Contains(id);
        }
    }

    public void SetAsBuyed()
    {
        PricePlaceHolder.SetActive(false);
    }

    /// <summary>
    /// The same split as IsBuyed: PieceRing compares active_RingId, and any other type compares
    /// active_MiddleId.
    /// </summary>
    public bool IsEquip()
    {
        if(type == NakamaShopManager.ItemType.PieceRing)
        {
            return MultiplayerManager.Instance.playerData.active_RingId == id;
        }
        else
        {
            return MultiplayerManager.Instance.playerData.active_MiddleId == id;
        }
    }

    /// <summary>
    /// Returns at once if the item is already equipped, so no request is sent.
    /// </summary>
    public async Task SetAsEquiped()
    {
        if (IsEquip())
        {
            return;
        }
        try
        {
            var result = await NakamaShopManager.Instance.Equip(new NakamaShopManager.EquipItem() { id = id, type = type });
            // The slot is chosen by the type in the server's reply, and it is given the id from
            // the reply, not this card's fields.
            if (result.type == NakamaShopManager.ItemType.PieceRing)
            {
                MultiplayerManager.Instance.playerData.active_RingId = result.id;
            }
            else
            {
                MultiplayerManager.Instance.playerData.active_MiddleId = result.id;
            }
        }
        catch (ServerException e)
        {
            // On a ServerException the error is shown and both active ids keep their previous
            // values.
            ErrorHandler.Instance.ShowError(e);
        }
    }
}
