/*
 * Stand-in for the plotting library's axes (Iocomp.Classes): an X or Y axis holds its value range
 * (Min and Span), the tick generator, label formatting, grid lines and title, and its tracking,
 * which moves or widens the range to follow new data from the channels bound to it. The plot lays
 * each axis out and reports a change of its pixel rectangle through BoundsChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Iocomp.Delegates;
using Iocomp.Instrumentation.Plotting;
using Iocomp.Types;

namespace Iocomp.Classes
{
    public abstract class PlotAxis : PlotObject
    {
        private double m_Min;
        private double m_Span = 100;
        private Rectangle m_Bounds;

        protected PlotAxis()
        {
            ScaleRange = new PlotScaleRange(this);
            Tracking = new PlotAxisTracking(this);
        }

        public event BoundsChangeEventHandler BoundsChanged;

        internal Plot Plot { get; set; }

        public double Min
        {
            get { return m_Min; }
            set { m_Min = value; Plot?.Repaint(); }
        }

        public double Span
        {
            get { return m_Span; }
            set { m_Span = value; Plot?.Repaint(); }
        }

        internal double Max
        {
            get { return m_Min + m_Span; }
        }

        public PlotScaleRange ScaleRange { get; }
        public PlotAxisTracking Tracking { get; }
        public ScaleDisplay ScaleDisplay { get; } = new ScaleDisplay();
        public PlotTextFormatting TextFormatting { get { return ScaleDisplay.TextFormatting; } }
        public PlotGridLines GridLines { get; } = new PlotGridLines();
        public PlotAxisTitle Title { get; } = new PlotAxisTitle();
        public Color Color { get; set; } = Color.Empty;
        public string DockDataViewName { get; set; } = string.Empty;
        public double DockPercentStart { get; set; }
        public double DockPercentStop { get; set; } = 1.0;
        public double DockStackingEndsMargin { get; set; }
        public bool ControlKeyToggleEnabled { get; set; } = true;

        public override string TitleText
        {
            get { return Title.Text; }
            set { Title.Text = value; }
        }

        /// <summary>Pixel rectangle the axis was last laid out in.</summary>
        public Rectangle Bounds
        {
            get { return m_Bounds; }
        }

        internal void SetBounds(Rectangle bounds)
        {
            if (bounds != m_Bounds)
            {
                m_Bounds = bounds;
                BoundsChanged?.Invoke(this, new BoundsEventArgs(bounds));
            }
        }

        /// <summary>Moves (or for Full tracking widens) the range so the value is in view.</summary>
        internal void Track(double value)
        {
            if (!Tracking.Enabled || double.IsNaN(value) || double.IsInfinity(value))
            {
                return;
            }
            if (Tracking.Style == PlotTrackingStyle.Full || Tracking.Style == PlotTrackingStyle.TrackingWithAutoZoomToFit)
            {
                if (value < m_Min)
                {
                    m_Span += m_Min - value;
                    m_Min = value;
                }
                else if (value > Max)
                {
                    m_Span = value - m_Min;
                }
            }
            else if (value > Max)
            {
                m_Min = value - m_Span;
            }
            else if (value < m_Min)
            {
                m_Min = value;
            }
        }

        internal abstract double ValueOf(PlotChannelBase channel, int index);

        internal void FitToData(bool onlyInView)
        {
            if (Plot == null)
            {
                return;
            }
            double lo = double.MaxValue;
            double hi = double.MinValue;
            foreach (PlotChannelBase channel in Plot.Channels)
            {
                if (Plot.AxisOf(channel, this is PlotXAxis) != this)
                {
                    continue;
                }
                PlotXAxis xAxis = (PlotXAxis)Plot.AxisOf(channel, true);
                lock (channel.SyncRoot)
                {
                    for (int i = 0; i < channel.Count; i++)
                    {
                        double x = channel.GetX(i);
                        if (onlyInView && xAxis != null && (x < xAxis.Min || x > xAxis.Max))
                        {
                            continue;
                        }
                        double v = ValueOf(channel, i);
                        lo = Math.Min(lo, v);
                        hi = Math.Max(hi, v);
                    }
                }
            }
            if (lo > hi)
            {
                return;
            }
            m_Min = lo;
            m_Span = hi > lo ? hi - lo : 1.0;
            Plot.Repaint();
        }

        internal List<double> MajorTicks()
        {
            List<double> ticks = new List<double>();
            if (!(m_Span > 0))
            {
                return ticks;
            }
            if (ScaleDisplay.GeneratorStyle == ScaleGeneratorStyle.Fixed)
            {
                int n = Math.Max(2, ScaleDisplay.GeneratorFixed.MajorCount);
                for (int i = 0; i < n; i++)
                {
                    ticks.Add(m_Min + i * m_Span / (n - 1));
                }
                return ticks;
            }
            double raw = m_Span / 5.0;
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double norm = raw / magnitude;
            double step = (norm < 1.5 ? 1 : norm < 3 ? 2 : norm < 7 ? 5 : 10) * magnitude;
            for (double t = Math.Ceiling(m_Min / step) * step; t <= Max + step * 1e-9; t += step)
            {
                ticks.Add(t);
            }
            if (ScaleDisplay.GeneratorAuto.FixedMinMaxMajors)
            {
                ticks.RemoveAll(t => t - m_Min < step / 2 || Max - t < step / 2);
                ticks.Insert(0, m_Min);
                ticks.Add(Max);
            }
            return ticks;
        }

        internal int MinorCount
        {
            get
            {
                return ScaleDisplay.GeneratorStyle == ScaleGeneratorStyle.Fixed
                    ? ScaleDisplay.GeneratorFixed.MinorCount
                    : ScaleDisplay.GeneratorAuto.MinorCount;
            }
        }

        internal string FormatValue(double value)
        {
            PlotTextFormatting f = TextFormatting;
            if (f.Style != TextFormatDoubleStyle.Number)
            {
                if (value < -657434.0 || value > 2958465.0)
                {
                    return string.Empty;
                }
                return DateTime.FromOADate(value).ToString(f.DateTimeFormat, CultureInfo.CurrentCulture);
            }
            if (f.PrecisionStyle == PrecisionStyle.SignificantDigits)
            {
                return value.ToString("G" + Math.Max(1, f.Precision), CultureInfo.CurrentCulture);
            }
            if (f.PrecisionStyle == PrecisionStyle.Max)
            {
                return value.ToString("0." + new string('#', Math.Max(0, f.Precision)), CultureInfo.CurrentCulture);
            }
            return value.ToString("F" + Math.Max(0, f.Precision), CultureInfo.CurrentCulture);
        }
    }

    public class PlotXAxis : PlotAxis
    {
        internal override double ValueOf(PlotChannelBase channel, int index)
        {
            return channel.GetX(index);
        }
    }

    public class PlotYAxis : PlotAxis
    {
        public AlignmentQuadSide DockSide { get; set; } = AlignmentQuadSide.Left;

        internal override double ValueOf(PlotChannelBase channel, int index)
        {
            return channel.GetY(index);
        }
    }

    /// <summary>The axis range seen as a range object; the same values as the axis Min and Span.</summary>
    public class PlotScaleRange
    {
        private readonly PlotAxis m_Axis;

        internal PlotScaleRange(PlotAxis axis)
        {
            m_Axis = axis;
        }

        public double Min
        {
            get { return m_Axis.Min; }
            set { m_Axis.Min = value; }
        }

        public double Span
        {
            get { return m_Axis.Span; }
            set { m_Axis.Span = value; }
        }
    }

    public class PlotAxisTracking
    {
        private readonly PlotAxis m_Axis;

        internal PlotAxisTracking(PlotAxis axis)
        {
            m_Axis = axis;
        }

        public bool Enabled { get; set; } = true;
        public PlotTrackingStyle Style { get; set; }
        public PlotTrackingAlignFirstStyle AlignFirstStyle { get; set; }
        public bool RestoreValuesOnResume { get; set; }

        /// <summary>Sets the range to the extent of all data drawn against this axis.</summary>
        public void ZoomToFitAll()
        {
            m_Axis.FitToData(false);
        }

        /// <summary>Sets the range to the extent of the data that lies inside the X range in view.</summary>
        public void ZoomToFitInView()
        {
            m_Axis.FitToData(true);
        }
    }

    public class ScaleDisplay
    {
        public int Margin { get; set; }
        public PlotTextFormatting TextFormatting { get; } = new PlotTextFormatting();
        public TextRotation TextRotation { get; set; }
        public ScaleGeneratorStyle GeneratorStyle { get; set; }
        public ScaleGeneratorFixed GeneratorFixed { get; } = new ScaleGeneratorFixed();
        public ScaleGeneratorAuto GeneratorAuto { get; } = new ScaleGeneratorAuto();
        public ScaleTick TickMajor { get; } = new ScaleTick();
        public ScaleTick TickMid { get; } = new ScaleTick();
    }

    public class ScaleGeneratorFixed
    {
        public int MajorCount { get; set; } = 5;
        public int MinorCount { get; set; }
    }

    public class ScaleGeneratorAuto
    {
        public int MinorCount { get; set; } = 1;
        public bool FixedMinMaxMajors { get; set; }
    }

    public class ScaleTick
    {
        public Font Font { get; set; } = System.Windows.Forms.Control.DefaultFont;
        public bool TextVisible { get; set; } = true;
    }

    public class PlotTextFormatting
    {
        public TextFormatDoubleStyle Style { get; set; }
        public string DateTimeFormat { get; set; } = "HH:mm:ss";
        public int Precision { get; set; } = 2;
        public PrecisionStyle PrecisionStyle { get; set; } = PrecisionStyle.Max;
    }

    public class PlotGridLines
    {
        public bool Visible { get; set; } = true;
        public Color Color { get; set; } = Color.Empty;
        public PlotPen Major { get; } = new PlotPen();
        public PlotPen Mid { get; } = new PlotPen { Visible = false };
        public PlotPen Minor { get; } = new PlotPen { Visible = false };
    }

    public class PlotAxisTitle
    {
        public string Text { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public Font Font { get; set; }
        public Color Color { get; set; } = Color.Empty;
        public int MarginSpacing { get; set; }
        public PlotAutoRotation TextRotation { get; set; }
    }
}
