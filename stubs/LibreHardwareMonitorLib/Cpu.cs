/*
 * Stand-in for the outside hardware-sensor library: the processor of this machine. Its sensors
 * need native access to the processor's registers, which the stand-in does not have, so it
 * carries no sensors and Update has nothing to read.
 */
namespace LibreHardwareMonitor.Hardware
{
    internal class Cpu : IHardware
    {
        public ISensor[] Sensors { get; } = new ISensor[0];

        public void Update()
        {
        }
    }
}
