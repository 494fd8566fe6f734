/*
 * A plotted point of a time series: the exact time stamp it was drawn at (kept to the tick, so the
 * graph can keep every next stamp at least its minimum step later) and the value in display units.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    public class TimePlotPoint : PlotPoint
    {
        private readonly CommonTime m_Time;

        public TimePlotPoint(CommonTime time, double y) : base(time.DateTime.ToOADate(), y)
        {
            m_Time = time;
        }

        public override DateTime DateTime
        {
            get { return m_Time.DateTime; }
        }

        public override string ToString()
        {
            return m_Time.DateTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + ", " + Y;
        }
    }
}
