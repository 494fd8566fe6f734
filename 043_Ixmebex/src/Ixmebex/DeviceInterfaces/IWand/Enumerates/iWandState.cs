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
        Imported
    }
}
