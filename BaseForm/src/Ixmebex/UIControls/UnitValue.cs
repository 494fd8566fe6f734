/*
 * A unit in which a quantity is shown, or a format in which a position is shown. Distance,
 * speed, temperature and pressure each have the units the user can choose between; the world and
 * local frames each have their position display formats. The screens name the same unit in
 * several ways (Meters, Metres, M, DU_METRES, Metric and so on); those names share one value, so
 * a unit saved under one name and parsed back is the same unit. None is a plain number.
 */
namespace Ixmebex.UIControls
{
    public enum UnitValue
    {
        None = 0,
        Default = None,
        ucValDefault = None,
        Value = None,
        Nodim = None,
        Native = None,
        Single = None,
        UARead = None,

        Metres = 1,
        Meters = Metres,
        M = Metres,
        m = Metres,
        e_Meters = Metres,
        bho_mtrs = Metres,
        DU_METRES = Metres,
        Meters100 = Metres,
        Length = Metres,
        Metric = Metres,

        Feet = 2,
        FEET = Feet,
        DU_U_S__FEET = Feet,
        MetreFeet = Feet,
        Imperial = Feet,

        Yards = 3,
        IntlNauticalMiles = 4,
        Centimetres = 5,

        MetresPerSecond = 10,
        MPS = MetresPerSecond,
        e_MetersPerSecond = MetresPerSecond,
        VelocityMetersPerSecond = MetresPerSecond,
        Metre_Per_Sec = MetresPerSecond,
        DU_METRES_S = MetresPerSecond,

        FeetPerSecond = 11,
        DU_U_S__F_S = FeetPerSecond,

        Knots = 12,
        cmPerS = 13,

        Celsius = 20,
        C = Celsius,
        e_Celsius = Celsius,
        DegC = Celsius,
        DU_DEGREES_C = Celsius,

        Fahrenheit = 21,
        DU_DEGREES_F = Fahrenheit,

        bar = 30,
        Barometric = bar,
        PSI = 31,

        SECONDS = 40,

        Degrees = 50,
        WGS84DecimalDegrees = Degrees,
        LatLong = Degrees,
        Degrees_Minutes = 51,
        Degrees_Minutes_Seconds = 52,

        Cartesian = 60,
        EastingsNorthings = Cartesian,
        bho_WorldCartesian = Cartesian,
        bho_WorldCartesianDepth = 61,
        bho_WorldSurfaceRangeBearing = 62,
        bho_WorldSurfaceRangeBearingDepth = 63,
        bho_LocalCartesian = 64,
        bho_LocalCartesianDepth = 65,
        VESSEL = 66,
        WorldInTableWithErrors = 67
    }
}
