/*
 * The chart's read-out boxes: the four corners, one halfway down the right edge, and the user
 * and INS-difference boxes down the left.
 */
namespace Ixmebex.D2DChartCore
{
    public enum InfoBox
    {
        TopLeft,
        TopRight,
        MiddleRight,
        BottomLeft,
        BottomRight,
        User1,
        InsDifference
    }
}
