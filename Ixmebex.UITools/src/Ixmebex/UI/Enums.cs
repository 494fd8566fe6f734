/*
 * Declares combinable corner positions for information boxes and the set of rendering modes.
 */
using System;

namespace Ixmebex.UI
{
    /// <summary>
    /// Information Box Locations.
    /// </summary>
    [Flags]
    public enum InfoBox : uint
    {
        None = 0,
        TopLeft = 0x01,
        TopRight = 0x02,
        BottomLeft = 0x04,
        BottomRight = 0x08,
        /// <summary>
        /// Corners combine bitwise: All is 0x0F, and TopLeft | BottomRight is 0x09.
        /// </summary>
        All = TopLeft | TopRight | BottomLeft | BottomRight
    }
    public enum RenderModes
    {
        DCRenderTarget = 0,
        BitmapRenderTargetOnPaint = 1,
        BitmapRenderTargetRealTime = 2,
        HwndRenderTarget = 3,
        WindowsFormsGraphicsRenderTarget = 4
    }
}
