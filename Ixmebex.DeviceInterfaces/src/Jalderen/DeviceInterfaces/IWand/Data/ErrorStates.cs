namespace Jalderen.DeviceInterfaces.IWand.Data
{
    /// <summary>
    /// Provides a list of error states that are applicable to a beacon in 
    /// regards to iWand specific configuration.
    /// </summary>
    public enum ErrorStates
    {
        /// <summary>
        /// Configuration error - Address conflicts.
        /// </summary>
        AddressConflict,

        /// <summary>
        /// Configuration error - Turn Around Time (TAT) conflicts.
        /// </summary>
        TATConflict,

        /// <summary>
        /// Configuration error - iIS in the same family conflict.
        /// </summary>
        IISInSameFamilyConflict,

        /// <summary>
        /// Configuration error - beacon supports it, but there is an issue.
        /// </summary>
        NotSupported,

        /// <summary>
        /// Configuration error - dongle not enabled for use with beacon type.
        /// </summary>
        NotEnabledOnDongle,

        /// <summary>
        /// Configuration error - the beacon cannot use the current frequency band.
        /// </summary>
        UnsupportedFrequencyBand,

        /// <summary>
        /// The beacon configuration is invalid (unspecified error) such as broadcasting invalid characters.
        /// </summary>
        InvalidConfiguration,
        /// <summary>
        /// Configuration error - the beacon is supported but its type matches none the device manager offers.
        /// </summary>
        Unknown_Type,
        Duplication_Address = AddressConflict,
        Duplication_TurnaroundTime = TATConflict,
        Not_Supported = NotSupported,
        FrequencyBandReject = UnsupportedFrequencyBand,
        Invalid_Response = InvalidConfiguration
    }
}
