/*
 * Stand-in for the outside hardware-sensor library: the kinds of sensor a hardware item may
 * carry. Only the kind its callers look for is listed.
 */
namespace LibreHardwareMonitor.Hardware
{
    public enum SensorType
    {
        Temperature
    }
}
