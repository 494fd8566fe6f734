namespace Jalderen.DeviceInterfaces.IWand.Data
{
    /// <summary>
    /// The severity provides an indication of how much it will likey affect the communications.
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// Critical - Almost certain to fail.
        /// </summary>
        Critical,

        /// <summary>
        /// Maximum - Very likely to prevent communications for the majority of the time.
        /// </summary>
        Max,

        /// <summary>
        /// High - Will almost certainly affect communications.
        /// </summary>
        High,

        /// <summary>
        /// Medium - May affect communications.
        /// </summary>
        Med,

        /// <summary>
        /// Low - Unlikely to affect communications.
        /// </summary>
        Low,

        /// <summary>
        /// None - Does not affect communications.
        /// </summary>
        None
    }
}
