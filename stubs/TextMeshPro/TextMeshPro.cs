// Stand-in for TextMeshPro (TMPro): the text drawn in the world (not on a canvas), and the layout
// information of a text.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder { get; set; }
    }

    public class TMP_TextInfo
    {
        public int lineCount;
    }
}
