/*
 * The grip bar along one edge of an AnimatedPanelControl: a narrow strip with a chevron that
 * points the way the panel will move when the bar is clicked, towards the bar to fold the panel
 * away and away from it to open it again. RightAligned says the bar is on the panel's right edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class ExpandCollapseBarControl : Control
    {
        private bool m_bRightAligned;
        private bool m_bExpanded = true;
        private string m_Caption = String.Empty;

        public ExpandCollapseBarControl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            ForeColor = Color.SteelBlue;
            Cursor = Cursors.Hand;
            Width = 30;
        }

        public bool RightAligned
        {
            get { return m_bRightAligned; }
            set { m_bRightAligned = value; Invalidate(); }
        }

        internal bool Expanded
        {
            get { return m_bExpanded; }
            set { m_bExpanded = value; Invalidate(); }
        }

        /// <summary>
        /// Written down the bar while the panel is folded away.
        /// </summary>
        internal string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value ?? String.Empty; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            Rectangle bar = new Rectangle(2, 0, Width - 5, Height - 1);
            using (System.Drawing.Drawing2D.GraphicsPath path = DrawingHelper.RoundedRectangle(bar, 4))
            using (Pen pen = new Pen(DrawingHelper.Blend(ForeColor, Color.Black, 0.4)))
            {
                g.DrawPath(pen, path);
            }

            bool bPointLeft = m_bRightAligned == m_bExpanded;
            int cx = Width / 2;
            int cy = Height / 2;
            int size = System.Math.Max(4, (Width / 2) - 4);
            Point[] chevron = bPointLeft
                ? new[] { new Point(cx + (size / 2), cy - size), new Point(cx - (size / 2), cy), new Point(cx + (size / 2), cy + size) }
                : new[] { new Point(cx - (size / 2), cy - size), new Point(cx + (size / 2), cy), new Point(cx - (size / 2), cy + size) };
            using (Pen pen = new Pen(Enabled ? ForeColor : DrawingHelper.Blend(ForeColor, Color.Black, 0.5), 3f))
            {
                g.DrawLines(pen, chevron);
            }

            if (!m_bExpanded && m_Caption.Length > 0)
            {
                using (SolidBrush brush = new SolidBrush(ForeColor))
                using (StringFormat format = new StringFormat(StringFormatFlags.DirectionVertical))
                {
                    g.DrawString(m_Caption, Font, brush, new RectangleF(2, 8, Width - 4, cy - size - 12), format);
                }
            }
        }
    }
}
