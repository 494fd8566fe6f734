/*
 * Two labelled boxes for a latitude and a longitude in decimal degrees, limited to -90..90 and
 * -180..180 and shown with eight decimals.
 */
namespace Ixmebex.UIControls
{
    public class LatitudeLongitude : UnitBoxBase
    {
        public LatitudeLongitude()
            : base(UnitType.Angle, "Latitude", "Longitude")
        {
            DecimalPlaces = 8;
            Row(0).MinValue = -90.0;
            Row(0).MaxValue = 90.0;
            Row(1).MinValue = -180.0;
            Row(1).MaxValue = 180.0;
        }

        public double DecimalLatitude
        {
            get { return Row(0).Value; }
            set { Row(0).Value = value; }
        }

        public double DecimalLongitude
        {
            get { return Row(1).Value; }
            set { Row(1).Value = value; }
        }
    }
}
