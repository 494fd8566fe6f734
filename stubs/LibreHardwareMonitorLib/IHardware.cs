/*
 * Stand-in for the outside hardware-sensor library: one piece of hardware of the computer.
 * Update refreshes the readings of its sensors.
 */
namespace LibreHardwareMonitor.Hardware
{
    public interface IHardware
    {
        ISensor[] Sensors { get; }

        void Update();
    }
}
