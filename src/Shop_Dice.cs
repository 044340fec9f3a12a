/*
 * The dice shop list. On Start it spawns one Dice_Content per dice skin and remembers which card
 * is equipped. It also tracks which card is being inspected, so only one spins at a time. While
 * the list scrolls, each model is shrunk as it nears the top or bottom marker. When the shop is
 * disabled, the spin stops and the scroll position and models are reset. Dice_Content calls back
 * through the static Instance for CanBuy, Equip and inspect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shop_Dice : MonoBehaviour
{
    #region Control

    public Dice_Content Content;

    public Transform contentPlaceHolder;

    [Header("Dice Smaler")]
    [SerializeField] private float Speed = default;
    /// <summary>
    /// Reference points for scroll scaling: models shrink with their distance to these markers, the
    /// top one when above y 0 and the bottom one otherwise.
    /// </summary>
    [SerializeField] private Transform endOfManitorUP = null;
    [SerializeField] private Transform endOfManitorBottom = null;
    public static Shop_Dice Instance { get; private set; }

    private List<Dice_Content> Contents = new List<Dice_Content>();
    /// <summary>
    /// The card last marked as equipped. Equip refreshes it when another card takes over.
    /// </summary>
    private Dice_Content CurrentEpuiped;
    /// <summary>
    /// The card whose model is rotating, or null when none is.
    /// </summary>
    private Dice_Content CurrentInspecting;
    private Vector2 BasePlaceHolderPos;
    #endregion

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // The starting scroll position, recorded once so OnDisable can restore it.
        BasePlaceHolderPos = contentPlaceHolder.GetComponent<RectTransform>().anchoredPosition;

        init();
    }

    public void init()
    {
        foreach (var item in MultiplayerManager.Instance.skins.dices)
        {
            var content = Instantiate(Content , contentPlaceHolder);
            content.init(item.id , item.content , item.price , item.name);
            Contents.Add(content);
        }

        // The equipped card is found by active_DiceId. It is null if no skin has that id, and
        // Equip checks for that.
        CurrentEpuiped = Contents.Find((p) => p.id == MultiplayerManager.Instance.playerData.active_DiceId);
    }

    public bool CanBuy(int cost)
    {
        // Checks only the locally stored coin count. A false result also shows a popup, so callers
        // need not show their own.
        if (MultiplayerManager.Instance.playerData.coin >= cost)
        {
            return true;
        }
        else
        {
            CustomPopUpManager.Instance.ShowPopUp("ناموفق", "سکه کافی برای خرید نداری؛ به کسی نگو ولی میتونی از فروشگاه سکه بخری", "ای بابا", "");
            return false;
        }
    }

    /// <summary>
    /// The caller must already have changed active_DiceId. The old card then rechecks as not
    /// equipped and the new card as equipped.
    /// </summary>
    public void Equip(Dice_Content content)
    {
        if (CurrentEpuiped != null)
        {
            CurrentEpuiped.CheckForEquiption();
        }

        content.CheckForEquiption();
        CurrentEpuiped = content;
    }

    /// <summary>
    /// Tapping the inspected card again stops it. Tapping a different card stops the current one,
    /// if any, and starts the new one, so at most one model rotates.
    /// </summary>
    public void inspect(Dice_Content content)
    {
        if (CurrentInspecting == content)
        {
            CurrentInspecting.Stop();
            CurrentInspecting = null;
        }
        else
        {
            if (CurrentInspecting != null)
            {
                CurrentInspecting.Stop();
                content.Rotate();
                CurrentInspecting = content;
            }
            else
            {
                content.Rotate(); 
                CurrentInspecting = content;
            }
        }
    }

    /// <summary>
    /// Called as the list scrolls; the scroll value itself is not used. Scale is distance to a
    /// marker times Speed, clamped between 0 and the original scale. Example: top marker at y 10,
    /// model at y 4, Speed 100 gives (10 − 4) × 100 = 600 on each axis, below the 1200 cap.
    /// </summary>
    public void OnValueChange(Vector2 scrol)
    {
        foreach (var item in Contents)
        {
            if (item.Content.transform.position.y >= 0)
            {
                float scale = endOfManitorUP.position.y - item.Content.transform.position.y;
                item.Content.transform.localScale = new Vector3(scale, scale, scale) * Speed;

                if (item.Content.transform.localScale.x < 0)
                {
                    // A negative scale means the model has passed the marker, so it is clamped to
                    // zero.
                    item.Content.transform.localScale = new Vector3(0, 0, 0);
                }
                else if (item.Content.transform.localScale.x > item.OriginalContentScale.x)
                {
                    item.Content.transform.localScale = item.OriginalContentScale;
                }
            }
            else
            {
                // Mirrors the upper branch for models below y 0, measuring the distance from the
                // bottom marker.
                float scale = item.Content.transform.position.y - endOfManitorBottom.position.y;
                item.Content.transform.localScale = new Vector3(scale, scale, scale) * Speed;

                if (item.Content.transform.localScale.x < 0)
                {
                    item.Content.transform.localScale = new Vector3(0, 0, 0);
                }
                else if (item.Content.transform.localScale.x > item.OriginalContentScale.x)
                {
                    item.Content.transform.localScale = item.OriginalContentScale;
                }
            }
        }
    }

    /// <summary>
    /// Stops any spin, restores the scroll position recorded in Start, and resets each card's
    /// rotation and scale, so the shop opens in the same state each time.
    /// </summary>
    private void OnDisable()
    {
        if (CurrentInspecting != null)
        {
            CurrentInspecting.Stop();
            CurrentInspecting = null;
        }
        contentPlaceHolder.GetComponent<RectTransform>().anchoredPosition = BasePlaceHolderPos;

        foreach (var item in Contents)
        {
            item.ResetDice();
        }
    }
}
