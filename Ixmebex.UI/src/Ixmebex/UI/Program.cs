/*
 * Entry point. It installs global exception handlers, initialises usage counters with a time
 * provider, ends itself if another process of the same name is running, and then runs the main
 * window.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Ixmebex.Time;
using Ixmebex.UsageCounters;
using Ixmebex.Utility.Helpers;

namespace Ixmebex.UI
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            GlobalExceptionHandler.AddHandlers( null, null );

            UsageCounterManager.Initialize( new TimeProvider() );

            Process currentProcess = Process.GetCurrentProcess();
            Process[] processesByName = Process.GetProcessesByName(currentProcess.ProcessName);

            // The current process is in this list too, so a count above one means another copy is
            // already running. Kill then ends this copy.
            if ( processesByName.Length > 1 )
            {
                currentProcess.Kill();
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainUIForm());
        }
    }
}
