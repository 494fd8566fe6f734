/*
 * Says that the settings of one device changed: the device's UID and, where the sender has it, a
 * copy of the device's properties as they now are (the modified flags in the copy say which
 * settings changed). A sender that only wants listeners to re-read the device passes no properties.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class DevicePropertyUpdateEventArgs : EventArgs
    {
        private readonly DeviceUID m_UpdatedDeviceUID;
        private readonly DeviceProperties m_UpdatedDeviceProperties;

        public DevicePropertyUpdateEventArgs(DeviceUID updatedDeviceUID, DeviceProperties updatedDeviceProperties = null)
        {
            m_UpdatedDeviceUID = updatedDeviceUID;
            m_UpdatedDeviceProperties = updatedDeviceProperties;
        }

        public DeviceUID UpdatedDeviceUID
        {
            get { return m_UpdatedDeviceUID; }
        }

        public DeviceProperties UpdatedDeviceProperties
        {
            get { return m_UpdatedDeviceProperties; }
        }
    }
}
