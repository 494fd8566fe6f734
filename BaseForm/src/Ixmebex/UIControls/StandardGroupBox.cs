/*
 * The suite's group box: a thin rounded frame in the text colour, dimmed, with the caption set into
 * its top edge. The frame and caption follow ForeColor, so they change with the colour scheme, and
 * are dimmed further while the box is disabled.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class StandardGroupBox : GroupBox
    {
        public StandardGroupBox()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Black;
            ForeColor = Color.SteelBlue;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Color background = (BackColor.A == 0 && Parent != null) ? Parent.BackColor : BackColor;
            Color text = Enabled ? ForeColor : DrawingHelper.Blend(ForeColor, background, 0.5);
            Color frame = DrawingHelper.Blend(text, background, 0.4);

            Size captionSize = String.IsNullOrEmpty(Text) ? Size.Empty : Size.Ceiling(g.MeasureString(Text, Font));
            int top = Math.Max(captionSize.Height, Font.Height) / 2;

            Rectangle outline = new Rectangle(0, top, Width - 1, Height - top - 1);
            using (GraphicsPath path = DrawingHelper.RoundedRectangle(outline, 5))
            using (Pen pen = new Pen(frame))
            {
                g.DrawPath(pen, path);
            }

            if (captionSize.Width > 0)
            {
                Rectangle caption = new Rectangle(8, 0, Math.Min(captionSize.Width, Width - 16), captionSize.Height);
                using (SolidBrush backBrush = new SolidBrush(background))
                using (SolidBrush textBrush = new SolidBrush(text))
                {
                    g.FillRectangle(backBrush, caption);
                    g.DrawString(Text, Font, textBrush, caption);
                }
            }
        }
    }
}
