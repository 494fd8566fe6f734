/*
 * Immutable pair of a 32-bit alarm ID and a 64-bit source ID, both set once by the constructor and
 * exposed only through read-only properties.
 */
using System;

namespace Ixmebex.AlarmModel
{
    public class FireOnceAlarmInfo
    {
        private Int32 m_nAlarmID;
        private Int64 m_nSourceID;

        public FireOnceAlarmInfo(Int32 nAlarmID, Int64 nSourceID)
        {
            m_nAlarmID = nAlarmID;
            m_nSourceID = nSourceID;
        }

        public Int32 AlarmID
        {
            get { return m_nAlarmID; }
        }

        public Int64 SourceID
        {
            get { return m_nSourceID; }
        }
    }
}
