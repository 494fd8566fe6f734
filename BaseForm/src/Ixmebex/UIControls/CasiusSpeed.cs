/*
 * The sound speed box of the CASIUS calibration pages: Value is in metres per second and is shown,
 * to two decimal places, in the speed unit the user has chosen.
 */
using Ixmebex.WpfControls;

namespace Ixmebex.UIControls
{
    public class CasiusSpeed : UACNumericBox
    {
        public CasiusSpeed()
        {
            UnitType = UnitType.SoundSpeed;
            DecimalPlaces = 2;
        }
    }
}
