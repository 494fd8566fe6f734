/*
 * Converts grid easting/northing into formatted latitude and longitude text through the injected
 * geodesy manager, using the current UTM zone. When the display format is grid metres, or the
 * conversion reports failure, both outputs fall back to the raw grid values.
 */
using Ixmebex.Geodesy;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public class GeodesyHelper : IGeodesyHelper
    {
        private IGeodesyManager m_GeodesyManager;

        public GeodesyHelper(IGeodesyManager iGeodesyManager)
        {
            m_GeodesyManager = iGeodesyManager;
        }

        public void ConvertGridToLatLong(double dEasting, double dNorthing, out string sLongitude, out string sLatitude)
        {
            // In grid format no conversion is attempted at all.
            if (DisplayUnits.CurrentWorldFramePositionDisplayFormat != UnitValue.Cartesian)
            {
                double dLatDec, dLongDec;
                // The manager takes northing before easting.
                if (m_GeodesyManager.ConvertUTMtoLatLongUsingCurrentUTMZone(dNorthing, dEasting, out dLatDec, out dLongDec))
                {
                    sLatitude = DisplayUnits.FormatDegrees(dLatDec, true);
                    sLongitude = DisplayUnits.FormatDegrees(dLongDec, false);
                    return;
                }
            }

            // Failed to get Lat/Long so show what we were requested to display ...
            sLatitude = dNorthing.ToString("F1");
            // In the fallback, latitude receives the northing and longitude the easting, each to
            // one decimal place, e.g. 6123456.78 becomes "6123456.8".
            sLongitude = dEasting.ToString("F1");
        }

    }
}
