namespace Ixmebex.DeviceInterfaces.IWand.Enumerates
{
    /// <summary>
    /// Describes the current operational state of iWand.
    /// </summary>
    public enum iWandState
    {
        /// <summary>
        /// No communications port connected.
        /// </summary>
        Disconnected,

        /// <summary>
        /// Resetting because communications port or baud rate were changed.
        /// </summary>
        Resetting,

        /// <summary>
        /// Attempting to connect.
        /// </summary>
        Connecting,

        /// <summary>
        /// Connected to communications port.
        /// </summary>
        Connected,

        /// <summary>
        /// Beacon information imported.
        /// </summary>
        Imported,

        /// <summary>
        /// Scanning for beacon information.
        /// </summary>
        InProgress,

        /// <summary>
        /// No iWand answers on the chosen port.
        /// </summary>
        NotConnected,

        /// <summary>
        /// An iWand answered but is not yet ready to be read.
        /// </summary>
        NotReady,

        /// <summary>
        /// The device reported a state the presenter does not handle.
        /// </summary>
        NotSupported
    }
}
