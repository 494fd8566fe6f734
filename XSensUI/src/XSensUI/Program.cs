/*
 * Entry point of the attitude-sensor settings tool: runs RadianToolMainForm, which makes its own
 * MTComms connection to the sensor.
 */
using System;
using System.Windows.Forms;

namespace XSensUI
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new RadianToolMainForm());
        }
    }
}
