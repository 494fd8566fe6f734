/*
 * The chart screens' label. When disabled it draws its text in its own colour dimmed towards the
 * background, rather than the system's grey, so it stays in keeping with the dark scheme.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    public class MyLabel : Label
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Enabled)
            {
                base.OnPaint(e);
                return;
            }

            Color back = BackColor;
            Color text = Color.FromArgb((ForeColor.R + back.R) / 2, (ForeColor.G + back.G) / 2, (ForeColor.B + back.B) / 2);
            TextFormatFlags flags = TextFormatFlags.WordBreak;
            if (AutoEllipsis)
            {
                flags |= TextFormatFlags.EndEllipsis;
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, text, flags);
        }
    }
}
