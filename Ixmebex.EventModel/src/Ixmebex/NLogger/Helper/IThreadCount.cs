/*
 * Counts of started and completed worker threads; all completed when the two are equal.
 */
namespace Ixmebex.NLogger.Helper
{
    public interface IThreadCount
    {
        int ThreadsRunning { get; set; }

        int ThreadsCompleted { get; set; }

        bool AllThreadsCompleted { get; }
    }
}
