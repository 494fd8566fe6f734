/*
 * Scales a size given in 96-DPI units to pixels at the screen's DPI, read from a GDI+ Graphics for
 * the desktop.
 */
using System;
using System.Drawing;
using System.Windows;

namespace WpfControlGrid
{
    class WinformUtils
    {
        /// <summary>
        /// Convert dialog unit to pixels
        /// </summary>
        public static System.Windows.Size ConvertDIUToPixels(System.Windows.Size diu)
        {
            System.Windows.Size pix = new System.Windows.Size(0, 0);
            // A zero handle gives a Graphics for the whole screen; it is disposed after the DPI is
            // read.
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(new IntPtr(0)))
            {
                // Example: 100 by 50 at 120 DPI gives 125 by 62.5, truncated to 62; at 96 DPI
                // sizes are unchanged.
                pix.Width = (int)(diu.Width * graphics.DpiX / 96.0);
                pix.Height = (int)(diu.Height * graphics.DpiY / 96.0);
            }
            return pix;
        }
    }
}
