/*
 * Holds one threshold set, used for both the warning and severe levels of a counter: a sustained
 * level with hysteresis, duration and averaging window, plus a peak level. Both levels default to
 * -1, which ToString prints as "Not Used".
 */
using System;

namespace Ixmebex.SystemManager
{
    [System.Serializable]
    public class FixedTripParameters
    {       
        /// <summary>
        /// The default of -1 is shown as Not Used by ToString.
        /// </summary>
        public long SustainedTripLevel = -1;
        public long SustainedHysteresisPercent = 2;
        public int SustainedDurationSecs = 30;
        public int SustainedAveragingWindowSecs = 30;
        public long PeakTripLevel = -1;

        public FixedTripParameters()
        {
        }
        /// <summary>
        /// CounterProfile's copy constructor uses this so each copy owns its own thresholds.
        /// </summary>
        public FixedTripParameters(FixedTripParameters o)
        {
            SustainedTripLevel = o.SustainedTripLevel;
            SustainedHysteresisPercent = o.SustainedHysteresisPercent;
            SustainedDurationSecs = o.SustainedDurationSecs;
            SustainedAveragingWindowSecs = o.SustainedAveragingWindowSecs;
            PeakTripLevel = o.PeakTripLevel;
        }

        /// <summary>
        /// Produces indented text that sits under the Warning and Severe headings written by
        /// CounterProfile.ToString.
        /// </summary>
        public override string ToString()
        {
            string s = string.Empty;
            s += "                   SustainedTripLevel = " +
                ((this.SustainedTripLevel == -1) ? "Not Used" : (this.SustainedTripLevel.ToString())) + " \r\n\r\n";
            s += "                       SustainedHysteresisPercent = " + this.SustainedHysteresisPercent.ToString() + " \r\n";
            s += "                       SustainedDurationSecs = " + this.SustainedDurationSecs.ToString() + " \r\n";
            s += "                       SustainedAveragingWindowSecs = " + this.SustainedAveragingWindowSecs.ToString() + " \r\n\r\n";
            s += "                   PeakTripLevel      = " + ((this.PeakTripLevel == -1) ? "Not Used" : this.PeakTripLevel.ToString()) + " \r\n";
            return s;
        }
    }
}
