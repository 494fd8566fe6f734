/*
 * Counts threads started and threads finished, so a caller can tell when a batch of threads is
 * done.
 */
namespace Ixmebex.NLogger.Helper
{
    public class ThreadCount : IThreadCount
    {
        private int m_ThreadsRunningCount;
        private int m_ThreadsCompletedCount;

        public ThreadCount()
        {
            m_ThreadsRunningCount = 0;
            m_ThreadsCompletedCount = 0;
        }

        public ThreadCount(int nThreadsRunning)
        {
            m_ThreadsRunningCount = nThreadsRunning;
            m_ThreadsCompletedCount = 0;
        }

        public virtual int ThreadsRunning { get { return m_ThreadsRunningCount; } set { m_ThreadsRunningCount = value; } }

        public virtual int ThreadsCompleted { get { return m_ThreadsCompletedCount; } set { m_ThreadsCompletedCount = value; } }

        /// <summary>
        /// True only on exact equality. With ThreadCount(3) it turns true once ThreadsCompleted
        /// reaches 3, and a fresh default instance (0 and 0) already reports true.
        /// </summary>
        public virtual bool AllThreadsCompleted { get { return m_ThreadsCompletedCount == m_ThreadsRunningCount; } }
    }
}
