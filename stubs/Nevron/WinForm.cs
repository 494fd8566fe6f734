/*
 * Stand-in for the chart library's Windows Forms control (not available here). It is a plain
 * control holding one cartesian chart: it draws the headers, a frame and the visible point and
 * line series over the axis ranges (the fixed or zoomed views, else the data extent), exports
 * that drawing as a JPEG, and hit-tests clicks inside the frame. Surfaces, 3D projection and the
 * interactive tools are kept as settings only.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Nevron.Dom;
using Nevron.GraphicsCore;

namespace Nevron.Chart.WinForm
{
    public class NChartSettings
    {
        public RenderDevice RenderDevice { get; set; }
        public ShapeRenderingMode ShapeRenderingMode { get; set; }
        public bool EnableJittering { get; set; } = true;
    }

    public class NBackgroundStyle
    {
        public NFillStyle FillStyle { get; set; } = new NColorFillStyle(SystemColors.Control);
        public NFrameStyle FrameStyle { get; set; } = new NStandardFrameStyle();
    }

    public class NChartCollection : List<NChart>
    {
    }

    public class NTrackballTool
    {
    }

    public class NDataZoomTool
    {
        public bool ZoomOutResetsAxes { get; set; }
    }

    public class NController
    {
        public List<object> Tools { get; } = new List<object>();
        public NSelection Selection { get; } = new NSelection();
    }

    public class NHitTestResult
    {
        public NHitTestResult(NChart chart)
        {
            Chart = chart;
        }

        public NChart Chart { get; }
    }

    public class NImageExporter
    {
        private readonly NChartControl m_Control;

        public NImageExporter(NChartControl control)
        {
            m_Control = control;
        }

        public void SaveToStream(Stream stream, NSize size, NResolution resolution, NJpegImageFormat format)
        {
            using (Bitmap bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height)))
            {
                bitmap.SetResolution(resolution.DpiX, resolution.DpiY);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    m_Control.Draw(g, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                }
                ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                EncoderParameters parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)format.Quality);
                bitmap.Save(stream, codec, parameters);
            }
        }
    }

    public class NChartControl : Control
    {
        public NChartControl()
        {
            Charts.Add(new NCartesianChart());
            ImageExporter = new NImageExporter(this);
            ResizeRedraw = true;
        }

        public NChartSettings Settings { get; } = new NChartSettings();
        public NBackgroundStyle BackgroundStyle { get; } = new NBackgroundStyle();
        public NChartCollection Charts { get; } = new NChartCollection();
        public NLabelCollection Labels { get; } = new NLabelCollection();
        public NController Controller { get; } = new NController();
        public NImageExporter ImageExporter { get; }

        public NHitTestResult HitTest(int x, int y)
        {
            return new NHitTestResult(PlotArea(ClientRectangle).Contains(x, y) ? Charts[0] : null);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics, ClientRectangle);
        }

        private static Rectangle PlotArea(Rectangle bounds)
        {
            return Rectangle.Inflate(bounds, -Math.Min(60, bounds.Width / 8), -Math.Min(50, bounds.Height / 8));
        }

        private static Color ColourOf(NFillStyle fill, Color fallback)
        {
            return (fill as NColorFillStyle)?.Color ?? fallback;
        }

        private static void Extent(NRange1DD view, IEnumerable<double> values, out double min, out double max)
        {
            if (view != null)
            {
                min = view.Begin;
                max = view.End;
                return;
            }
            min = values.DefaultIfEmpty(0).Min();
            max = values.DefaultIfEmpty(1).Max();
            if (max <= min) max = min + 1;
        }

        internal void Draw(Graphics g, Rectangle bounds)
        {
            g.Clear(ColourOf(BackgroundStyle.FillStyle, BackColor));
            NChart chart = Charts[0];
            float y = bounds.Top + 4;
            foreach (NLabel label in Labels)
            {
                using (Font font = new Font(label.TextStyle.FontStyle.Name, label.TextStyle.FontStyle.Size / 2 + 4))
                using (Brush brush = new SolidBrush(ColourOf(label.TextStyle.FillStyle, Color.Black)))
                {
                    g.DrawString(label.Text, font, brush, bounds.Left + 4, y);
                    y += font.Height;
                }
            }

            Rectangle plot = PlotArea(bounds);
            g.DrawRectangle(Pens.Gray, plot);
            List<NXYSeries> series = chart.Series.OfType<NXYSeries>().Where(s => s.Visible).ToList();
            List<NDataPoint> points = series.SelectMany(s => s.DataPoints).ToList();
            Extent(chart.Axis(StandardAxis.PrimaryX).ShownRange, points.Select(p => p.X), out double xMin, out double xMax);
            Extent(chart.Axis(StandardAxis.PrimaryY).ShownRange, points.Select(p => p.Y), out double yMin, out double yMax);
            Func<NDataPoint, PointF> map = p => new PointF(
                (float)(plot.Left + (p.X - xMin) / (xMax - xMin) * plot.Width),
                (float)(plot.Bottom - (p.Y - yMin) / (yMax - yMin) * plot.Height));

            using (Font font = new Font(FontFamily.GenericSansSerif, 8))
            {
                g.DrawString(xMin.ToString("G6"), font, Brushes.Black, plot.Left, plot.Bottom + 2);
                g.DrawString(xMax.ToString("G6"), font, Brushes.Black, plot.Right - 40, plot.Bottom + 2);
                g.DrawString(yMin.ToString("G6"), font, Brushes.Black, bounds.Left + 2, plot.Bottom - 12);
                g.DrawString(yMax.ToString("G6"), font, Brushes.Black, bounds.Left + 2, plot.Top);
            }

            g.SetClip(plot);
            foreach (NXYSeries s in series)
            {
                if (s is NLineSeries)
                {
                    for (int i = 1; i < s.DataPoints.Count; i++)
                    {
                        NStrokeStyle stroke = s.BorderStyles.TryGetValue(i, out NStrokeStyle own) ? own : s.BorderStyle;
                        if (stroke.Color.A == 0) continue;
                        using (Pen pen = new Pen(stroke.Color))
                        {
                            g.DrawLine(pen, map(s.DataPoints[i - 1]), map(s.DataPoints[i]));
                        }
                    }
                }
                else
                {
                    using (Brush brush = new SolidBrush(ColourOf(s.FillStyle, Color.Black)))
                    {
                        foreach (NDataPoint p in s.DataPoints)
                        {
                            PointF c = map(p);
                            g.FillEllipse(brush, c.X - 2, c.Y - 2, 4, 4);
                        }
                    }
                }
            }
            g.ResetClip();
        }
    }
}
