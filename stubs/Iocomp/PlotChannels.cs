/*
 * Stand-in for the plotting library's channels (Iocomp.Classes): a channel keeps its X/Y points
 * (dates are stored as OLE Automation days), drops the oldest once RingBufferCount is reached,
 * and hands each new point to the tracking of the axes it is bound to (by axis name, else the
 * first axis). Trace channels are drawn as lines and/or markers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Iocomp.Instrumentation.Plotting;
using Iocomp.Types;

namespace Iocomp.Classes
{
    public abstract class PlotChannelBase : PlotObject
    {
        private readonly List<double> m_X = new List<double>();
        private readonly List<double> m_Y = new List<double>();
        private int m_RingBufferCount;

        internal Plot Plot { get; set; }
        internal object SyncRoot { get { return m_X; } }

        public Color Color { get; set; } = Color.Red;
        public bool VisibleInLegend { get; set; } = true;
        public bool UserCanMoveDataPoints { get; set; }
        public bool SendXAxisTrackingData { get; set; } = true;
        public bool SendYAxisTrackingData { get; set; } = true;
        public string XAxisName { get; set; } = string.Empty;
        public string YAxisName { get; set; } = string.Empty;

        /// <summary>Most points kept; 0 keeps every point.</summary>
        public int RingBufferCount
        {
            get { return m_RingBufferCount; }
            set
            {
                m_RingBufferCount = value;
                lock (SyncRoot)
                {
                    Trim();
                }
            }
        }

        public int Count
        {
            get { lock (SyncRoot) { return m_X.Count; } }
        }

        internal double GetX(int index)
        {
            return m_X[index];
        }

        internal double GetY(int index)
        {
            return m_Y[index];
        }

        /// <summary>Appends a point and returns its index.</summary>
        public int AddXY(double x, double y)
        {
            int index;
            lock (SyncRoot)
            {
                m_X.Add(x);
                m_Y.Add(y);
                Trim();
                index = m_X.Count - 1;
            }
            if (Plot != null)
            {
                if (SendXAxisTrackingData)
                {
                    Plot.AxisOf(this, true)?.Track(x);
                }
                if (SendYAxisTrackingData)
                {
                    Plot.AxisOf(this, false)?.Track(y);
                }
                Plot.Repaint();
            }
            return index;
        }

        public int AddXY(DateTime x, double y)
        {
            return AddXY(x.ToOADate(), y);
        }

        public void Clear()
        {
            lock (SyncRoot)
            {
                m_X.Clear();
                m_Y.Clear();
            }
            Plot?.Repaint();
        }

        private void Trim()
        {
            if (m_RingBufferCount > 0 && m_X.Count > m_RingBufferCount)
            {
                int excess = m_X.Count - m_RingBufferCount;
                m_X.RemoveRange(0, excess);
                m_Y.RemoveRange(0, excess);
            }
        }
    }

    public class PlotChannelTrace : PlotChannelBase
    {
        public PlotMarker Markers { get; } = new PlotMarker();
        public PlotPen Trace { get; } = new PlotPen();
    }

    public class PlotChannelTraceXY : PlotChannelTrace
    {
    }

    public class PlotMarker
    {
        public int Size { get; set; } = 2;
        public PlotMarkerStyle Style { get; set; } = PlotMarkerStyle.Square;
        public bool Visible { get; set; } = true;
        public Color ForeColor { get; set; } = Color.Empty;
    }
}
