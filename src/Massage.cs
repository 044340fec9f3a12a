/*
 * One news entry: init fills the date, title and body, grows the entry to fit the body, and keeps
 * an optional callback that OnClick runs before hiding the entry.
 */
using DG.Tweening;
using RTLTMPro;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Massage : MonoBehaviour
{
    [SerializeField] private RTLTextMeshPro date = null;
    [SerializeField] private RTLTextMeshPro title = null;
    [SerializeField] private RTLTextMeshPro massageText = null;

    private Action extra;
    public void init(double date, string title, string massage, Action extra = null)
    {
        this.date.text = date.ToString();
        this.massageText.text = massage;
        this.title.text = title;
        FixSizeBasedOnTextLenght();
        this.extra = extra;
    }

    /// <summary>
    /// Adds the gap between the body text's preferred size and its current rect to the entry's
    /// rect; for example, a 300x40 body wanting 300x100 makes the entry 60 taller.
    /// </summary>
    private void FixSizeBasedOnTextLenght()
    {
        var massageRect = massageText.GetComponent<RectTransform>();
        var rect = GetComponent<RectTransform>();
        var horizontalDelta = massageText.preferredWidth - massageRect.sizeDelta.x;
        var verticalDelta = massageText.preferredHeight - massageRect.sizeDelta.y;
        rect.sizeDelta += new Vector2(horizontalDelta, verticalDelta);
    }

    public void OnClick()
    {
        extra?.Invoke();
        gameObject.SetActive(false);
    }
}
