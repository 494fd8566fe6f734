namespace Ixmebex.Observations
{
    ///<summary>
    ///Interface for diagnostics fields
    ///</summary>
    public interface IDiagnostics
    {
        /// <summary>
        /// Cross correlation value
        /// </summary>
        int CrossCorrelationValue { get; set; }

        /// <summary>
        /// Signal To Noise value
        /// </summary>
        double SignalToNoiseValue { get; set; }

        /// <summary>
        /// Signal amplitude value
        /// </summary>
        int AmplitudeValue { get; set; }

        /// <summary>
        /// Interference level value
        /// </summary>
        int InterferenceLevelValue { get; set; }

        /// <summary>
        /// Read Only Cross Correlation Status
        /// </summary>
        AcousticLinkStatus CrossCorrelationStatus { get; }

        /// <summary>
        /// Read Only the Signal To Noise value
        /// </summary>
        AcousticLinkStatus SignalToNoiseStatus { get; }

        /// <summary>
        /// Read Only the Signal Amplitude Status
        /// </summary>
        AcousticLinkStatus AmplitudeStatus { get; }

        /// <summary>
        /// Read Only the Interference Level Status
        /// </summary>
        AcousticLinkStatus InterferenceLevelStatus { get; }

    }
}
