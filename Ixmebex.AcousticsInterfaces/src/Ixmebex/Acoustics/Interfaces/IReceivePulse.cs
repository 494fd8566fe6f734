/*
 * Describes a pulse to listen for: gain, detection and validation thresholds, and the start and
 * stop times of its listening window. IComparable lets receive pulses be sorted.
 */
using System;

namespace Ixmebex.Acoustics.Interfaces
{
    public interface IReceivePulse : IAcousticPulse, IComparable
    {
        int Gain                        { get; }
        double DetectionThreshold       { get; }
        double ValidationThreshold      { get; }
        double AcousticWindowStartTime  { get; }
        double AcousticWindowStopTime   { get; }
        bool HasTelemetry              { get; }
        bool SpatialCorrelation         { get; }
        /// <summary>
        /// Settable here but read-only on ITransmitPulse; an int, not a Frequency_Band.
        /// </summary>
        int FrequencyBand               { get; set; }
    }
}
