/*
 * Entry point of the debug log viewer: runs MainForm, which takes its log folder from the command
 * line, the Import menu or a drop.
 */
using System;
using System.Windows.Forms;

namespace Ixmebex.Debug
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
