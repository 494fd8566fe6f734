/*
 * Draws the tabs of a NavTabControl; the control hands each tab to its drawer with the tab's
 * rectangle, whether it is the selected one, and the control for its colours and fonts.
 * RoundedTabDrawer and VsTabDrawer are the two looks.
 */
using System.ComponentModel;
using System.Drawing;

namespace Ixmebex.UIControls
{
    public abstract class NavTabDrawerBase : Component
    {
        public abstract void DrawTab(Graphics g, Rectangle bounds, NavTabPage page, bool bSelected, NavTabControl control);

        /// <summary>
        /// Writes the tab's picture (when it has one) and caption inside its rectangle.
        /// </summary>
        protected static void DrawTabContent(Graphics g, Rectangle bounds, NavTabPage page, NavTabControl control)
        {
            Rectangle content = Rectangle.Inflate(bounds, -4, -2);
            Image image = control.GetTabImage(page);
            if (image != null)
            {
                g.DrawImage(image, content.Left, content.Top + ((content.Height - image.Height) / 2), image.Width, image.Height);
                content = new Rectangle(content.Left + image.Width + 2, content.Top, content.Width - image.Width - 2, content.Height);
            }

            Color text = control.ForeColor;
            if (!control.Enabled)
            {
                text = DrawingHelper.Blend(text, control.BackColor, 0.5);
            }
            System.Windows.Forms.TextRenderer.DrawText(g, page.Text, control.TabFont, content, text,
                System.Windows.Forms.TextFormatFlags.HorizontalCenter | System.Windows.Forms.TextFormatFlags.VerticalCenter |
                System.Windows.Forms.TextFormatFlags.EndEllipsis | System.Windows.Forms.TextFormatFlags.SingleLine);
        }
    }
}
