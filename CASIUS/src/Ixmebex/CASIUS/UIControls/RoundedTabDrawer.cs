/*
 * Paints one NavTabControl header as a tab with rounded top corners: the selected tab in the
 * control's active colour with a highlight line along its top, the others in the inactive colour
 * and set slightly back, each outlined in the border colour with a shadow on its right edge.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.CASIUS.UIControls
{
    public class RoundedTabDrawer
    {
        private const int Radius = 6;

        public void DrawTab(Graphics g, Rectangle bounds, string sText, bool bSelected, NavTabControl tabControl)
        {
            Rectangle r = bounds;
            if (!bSelected)
            {
                r = new Rectangle(r.X, r.Y + 2, r.Width, r.Height - 2);
            }
            int d = Radius * 2;
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddLine(r.Left, r.Bottom, r.Left, r.Top + Radius);
                path.AddArc(r.Left, r.Top, d, d, 180, 90);
                path.AddArc(r.Right - d - 1, r.Top, d, d, 270, 90);
                path.AddLine(r.Right - 1, r.Top + Radius, r.Right - 1, r.Bottom);

                SmoothingMode oldMode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (Brush fill = new SolidBrush(bSelected ? tabControl.ActiveColor : tabControl.InactiveColor))
                using (Pen border = new Pen(tabControl.BorderColor))
                using (Pen shadow = new Pen(tabControl.ShadowColor))
                {
                    g.FillPath(fill, path);
                    g.DrawLine(shadow, r.Right - 2, r.Top + Radius, r.Right - 2, r.Bottom);
                    g.DrawPath(border, path);
                }
                if (bSelected)
                {
                    using (Pen highlight = new Pen(tabControl.HighlightColor))
                    {
                        g.DrawLine(highlight, r.Left + Radius, r.Top + 1, r.Right - Radius - 1, r.Top + 1);
                    }
                }
                g.SmoothingMode = oldMode;
            }
            TextRenderer.DrawText(g, sText, tabControl.TabFont, r, tabControl.ForeColor,
                                  TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
