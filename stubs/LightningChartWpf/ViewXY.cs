/*
 * Stand-in for the outside WPF chart library's XY view (not available here): one X and one Y axis,
 * lists of series and legend boxes, background, border, zoom/pan and bar-layout options, all kept
 * as set.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public class BorderOptions
    {
        public Color Color { get; set; }
    }

    public class Shadow
    {
        public bool Visible { get; set; }
    }

    public partial class LegendBoxXY
    {
        public bool Visible { get; set; } = true;
        public Shadow Shadow { get; } = new Shadow();
    }

    public class AutoYFit
    {
    }

    public partial class ZoomPanOptions
    {
        public ZoomPanOptions(ViewXY owner)
        {
        }

        public bool AltEnabled { get; set; }
        public bool CtrlEnabled { get; set; }
        public bool ShiftEnabled { get; set; }
        public bool RectangleZoomLimitInsideGraph { get; set; }
        public RectangleZoomDirection RectangleZoomDirection { get; set; }
        public MouseButtonAction LeftMouseButtonAction { get; set; }
        public MouseButtonAction RightMouseButtonAction { get; set; }
        public MouseWheelZooming MouseWheelZooming { get; set; }
        public AutoYFit AutoYFit { get; set; }
    }

    public class BarViewOptions
    {
        public BarsGrouping Grouping { get; set; }
        public double BarSpacing { get; set; }
        public BarsOrientation Orientation { get; set; }
    }

    public partial class ViewXY
    {
        public ViewXY()
        {
            XAxes.Add(new AxisX());
            YAxes.Add(new AxisY());
            LegendBoxes.Add(new LegendBoxXY());
            ZoomPanOptions = new ZoomPanOptions(this);
        }

        public List<AxisX> XAxes { get; } = new List<AxisX>();
        public List<AxisY> YAxes { get; } = new List<AxisY>();
        public List<PointLineSeries> PointLineSeries { get; } = new List<PointLineSeries>();
        public List<BarSeries> BarSeries { get; } = new List<BarSeries>();
        public List<LegendBoxXY> LegendBoxes { get; } = new List<LegendBoxXY>();
        public Fill GraphBackground { get; } = new Fill();
        public BorderOptions Border { get; } = new BorderOptions();
        public ZoomPanOptions ZoomPanOptions { get; set; }
        public BarViewOptions BarViewOptions { get; } = new BarViewOptions();
    }
}
