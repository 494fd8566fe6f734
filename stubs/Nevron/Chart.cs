/*
 * Stand-in for the chart library's chart model (not available here): charts with axes, scale
 * settings, views and series. Everything set is kept, series keep their data points, and the
 * stand-in control draws point and line series from them on a plain 2D plot.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Nevron.GraphicsCore;

namespace Nevron.Chart
{
    public class NScaleLabelAngle
    {
        public NScaleLabelAngle(float angle)
        {
            Angle = angle;
        }

        public float Angle { get; }
    }

    public class NScaleTitle
    {
        public string Text { get; set; } = "";
        public NScaleLabelAngle Angle { get; set; }
    }

    public class NScaleLabelStyle
    {
        public NScaleLabelAngle Angle { get; set; }
        public ContentAlignment ContentAlignment { get; set; }
        public double ValueScale { get; set; } = 1;
        public double ValueOffset { get; set; }
    }

    public class NScaleGridStyle
    {
        private readonly HashSet<ChartWallType> m_Walls = new HashSet<ChartWallType>();

        public NStrokeStyle LineStyle { get; } = new NStrokeStyle();

        public void SetShowAtWall(ChartWallType wall, bool bShow)
        {
            if (bShow) m_Walls.Add(wall); else m_Walls.Remove(wall);
        }
    }

    public class NLinearScaleConfigurator
    {
        public NScaleTitle Title { get; } = new NScaleTitle();
        public NScaleGridStyle MajorGridStyle { get; } = new NScaleGridStyle();
        public NScaleLabelStyle LabelStyle { get; } = new NScaleLabelStyle();
        public bool RoundToTickMin { get; set; } = true;
        public bool RoundToTickMax { get; set; } = true;
        public MajorTickMode MajorTickMode { get; set; }
        public int MaxTickCount { get; set; } = 10;
        public double CustomStep { get; set; }
        public LabelFitMode[] LabelFitModes { get; set; }
    }

    public abstract class NAxisView
    {
    }

    public class NRangeAxisView : NAxisView
    {
        public NRangeAxisView(NRange1DD range, bool bMin, bool bMax)
        {
            Range = range;
        }

        public NRange1DD Range { get; }
    }

    public class NAxisPagingView
    {
        public bool Enabled { get; set; }
        public NRange1DD Range { get; private set; }

        public void ZoomIn(NRange1DD range, double dMinPageLength)
        {
            Range = range;
        }
    }

    public class NAxis
    {
        public object ScaleConfigurator { get; set; }
        public NAxisView View { get; set; }
        public bool Visible { get; set; } = true;
        public NAxisPagingView PagingView { get; } = new NAxisPagingView();

        /// <summary>The range shown: the zoomed page, else the fixed view, else null (fit the data).</summary>
        internal NRange1DD ShownRange
        {
            get
            {
                if (PagingView.Enabled && PagingView.Range != null) return PagingView.Range;
                return (View as NRangeAxisView)?.Range;
            }
        }
    }

    public class NProjection
    {
        public PredefinedProjection Projection { get; private set; }

        public void SetPredefinedProjection(PredefinedProjection projection)
        {
            Projection = projection;
        }
    }

    public class NLightModel
    {
        public PredefinedLightModel LightModel { get; private set; }

        public void SetPredefinedLightModel(PredefinedLightModel model)
        {
            LightModel = model;
        }
    }

    public class NRangeSelection
    {
        public bool PreserveAspectRatio { get; set; }
    }

    public class NSeriesCollection : List<NSeriesBase>
    {
        public NSeriesBase Add(SeriesType type)
        {
            NSeriesBase series;
            switch (type)
            {
                case SeriesType.Point: series = new NPointSeries(); break;
                case SeriesType.Line: series = new NLineSeries(); break;
                default: series = new NGridSurfaceSeries(); break;
            }
            Add(series);
            return series;
        }
    }

    public class NChart
    {
        private readonly Dictionary<StandardAxis, NAxis> m_Axes = new Dictionary<StandardAxis, NAxis>();

        public NProjection Projection { get; } = new NProjection();
        public NLightModel LightModel { get; } = new NLightModel();
        public System.Windows.Forms.DockStyle Dock { get; set; }
        public ContentAlignment ContentAlignment { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Depth { get; set; }
        public BoundsMode BoundsMode { get; set; }
        public NSizeL Size { get; set; }
        public NPointL Location { get; set; }
        public NSeriesCollection Series { get; } = new NSeriesCollection();
        public List<NRangeSelection> RangeSelections { get; } = new List<NRangeSelection>();

        public NAxis Axis(StandardAxis axis)
        {
            if (!m_Axes.TryGetValue(axis, out NAxis result))
            {
                result = new NAxis();
                m_Axes[axis] = result;
            }
            return result;
        }
    }

    public class NCartesianChart : NChart
    {
    }

    public class NLabel
    {
        public NLabel(string sText)
        {
            Text = sText;
        }

        public string Text { get; set; }
        public NTextStyle TextStyle { get; } = new NTextStyle();
        public ContentAlignment ContentAlignment { get; set; }
        public NPointL Location { get; set; }
    }

    public class NLabelCollection : List<NLabel>
    {
        public NLabel AddHeader(string sText)
        {
            NLabel label = new NLabel(sText);
            Add(label);
            return label;
        }
    }
}
