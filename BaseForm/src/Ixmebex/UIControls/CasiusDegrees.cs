/*
 * The angle box of the CASIUS calibration pages for pitch, roll and heading offsets: a signed
 * number of degrees shown to two decimal places.
 */
using Ixmebex.WpfControls;

namespace Ixmebex.UIControls
{
    public class CasiusDegrees : UACNumericBox
    {
        public CasiusDegrees()
        {
            DecimalPlaces = 2;
        }

        public double DecimalDegrees
        {
            get { return Value; }
            set { Value = value; }
        }
    }
}
