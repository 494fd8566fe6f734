/*
 * A plan view of the lower hemisphere of arrival directions: a bearing's L and M direction
 * cosines place it inside the unit circle (centre straight below, rim horizontal, L to the right,
 * M up). PutSample marks one numbered sample, PutMeanSample the mean bearing as a larger ring;
 * good samples are drawn green, poor ones red. EraseSamples clears them all.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class HemisphereCtrl : Control
    {
        private struct Sample
        {
            public short ID;
            public double L;
            public double M;
            public bool Good;
        }

        private const int cPadding = 6;

        private readonly List<Sample> m_Samples = new List<Sample>();
        private Sample? m_Mean;

        public HemisphereCtrl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
            ForeColor = Color.LightSkyBlue;
        }

        public void PutSample(short id, double l, double m, bool good)
        {
            m_Samples.Add(new Sample { ID = id, L = l, M = m, Good = good });
            Invalidate();
        }

        public void PutMeanSample(double l, double m, bool good)
        {
            m_Mean = new Sample { L = l, M = m, Good = good };
            Invalidate();
        }

        public void EraseSamples()
        {
            m_Samples.Clear();
            m_Mean = null;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            float radius = (Math.Min(Width, Height) - 2 * cPadding - Font.Height) / 2F;
            if (radius < 10)
            {
                return;
            }
            PointF centre = new PointF(Width / 2F, Height / 2F);

            using (Pen grid = new Pen(ForeColor))
            using (Brush text = new SolidBrush(ForeColor))
            {
                g.DrawEllipse(grid, centre.X - radius, centre.Y - radius, 2 * radius, 2 * radius);
                grid.DashStyle = DashStyle.Dot;
                // Rings every 30 degrees of elevation below the horizontal: |LM| = cos(elevation).
                for (int elevation = 30; elevation < 90; elevation += 30)
                {
                    float r = radius * (float)Math.Cos(elevation * Math.PI / 180.0);
                    g.DrawEllipse(grid, centre.X - r, centre.Y - r, 2 * r, 2 * r);
                }
                g.DrawLine(grid, centre.X - radius, centre.Y, centre.X + radius, centre.Y);
                g.DrawLine(grid, centre.X, centre.Y - radius, centre.X, centre.Y + radius);
                g.DrawString("M", Font, text, centre.X + 2, centre.Y - radius - Font.Height);
                g.DrawString("L", Font, text, centre.X + radius + 2, centre.Y + 2);

                foreach (Sample s in m_Samples)
                {
                    PointF p = PointAt(centre, radius, s);
                    using (Brush mark = new SolidBrush(s.Good ? Color.LimeGreen : Color.Red))
                    {
                        g.FillEllipse(mark, p.X - 3, p.Y - 3, 6, 6);
                    }
                    g.DrawString(s.ID.ToString(), Font, text, p.X + 4, p.Y + 2);
                }
            }

            if (m_Mean.HasValue)
            {
                PointF p = PointAt(centre, radius, m_Mean.Value);
                using (Pen mark = new Pen(m_Mean.Value.Good ? Color.LimeGreen : Color.Red, 2F))
                {
                    g.DrawEllipse(mark, p.X - 7, p.Y - 7, 14, 14);
                    g.DrawLine(mark, p.X - 10, p.Y, p.X + 10, p.Y);
                    g.DrawLine(mark, p.X, p.Y - 10, p.X, p.Y + 10);
                }
            }
        }

        private static PointF PointAt(PointF centre, float radius, Sample s)
        {
            return new PointF(centre.X + radius * (float)s.L, centre.Y - radius * (float)s.M);
        }
    }
}
