/*
 * A unit-aware latitude or longitude box showing whole degrees, whole minutes and decimal seconds
 * with the hemisphere letter, e.g. 50°49'06.000" N; it accepts the same entries as UACDegrees.
 */
using System;
using System.Globalization;

namespace Ixmebex.UIControls
{
    public class UACDegreesMinutesSeconds : UACDegrees
    {
        public UACDegreesMinutesSeconds()
        {
            Width = 180;
        }

        protected override string FormatAngle(double dDegrees)
        {
            long nTotalMilliSeconds = (long)Math.Round(dDegrees * 3600000.0);
            long nDegrees = nTotalMilliSeconds / 3600000;
            long nMinutes = (nTotalMilliSeconds / 60000) % 60;
            double dSeconds = (nTotalMilliSeconds % 60000) / 1000.0;
            return nDegrees.ToString(CultureInfo.InvariantCulture) + "°" + nMinutes.ToString("00", CultureInfo.InvariantCulture) + "'" +
                   dSeconds.ToString("00.000", CultureInfo.InvariantCulture) + "\"";
        }
    }
}
