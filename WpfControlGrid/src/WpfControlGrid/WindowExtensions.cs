/*
 * Extension methods that hide a window's Minimize or Maximize title-bar button by clearing the
 * matching bit in its Win32 style through user32 GetWindowLong and SetWindowLong. They need the
 * native handle, so they are called once it exists, as from SourceInitialized.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace WpfControlGrid
{
    /* Begin of Helper classes */

    static class WindowExtensions
    {
        private const int GWL_STYLE = -16;            //Win32 index of the window style
        private const int WS_MAXIMIZEBOX = 0x10000;   //Win32 style flag for the title bar's Maximize button
        private const int WS_MINIMIZEBOX = 0x20000;   //Win32 style flag for the title bar's Minimize button

        [DllImport("user32.dll")]
        extern private static int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        extern private static int SetWindowLong(IntPtr hwnd, int index, int value);

        /// <summary>
        /// Reads the current style, clears only the Maximize bit and writes it back, leaving every
        /// other style bit unchanged; the handle is zero before the window's source exists.
        /// </summary>
        internal static void HideMaximizeButton(this Window window)
        {
            var hwnd = new WindowInteropHelper(window).Handle;
            var currentStyle = GetWindowLong(hwnd, GWL_STYLE);

            SetWindowLong(hwnd, GWL_STYLE, (currentStyle & ~WS_MAXIMIZEBOX));
        }

        /// <summary>
        /// Same read, mask and write for the Minimize bit.
        /// </summary>
        internal static void HideMinimizeButton(this Window window)
        {
            var hwnd = new WindowInteropHelper(window).Handle;
            var currentStyle = GetWindowLong(hwnd, GWL_STYLE);

            SetWindowLong(hwnd, GWL_STYLE, (currentStyle & ~WS_MINIMIZEBOX));
        }
    }
    /* End of Helper classes */
}
