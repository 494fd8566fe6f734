/*
 * One position record of a CASIUS calibration, geographic and grid.
 */
using Ixmebex.Observations;

namespace Ixmebex.Data.Casius
{
    public interface ICasiusPositionData : IDataItem
    {
        double Latitude { get; set; }
        double Longitude { get; set; }
        double Altitude { get; set; }
        double Easting { get; set; }
        double Northing { get; set; }
    }
}
