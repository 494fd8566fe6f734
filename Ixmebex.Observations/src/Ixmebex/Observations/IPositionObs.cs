/*
 * Common base of the position observations, the grid position and the latitude/longitude ones.
 * Devices and filters ask for position sources by this type, so any position observation counts
 * whatever form it takes.
 */
namespace Ixmebex.Observations
{
    public interface IPositionObs : IDataItem
    {
    }
}
