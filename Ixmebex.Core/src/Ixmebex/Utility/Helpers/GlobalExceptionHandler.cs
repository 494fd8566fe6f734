/*
 * Installs process-wide handlers so that an exception nobody caught is written to the debug log:
 * one on the application domain for any thread, and one for Windows Forms UI threads (which are
 * then told to route their exceptions to it instead of showing the default dialog). Handlers
 * passed in are called after the exception has been logged.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Ixmebex.Helpers;

namespace Ixmebex.Utility.Helpers
{
    public static class GlobalExceptionHandler
    {
        public static void AddHandlers(UnhandledExceptionEventHandler unhandledExceptionHandler, ThreadExceptionEventHandler threadExceptionHandler)
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                Exception ex = e.ExceptionObject as Exception;
                if (ex != null)
                {
                    WindowsEvent.Log(ex, "Unhandled exception" + (e.IsTerminating ? " (terminating)" : string.Empty));
                }
                else
                {
                    WindowsEvent.Log("Unhandled non-exception object: " + e.ExceptionObject, System.Diagnostics.EventLogEntryType.Error);
                }
                if (unhandledExceptionHandler != null)
                {
                    unhandledExceptionHandler(sender, e);
                }
            };

            try
            {
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            }
            catch (InvalidOperationException)
            {
                // A window already exists, so the mode can no longer be changed.
            }

            Application.ThreadException += (sender, e) =>
            {
                WindowsEvent.Log(e.Exception, "Unhandled UI thread exception");
                if (threadExceptionHandler != null)
                {
                    threadExceptionHandler(sender, e);
                }
            };
        }
    }
}
