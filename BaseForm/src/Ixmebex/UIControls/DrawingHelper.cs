/*
 * Small GDI+ helpers shared by the custom-drawn controls: rounded rectangle outlines, colour
 * blending for disabled or dimmed parts, and the mapping of a ContentAlignment to a string format
 * and to a place inside a rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ixmebex.UIControls
{
    internal static class DrawingHelper
    {
        public static GraphicsPath RoundedRectangle(Rectangle r, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            int d = Math.Min(2 * radius, Math.Min(r.Width, r.Height));
            if (d <= 1)
            {
                path.AddRectangle(r);
                return path;
            }

            path.AddArc(r.Left, r.Top, d, d, 180, 90);
            path.AddArc(r.Right - d, r.Top, d, d, 270, 90);
            path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
            path.AddArc(r.Left, r.Bottom - d, d, d, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Mixes two colours; amount 0 gives a, 1 gives b.
        /// </summary>
        public static Color Blend(Color a, Color b, double amount)
        {
            return Color.FromArgb(
                (int)(a.A + ((b.A - a.A) * amount)),
                (int)(a.R + ((b.R - a.R) * amount)),
                (int)(a.G + ((b.G - a.G) * amount)),
                (int)(a.B + ((b.B - a.B) * amount)));
        }

        public static StringFormat ToStringFormat(ContentAlignment alignment)
        {
            StringFormat format = new StringFormat();
            int a = (int)alignment;
            bool left = (a & 0x111) != 0;
            bool right = (a & 0x444) != 0;
            bool top = (a & 0x7) != 0;
            bool bottom = (a & 0x700) != 0;
            format.Alignment = left ? StringAlignment.Near : (right ? StringAlignment.Far : StringAlignment.Center);
            format.LineAlignment = top ? StringAlignment.Near : (bottom ? StringAlignment.Far : StringAlignment.Center);
            format.Trimming = StringTrimming.EllipsisCharacter;
            return format;
        }

        /// <summary>
        /// Places an item of the given size inside an area according to an alignment.
        /// </summary>
        public static Rectangle Align(Rectangle area, Size size, ContentAlignment alignment)
        {
            int a = (int)alignment;
            int x = ((a & 0x111) != 0) ? area.Left : (((a & 0x444) != 0) ? area.Right - size.Width : area.Left + ((area.Width - size.Width) / 2));
            int y = ((a & 0x7) != 0) ? area.Top : (((a & 0x700) != 0) ? area.Bottom - size.Height : area.Top + ((area.Height - size.Height) / 2));
            return new Rectangle(x, y, size.Width, size.Height);
        }
    }
}
