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

    }
}
