/*
 * Base contract for one acoustic range measurement. It carries transmission time, one-way travel
 * time with its own validity flag, signal quality, frequency band, Doppler, pulse length and the
 * nodes involved. It also links to a beacon direction vector and diagnostics, holds the sound
 * speeds used, and offers a total turn-around time. Travel time and its standard deviation are
 * both TimeSpan values, so turning them into a distance needs a sound speed such as SurfaceSV.
 * Nodes is a mutable List, so whoever holds the observation can add or remove nodes.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
    /// <summary>
    /// IRangeObs
    /// </summary>
    public interface IRangeObs : IDataItem
    {
        /// <summary>
        /// Time of Transmission
        /// </summary>
        InstrumentTime TimeOfTransmission { get; set; }

        /// <summary>
        /// Event Id
        /// </summary>
        int EventID { get; set; }

        /// <summary>
        /// Measured One-Way Travel Time
        /// </summary>
        TimeSpan TravelTime { get; set; }

        /// <summary>
        /// Whether TravelTime is known
        /// </summary>
        bool TravelTimeValid { get; set; }

        /// <summary>
        /// Signal Level
        /// </summary>
        double SignalLevel { get; set; }

        /// <summary>
        /// Signal / Noise Ratio 
        /// </summary>
        double SignalNoiseRatio { get; set; }

        /// <summary>
        /// Frequency Band
        /// </summary>
        int FrequencyBand { get; set; }

        /// <summary>
        /// Doppler Estimate
        /// </summary>
        double Doppler { get; set; }

        /// <summary>
        ///  Range Standard Deviation
        /// </summary>
        TimeSpan RangeSD { get; set; }

        /// <summary>
        /// Pulse Length
        /// </summary>
        TimeSpan PulseLength { get; set; }

        /// <summary>
        /// List of nodes involved in the exchange (case of range library)
        /// </summary>
        List<INode> Nodes { get; set; }

        /// <summary>
        /// Read-only, while TravelTimeValid above is settable.
        /// </summary>
        bool Valid { get; }
        
        /// <summary>
        /// Channel corresponding to the owner of this Obs (-1 if not relevant)
        /// </summary>
        int ChannelID { get; set; }
        /// <summary>
        /// Arbitrary string to allow any module to tag Obs with descriptive string
        /// </summary>
        string Tag { get; set; }

        /// <summary>
        /// Calculates the Total TAT
        /// </summary>
        /// <returns>Total turn around time</returns>
        TimeSpan GetTotalTaT();

        /// <summary>
        /// Observed Beacon vector as derived from the instrumentation.
        /// </summary>
        IBeaconVectorObs BeaconVectorObs { get; set; }

        /// <summary>
        /// Read-only, so diagnostics come from the implementation rather than being assigned by
        /// callers.
        /// </summary>
        IDiagnostics Diagnostics { get; }

        /// <summary>
        /// The surface speed of sound that was used to calculate the range
        /// </summary>
        double SurfaceSV { get; set; }

        /// <summary>
        /// if known
        /// </summary>
        double ColumnSV { get; set; }
    }
}
