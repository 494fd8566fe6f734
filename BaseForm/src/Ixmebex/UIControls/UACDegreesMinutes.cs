/*
 * A unit-aware latitude or longitude box showing whole degrees and decimal minutes with the
 * hemisphere letter, e.g. 50°49.1000' N; it accepts the same entries as UACDegrees.
 */
using System;
using System.Globalization;

namespace Ixmebex.UIControls
{
    public class UACDegreesMinutes : UACDegrees
    {
        public UACDegreesMinutes()
        {
            Width = 165;
        }

        protected override string FormatAngle(double dDegrees)
        {
            int nDegrees = (int)Math.Floor(dDegrees);
            double dMinutes = Math.Round((dDegrees - nDegrees) * 60.0, 4);
            if (dMinutes >= 60.0)
            {
                nDegrees++;
                dMinutes = 0.0;
            }
            return nDegrees.ToString(CultureInfo.InvariantCulture) + "°" + dMinutes.ToString("00.0000", CultureInfo.InvariantCulture) + "'";
        }
    }
}
