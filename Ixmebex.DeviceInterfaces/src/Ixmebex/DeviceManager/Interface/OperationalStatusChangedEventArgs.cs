/*
 * Event data reporting a device's new operational status, optionally with a per-capability
 * breakdown of statuses and their update times. Both constructors set the device and the status;
 * only the three-argument one replaces the capability dictionary.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class OperationalStatusChangedEventArgs : EventArgs
    {
        #region Member Variables
        private DeviceUID m_DeviceUID;
        private OperationalStatus m_OperationalStatus;
        /// <summary>
        /// The two-argument constructor leaves this empty dictionary in place, so
        /// OperationalStatusCollection then returns no entries rather than null. The three-argument
        /// constructor stores the caller's own dictionary reference unchecked, so it may be null or
        /// shared with the caller.
        /// </summary>
        private Dictionary<DeviceCapability, DeviceCapabilityStatus> m_OperationalStatusCollection = new Dictionary<DeviceCapability, DeviceCapabilityStatus>();

        #endregion
        #region Constructors

        public OperationalStatusChangedEventArgs(DeviceUID deviceUID, OperationalStatus changeStatus, Dictionary<DeviceCapability, DeviceCapabilityStatus> eOperationalStatusDictionary)
        {
            m_OperationalStatus = changeStatus;
            m_DeviceUID = deviceUID;
            m_OperationalStatusCollection = eOperationalStatusDictionary;
        }

        public OperationalStatusChangedEventArgs(DeviceUID deviceUID, OperationalStatus changeStatus)
        {
            m_OperationalStatus = changeStatus;
            m_DeviceUID = deviceUID;

        }
        #endregion
        #region Properties
        public DeviceUID UID
        {
            get
            {
                return m_DeviceUID;
            }
        }

        public OperationalStatus Status
        {
            get
            {
                return m_OperationalStatus;
            }
        }

        public Dictionary<DeviceCapability, DeviceCapabilityStatus> OperationalStatusCollection
        {
            get
            {
                return m_OperationalStatusCollection;
            }
        }
        #endregion

    }
}
