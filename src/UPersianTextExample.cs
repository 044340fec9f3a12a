/*
 * Demo component: Awake assigns a fixed right-to-left string to an RtlText, then prints its text,
 * its BaseText and RtlFix applied to BaseText.
 */
using UPersian.Components;
using UPersian.Utils;
using UnityEngine;

public class UPersianTextExample : MonoBehaviour
{
    [SerializeField]
    private RtlText upText;

    private void Awake()
    {
        upText.text = "سلام بدون نیاز به تغییر متن!";

        // Demo of Text.text and Text.basetext
        print(upText.text);
        print(upText.BaseText);
        print(UPersianUtils.RtlFix(upText.BaseText));
    }
}
