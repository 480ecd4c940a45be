// Plain stand-in for TextMeshPro (text drawing): labels keep their text, colour, style and visible
// character count; nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }

    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
        public FontStyles fontStyle;
        public int maxVisibleCharacters = 99999;

        /// <summary>Puts the numbers into {0}, {1} (or {0:N} with N decimals) as TextMeshPro does.</summary>
        public void SetText(string format, float arg0, float arg1 = 0, float arg2 = 0)
        {
            var args = new[] { arg0, arg1, arg2 };
            text = Regex.Replace(format ?? "", @"\{([0-2])(?::(\d))?\}", m =>
                args[int.Parse(m.Groups[1].Value)].ToString("F" + (m.Groups[2].Success ? m.Groups[2].Value : "0"), System.Globalization.CultureInfo.InvariantCulture));
        }
        public void SetText(string value) { text = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}
