/*
 * Tells subscribers which logging event occurred, and can also carry the repository that was
 * current at that moment. Both values are set once in a constructor and only read afterwards.
 */
using System;
using Ixmebex.NLogger.Repository;

namespace Ixmebex.NLogger.Admin
{
    [System.Serializable]
    public class LogEventArgs : System.EventArgs
    {
        private eLogEvent                   m_LogEvent;
        private IRepositoryDetails          m_CurrentRepository;

        /// <summary>
        /// Leaves CurrentRepository null, so handlers must check it before use.
        /// </summary>
        public LogEventArgs(eLogEvent LogEvent)
        {
            m_LogEvent = LogEvent;
            m_CurrentRepository = null;
        }

        public LogEventArgs ( eLogEvent LogEvent, IRepositoryDetails currentrepository )
        {
            m_LogEvent = LogEvent;
            m_CurrentRepository = currentrepository;
        }

        public eLogEvent LogEvent
        {
            get { return m_LogEvent; }
        }

        // Some things may need to know what the current repository is!
        public IRepositoryDetails CurrentRepository {
            get { return m_CurrentRepository; }
        }
    }
}
