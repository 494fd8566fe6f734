/*
 * The kind of quantity a unit-aware control or a displayed number holds, which decides how
 * DisplayUnits converts it from the internal unit (metres, metres per second, degrees Celsius,
 * kilopascals) to the unit the user has chosen. The screens name the same kind in several ways
 * (Length, Meters, XYZ, DU_DISTANCE and Depth are all lengths shown in the distance unit); those
 * names share one value. Counts, ports and other plain numbers are None and are never converted.
 */
namespace Ixmebex.UIControls
{
    public enum UnitType
    {
        None = 0,
        Unitless = None,
        UNIT_NONE = None,
        Unknown = None,
        General = None,
        Integer = None,
        Value = None,
        Default = None,
        ucTypeDefault = None,
        Metric = None,

        Distance = 1,
        Length = Distance,
        DISTANCE = Distance,
        DU_DISTANCE = Distance,
        UNIT_DISTANCE = Distance,
        eDistance = Distance,
        e_Length = Distance,
        Meters = Distance,
        Metres = Distance,
        XYZ = Distance,
        Depth = Distance,
        UnitDepth = Distance,

        Speed = 2,
        SPEED = Speed,
        DU_SPEED = Speed,
        Velocity = Speed,
        UnitVelocity = Speed,
        SoundSpeed = Speed,
        e_SoundSpeed = Speed,
        Meters_Per_Seconds = Speed,

        Temperature = 3,
        TEMPERATURE = Temperature,
        DU_TEMPERATURE = Temperature,
        Celcius = Temperature,
        UnitTemperature = Temperature,
        e_Temperature = Temperature,

        Pressure = 4,
        PRESSURE = Pressure,

        Angle = 5,
        LatLong = Angle,

        TIME = 6,

        Position = 7,
        World = Position
    }
}
