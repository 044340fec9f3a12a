// Stands in for TextMesh Pro (TMP_Text, TextMeshProUGUI, TMP_InputField) and RTLTMPro's RTLTextMeshPro.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>preferredWidth/Height are estimated from the visible text (rich-text tags removed) and fontSize.</summary>
    public class TMP_Text : Graphic
    {
        public string text = "";
        public float fontSize = 36;

        string[] Lines => Regex.Replace(text ?? "", "<[^>]*>", "").Split('\n');
        public float preferredWidth => Lines.Max(l => l.Length) * fontSize * 0.5f;
        public float preferredHeight => Lines.Length * fontSize * 1.2f;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public string text = "";
    }
}

namespace RTLTMPro
{
    public class RTLTextMeshPro : TMPro.TextMeshProUGUI { }
}
