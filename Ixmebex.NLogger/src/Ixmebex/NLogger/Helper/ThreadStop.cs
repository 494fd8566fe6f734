/*
 * Carries a cancellation flag that starts false, and a ManualResetEvent that stays null until a
 * caller assigns one.
 */
using System.Threading;

namespace Ixmebex.NLogger.Helper
{
    public class ThreadStop : IThreadStop
    {
        private bool m_CancelThread;
        private ManualResetEvent m_ThreadStoppedEvent = null;

        public ThreadStop()
        {
            m_CancelThread = false;
        }
        public virtual bool CancelThread { get { return m_CancelThread; } set { m_CancelThread = value; } }

        public virtual ManualResetEvent ThreadStoppedEvent { get { return m_ThreadStoppedEvent; } set { m_ThreadStoppedEvent = value; } }
    }
}
