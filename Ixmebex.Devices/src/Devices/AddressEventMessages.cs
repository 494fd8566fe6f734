namespace Devices
{
    /// <summary>
    /// Class to define address event messages.
    /// </summary>
    class AddressEventMessages
    {
        /// <summary>
        /// address request event message
        /// </summary>
        public static string _ADDRESS_REQUEST = "Requesting device serial number.";
        /// <summary>
        /// address set event message
        /// </summary>
        public static string _ADDRESS_SET = "Setting address {0} on device {1}...";
        /// <summary>
        /// address set passed event message
        /// </summary>
        public static string _ADDRESS_SET_PASS = "Address command success.";
        /// <summary>
        /// address set failed event message
        /// </summary>
        public static string _ADDRESS_SET_FAIL = "Address command failed!";
    }
}
