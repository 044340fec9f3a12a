/*
 * One tab of a TabGroup. Pointer enter, exit and click are passed to the group, which sets sprites
 * and pages and calls Select or DeSelect back to fire the inspector events. ScaleUp and ScaleDown
 * tween this object's size around a base size captured in Awake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public TabGroup TabGroup;
    public Image backGround;
    public RectTransform BaseBackGroundRectTransform;
    private Vector2 BaseBackGroundSize;
    [SerializeField] private float maxSize;
    public DG.Tweening.Ease Ease;
    public UnityEvent OnTabSelect;
    public UnityEvent OnTabDeselect;
    private void Awake()
    {
        // The base size is read from BaseBackGroundRectTransform but applied to this object's own
        // RectTransform.
        BaseBackGroundSize = BaseBackGroundRectTransform.sizeDelta;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        TabGroup.OnTabSelect(this);
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        TabGroup.OnTabEnter(this);
    }


    public void OnPointerExit(PointerEventData eventData)
    {
        TabGroup.OnTabExit(this);
    }
    public void Open()
    {
        TabGroup.OnTabSelect(this);
    }
    public void Select()
    {
        OnTabSelect.Invoke();
    }
    public void DeSelect()
    {
        OnTabDeselect.Invoke();
    }
    public void ScaleUp()
    {
        // maxSize adds height only: a base of (200,100) with maxSize 20 tweens to (200,120) over
        // 0.5s.
        GetComponent<RectTransform>().DOSizeDelta(BaseBackGroundSize + new Vector2(0, maxSize), 0.5f).SetEase(Ease);
    }

    public void ScaleDown()
    {
        GetComponent<RectTransform>().DOSizeDelta(BaseBackGroundSize, 0.5f).SetEase(Ease);
    }
}
