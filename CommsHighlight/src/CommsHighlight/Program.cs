/*
 * Entry point: enables visual styles, makes controls draw text with GDI rather than GDI+, then
 * runs the main form until it closes.
 */
using System;
using System.Windows.Forms;

namespace CommsHighlight
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
