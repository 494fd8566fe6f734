namespace Ixmebex.DeviceInterfaces.IWand.Events
{
    /// <summary>
    /// Provides the current collection state of the iWand device.
    /// </summary>
    public enum WandState
    {
        /// <summary>
        /// Unknown state
        /// </summary>
        Unkown = -1,

        /// <summary>
        /// Connecting to the iWand device
        /// </summary>
        Connecting,

        /// <summary>
        /// Closing/resetting the communication port
        /// </summary>
        Resetting,

        /// <summary>
        /// Communication link established with the iWand device
        /// </summary>
        Connected,

        /// <summary>
        /// The iWand device answered at one of the probed baud rates
        /// </summary>
        Detected,

        /// <summary>
        /// The iWand device answered at none of the probed baud rates
        /// </summary>
        NotDetected,

        /// <summary>
        /// The names the presenter reads these states by: connected, found but not yet switched to
        /// its working speed, and not found.
        /// </summary>
        WandConnected = Connected,
        NotReady = Detected,
        NotConnected = NotDetected,
    }
}
