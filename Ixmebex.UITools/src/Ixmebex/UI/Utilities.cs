/*
 * Direct2D drawing helpers for the fast text view. SetBrushBrightness recolours a brush from its
 * base colour shifted by an offset (about -0.2 dimmer to +0.2 brighter) on each of red, green and
 * blue, kept within 0..1, with the alpha unchanged. A brush that does not exist yet is left alone.
 */
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;

namespace Ixmebex.UI
{
    internal static class Utilities
    {
        public static void SetBrushBrightness(RawColor4 baseColor, ref SolidColorBrush brush, double amountBrighter)
        {
            if (brush == null)
                return;

            brush.Color = new RawColor4(Shift(baseColor.R, amountBrighter), Shift(baseColor.G, amountBrighter), Shift(baseColor.B, amountBrighter), baseColor.A);
        }

        private static float Shift(float component, double amount)
        {
            double value = component + amount;
            if (value < 0.0)
                return 0.0f;
            if (value > 1.0)
                return 1.0f;
            return (float)value;
        }
    }
}
