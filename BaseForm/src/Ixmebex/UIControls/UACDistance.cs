/*
 * A unit-aware distance box: Value is in metres and is shown, to two decimal places, in the
 * distance unit the user has chosen.
 */
using Ixmebex.WpfControls;

namespace Ixmebex.UIControls
{
    public class UACDistance : UACNumericBox
    {
        public UACDistance()
        {
            UnitType = UnitType.Distance;
            DecimalPlaces = 2;
        }
    }
}
