/*
 * A straight line between two time-stamped values, with its slope in value units per millisecond
 * worked out once at construction.
 */
using System;

namespace Ixmebex.UIControls
{
    public class UserLine
    {

        public DateTime XStart;
        public double   YStart;
        public DateTime XEnd;
        public double   YEnd;

        public double   UnitsPerMilliSecond;

        public UserLine(DateTime xStart, double yStart, DateTime xEnd, double yEnd)
        {
            this.XStart = xStart;
            this.YStart = yStart;
            this.XEnd   = xEnd;
            this.YEnd   = yEnd;

            TimeSpan dX = XEnd - XStart;
            double   dY = YEnd - YStart;

            // Example: rising from 10 to 40 over 2 s gives 30 / 2000 = 0.015 per ms; spans of 100
            // ms or less, or an end before the start, leave the slope at 0, and later edits to the
            // end fields don't update it.
            double dNumSeconds = dX.TotalMilliseconds;

            //If we have less than approx 100 milli seconds, then the line is effectively vertical.
            //This will avoid yielding really extreme slopes
            if(dNumSeconds > 100)
                UnitsPerMilliSecond = dY / dNumSeconds;
        }
    }
}
