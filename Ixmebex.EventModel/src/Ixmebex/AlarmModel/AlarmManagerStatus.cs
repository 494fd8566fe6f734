/*
 * Holds six counters, for set and for acknowledged alarms at critical, high and low severity, as a
 * serializable snapshot. Values are stored as given with no range checks. Nothing keeps them
 * non-negative or keeps acknowledged counts at or below set counts, so whoever fills the object
 * must keep them consistent.
 */
using System;

namespace Ixmebex.AlarmModel
{   [Serializable()]
    public class AlarmManagerStatus : IAlarmManagerStatus
    {
        /// <summary>
        /// Starts every counter at zero, the same value the int fields would hold by default.
        /// </summary>
        public AlarmManagerStatus()
        {
            SetCritical = 0;
            SetHigh = 0;
            SetLow = 0;
            AckCritical = 0;
            AckHigh = 0;
            AckLow = 0;
        }

        /// <summary>
        /// Arguments map by position, set counters first and acknowledged counters second; all are
        /// ints, so a swapped pair still compiles.
        /// </summary>
        public AlarmManagerStatus(int nSetCritical, int nSetHigh, int nSetLow, int nAckCritical, int nAckHigh, int nAckLow)
        {
            SetCritical = nSetCritical;
            SetHigh = nSetHigh;
            SetLow = nSetLow;
            AckCritical = nAckCritical;
            AckHigh = nAckHigh;
            AckLow = nAckLow;
        }

        /// <summary>
        /// Copies all six values into a separate object, so later changes to either object do not
        /// affect the other; a null argument throws NullReferenceException on the first read.
        /// </summary>
        public AlarmManagerStatus(AlarmManagerStatus anAlarmMgrStatus)
        {
            SetCritical = anAlarmMgrStatus.SetCritical;
            SetHigh = anAlarmMgrStatus.SetHigh;
            SetLow = anAlarmMgrStatus.SetLow;
            AckCritical = anAlarmMgrStatus.AckCritical;
            AckHigh = anAlarmMgrStatus.AckHigh;
            AckLow = anAlarmMgrStatus.AckLow;
        }

        /// <summary>
        /// Produces one line such as "AlarmStatus (Set(Critical=2, High=0, Low=1)
        /// Acknowledged(Critical=1, High=0, Low=0))".
        /// </summary>
        public override string ToString()
        {
            return string.Format("AlarmStatus (Set(Critical={0}, High={1}, Low={2}) Acknowledged(Critical={3}, High={4}, Low={5}))"
                                , SetCritical, SetHigh, SetLow, AckCritical, AckHigh, AckLow);
        }

        public int SetCritical
        {
            get { return m_SetCritical; }
            set { m_SetCritical = value; }
        }

        public int SetHigh
        {
            get { return m_SetHigh; }
            set { m_SetHigh = value; }
        }

        public int SetLow
        {
            get { return m_SetLow; }
            set { m_SetLow = value; }
        }

        public int AckCritical
        {
            get { return m_AckCritical; }
            set { m_AckCritical = value; }
        }

        public int AckHigh
        {
            get { return m_AckHigh; }
            set { m_AckHigh = value; }
        }

        public int AckLow
        {
            get { return m_AckLow; }
            set { m_AckLow = value; }
        }

        private int m_SetCritical;
        private int m_SetHigh;
        private int m_SetLow;
        private int m_AckCritical;
        private int m_AckHigh;
        private int m_AckLow;
    }
}
