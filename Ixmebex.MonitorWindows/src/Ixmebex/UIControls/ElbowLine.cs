/*
 * Draws one elbow-shaped connector in ForeColor at LineThickness width: a horizontal stroke at
 * ElbowTop from the left edge to near the right edge, then a vertical stroke to ElbowBottom. Each
 * property setter and every resize repaints at once, so the shape always matches the current size
 * and settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Ixmebex.UIControls
{
    public partial class ElbowLine : UserControl
    {
        public ElbowLine()
        {
            InitializeComponent();
        }


        private int m_ElbowTop;

        public int ElbowTop
        {
            get { return m_ElbowTop; }
            set {
                m_ElbowTop = value;
                Refresh();
            }
        }


        private int m_ElbowBottom = 10;

        public int ElbowBottom
        {
            get { return m_ElbowBottom; }
            set {
                m_ElbowBottom = value;
                Refresh();
            }
        }


        private int m_LineThickness = 5;

        public int LineThickness
        {
            get { return m_LineThickness; }
            set {
                m_LineThickness = value;
                Refresh();
            }
        }


        protected override void OnResize(EventArgs e)
        {
            Refresh();
            base.OnResize(e);
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighSpeed;

            using ( Pen p = new Pen(ForeColor, m_LineThickness))
            {
                // The corner sits LineThickness / 2 in from the right edge so the wide pen's
                // vertical stroke stays inside the client area. With the default thickness of 5,
                // integer division gives an offset of 2.
                Point[] pts = {
                    new Point(0, ElbowTop),
                    new Point(ClientRectangle.Right - LineThickness / 2, ElbowTop),
                    new Point(ClientRectangle.Right - LineThickness / 2, ElbowBottom) };
                g.DrawLines(p, pts);
            }
        }
    }

}
