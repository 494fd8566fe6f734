/*
 * Draws a line in ForeColor, LineWidth thick, across the control from one corner to the opposite
 * one. With SnapHorizontalOrVertical the line is straightened: a horizontal line through the
 * middle of a control wider than tall, a vertical one otherwise (dividers, joining lines).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class LineControl : Control
    {
        private float m_fLineWidth = 1f;
        private bool m_bSnapHorizontalOrVertical = true;

        public LineControl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            ForeColor = Color.SteelBlue;
        }

        public float LineWidth
        {
            get { return m_fLineWidth; }
            set { m_fLineWidth = Math.Max(0.1f, value); Invalidate(); }
        }

        public bool SnapHorizontalOrVertical
        {
            get { return m_bSnapHorizontalOrVertical; }
            set { m_bSnapHorizontalOrVertical = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(ForeColor, m_fLineWidth))
            {
                if (!m_bSnapHorizontalOrVertical)
                {
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    e.Graphics.DrawLine(pen, 0, 0, Width - 1, Height - 1);
                }
                else if (Width >= Height)
                {
                    float y = Height / 2f;
                    e.Graphics.DrawLine(pen, 0, y, Width, y);
                }
                else
                {
                    float x = Width / 2f;
                    e.Graphics.DrawLine(pen, x, 0, x, Height);
                }
            }
        }
    }
}
