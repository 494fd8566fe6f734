/*
 * Event argument types that hand a device's reply text to subscribers. One type is for replies to
 * manual commands and also carries a receive time and a completeness flag; the other two, for SMS
 * and MDFT replies, carry only the text. Each type has a constructor that takes only the text, and
 * an overload that chains to it and then records the sending DeviceUID. When the short form is
 * used, the UID keeps its default value.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.ManualCommand
{
    [Serializable]
    public class ManualCommandReplyEventArgs : EventArgs
    {
        private String m_sReply;
        private Boolean m_bIsComplete;
        private DeviceUID m_UID;
        private PCInstrumentTime m_RXTime = PCInstrumentTime.MinValue;

        /// <summary>
        /// IsComplete defaults to true, so a caller marks a reply as partial only by passing false
        /// explicitly.
        /// </summary>
        public ManualCommandReplyEventArgs(String sReply, PCInstrumentTime RXTime, bool IsComplete = true)
        {
            m_RXTime = RXTime;
            m_sReply = sReply;
            m_bIsComplete = IsComplete;
        }

        public ManualCommandReplyEventArgs(DeviceUID uid, String sReply, PCInstrumentTime RXTime, bool IsComplete = true) : this(sReply, RXTime, IsComplete)
        {
            m_UID = uid;
        }

        public DeviceUID UID { get { return m_UID; } }

        public PCInstrumentTime ReceiveTime { get { return m_RXTime; } }

        public String Reply { get { return m_sReply; } }

        public Boolean IsComplete { get { return m_bIsComplete; } }
    }

    public class SMSEventArgs : EventArgs
    {
        public DeviceUID UID { get; private set; }
        public String Reply { get; private set; }

        public SMSEventArgs(String sSMSReply)
        {
            Reply = sSMSReply;
        }

        public SMSEventArgs(DeviceUID uid, String sSMSReply) : this(sSMSReply)
        {
            Reply = sSMSReply;
            UID = uid;
        }
    }

    public class MDFTEventArgs : EventArgs
    {
        public DeviceUID UID { get; private set; }
        public String Reply { get; private set; }

        public MDFTEventArgs(String sReply)
        {
            Reply = sReply;
        }

        public MDFTEventArgs(DeviceUID uid, String sReply) : this(sReply)
        {
            Reply = sReply;
            UID = uid;
        }
    }
}
