/*
 * The world-frame position display formats by the names the screens compare
 * DisplayUnits.CurrentWorldFramePositionDisplayFormat with. The current format is a UnitValue, so
 * each name is that format's UnitValue: the metre formats (Metres, NED) are the Cartesian
 * eastings/northings display, and the others the three ways of showing latitude and longitude.
 */
namespace Ixmebex.UIControls
{
    public static class WorldFramePositionDisplayFormat
    {
        public const UnitValue Metres = UnitValue.Cartesian;
        public const UnitValue NED = UnitValue.Cartesian;
        public const UnitValue DecimalDegrees = UnitValue.Degrees;
        public const UnitValue DegreesMinutes = UnitValue.Degrees_Minutes;
        public const UnitValue DegreesMinutesSeconds = UnitValue.Degrees_Minutes_Seconds;
    }
}
