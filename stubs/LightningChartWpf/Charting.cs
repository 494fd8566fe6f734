/*
 * Stand-in for the outside WPF chart library's chart control (not available here), with only the
 * members the histogram control calls. Settings are kept; the control draws the bar series of its
 * XY view as plain rectangles over the Y axis range, and SaveToStream writes what it shows.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
    public delegate void ChartMessageEventHandler(ChartMessageInfo info);

    public enum MessageSeverity { Info, Message, Warning, NonFatalError, FatalError, RenderingException, Debug, Information, Error, UnrecoverableError, Critical }
    public enum RendererDeviceType { Auto, Software, HardwareOnlyDX11 }
    public enum RectFillStyle { None, Color, ColorOnly }
    public enum GradientFill { Solid, Linear, Radial }
    public enum MouseOverHighlight { None, Simple }
    public enum LinePattern { Solid, Dash, Dot, Custom }
    public enum AxisValueType { Number, Time, DateTime }
    public enum XAxisScrollMode { None, Scrolling, Stepping, Sweeping }
    public enum BarsGrouping { ByIndex, ByLocation, ByValueText }
    public enum BarsOrientation { Vertical, Horizontal }
    public enum BarsTitleVerticalAlign { Up, Center, Down }
    public enum TargetImageFormat { Bmp, Png, Jpeg, PNG }
    public enum RectangleZoomDirection { Both, Horizontal, Vertical }
    public enum MouseButtonAction { None, Zoom, Pan }
    public enum MouseWheelZooming { None, Horizontal, Vertical, HorizontalAndVertical }

    public struct SizeFloatXY
    {
        public SizeFloatXY(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width;
        public float Height;
    }

    public partial class ChartMessageInfo
    {
        public MessageSeverity MessageSeverity { get; set; }
        public string MessageType { get; set; }
        public object Source { get; set; }
        public string Details { get; set; }
        public Exception InternalError { get; set; }
        public string StackTrace { get; set; }
    }

    public partial class ChartRenderOptions
    {
        public RendererDeviceType DeviceType { get; set; }
    }

    public partial class WpfFont
    {
        public double Size { get; set; } = 10;
        public bool Bold { get; set; }
    }

    public partial class Fill
    {
        public Color Color { get; set; }
        public RectFillStyle Style { get; set; }
        public GradientFill GradientFill { get; set; }
    }

    public partial class ChartTitle
    {
        public string Text { get; set; } = "";
        public Color Color { get; set; }
        public MouseOverHighlight MouseHighlight { get; set; }
        public WpfFont Font { get; set; } = new WpfFont();
    }

    public class BitmapAntialiasOptions
    {
        public double ActualPixelWeight { get; set; }
        public int ResolutionDivider { get; set; }
        public int BlurRadius { get; set; }
    }

    public partial class LightningChartUltimate : Control, IDisposable
    {
        private int m_UpdateDepth;

        public event ChartMessageEventHandler ChartMessage;

        public LightningChartUltimate()
        {
            ViewXY = new ViewXY();
        }

        /// <summary>The outside library's deployment key; the stand-in needs none.</summary>
        public static void SetDeploymentKey(string key)
        {
        }

        public string ChartName { get; set; }
        public ChartRenderOptions ChartRenderOptions { get; } = new ChartRenderOptions();
        public ChartTitle Title { get; set; } = new ChartTitle();
        public Fill ChartBackground { get; } = new Fill();
        public ViewXY ViewXY { get; }

        public void BeginUpdate()
        {
            m_UpdateDepth++;
        }

        public void EndUpdate()
        {
            if (m_UpdateDepth > 0 && --m_UpdateDepth == 0)
            {
                InvalidateVisual();
            }
        }

        public void Dispose()
        {
            ChartMessage = null;
            ViewXY.BarSeries.Clear();
        }

        protected override void OnRender(DrawingContext dc)
        {
            Rect bounds = new Rect(0, 0, ActualWidth, ActualHeight);
            dc.DrawRectangle(new SolidColorBrush(ChartBackground.Color), null, bounds);

            if (ViewXY.YAxes.Count == 0 || ViewXY.BarSeries.Count == 0 || ActualHeight <= 0)
            {
                return;
            }
            double minY = ViewXY.YAxes[0].Minimum;
            double maxY = ViewXY.YAxes[0].Maximum;
            double span = maxY - minY;
            if (span == 0)
            {
                return;
            }

            int count = ViewXY.BarSeries.Count;
            double slot = ActualWidth / count;
            for (int i = 0; i < count; i++)
            {
                BarSeries series = ViewXY.BarSeries[i];
                if (series.Values == null || series.Values.Length == 0)
                {
                    continue;
                }
                double fraction = Math.Max(0, Math.Min(1, (series.Values[0].Value - minY) / span));
                double height = fraction * ActualHeight;
                dc.DrawRectangle(new SolidColorBrush(series.Fill.Color), new Pen(new SolidColorBrush(series.BorderColor), series.BorderWidth),
                    new Rect(i * slot, ActualHeight - height, slot, height));
            }
        }

        public bool SaveToStream(Stream stream, TargetImageFormat format, BitmapAntialiasOptions options, int width, int height, bool useCustomSize)
        {
            RenderTargetBitmap bitmap = new RenderTargetBitmap(Math.Max(1, width), Math.Max(1, height), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(this);
            BitmapEncoder encoder;
            switch (format)
            {
                case TargetImageFormat.Png: encoder = new PngBitmapEncoder(); break;
                case TargetImageFormat.Jpeg: encoder = new JpegBitmapEncoder(); break;
                default: encoder = new BmpBitmapEncoder(); break;
            }
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
            stream.Position = 0;
            return true;
        }
    }
}

namespace Arction.Wpf.Charting.PositionConverters
{
    /// <summary>Holds the namespace that the chart's users import; nothing in it is called.</summary>
    internal static class NamespaceAnchor
    {
    }
}
