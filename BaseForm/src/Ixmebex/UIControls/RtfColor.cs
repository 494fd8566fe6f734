/*
 * The colours ExRichTextBox can write text and highlights in; each is the .NET colour of the same
 * name.
 */
namespace Ixmebex.UIControls
{
    public enum RtfColor
    {
        Black,
        White,
        Red,
        Orange,
        Yellow,
        Lime,
        Blue,
        LightBlue,
        Cyan,
        Turquoise,
        Orchid
    }
}
