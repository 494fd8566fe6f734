/*
 * Entry point of the calibration tool. With no argument the main window opens for interactive
 * use; a .cas session file or a folder of start sheet and CSV logs given as the first argument
 * makes it load and solve unattended. The exit code is the window's return code: 1 once a
 * results file was written, else 0.
 */
using System;
using System.Windows.Forms;

namespace CASIUS
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainForm form = new MainForm(args.Length > 0 ? args[0] : null);
            Application.Run(form);
            return form.ReturnCode;
        }
    }
}
