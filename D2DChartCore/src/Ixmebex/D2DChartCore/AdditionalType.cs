/*
 * The sources of a chart object's second position and heading: INS pass-through and the raw
 * least-squares acoustic fix.
 */
namespace Ixmebex.D2DChartCore
{
    public enum AdditionalType
    {
        InsPassThrough,
        LeastSquares
    }
}
