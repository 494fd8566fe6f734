/*
 * Stand-in for the outside hardware-sensor library: the computer whose hardware is monitored.
 * Each Is...Enabled flag picks a group of hardware; Open lists the enabled hardware it can see.
 * Without native access it sees only the processor (with no sensors), so every other group
 * stays empty.
 */
using System.Collections.Generic;

namespace LibreHardwareMonitor.Hardware
{
    public class Computer
    {
        private readonly List<IHardware> m_hardware = new List<IHardware>();

        public bool IsCpuEnabled { get; set; }

        public bool IsGpuEnabled { get; set; }

        public bool IsMemoryEnabled { get; set; }

        public bool IsMotherboardEnabled { get; set; }

        public bool IsControllerEnabled { get; set; }

        public bool IsNetworkEnabled { get; set; }

        public bool IsPsuEnabled { get; set; }

        public bool IsStorageEnabled { get; set; }

        public IList<IHardware> Hardware
        {
            get { return m_hardware.AsReadOnly(); }
        }

        public void Open()
        {
            m_hardware.Clear();
            if (IsCpuEnabled)
            {
                m_hardware.Add(new Cpu());
            }
        }
    }
}
