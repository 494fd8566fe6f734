/*
 * Ties a worker thread to its DataObjectUID and to the stop object through which it can be asked
 * to cancel and can signal that it has ended. The constructor sets all three, and each can be
 * replaced later through its setter.
 */
using System.Threading;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Helper
{
    public class ThreadMap : IThreadMap
    {
        private Thread m_TheadObj = null;
        private DataObjectUID m_UID = null;
        private IThreadStop m_ThreadStopObj = null;

        public ThreadMap(DataObjectUID uid, Thread threadObj, ThreadStop oThrdStop)
        {
            ThreadUID = uid;
            ThreadObj = threadObj;
            ThreadStopObj = oThrdStop;
        }

        public virtual DataObjectUID ThreadUID { get { return m_UID; } set { m_UID = value; } }

        public virtual Thread ThreadObj { get { return m_TheadObj; } set { m_TheadObj = value; } }

        public virtual IThreadStop ThreadStopObj { get { return m_ThreadStopObj; } set { m_ThreadStopObj = value; } }
    }
}
