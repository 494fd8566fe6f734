/*
 * Stand-in for the outside WPF chart library's XY series (not available here): bar series keep
 * their values, fill and label style; point-line series keep their point style.
 */
using System.Windows.Media;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.SeriesXY
{
    public struct BarSeriesValue
    {
        public double Location;
        public double Value;
        public string Text;
    }

    public class BarLabelStyle
    {
        public bool Outside { get; set; }
        public BarsTitleVerticalAlign VerticalAlign { get; set; }
        public double Angle { get; set; }
        public int Distance { get; set; }
        public bool Visible { get; set; }
        public Color Color { get; set; }
        public WpfFont Font { get; } = new WpfFont();
    }

    public class BarSeries
    {
        public BarSeries(ViewXY owner, AxisX axisX, AxisY axisY)
        {
            AxisX = axisX;
            AxisY = axisY;
        }

        public AxisX AxisX { get; }
        public AxisY AxisY { get; }
        public Fill Fill { get; } = new Fill();
        public int BarThickness { get; set; }
        public float BorderWidth { get; set; }
        public Color BorderColor { get; set; }
        public BarLabelStyle LabelStyle { get; } = new BarLabelStyle();
        public BarSeriesValue[] Values { get; set; }
    }

    public partial class PointShapeStyle
    {
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public partial class PointLineSeries
    {
        public bool PointsVisible { get; set; }
        public PointShapeStyle PointStyle { get; } = new PointShapeStyle();
    }
}
