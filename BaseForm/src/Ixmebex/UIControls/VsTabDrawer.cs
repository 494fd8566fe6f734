/*
 * Draws NavTabControl tabs in the flat style of a development environment: plain rectangles, the
 * selected one filled with the active colour and edged in the highlight colour, the others in the
 * inactive colour separated by a thin shadow-coloured line.
 */
using System.Drawing;

namespace Ixmebex.UIControls
{
    public class VsTabDrawer : NavTabDrawerBase
    {
        public override void DrawTab(Graphics g, Rectangle bounds, NavTabPage page, bool bSelected, NavTabControl control)
        {
            Rectangle tab = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            using (SolidBrush fill = new SolidBrush(bSelected ? control.ActiveColor : control.InactiveColor))
            {
                g.FillRectangle(fill, tab);
            }

            if (bSelected)
            {
                using (Pen outline = new Pen(control.HighlightColor))
                {
                    g.DrawLine(outline, tab.Left, tab.Bottom, tab.Left, tab.Top);
                    g.DrawLine(outline, tab.Left, tab.Top, tab.Right, tab.Top);
                    g.DrawLine(outline, tab.Right, tab.Top, tab.Right, tab.Bottom);
                }
            }
            else
            {
                using (Pen separator = new Pen(control.ShadowColor))
                {
                    g.DrawLine(separator, tab.Right, tab.Top + 3, tab.Right, tab.Bottom - 3);
                }
            }

            DrawTabContent(g, bounds, page, control);
        }
    }
}
