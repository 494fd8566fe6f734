/*
 * Serializable event payload bundling a diagnostic name, a numeric array, its instrument time and
 * the filter's UID, all fixed at construction.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Filters
{
    [Serializable]
    public class TrackerDiagnosticsEventArgs:EventArgs
    {
        public InstrumentTime Time { get; private set; }
        public double[] DebugObs { get; private set; }
        public string Name { get; private set; }
        public BaseUID FilterUID { get; private set; }

        public TrackerDiagnosticsEventArgs(String sName, double[] obs, InstrumentTime time, BaseUID filterUID)
        {
            // The array reference is stored as given, so later changes the caller makes to it show
            // through DebugObs.
            DebugObs = obs;
            Name = sName;
            Time = time;
            FilterUID = filterUID;
        }
    }
}
