/*
 * Stand-in for the outside WPF chart library (not available here): the axis, XY series and XY
 * view members the calibration tool v6 plots call, beside those of Axes.cs, SeriesXY.cs and
 * ViewXY.cs. Settings and series are kept; an axis gives "nice" major ticks over its range and
 * reports range changes; ZoomToFit sets the axes to the extent of the freeform series and the
 * annotation targets (equal spans when the aspect ratio is one by one). Nothing is drawn and no
 * legend is rendered, so the legend's rendered rectangle is empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;

namespace Arction.Wpf.Charting.Axes
{
    public delegate void RangeChangedEventHandler(object sender, RangeChangedEventArgs e);

    public class RangeChangedEventArgs : EventArgs
    {
        public RangeChangedEventArgs(AxisBase axis, double newMin, double newMax)
        {
            Axis = axis;
            NewMin = newMin;
            NewMax = newMax;
        }

        public AxisBase Axis { get; }
        public double NewMin { get; }
        public double NewMax { get; }
    }

    public partial class AxisTitle
    {
        public string Text { get; set; } = "";
        public WpfFont Font { get; set; } = new WpfFont();
        public bool MoveByMouse { get; set; } = true;
        public bool MouseInteraction { get; set; } = true;
        public TextShadow Shadow { get; } = new TextShadow();
    }

    public partial class TickStyle
    {
        public float LineLength { get; set; } = 5f;
        public Alignment Alignment { get; set; }
        public Color Color { get; set; }
    }

    public abstract partial class AxisBase
    {
        public string LabelsNumberFormat { get; set; } = "0.00";
        public string LabelsTimeFormat { get; set; } = "HH:mm:ss";
        public WpfFont LabelsFont { get; set; } = new WpfFont();

        /// <summary>
        /// The value as label text: a time of day (value in seconds) in timeFormat when the axis
        /// shows times, otherwise the number in numberFormat.
        /// </summary>
        public string FormatAxisValue(double value, string timeFormat, string numberFormat)
        {
            AxisX x = this as AxisX;
            if (x != null && x.ValueType != AxisValueType.Number)
            {
                return DateTime.MinValue.AddSeconds(Math.Max(0, value)).ToString(timeFormat, CultureInfo.InvariantCulture);
            }
            return value.ToString(numberFormat, CultureInfo.InvariantCulture);
        }
    }

    public abstract class AxisXYBase : AxisBase, IDisposable
    {
        public event RangeChangedEventHandler RangeChanged;

        public Color GridStripColor { get; set; }
        public float LabelTicksGap { get; set; } = 3f;

        /// <summary>
        /// Major tick values over the range, spaced at 1, 2 or 5 times a power of ten so that
        /// there are about ten divisions.
        /// </summary>
        public double[] GetMajorTicks()
        {
            double span = Maximum - Minimum;
            if (!(span > 0))
            {
                return new[] { Minimum };
            }
            double raw = span / 10.0;
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double step = new[] { 1.0, 2.0, 5.0, 10.0 }.Select(m => m * power).First(s => s >= raw);
            List<double> ticks = new List<double>();
            for (double t = Math.Ceiling(Minimum / step) * step; t <= Maximum + step * 1e-9; t += step)
            {
                ticks.Add(t);
            }
            return ticks.ToArray();
        }

        /// <summary>
        /// Sets the range and tells the RangeChanged subscribers.
        /// </summary>
        internal void ChangeRange(double minimum, double maximum)
        {
            SetRange(minimum, maximum);
            RangeChanged?.Invoke(this, new RangeChangedEventArgs(this, minimum, maximum));
        }

        public void Dispose()
        {
            RangeChanged = null;
        }
    }

    public partial class AxisY
    {
        public bool AutoFormatLabels { get; set; } = true;
    }
}

namespace Arction.Wpf.Charting.SeriesXY
{
    public struct SeriesPoint
    {
        public double X;
        public double Y;
    }

    public partial class PointShapeStyle
    {
        public PointShapeStyle()
        {
        }

        public PointShapeStyle(object owner)
        {
        }

        public Shape Shape { get; set; }
        public Color Color1 { get; set; }
        public Color BorderColor { get; set; }
        public float BorderWidth { get; set; }
        public BitmapSource BitmapImage { get; set; }
        public Color BitmapImageTintColor { get; set; }
        public bool UseImageSize { get; set; }
    }

    public partial class PointLineSeries : IDisposable
    {
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A series of points in any order, drawn as markers and/or a line; keeps its points and style.
    /// </summary>
    public class FreeformPointLineSeries : IDisposable
    {
        public FreeformPointLineSeries(Views.ViewXY.ViewXY owner, AxisX axisX, AxisY axisY)
        {
            OwnerView = owner;
            AxisX = axisX;
            AxisY = axisY;
            PointStyle = new PointShapeStyle(this);
        }

        public event EventHandler<HighlightedStateEventArgs> HighlightedStateChanged;

        public Views.ViewXY.ViewXY OwnerView { get; }
        public AxisX AxisX { get; }
        public AxisY AxisY { get; }
        public bool Visible { get; set; } = true;
        public bool LineVisible { get; set; } = true;
        public bool PointsVisible { get; set; }
        public SeriesTitle Title { get; } = new SeriesTitle();
        public PointShapeStyle PointStyle { get; set; }
        public LineStyle LineStyle { get; } = new LineStyle();
        public SeriesPoint[] Points { get; set; }
        public bool MouseInteraction { get; set; } = true;
        public object Tag { get; set; }
        public List<SeriesEventMarker> SeriesEventMarkers { get; } = new List<SeriesEventMarker>();

        public void Dispose()
        {
            HighlightedStateChanged = null;
            Points = null;
            Tag = null;
        }
    }
}

namespace Arction.Wpf.Charting.Views
{
    public enum ViewAspectRatio { Off, OneByOne, Manual }

    public class AspectRatioOptions
    {
        public ViewAspectRatio AspectRatio { get; set; }
        public double ManualAspectRatioWH { get; set; } = 1.0;
    }
}

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public enum LegendBoxPositionXY { TopCenter, TopLeft, TopRight, BottomLeft, BottomRight, Manual }

    public class CheckBoxStateChangedEventArgs : EventArgs
    {
        public object Series { get; set; }
        public bool IsChecked { get; set; }
    }

    public class AxisLayoutOptions
    {
        public bool AutoAdjustMargins { get; set; } = true;
    }

    public partial class LegendBoxXY : IDisposable
    {
        public event EventHandler<CheckBoxStateChangedEventArgs> CheckBoxStateChanged;

        public LegendBoxLayout Layout { get; set; }
        public LegendBoxPositionXY Position { get; set; }
        public PointIntXY Offset { get; } = new PointIntXY();
        public bool ShowCheckboxes { get; set; } = true;
        public Color SeriesTitleColor { get; set; }
        public Color BorderColor { get; set; }
        public Color CheckBoxColor { get; set; }
        public Color CategoryColor { get; set; }
        public Fill Fill { get; } = new Fill();
        public MouseOverHighlight MouseHighlight { get; set; }
        public bool MoveByMouse { get; set; } = true;
        public bool HighlightSeriesOnTitle { get; set; }
        public bool AllowMouseResize { get; set; } = true;
        public float BorderWidth { get; set; }

        /// <summary>
        /// The area the legend took when last drawn; the stand-in draws no legend.
        /// </summary>
        public RectangleXY GetRenderedRect()
        {
            return new RectangleXY();
        }

        public void Dispose()
        {
            CheckBoxStateChanged = null;
        }
    }

    public partial class ZoomPanOptions
    {
        public AspectRatioOptions AspectRatioOptions { get; } = new AspectRatioOptions();
        public int ViewFitYMarginPixels { get; set; }
    }

    public partial class ViewXY
    {
        public AxisLayoutOptions AxisLayout { get; } = new AxisLayoutOptions();
        public Thickness Margins { get; set; } = new Thickness(60, 30, 30, 50);
        public List<AnnotationXY> Annotations { get; } = new List<AnnotationXY>();
        public List<FreeformPointLineSeries> FreeformPointLineSeries { get; } = new List<FreeformPointLineSeries>();

        /// <summary>
        /// Sets the first X and Y axes to the extent of the visible freeform series points and
        /// annotation targets; with a one-by-one aspect ratio the smaller span is widened about its
        /// centre to the larger.
        /// </summary>
        public void ZoomToFit()
        {
            List<double> xs = new List<double>(), ys = new List<double>();
            foreach (FreeformPointLineSeries series in FreeformPointLineSeries.Where(s => s.Visible && s.Points != null))
            {
                xs.AddRange(series.Points.Select(p => p.X));
                ys.AddRange(series.Points.Select(p => p.Y));
            }
            foreach (AnnotationXY annotation in Annotations)
            {
                xs.Add(annotation.TargetAxisValues.X);
                ys.Add(annotation.TargetAxisValues.Y);
            }
            if (xs.Count == 0 || XAxes.Count == 0 || YAxes.Count == 0)
            {
                return;
            }
            double xMin = xs.Min(), xMax = xs.Max(), yMin = ys.Min(), yMax = ys.Max();
            if (ZoomPanOptions != null && ZoomPanOptions.AspectRatioOptions.AspectRatio == ViewAspectRatio.OneByOne)
            {
                double half = Math.Max(xMax - xMin, yMax - yMin) / 2.0;
                double xMid = (xMin + xMax) / 2.0, yMid = (yMin + yMax) / 2.0;
                xMin = xMid - half;
                xMax = xMid + half;
                yMin = yMid - half;
                yMax = yMid + half;
            }
            if (xMax == xMin)
            {
                xMin -= 1;
                xMax += 1;
            }
            if (yMax == yMin)
            {
                yMin -= 1;
                yMax += 1;
            }
            XAxes[0].ChangeRange(xMin, xMax);
            YAxes[0].ChangeRange(yMin, yMax);
        }

        /// <summary>
        /// Ends a rectangle zoom in progress; the stand-in has no mouse zooming, so there is none.
        /// </summary>
        public void CancelRectangleZooming()
        {
        }
    }
}
