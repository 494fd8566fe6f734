/*
 * Declares the Desktop Window Manager call that extends a window frame into its client area, which
 * returns an HRESULT that is zero on success. The MARGINS fields must stay in this order to match
 * the native layout.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Dwm API replacement for DllExtendInterClientArea to extend chrome.
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa969512(v=vs.85).aspx
    /// </summary>
    class NonClientRegionAPI
    {
        [DllImport("DwmApi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(
            IntPtr hwnd, ref MARGINS pMarInset);

        public struct MARGINS
        {
            public int cxLeftWidth;
            public int cxRightWidth;
            public int cyTopHeight;
            public int cyBottomHeight;
        }
    }
}
