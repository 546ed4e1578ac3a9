// Stand-in for TextMeshPro (TMPro): a text component that holds its text and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;

        public Color32 faceColor { get; set; } = new Color32(255, 255, 255, 255);

        /// <summary>The last layout of the text, as ForceMeshUpdate made it.</summary>
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        /// <summary>Lays the text out now. With no font metrics here, lines break only at line feeds.</summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            textInfo.lineCount = string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
