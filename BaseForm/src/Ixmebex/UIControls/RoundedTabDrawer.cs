/*
 * Draws NavTabControl tabs as rounded tabs standing on the page: the selected tab is filled with
 * the active colour and joins the page, the others are filled with the inactive colour; the outline
 * is drawn in the highlight colour with the shadow colour along the far side.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ixmebex.UIControls
{
    public class RoundedTabDrawer : NavTabDrawerBase
    {
        public override void DrawTab(Graphics g, Rectangle bounds, NavTabPage page, bool bSelected, NavTabControl control)
        {
            SmoothingMode previous = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Rectangle tab = bounds;
            tab.Width -= 1;
            if (!bSelected)
            {
                tab.Inflate(0, -2);
                tab.Offset(0, 2);
            }

            int radius = System.Math.Min(6, tab.Height / 3);
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddLine(tab.Left, tab.Bottom, tab.Left, tab.Top + radius);
                path.AddArc(tab.Left, tab.Top, 2 * radius, 2 * radius, 180, 90);
                path.AddArc(tab.Right - (2 * radius), tab.Top, 2 * radius, 2 * radius, 270, 90);
                path.AddLine(tab.Right, tab.Top + radius, tab.Right, tab.Bottom);

                using (SolidBrush fill = new SolidBrush(bSelected ? control.ActiveColor : control.InactiveColor))
                {
                    g.FillPath(fill, path);
                }
                using (Pen outline = new Pen(control.HighlightColor))
                {
                    g.DrawPath(outline, path);
                }
                using (Pen shadow = new Pen(control.ShadowColor))
                {
                    g.DrawLine(shadow, tab.Right, tab.Top + radius, tab.Right, tab.Bottom);
                }
            }

            g.SmoothingMode = previous;
            DrawTabContent(g, bounds, page, control);
        }
    }
}
