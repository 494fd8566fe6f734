/*
 * Start of the resource-monitor tray program. It runs the SystemMonitorTray context on the message
 * loop; the tray reads its product name and perf-log choice from the command line itself and ends
 * the process when it shuts down.
 */
using System;
using System.Windows.Forms;

namespace _SN_ResourceMonitor
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Ixmebex.SystemMonitorTray());
        }
    }
}
