/*
 * Stand-in for the outside hardware-sensor library: one sensor of a hardware item, with its
 * current reading and the lowest and highest readings seen (null while it has none).
 */
namespace LibreHardwareMonitor.Hardware
{
    public interface ISensor
    {
        string Name { get; }

        SensorType SensorType { get; }

        float? Value { get; }

        float? Min { get; }

        float? Max { get; }
    }
}
