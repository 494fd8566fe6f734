/*
 * Base for timed acoustic events. Holds a start time and a duration, and recomputes the end as
 * start plus duration whenever either is set, so the three always agree. Each instance gets its
 * own UID on creation.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    [Serializable]
    public abstract class AcousticEvent : IAcousticEvent
    {
        /// <summary>
        /// The end is derived here; for example, a start of T with a duration of 200 ms gives an
        /// end of T + 200 ms.
        /// </summary>
        protected AcousticEvent(
            PCInstrumentTime StartTime, TimeSpan Duration)
        {
            m_StartTime = StartTime;
            m_Duration  = Duration;
            m_EndTime   = StartTime + Duration;
        }

        private TimeSpan            m_Duration;
        private PCInstrumentTime    m_StartTime = PCInstrumentTime.MinValue;
        private PCInstrumentTime    m_EndTime = PCInstrumentTime.MinValue;
        private DataObjectUID       m_UID = new DataObjectUID();

        public DataObjectUID UID
        {
            get { return m_UID; }
        }

        /// <summary>
        /// Setting the start moves the end with it and keeps the duration.
        /// </summary>
        public PCInstrumentTime Start
        {
            set
            {
                m_StartTime = value;
                m_EndTime = m_StartTime + Duration;
            }
            get
            {
                return m_StartTime;
            }
        }

        public PCInstrumentTime End
        {
            get { return m_EndTime; }
        }

        /// <summary>
        /// Setting the duration moves the end and keeps the start fixed.
        /// </summary>
        public TimeSpan Duration
        {
            set
            {
                m_Duration  = value;
                m_EndTime   = m_StartTime + m_Duration;
            }
            get 
            {
                return m_Duration; 
            }
        }

        /// <summary>
        /// True unless a derived event overrides it.
        /// </summary>
        public virtual bool IsScheduledCommand
        {
            get { return true; }
        }
    }
}
