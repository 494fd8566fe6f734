/*
 * A panel with rounded corners: its inside is filled with PanelColour (transparent by default, so
 * the parent shows through) and edged with a BorderWidth-wide line in BorderColour, the corners
 * rounded by Radius pixels. Child controls are kept clear of the border.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class RoundPanelControl : Panel
    {
        private Color m_BorderColour = Color.SteelBlue;
        private Color m_PanelColour = Color.Transparent;
        private int m_nBorderWidth = 2;
        private int m_nRadius = 8;

        public RoundPanelControl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            UpdatePadding();
        }

        public Color BorderColour
        {
            get { return m_BorderColour; }
            set { m_BorderColour = value; Invalidate(); }
        }

        public Color PanelColour
        {
            get { return m_PanelColour; }
            set { m_PanelColour = value; Invalidate(); }
        }

        public int BorderWidth
        {
            get { return m_nBorderWidth; }
            set { m_nBorderWidth = Math.Max(0, value); UpdatePadding(); Invalidate(); }
        }

        public int Radius
        {
            get { return m_nRadius; }
            set { m_nRadius = Math.Max(0, value); UpdatePadding(); Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Rectangle outline = new Rectangle(0, 0, Width - 1, Height - 1);
            outline.Inflate(-m_nBorderWidth / 2, -m_nBorderWidth / 2);
            using (GraphicsPath path = DrawingHelper.RoundedRectangle(outline, m_nRadius))
            {
                if (m_PanelColour.A > 0)
                {
                    using (SolidBrush fill = new SolidBrush(m_PanelColour))
                    {
                        g.FillPath(fill, path);
                    }
                }
                if (m_nBorderWidth > 0)
                {
                    using (Pen pen = new Pen(m_BorderColour, m_nBorderWidth))
                    {
                        g.DrawPath(pen, path);
                    }
                }
            }
            base.OnPaint(e);
        }

        private void UpdatePadding()
        {
            int inset = m_nBorderWidth + (m_nRadius / 3);
            Padding = new Padding(inset);
        }
    }
}
