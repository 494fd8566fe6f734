/*
 * The stop handle of a worker thread (read, export): the worker polls CancelThread and sets
 * ThreadStoppedEvent when it has stopped.
 */
using System.Threading;

namespace Ixmebex.NLogger.Helper
{
    public interface IThreadStop
    {
        bool CancelThread { get; set; }

        ManualResetEvent ThreadStoppedEvent { get; set; }
    }
}
