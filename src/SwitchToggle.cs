/*
 * Animated on/off switch driven by a Toggle. The handle slides between its resting anchored
 * position (off) and that position negated (on), while the handle sprite and status text
 * cross-fade. init sets the look instantly, while user changes arrive through onValueChanged and
 * animate over half a second.
 */
using DG.Tweening;
using RTLTMPro;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SwitchToggle : MonoBehaviour
{
    [SerializeField] private RectTransform handlerRectTransform;
    [Header("Handler")]
    [SerializeField] private Sprite handleOff;
    [Header("Handler")]
    [SerializeField] private Sprite handleOn;
    [SerializeField] private Image handleImage;

    [Header("Status")]
    [SerializeField] private RTLTextMeshPro status;
    [SerializeField] private string statusOneText;
    [SerializeField] private string statusTwoText;

    private Toggle toggle;
    private Vector2 handlePos;

    private void Awake()
    {
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(onSwitch);
    }


   /// <summary>
   /// The resting position is read one frame after start; an init call made before then uses the
   /// default zero vector.
   /// </summary>
   private IEnumerator Start()
    {
        yield return new Unity.VisualScripting.WaitForNextFrameUnit();
        handlePos = handlerRectTransform.anchoredPosition;
    }
    public void init(bool isOn)
    {
        // For example, a resting position of (-40, 0) puts the on position at (40, 0).
        handlerRectTransform.anchoredPosition = isOn ? handlePos * -1 : handlePos;
        handleImage.sprite = isOn ? handleOn : handleOff;
        status.text = isOn ? statusOneText : statusTwoText;
        // Assigning isOn last may raise onValueChanged, so onSwitch can then animate toward the
        // position just set.
        toggle.isOn = isOn;
    }


    private void onSwitch(bool isOn)
    {
        if (isOn) { Switch(handleOn, statusOneText); handlerRectTransform.DOAnchorPos(handlePos * -1, 0.5f); }
        else { Switch(handleOff, statusTwoText); handlerRectTransform.DOAnchorPos(handlePos, 0.5f); }
    }

    /// <summary>
    /// Each sequence dims to 0.1 alpha over 0.25s, swaps the sprite or text at the dim point, then
    /// restores full alpha. Its 0.5s total matches the slide.
    /// </summary>
    private void Switch(Sprite handleSprite, string ststusText)
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(handleImage.DOFade(0.1f, 0.25f).OnComplete(() => { handleImage.sprite = handleSprite; }));
        seq.Append(handleImage.DOFade(1f, 0.25f));

        Sequence seqText = DOTween.Sequence();
        seqText.Append(status.DOFade(0.1f, 0.25f).OnComplete(() => { status.text = ststusText; }));
        seqText.Append(status.DOFade(1f, 0.25f));

        seq.Play();
        seqText.Play();
        }
}
