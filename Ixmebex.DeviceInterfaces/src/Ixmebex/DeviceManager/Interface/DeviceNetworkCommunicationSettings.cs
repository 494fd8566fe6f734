/*
 * Holds the address and port for reaching a device over a network, both kept as strings. It
 * extends the common communications settings type.
 */
using Ixmebex.Communication;

namespace Ixmebex.DeviceManager.Interface
{
    /// <summary>
    /// Settings required to approach the device, e.g. address and port.
    /// </summary>
    public class DeviceNetworkCommunicationSettings : DeviceCommunicationsSettings
    {
        #region Variables

        /// <summary>
        /// Address as a string.
        /// </summary>
        private string m_sAddress = string.Empty;
        /// <summary>
        /// Port as a string.
        /// </summary>
        private string m_sPort = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceNetworkCommunicationSettings()
        {
            // Both values default to empty strings, so an instance made with this constructor
            // never holds null here.
            m_sAddress = string.Empty;
            m_sPort = string.Empty;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sAddress"></param>
        /// <param name="sPort"></param>
        public DeviceNetworkCommunicationSettings(string sAddress, string sPort)
        {
            // The values are stored as given, with no check, so null or empty strings are kept.
            m_sAddress = sAddress;
            m_sPort = sPort;
        }

        #endregion
    }
}
