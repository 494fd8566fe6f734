/*
 * A unit-aware geographic position given as a latitude and a longitude in signed decimal degrees,
 * each in its own box with its hemisphere letter.
 */
using Ixmebex.WpfControls;

namespace Ixmebex.UIControls
{
    public class UACLatitudeLongitude : WpfUnitAwareCompositeControl
    {
        private readonly UACDegrees m_Latitude;
        private readonly UACDegrees m_Longitude;

        public UACLatitudeLongitude()
        {
            m_Latitude = AddPart("Latitude", new UACDegrees { Direction = LatLongDirection.NorthSouth });
            m_Longitude = AddPart("Longitude", new UACDegrees { Direction = LatLongDirection.EastWest });
        }

        public double DecimalLatitude
        {
            get { return m_Latitude.DecimalDegrees; }
            set { m_Latitude.DecimalDegrees = value; }
        }

        public double DecimalLongitude
        {
            get { return m_Longitude.DecimalDegrees; }
            set { m_Longitude.DecimalDegrees = value; }
        }
    }
}
