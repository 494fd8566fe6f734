/*
 * The kinds of graph a graph container can hold. Only the stacked time series is built so far:
 * its channels share one time axis and each Y axis takes an equal band of the height. A graph
 * saves its kind by name.
 */
namespace Ixmebex.UIControls
{
    public enum GraphType
    {
        StackedTimeSeries,
        SideBySideTimeSeries,
        TravelTime,
        XYScatter
    }
}
