/*
 * A point in chart model units, X across and Y up, as passed to and from the chart and saved by
 * XMLHelper.
 */
namespace Ixmebex.UI
{
    public struct Point2D
    {
        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }
}
