/*
 * Stand-in for the outside WPF chart library (not available here): the chart-level members the
 * calibration tool v6 plots call, beside those of Charting.cs. Settings are kept; the stand-in
 * measures text with WPF's own text formatting, reports AfterRendering once a layout pass has been
 * arranged, raises MouseClick on a left-button release, has no hit testing (no object is ever
 * under the mouse) and writes a short support text for ChartTools.GatherApplicationInformation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
    public enum GPUPreference { Compatibility, Performance }
    public enum ActiveView { ViewXY, View3D, ViewPie3D, ViewPolar, ViewSmith }
    public enum LegendBoxLayout { Auto, Horizontal, Vertical }
    public enum TextShadowStyle { None, DropShadow, HighContrast }
    public enum Alignment { Near, Center, Far }
    public enum Shape { Rectangle, Circle, Triangle, Cross, Image }
    public enum CoordinateSystem { AxisValues, AbsoluteInGraphView, RelativeCoordinatesToTarget }

    public delegate void AfterRenderingEventHandler(object sender, AfterRenderingEventArgs e);

    public class AfterRenderingEventArgs : EventArgs
    {
        public AfterRenderingEventArgs(LightningChartUltimate chart)
        {
            Chart = chart;
        }

        public LightningChartUltimate Chart { get; }
    }

    public class HighlightedStateEventArgs : EventArgs
    {
        public bool IsHighlighted { get; set; }
    }

    public struct PointInt
    {
        public int X;
        public int Y;
    }

    public struct PointFloatXY
    {
        public PointFloatXY(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X;
        public float Y;
    }

    public class PointIntXY
    {
        public int X { get; set; }
        public int Y { get; set; }

        public void SetValues(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public class PointDoubleXY
    {
        public double X { get; set; }
        public double Y { get; set; }

        public void SetValues(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public struct BoundsDoubleXY
    {
        public BoundsDoubleXY(double xMin, double xMax, double yMin, double yMax)
        {
            XMin = xMin;
            XMax = xMax;
            YMin = yMin;
            YMax = yMax;
        }

        public double XMin, XMax, YMin, YMax;
    }

    public struct RectangleXY
    {
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class TextShadow
    {
        public TextShadowStyle Style { get; set; }
    }

    public class LineStyle
    {
        public Color Color { get; set; } = Colors.White;
        public float Width { get; set; } = 1f;
        public LinePattern Pattern { get; set; }
        public double PatternScale { get; set; } = 1;
    }

    public partial class ChartMessageInfo
    {
        public LightningChartUltimate Chart { get; set; }
    }

    public partial class ChartRenderOptions
    {
        public int AntiAliasLevel { get; set; }
        public GPUPreference GPUPreference { get; set; }
    }

    public partial class WpfFont
    {
        public WpfFont()
        {
        }

        public WpfFont(string family, double size)
        {
            Family = family;
            Size = size;
        }

        public string Family { get; set; } = "Segoe UI";
    }

    public partial class Fill
    {
        public Color GradientColor { get; set; }
    }

    public partial class ChartTitle
    {
        public bool MoveByMouse { get; set; } = true;
        public bool MouseInteraction { get; set; } = true;
        public TextShadow Shadow { get; } = new TextShadow();
    }

    public partial class LightningChartUltimate
    {
        private View3D m_View3D;
        private bool m_AfterRenderingQueued;

        public event AfterRenderingEventHandler AfterRendering;
        public event MouseButtonEventHandler MouseClick;

        public View3D View3D
        {
            get { return m_View3D ?? (m_View3D = new View3D()); }
        }

        public ActiveView ActiveView { get; set; }

        /// <summary>
        /// Size in pixels of the text drawn in the given font.
        /// </summary>
        public PointInt MeasureText(string text, WpfFont font)
        {
            FormattedText formatted = new FormattedText(text ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(new FontFamily(font.Family), FontStyles.Normal, font.Bold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal),
                font.Size, Brushes.Black);
            return new PointInt { X = (int)Math.Ceiling(formatted.WidthIncludingTrailingWhitespace), Y = (int)Math.Ceiling(formatted.Height) };
        }

        /// <summary>
        /// The stand-in does no hit testing, so no chart object is ever under the mouse.
        /// </summary>
        public object GetActiveMouseOverObject()
        {
            return null;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            Size size = base.ArrangeOverride(arrangeBounds);
            if (!m_AfterRenderingQueued)
            {
                m_AfterRenderingQueued = true;
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    m_AfterRenderingQueued = false;
                    AfterRendering?.Invoke(this, new AfterRenderingEventArgs(this));
                }));
            }
            return size;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            MouseClick?.Invoke(this, e);
        }
    }

    public static class ChartTools
    {
        [Flags]
        public enum GatherDataOptions
        {
            None = 0,
            ChartInformation = 1,
            SystemInformation = 2,
            SavedFiles = 4,
            All = ChartInformation | SystemInformation | SavedFiles
        }

        /// <summary>
        /// Writes a support text on the chart (views, series counts) and the system into folder.
        /// </summary>
        public static void GatherApplicationInformation(GatherDataOptions options, LightningChartUltimate chart, string folder, string fileName)
        {
            List<string> lines = new List<string> { "Written " + DateTime.UtcNow.ToString("u", CultureInfo.InvariantCulture) };
            if ((options & GatherDataOptions.ChartInformation) != 0 && chart != null)
            {
                lines.Add("Chart: " + chart.ChartName + ", active view " + chart.ActiveView);
                lines.Add("XY series: " + chart.ViewXY.FreeformPointLineSeries.Count + " freeform, " + chart.ViewXY.PointLineSeries.Count + " point-line, " + chart.ViewXY.BarSeries.Count + " bar");
                lines.Add("3D series: " + chart.View3D.PointLineSeries3D.Count);
                lines.Add("Renderer: " + chart.ChartRenderOptions.DeviceType + ", " + chart.ChartRenderOptions.GPUPreference);
            }
            if ((options & GatherDataOptions.SystemInformation) != 0)
            {
                lines.Add("OS: " + Environment.OSVersion + ", CLR " + Environment.Version + ", " + (Environment.Is64BitProcess ? "64" : "32") + "-bit");
            }
            File.WriteAllLines(Path.Combine(folder, fileName), lines);
        }
    }
}

namespace Arction.Wpf.Charting.Titles
{
    public class SeriesTitle
    {
        public string Text { get; set; } = "";
    }
}

namespace Arction.Wpf.Charting.EventMarkers
{
    public class SeriesEventMarker : IDisposable
    {
        public double XValue { get; set; }
        public double YValue { get; set; }

        public void Dispose()
        {
        }
    }
}

namespace Arction.Wpf.Charting.Annotations
{
    using Arction.Wpf.Charting.Axes;

    public enum AnnotationStyle { Rectangle, RoundedRectangle, Ellipse, Arrow, Callout }
    public enum ArrowStyle { None, Arrow, Line, Circle, Square }
    public enum AnnotationXYSizing { Automatic, ScreenCoordinates, AxisValuesBoundaries, LocationDimensions }

    public class AnnotationTextStyle
    {
        public Color Color { get; set; }
        public bool Visible { get; set; } = true;
    }

    /// <summary>
    /// An arrow or box annotation of an XY view; its settings are kept as set.
    /// </summary>
    public class AnnotationXY : IDisposable
    {
        public AnnotationXY(ViewXY owner, AxisX axisX, AxisY axisY)
        {
            AxisX = axisX;
            AxisY = axisY;
        }

        public AxisX AxisX { get; }
        public AxisY AxisY { get; }
        public bool Visible { get; set; } = true;
        public AnnotationStyle Style { get; set; }
        public LineStyle ArrowLineStyle { get; } = new LineStyle();
        public ArrowStyle ArrowStyleBegin { get; set; }
        public ArrowStyle ArrowStyleEnd { get; set; }
        public AnnotationXYSizing Sizing { get; set; }
        public BoundsDoubleXY AxisValuesBoundaries { get; set; }
        public double RotateAngle { get; set; }
        public Fill Fill { get; } = new Fill();
        public AnnotationTextStyle TextStyle { get; } = new AnnotationTextStyle();
        public Shadow Shadow { get; } = new Shadow();
        public bool BorderVisible { get; set; }
        public LineStyle BorderLineStyle { get; } = new LineStyle();
        public CoordinateSystem LocationCoordinateSystem { get; set; }
        public PointFloatXY LocationRelativeOffset { get; set; }
        public PointDoubleXY TargetAxisValues { get; } = new PointDoubleXY();
        public bool MouseInteraction { get; set; } = true;
        public object Tag { get; set; }

        public void Dispose()
        {
            Tag = null;
        }
    }

    public class Annotation3D : IDisposable
    {
        public bool Visible { get; set; } = true;

        public void Dispose()
        {
        }
    }
}
