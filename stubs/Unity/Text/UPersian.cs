// Stands in for UPersian: RtlText (a UI Text that stores its text fixed for right-to-left display) and UPersianUtils.RtlFix.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UPersian.Utils;

namespace UPersian.Components
{
    /// <summary>text returns what was assigned; BaseText returns what is displayed (RtlFix of it).</summary>
    public class RtlText : UnityEngine.UI.Text
    {
        [SerializeField] string original = "";
        public override string text { get => original; set { original = value ?? ""; base.text = original.RtlFix(); } }
        public string BaseText => base.text;
    }
}

namespace UPersian.Utils
{
    public static class UPersianUtils
    {
        /// <summary>Reverses each line for right-to-left display, keeping runs of Latin letters and digits in reading order.</summary>
        public static string RtlFix(this string str)
        {
            if (string.IsNullOrEmpty(str)) return str;
            return string.Join("\n", str.Split('\n').Select(line =>
                Regex.Replace(new string(line.Reverse().ToArray()), "[A-Za-z0-9]+", m => new string(m.Value.Reverse().ToArray()))));
        }
    }
}
