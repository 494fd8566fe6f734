/*
 * Which of a data cell's two image places, either side of its text, a bitmap is set in or read from.
 */
namespace Ixmebex.WpfControls
{
    public enum BitmapField
    {
        Left,
        Right
    }
}
