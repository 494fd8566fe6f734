/*
 * One point a graph has plotted: X on the plot's axis scale (dates as OLE Automation days) and the
 * Y value. A graph observation keeps its last points, oldest first, to find the time of the newest
 * and to list the last few in an error report.
 */
using System;

namespace Ixmebex.UIControls
{
    public class PlotPoint
    {
        public PlotPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public virtual DateTime DateTime
        {
            get { return DateTime.FromOADate(X); }
        }

        public override string ToString()
        {
            return X + ", " + Y;
        }
    }
}
