/*
 * Stand-in for the plotting library's plot control (Iocomp.Instrumentation.Plotting.Plot): a plain
 * WinForms control holding channels, X and Y axes, data views, data cursors, legends and labels.
 * It draws with GDI+: labels across the top, legends on the right, X axes stacked below the data
 * area, Y axes on their dock side in their DockPercentStart..Stop band, then grid lines, the
 * channels' lines and markers clipped to their axes, tick labels and axis titles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Iocomp.Classes;
using Iocomp.Types;

namespace Iocomp.Instrumentation.Plotting
{
    public class Plot : Control
    {
        private int m_UpdateDepth;

        public Plot()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Channels = new PlotChannelBaseCollection(this);
            XAxes = new PlotXAxisCollection(this);
            YAxes = new PlotYAxisCollection(this);
            DataViews = new PlotObjectCollection<PlotDataView>(this);
            DataCursors = new PlotObjectCollection<PlotDataCursorBase>(this);
            Legends = new PlotObjectCollection<PlotLegendBasic>(this);
            Labels = new PlotObjectCollection<PlotLabelBasic>(this);
            ToolBarAdapter = new PlotToolBarAdapter(this);
        }

        public PlotChannelBaseCollection Channels { get; }
        public PlotXAxisCollection XAxes { get; }
        public PlotYAxisCollection YAxes { get; }
        public PlotObjectCollection<PlotDataView> DataViews { get; }
        public PlotObjectCollection<PlotDataCursorBase> DataCursors { get; }
        public PlotObjectCollection<PlotLegendBasic> Legends { get; }
        public PlotObjectCollection<PlotLabelBasic> Labels { get; }
        public PlotToolBarAdapter ToolBarAdapter { get; }
        public PlotBorder Border { get; } = new PlotBorder();
        public Color DefaultGridLineColor { get; set; } = Color.Gray;
        public bool ContextMenusEnabled { get; set; } = true;

        /// <summary>Designer bracket: drawing waits until LoadingEnd.</summary>
        public void LoadingBegin()
        {
            BeginUpdate();
        }

        public void LoadingEnd()
        {
            EndUpdate();
        }

        public void BeginUpdate()
        {
            m_UpdateDepth++;
        }

        public void EndUpdate()
        {
            if (m_UpdateDepth > 0)
            {
                m_UpdateDepth--;
            }
            Repaint();
        }

        public void ClearAllData()
        {
            foreach (PlotChannelBase channel in Channels)
            {
                channel.Clear();
            }
        }

        internal void Repaint()
        {
            if (m_UpdateDepth == 0 && IsHandleCreated)
            {
                Invalidate();
            }
        }

        /// <summary>The axis a channel is drawn against: the one it names, else the first.</summary>
        internal PlotAxis AxisOf(PlotChannelBase channel, bool xAxis)
        {
            if (xAxis)
            {
                return XAxes[channel.XAxisName] ?? (XAxes.Count > 0 ? XAxes[0] : null);
            }
            return YAxes[channel.YAxisName] ?? (YAxes.Count > 0 ? YAxes[0] : null);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            Rectangle area = ClientRectangle;
            area.Inflate(-Border.Margin - 2, -Border.Margin - 2);
            int fontHeight = Font.Height;

            using (Brush foreBrush = new SolidBrush(ForeColor))
            {
                foreach (PlotLabelBasic label in Labels)
                {
                    if (label.Visible && !string.IsNullOrEmpty(label.Text))
                    {
                        Font font = label.Font ?? Font;
                        g.DrawString(label.Text, font, foreBrush, area.Left, area.Top);
                        int h = font.Height + 2;
                        area.Y += h;
                        area.Height -= h;
                    }
                }
                area.Width -= DrawLegends(g, area);
            }

            int bottomBand = 0;
            foreach (PlotXAxis x in XAxes)
            {
                bottomBand += AxisDepth(x, fontHeight);
            }
            int leftBand = 0;
            int rightBand = 0;
            foreach (PlotYAxis y in YAxes)
            {
                int width = YAxisWidth(g, y);
                if (y.DockSide == AlignmentQuadSide.Right)
                {
                    rightBand = Math.Max(rightBand, width);
                }
                else
                {
                    leftBand = Math.Max(leftBand, width);
                }
            }
            Rectangle data = new Rectangle(area.Left + leftBand, area.Top + fontHeight / 2, area.Width - leftBand - rightBand, area.Height - bottomBand - fontHeight / 2);
            if (data.Width < 2 || data.Height < 2)
            {
                return;
            }

            int xTop = data.Bottom;
            foreach (PlotXAxis x in XAxes)
            {
                int depth = AxisDepth(x, fontHeight);
                x.SetBounds(new Rectangle(data.Left, xTop, data.Width, depth));
                xTop += depth;
            }
            foreach (PlotYAxis y in YAxes)
            {
                int top = data.Bottom - (int)(y.DockPercentStop * data.Height);
                int bottom = data.Bottom - (int)(y.DockPercentStart * data.Height);
                bool right = y.DockSide == AlignmentQuadSide.Right;
                int width = right ? rightBand : leftBand;
                y.SetBounds(new Rectangle(right ? data.Right : data.Left - width, top, width, Math.Max(1, bottom - top)));
            }

            foreach (PlotDataView view in DataViews)
            {
                if (view.Visible && view.FillInside.Visible && view.FillInside.Pen.Visible)
                {
                    using (Pen pen = view.FillInside.Pen.CreatePen(DefaultGridLineColor))
                    {
                        g.DrawRectangle(pen, data);
                    }
                }
            }
            foreach (PlotXAxis x in XAxes)
            {
                DrawGridLines(g, x, data, true);
            }
            foreach (PlotYAxis y in YAxes)
            {
                DrawGridLines(g, y, new Rectangle(data.Left, y.Bounds.Top, data.Width, y.Bounds.Height), false);
            }
            foreach (PlotChannelBase channel in Channels)
            {
                DrawChannel(g, channel as PlotChannelTrace, data);
            }
            foreach (PlotXAxis x in XAxes)
            {
                DrawAxis(g, x, true);
            }
            foreach (PlotYAxis y in YAxes)
            {
                DrawAxis(g, y, false);
            }
        }

        private static int AxisDepth(PlotAxis axis, int fontHeight)
        {
            if (!axis.Visible)
            {
                return 0;
            }
            int depth = fontHeight + 6;
            if (axis.Title.Visible && !string.IsNullOrEmpty(axis.Title.Text))
            {
                depth += (axis.Title.Font?.Height ?? fontHeight) + axis.Title.MarginSpacing;
            }
            return depth;
        }

        private int YAxisWidth(Graphics g, PlotYAxis axis)
        {
            if (!axis.Visible)
            {
                return 0;
            }
            Font font = axis.ScaleDisplay.TickMajor.Font ?? Font;
            float labels = Math.Max(g.MeasureString(axis.FormatValue(axis.Min), font).Width, g.MeasureString(axis.FormatValue(axis.Max), font).Width);
            int width = (int)labels + 8;
            if (axis.Title.Visible && !string.IsNullOrEmpty(axis.Title.Text))
            {
                width += (axis.Title.Font?.Height ?? Font.Height) + axis.Title.MarginSpacing;
            }
            return width;
        }

        private int DrawLegends(Graphics g, Rectangle area)
        {
            int used = 0;
            foreach (PlotLegendBasic legend in Legends)
            {
                if (!legend.Visible)
                {
                    continue;
                }
                Font font = legend.Font ?? Font;
                List<PlotChannelBase> shown = new List<PlotChannelBase>();
                float textWidth = 0;
                foreach (PlotChannelBase channel in Channels)
                {
                    if (channel.Visible && channel.VisibleInLegend)
                    {
                        shown.Add(channel);
                        textWidth = Math.Max(textWidth, g.MeasureString(channel.TitleText, font).Width);
                    }
                }
                if (shown.Count == 0)
                {
                    continue;
                }
                int width = (int)textWidth + 24;
                int left = area.Right - used - width;
                int top = area.Top;
                using (Brush text = new SolidBrush(legend.ForeColor.IsEmpty ? ForeColor : legend.ForeColor))
                {
                    foreach (PlotChannelBase channel in shown)
                    {
                        using (Pen pen = new Pen(channel.Color, 2))
                        {
                            g.DrawLine(pen, left + 2, top + font.Height / 2, left + 16, top + font.Height / 2);
                        }
                        g.DrawString(channel.TitleText, font, text, left + 20, top);
                        top += font.Height;
                    }
                }
                used += width;
            }
            return used;
        }

        private void DrawGridLines(Graphics g, PlotAxis axis, Rectangle band, bool vertical)
        {
            if (!axis.Visible || !axis.GridLines.Visible || !(axis.Span > 0))
            {
                return;
            }
            Color colour = axis.GridLines.Color.IsEmpty ? DefaultGridLineColor : axis.GridLines.Color;
            List<double> ticks = axis.MajorTicks();
            double step = ticks.Count > 1 ? ticks[1] - ticks[0] : axis.Span;
            int minors = axis.MinorCount;
            for (int i = 0; i < ticks.Count; i++)
            {
                DrawGridLine(g, axis.GridLines.Major, colour, axis, band, vertical, ticks[i]);
                if (i == ticks.Count - 1)
                {
                    continue;
                }
                if (axis.GridLines.Mid.Visible)
                {
                    DrawGridLine(g, axis.GridLines.Mid, colour, axis, band, vertical, ticks[i] + step / 2);
                }
                if (axis.GridLines.Minor.Visible)
                {
                    for (int m = 1; m <= minors; m++)
                    {
                        DrawGridLine(g, axis.GridLines.Minor, colour, axis, band, vertical, ticks[i] + step * m / (minors + 1));
                    }
                }
            }
        }

        private static void DrawGridLine(Graphics g, PlotPen style, Color colour, PlotAxis axis, Rectangle band, bool vertical, double value)
        {
            if (!style.Visible)
            {
                return;
            }
            using (Pen pen = style.CreatePen(colour))
            {
                float p = Position(axis, value);
                if (vertical)
                {
                    g.DrawLine(pen, p, band.Top, p, band.Bottom);
                }
                else
                {
                    g.DrawLine(pen, band.Left, p, band.Right, p);
                }
            }
        }

        /// <summary>Pixel position of a value along an axis' laid-out rectangle.</summary>
        private static float Position(PlotAxis axis, double value)
        {
            Rectangle b = axis.Bounds;
            double f = (value - axis.Min) / axis.Span;
            if (axis is PlotXAxis)
            {
                return (float)(b.Left + f * b.Width);
            }
            return (float)(b.Bottom - f * b.Height);
        }

        private void DrawChannel(Graphics g, PlotChannelTrace channel, Rectangle data)
        {
            if (channel == null || !channel.Visible)
            {
                return;
            }
            PlotAxis x = AxisOf(channel, true);
            PlotAxis y = AxisOf(channel, false);
            if (x == null || y == null || !(x.Span > 0) || !(y.Span > 0))
            {
                return;
            }
            PointF[] points;
            lock (channel.SyncRoot)
            {
                points = new PointF[channel.Count];
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = new PointF(Position(x, channel.GetX(i)), Position(y, channel.GetY(i)));
                }
            }
            if (points.Length == 0)
            {
                return;
            }
            GraphicsState state = g.Save();
            g.SetClip(new Rectangle(data.Left, y.Bounds.Top, data.Width, y.Bounds.Height + 1));
            if (channel.Trace.Visible && points.Length > 1)
            {
                using (Pen pen = channel.Trace.CreatePen(channel.Color))
                {
                    pen.Color = channel.Color;
                    g.DrawLines(pen, points);
                }
            }
            if (channel.Markers.Visible && channel.Markers.Style != PlotMarkerStyle.None)
            {
                using (Brush brush = new SolidBrush(channel.Markers.ForeColor.IsEmpty ? channel.Color : channel.Markers.ForeColor))
                {
                    float r = Math.Max(1, channel.Markers.Size);
                    foreach (PointF p in points)
                    {
                        DrawMarker(g, brush, channel.Markers.Style, p, r);
                    }
                }
            }
            g.Restore(state);
        }

        private static void DrawMarker(Graphics g, Brush brush, PlotMarkerStyle style, PointF p, float r)
        {
            switch (style)
            {
                case PlotMarkerStyle.Circle:
                case PlotMarkerStyle.Ellipse:
                    g.FillEllipse(brush, p.X - r, p.Y - r, 2 * r, 2 * r);
                    break;
                case PlotMarkerStyle.Diamond:
                    g.FillPolygon(brush, new[] { new PointF(p.X, p.Y - r), new PointF(p.X + r, p.Y), new PointF(p.X, p.Y + r), new PointF(p.X - r, p.Y) });
                    break;
                case PlotMarkerStyle.TriangleUp:
                case PlotMarkerStyle.Up:
                    g.FillPolygon(brush, new[] { new PointF(p.X, p.Y - r), new PointF(p.X + r, p.Y + r), new PointF(p.X - r, p.Y + r) });
                    break;
                case PlotMarkerStyle.TriangleDown:
                case PlotMarkerStyle.Down:
                    g.FillPolygon(brush, new[] { new PointF(p.X, p.Y + r), new PointF(p.X + r, p.Y - r), new PointF(p.X - r, p.Y - r) });
                    break;
                case PlotMarkerStyle.TriangleLeft:
                case PlotMarkerStyle.Left:
                    g.FillPolygon(brush, new[] { new PointF(p.X - r, p.Y), new PointF(p.X + r, p.Y - r), new PointF(p.X + r, p.Y + r) });
                    break;
                case PlotMarkerStyle.TriangleRight:
                case PlotMarkerStyle.Right:
                    g.FillPolygon(brush, new[] { new PointF(p.X + r, p.Y), new PointF(p.X - r, p.Y - r), new PointF(p.X - r, p.Y + r) });
                    break;
                default:
                    g.FillRectangle(brush, p.X - r, p.Y - r, 2 * r, 2 * r);
                    break;
            }
        }

        private void DrawAxis(Graphics g, PlotAxis axis, bool horizontal)
        {
            if (!axis.Visible || !(axis.Span > 0))
            {
                return;
            }
            Rectangle b = axis.Bounds;
            Color colour = axis.Color.IsEmpty ? ForeColor : axis.Color;
            Font font = axis.ScaleDisplay.TickMajor.Font ?? Font;
            bool right = axis is PlotYAxis y && y.DockSide == AlignmentQuadSide.Right;
            using (Pen pen = new Pen(colour))
            using (Brush brush = new SolidBrush(colour))
            {
                if (horizontal)
                {
                    g.DrawLine(pen, b.Left, b.Top, b.Right, b.Top);
                }
                else
                {
                    int edge = right ? b.Left : b.Right;
                    g.DrawLine(pen, edge, b.Top, edge, b.Bottom);
                }
                foreach (double tick in axis.MajorTicks())
                {
                    float p = Position(axis, tick);
                    string text = axis.ScaleDisplay.TickMajor.TextVisible ? axis.FormatValue(tick) : string.Empty;
                    SizeF size = g.MeasureString(text, font);
                    if (horizontal)
                    {
                        g.DrawLine(pen, p, b.Top, p, b.Top + 4);
                        g.DrawString(text, font, brush, p - size.Width / 2, b.Top + 5);
                    }
                    else if (right)
                    {
                        g.DrawLine(pen, b.Left, p, b.Left + 4, p);
                        g.DrawString(text, font, brush, b.Left + 5, p - size.Height / 2);
                    }
                    else
                    {
                        g.DrawLine(pen, b.Right - 4, p, b.Right, p);
                        g.DrawString(text, font, brush, b.Right - 5 - size.Width, p - size.Height / 2);
                    }
                }
                if (!axis.Title.Visible || string.IsNullOrEmpty(axis.Title.Text))
                {
                    return;
                }
                Font titleFont = axis.Title.Font ?? Font;
                using (Brush titleBrush = new SolidBrush(axis.Title.Color.IsEmpty ? colour : axis.Title.Color))
                {
                    SizeF size = g.MeasureString(axis.Title.Text, titleFont);
                    if (horizontal)
                    {
                        g.DrawString(axis.Title.Text, titleFont, titleBrush, b.Left + (b.Width - size.Width) / 2, b.Bottom - titleFont.Height);
                    }
                    else
                    {
                        GraphicsState state = g.Save();
                        g.TranslateTransform(right ? b.Right - titleFont.Height : b.Left, b.Top + (b.Height + size.Width) / 2);
                        g.RotateTransform(-90);
                        g.DrawString(axis.Title.Text, titleFont, titleBrush, 0, 0);
                        g.Restore(state);
                    }
                }
            }
        }
    }

    public class PlotBorder
    {
        public int Margin { get; set; }
        public BorderStyleControl Style { get; set; }
    }

    /// <summary>Runs the toolbar commands on the plot's axes.</summary>
    public class PlotToolBarAdapter
    {
        private readonly Plot m_Plot;

        internal PlotToolBarAdapter(Plot plot)
        {
            m_Plot = plot;
        }

        /// <summary>Puts the mouse back into scrolling mode; this stand-in has no mouse panning or zooming.</summary>
        public void DoButtonClickAxesScroll()
        {
        }

        public void DoButtonClickTrackingResumeAll()
        {
            SetTracking(true);
        }

        internal void SetTracking(bool enabled)
        {
            foreach (PlotXAxis x in m_Plot.XAxes)
            {
                x.Tracking.Enabled = enabled;
            }
            foreach (PlotYAxis y in m_Plot.YAxes)
            {
                y.Tracking.Enabled = enabled;
            }
        }

        /// <summary>Scales every axis about its centre by the factor (2 zooms out, 0.5 zooms in).</summary>
        internal void Scale(double factor)
        {
            SetTracking(false);
            foreach (PlotAxis axis in AllAxes())
            {
                double centre = axis.Min + axis.Span / 2;
                axis.Span *= factor;
                axis.Min = centre - axis.Span / 2;
            }
        }

        private IEnumerable<PlotAxis> AllAxes()
        {
            foreach (PlotXAxis x in m_Plot.XAxes)
            {
                yield return x;
            }
            foreach (PlotYAxis y in m_Plot.YAxes)
            {
                yield return y;
            }
        }
    }
}
