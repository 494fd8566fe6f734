/*
 * A quarter-dial gauge of elevation in degrees: 0 lies along the horizontal to the right of the
 * pivot at the bottom left, 90 straight up. The face is a quarter disc and the gauge bar a band
 * along its rim, each filled with its two-colour gradient when its fill flag is set; ticks mark
 * every 10 degrees and labels every 30. The arrow points at Elevation, held to the dial, and the
 * value itself is written under the dial to one decimal place.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class ElevationCtrl : Control
    {
        public enum eArrowWidth
        {
            Narrow,
            Medium,
            Wide
        }

        private const int cPadding = 6;

        private double m_dElevation;
        private eArrowWidth m_ArrowWidth = eArrowWidth.Medium;
        private bool m_bColourFillFace = true;
        private bool m_bColourFillGuageBar = true;
        private Color m_FaceColourFillTop = Color.Black;
        private Color m_FaceColourFillBottom = Color.Black;
        private Color m_GaugeArrowColour = Color.LightSkyBlue;
        private Color m_GaugeBorderColour = Color.LightSkyBlue;
        private Color m_GaugeFillColourOne = Color.Black;
        private Color m_GaugeFillColourTwo = Color.Black;

        public ElevationCtrl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
            ForeColor = Color.LightSkyBlue;
        }

        public double Elevation
        {
            get { return m_dElevation; }
            set { m_dElevation = value; Invalidate(); }
        }

        public eArrowWidth ArrowWidth
        {
            get { return m_ArrowWidth; }
            set { m_ArrowWidth = value; Invalidate(); }
        }

        public bool ColourFillFace
        {
            get { return m_bColourFillFace; }
            set { m_bColourFillFace = value; Invalidate(); }
        }

        public bool ColourFillGuageBar
        {
            get { return m_bColourFillGuageBar; }
            set { m_bColourFillGuageBar = value; Invalidate(); }
        }

        public Color FaceColourFillTop
        {
            get { return m_FaceColourFillTop; }
            set { m_FaceColourFillTop = value; Invalidate(); }
        }

        public Color FaceColourFillBottom
        {
            get { return m_FaceColourFillBottom; }
            set { m_FaceColourFillBottom = value; Invalidate(); }
        }

        public Color GaugeArrowColour
        {
            get { return m_GaugeArrowColour; }
            set { m_GaugeArrowColour = value; Invalidate(); }
        }

        public Color GaugeBorderColour
        {
            get { return m_GaugeBorderColour; }
            set { m_GaugeBorderColour = value; Invalidate(); }
        }

        public Color GaugeFillColourOne
        {
            get { return m_GaugeFillColourOne; }
            set { m_GaugeFillColourOne = value; Invalidate(); }
        }

        public Color GaugeFillColourTwo
        {
            get { return m_GaugeFillColourTwo; }
            set { m_GaugeFillColourTwo = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            string valueText = string.Format("{0:F1}°", m_dElevation);
            SizeF textSize = g.MeasureString(valueText, Font);
            // Room for the tick labels above and to the right of the dial, and for the value
            // under it.
            float labelRoom = textSize.Height + 4;
            float radius = Math.Min(Width - cPadding - labelRoom, Height - labelRoom - cPadding - textSize.Height);
            if (radius < 10)
            {
                return;
            }

            PointF pivot = new PointF(cPadding, labelRoom + radius);
            RectangleF outer = new RectangleF(pivot.X - radius, pivot.Y - radius, 2 * radius, 2 * radius);
            float barWidth = radius * 0.15F;
            RectangleF inner = RectangleF.Inflate(outer, -barWidth, -barWidth);

            if (m_bColourFillFace)
            {
                using (Brush face = new LinearGradientBrush(outer, m_FaceColourFillTop, m_FaceColourFillBottom, LinearGradientMode.Vertical))
                {
                    g.FillPie(face, outer.X, outer.Y, outer.Width, outer.Height, 270F, 90F);
                }
            }

            // The bar: the quarter annulus between the rim and the inner arc.
            using (GraphicsPath bar = new GraphicsPath())
            using (Pen border = new Pen(m_GaugeBorderColour))
            {
                bar.AddArc(outer, 270F, 90F);
                bar.AddArc(inner, 0F, -90F);
                bar.CloseFigure();
                if (m_bColourFillGuageBar)
                {
                    using (Brush fill = new LinearGradientBrush(outer, m_GaugeFillColourOne, m_GaugeFillColourTwo, LinearGradientMode.ForwardDiagonal))
                    {
                        g.FillPath(fill, bar);
                    }
                }
                g.DrawPath(border, bar);

                using (Brush text = new SolidBrush(ForeColor))
                {
                    for (int degrees = 0; degrees <= 90; degrees += 10)
                    {
                        PointF tickStart = PointAt(pivot, radius - barWidth, degrees);
                        PointF tickEnd = PointAt(pivot, degrees % 30 == 0 ? radius + 4 : radius, degrees);
                        g.DrawLine(border, tickStart, tickEnd);
                        if (degrees % 30 == 0)
                        {
                            string label = degrees.ToString();
                            SizeF size = g.MeasureString(label, Font);
                            PointF at = PointAt(pivot, radius + 4 + size.Width / 2, degrees);
                            g.DrawString(label, Font, text, at.X - size.Width / 2, at.Y - size.Height / 2);
                        }
                    }

                    g.DrawString(valueText, Font, text, pivot.X + (radius - textSize.Width) / 2, pivot.Y + cPadding);
                }
            }

            float arrowWidth = m_ArrowWidth == eArrowWidth.Narrow ? 2F : m_ArrowWidth == eArrowWidth.Medium ? 4F : 6F;
            double shown = Math.Max(0.0, Math.Min(90.0, double.IsNaN(m_dElevation) ? 0.0 : m_dElevation));
            using (Pen arrow = new Pen(m_GaugeArrowColour, arrowWidth))
            {
                arrow.CustomEndCap = new AdjustableArrowCap(3F, 3F);
                g.DrawLine(arrow, pivot, PointAt(pivot, radius - barWidth - 2, shown));
            }
        }

        /// <summary>
        /// The point at a distance from the pivot along an elevation, screen Y growing downward.
        /// </summary>
        private static PointF PointAt(PointF pivot, float distance, double degrees)
        {
            double angle = degrees * Math.PI / 180.0;
            return new PointF(pivot.X + distance * (float)Math.Cos(angle), pivot.Y - distance * (float)Math.Sin(angle));
        }
    }
}
