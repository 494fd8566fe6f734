/*
 * Drawing helpers shared by the owner-drawn controls. CreateRoundedRectanglePath builds the closed
 * outline of a rectangle whose four corners are quarter circles of the given radius; the radius is
 * cut down to half the shorter side so that the arcs never overlap. Convert turns a GDI+ colour
 * into a WPF colour and back, keeping alpha, red, green and blue.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ixmebex.Helpers
{
    public static class GraphicsSupport
    {
        public static GraphicsPath CreateRoundedRectanglePath(RectangleF rect, float radius)
        {
            GraphicsPath path = new GraphicsPath();
            float r = Math.Min(radius, Math.Min(rect.Width, rect.Height) / 2.0f);
            if (r <= 0.0f)
            {
                path.AddRectangle(rect);
                return path;
            }

            float d = r * 2.0f;
            path.AddArc(rect.Left, rect.Top, d, d, 180.0f, 90.0f);
            path.AddArc(rect.Right - d, rect.Top, d, d, 270.0f, 90.0f);
            path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0.0f, 90.0f);
            path.AddArc(rect.Left, rect.Bottom - d, d, d, 90.0f, 90.0f);
            path.CloseFigure();
            return path;
        }

        public static System.Windows.Media.Color Convert(Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static Color Convert(System.Windows.Media.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
