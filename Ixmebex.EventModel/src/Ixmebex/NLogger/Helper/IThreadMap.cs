/*
 * A running worker thread kept under the UID handed back to the caller, with its stop handle.
 */
using System.Threading;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Helper
{
    public interface IThreadMap
    {
        DataObjectUID ThreadUID { get; set; }

        Thread ThreadObj { get; set; }

        IThreadStop ThreadStopObj { get; set; }
    }
}
