namespace Nodes.Communication
{
    /// <summary>
    /// UDP Addressing Mode
    /// </summary>
    public enum UDPMode
    {
        /// <summary>
        /// Single receipient
        /// </summary>
        Unicast = 0,

        /// <summary>
        /// Multiple receipients
        /// </summary>
        Broadcast = 1,

        /// <summary>
        /// List of subscribed receivers
        /// </summary>
        Multicast = 2
    }
}
