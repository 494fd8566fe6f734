/*
 * Computes the screen's horizontal and vertical scale against 96 dpi once, on first use of the
 * class, and multiplies device-independent sizes by those factors to get pixel sizes. Nothing here
 * updates the factors later, so a DPI change after first use is not seen.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Ixmebex.UI.Helpers
{
    public class DpiHelper
    {
        private static double s_xRatio;
        private static double s_yRatio;

        static DpiHelper()
        {
            // Start at 1.0, meaning no scaling, before the real DPI is read.
            s_xRatio = 1.0;
            s_yRatio = 1.0;

            // A Graphics made from the zero window handle reads the desktop's DPI, and it is
            // disposed right after the two reads.
            using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                // 96 dpi is the device-independent baseline, so 144 dpi gives a ratio of 1.5.
                s_xRatio = g.DpiX / 96.0;
                s_yRatio = g.DpiY / 96.0;
            }
        }

        /// <summary>
        /// Takes as input a "size" object in device-independent units and converts it to
        /// pixels based on the current dpi settings. This can be useful for example with a
        /// window that is explicitly set to show at a specific size (ie 200 by 200, etc);
        /// this call would convert that to the proper pixel size based on the dpi settings.
        /// </summary>
        /// <param name="diu">The input size, in device-independent units.</param>
        /// <returns>The input size, converted to pixels.</returns>
        public static Size ConvertDIUToPixels(Size diu)
        {
            // Each axis uses its own ratio: 200 by 200 units at 120 dpi on both axes becomes 250
            // by 250 pixels.
            return new Size()
            {
                Width = diu.Width * s_xRatio,
                Height = diu.Height * s_yRatio,
            };
        }

        /// <summary>
        /// Takes as input a height measured in Device-independent units and converts that to
        /// pixels using the current dpi settings.
        /// </summary>
        /// <param name="diuHeight">Height Vaue in Device-independent units</param>
        /// <returns>The input size, converted to pixels.</returns>
        public static double ConvertDIUHeightToPixels(double diuHeight)
        {
            // Only the vertical ratio applies, so 100 units at 144 vertical dpi gives 150 pixels.
            return diuHeight * s_yRatio;
        }
    }
}
