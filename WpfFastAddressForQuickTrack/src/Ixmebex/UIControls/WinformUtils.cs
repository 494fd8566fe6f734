/*
 * Converts a size in WPF device-independent units (1/96 inch) to whole screen pixels, using the
 * desktop's DPI read through System.Drawing.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Resources;
using System.Windows.Interop;

namespace Ixmebex.UIControls
{
    class WinformUtils
    {
        public static Size ConvertDIUToPixels(Size diu)
        {
            Size pixels = new Size(0,0);

            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                // At 144 DPI, 100 units become 100 × 144 / 96 = 150 pixels; results are truncated.
                pixels.Width  = (int)(diu.Width * graphics.DpiX / 96);
                pixels.Height = (int)(diu.Height * graphics.DpiY / 96);
            }

            return pixels;
        }
    }


}
