/*
 * What the chart asks of geodesy: grid easting and northing as the latitude and longitude text
 * of the current display format. The main window injects its implementation into the chart.
 */
namespace Ixmebex.UI
{
    public interface IGeodesyHelper
    {
        void ConvertGridToLatLong(double dEasting, double dNorthing, out string sLongitude, out string sLatitude);
    }
}
