/*
 * Handle for a lock taken on a LevelledReaderWriterLockSlim. Disposing it releases the lock, so
 * callers hold it in a using block.
 */
using System;

namespace Ixmebex.Helpers
{
    public interface IReadWriteLock : IDisposable
    {
    }
}
