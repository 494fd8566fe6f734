/*
 * Entry point of the CEF viewer: runs the viewer window until it closes; archives are opened
 * from its Open button.
 */
using System;
using System.Windows.Forms;

namespace CEFViewer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new CEFViewerForm());
        }
    }
}
