/*
 * Application-wide simulation switch. The main window's Simulate menu item sets it; output reports
 * read it to tell simulated positions from live ones.
 */

namespace Ixmebex
{
    public static class DeviceSimulationMode
    {
        private static volatile bool s_bIsSimulating;

        public static bool IsSimulating
        {
            get { return s_bIsSimulating; }
            set { s_bIsSimulating = value; }
        }
    }
}
