/*
 * Reports whether a device manager operation succeeded and why, through the IDeviceManagerResult
 * interface.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.Interface
{
    /// <summary>
    /// Result structure for device manager operations
    /// </summary>
    [Serializable]
    public class DeviceManagerResult : IDeviceManagerResult
    {
        /// <summary>
        /// The parameterless constructor leaves this false and the description empty, so a default
        /// result reads as unsuccessful.
        /// </summary>
        private bool m_bSuccessful;
        private String m_sDescription = string.Empty;

        /// <summary>
        /// empty constructor
        /// </summary>
        public DeviceManagerResult()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="sDescription">description for the result</param>
        /// <param name="bSuccess">result of the operation</param>
        public DeviceManagerResult(String sDescription, bool bSuccess)
        {
            m_sDescription = sDescription;
            m_bSuccessful = bSuccess;
        }

        /// <summary>
        /// Read Only property for the result of the operation
        /// </summary>
        bool IDeviceManagerResult.Succesful
        {
            // Both properties are implemented explicitly, so they can be reached only through an
            // IDeviceManagerResult reference, not through a DeviceManagerResult variable.
            get { return m_bSuccessful; }
        }

        /// <summary>
        /// read only property description for the result of the operation
        /// </summary>
        String IDeviceManagerResult.Description
        {
            get { return m_sDescription; }
        }
    }
}
