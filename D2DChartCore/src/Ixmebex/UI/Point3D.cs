/*
 * A point in chart model units with its depth, as passed to the chart; the chart draws X and Y.
 */
namespace Ixmebex.UI
{
    public struct Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }
}
