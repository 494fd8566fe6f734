/*
 * Pairs a capability status with the PC-side time it was last updated. Both are set by the
 * constructor and can be replaced separately later; neither setter touches the other value, so a
 * caller that changes the status must also set the time.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class DeviceCapabilityStatus
    {
        private CapabilityStatus m_eCapabilityStatus;
        private PCInstrumentTime m_LastUpdateTime = PCInstrumentTime.MinValue;

        public DeviceCapabilityStatus(PCInstrumentTime updateTime, CapabilityStatus capabilityStatus)
        {
            m_LastUpdateTime = updateTime;
            m_eCapabilityStatus = capabilityStatus;
        }

        public CapabilityStatus CurrentStatus
        {
            get
            {
                return m_eCapabilityStatus;
            }
            set
            {
                m_eCapabilityStatus = value;
            }
        }

        public PCInstrumentTime LastUpdateTime
        {
            get
            {
                return m_LastUpdateTime;
            }
            set
            {
                m_LastUpdateTime = value;
            }
        }
    }
}
