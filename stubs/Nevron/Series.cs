/*
 * Stand-in for the chart library's series (not available here): point and line series keep their
 * data points and per-point strokes, and a grid surface keeps its grid of values and colour
 * palette.
 */
using System.Collections.Generic;
using System.Drawing;
using Nevron.GraphicsCore;

namespace Nevron.Chart
{
    public class NDataPoint
    {
        public NDataPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public class NDataLabelStyle
    {
        public bool Visible { get; set; } = true;
    }

    public class NSeriesLegend
    {
        public SeriesLegendMode Mode { get; set; }
        public SeriesLegendOrder Order { get; set; }
    }

    public abstract class NSeriesBase
    {
        public string Name { get; set; } = "";
        public bool Visible { get; set; } = true;
        public bool InflateMargins { get; set; } = true;
        public NSeriesLegend Legend { get; } = new NSeriesLegend();
    }

    public abstract class NXYSeries : NSeriesBase
    {
        public NDataLabelStyle DataLabelStyle { get; } = new NDataLabelStyle();
        public NStrokeStyle BorderStyle { get; } = new NStrokeStyle();
        public NFillStyle FillStyle { get; set; } = new NColorFillStyle(Color.Black);
        public bool UseXValues { get; set; }
        public List<NDataPoint> DataPoints { get; } = new List<NDataPoint>();
        /// <summary>Per-point strokes that override BorderStyle for the segment ending at that point.</summary>
        public Dictionary<int, NStrokeStyle> BorderStyles { get; } = new Dictionary<int, NStrokeStyle>();

        public void AddDataPoint(NDataPoint point)
        {
            DataPoints.Add(point);
        }

        public void ClearDataPoints()
        {
            DataPoints.Clear();
            BorderStyles.Clear();
        }
    }

    public class NPointSeries : NXYSeries
    {
        public PointShape PointShape { get; set; }
        public NLength Size { get; set; } = new NLength(2, NGraphicsUnit.Pixel);
    }

    public class NLineSeries : NXYSeries
    {
    }

    public class NGridSurfaceData
    {
        private double[,] m_Values = new double[0, 0];

        public void SetGridSize(int nX, int nZ)
        {
            m_Values = new double[nX, nZ];
        }

        public void SetValue(int x, int z, double dValue)
        {
            m_Values[x, z] = dValue;
        }
    }

    public class NPalette : SortedList<double, Color>
    {
    }

    public class NGridSurfaceSeries : NSeriesBase
    {
        public double PositionValue { get; set; }
        public SurfaceFrameMode FrameMode { get; set; }
        public NGridSurfaceData Data { get; } = new NGridSurfaceData();
        public bool AutomaticPalette { get; set; } = true;
        public NPalette Palette { get; } = new NPalette();
    }
}
