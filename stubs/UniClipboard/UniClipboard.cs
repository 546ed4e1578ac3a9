// Stand-in for UniClipboard (the device clipboard): the text is kept in memory, as there is no
// device clipboard here.
public class UniClipboard
{
    private static string _text = string.Empty;

    public static void SetText(string str)
    {
        _text = str;
    }
}
