/*
 * Converts a size in WPF device-independent units (1/96 inch) to whole screen pixels, using the
 * desktop's DPI read through System.Drawing; the table centres its cell and header text with it.
 */
using System;
using System.Windows;

namespace Ixmebex.WpfControls
{
    internal static class WinformUtils
    {
        public static Size ConvertDIUToPixels(Size diu)
        {
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                return new Size((int)(diu.Width * graphics.DpiX / 96), (int)(diu.Height * graphics.DpiY / 96));
            }
        }
    }
}
