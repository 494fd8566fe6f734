namespace Ixmebex.Observations
{
    ///<summary>
    ///Extended Diagnostics Interface
    ///</summary>
    public interface IExtendedDiagnostics : IDiagnostics
    {
        /// <summary>
        /// CorrelationScore.
        /// </summary>
        bool CorrelationScore { get; set; }

        /// <summary>
        /// SignalToNoiseLevel.
        /// </summary>
        bool SignalToNoiseLevel { get; set; }

        /// <summary>
        /// SignalRelativeToFullScale.
        /// </summary>
        bool SignalRelativeToFullScale { get; set; }

        /// <summary>
        /// DopplerEstimate.
        /// </summary>
        bool DopplerEstimate { get; set; }

        /// <summary>
        /// ChannelPlotDetectionEstimate.
        /// </summary>
        bool ChannelPlotDetectionEstimate { get; set; }

        /// <summary>
        /// TelemetryReceived.
        /// </summary>
        bool TelemetryReceived { get; set; }

        /// <summary>
        /// TelemetryErrors.
        /// </summary>
        bool TelemetryErrors { get; set; }

        /// <summary>
        /// ChirpDetectionDiagnostics.
        /// </summary>
        bool ChirpDetectionDiagnostics { get; set; }

        /// <summary>
        /// DetectionElement.
        /// </summary>
        bool DetectionElement { get; set; }

        /// <summary>
        /// SpatialCorrelationResults.
        /// </summary>
        bool SpatialCorrelationResults { get; set; }

        /// <summary>
        /// MultiChannelDiagnostics.
        /// </summary>
        bool MultiChannelDiagnostics { get; set; }

        /// <summary>
        /// InterferenceLevel.
        /// </summary>
        bool InterferenceLevel { get; set; }

        /// <summary>
        /// SignalInBandNoise.
        /// </summary>
        bool SignalInBandNoise { get; set; }
                        
        /// <summary>
        /// SignalLevel.
        /// </summary>
        bool SignalLevel { get; set; }

        /// <summary>
        /// TrueTimeOfFlight.
        /// </summary>
        bool TrueTimeOfFlight { get; set; }

        /// <summary>
        /// DetectionElement value
        /// </summary>
        int DetectionElementValue { get; set; }

        /// <summary>
        /// Forward Error Correction Value
        /// </summary>
        int ForwardErrorCorrectionValue { get; set; }
    }
}
