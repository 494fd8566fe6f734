/*
 * Paints a check box or radio button whose mark is an image: the background, the image at the
 * left, vertically centred, and the caption beside it in the fore colour, dimmed when disabled.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    internal static class ImageGlyphPainter
    {
        public static void Paint(ButtonBase button, Graphics g, Image glyph, bool bChecked)
        {
            Color back = button.BackColor;
            using (SolidBrush backBrush = new SolidBrush(back))
            {
                g.FillRectangle(backBrush, button.ClientRectangle);
            }

            int top = (button.ClientSize.Height - glyph.Height) / 2;
            g.DrawImage(glyph, new Rectangle(0, top, glyph.Width, glyph.Height));

            Color text = button.Enabled ? button.ForeColor : Color.FromArgb((button.ForeColor.R + back.R) / 2, (button.ForeColor.G + back.G) / 2, (button.ForeColor.B + back.B) / 2);
            Rectangle textArea = new Rectangle(glyph.Width + 4, 0, button.ClientSize.Width - glyph.Width - 4, button.ClientSize.Height);
            TextRenderer.DrawText(g, button.Text, button.Font, textArea, text, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);

            if (button.Focused)
            {
                ControlPaint.DrawFocusRectangle(g, textArea, text, back);
            }
        }
    }
}
