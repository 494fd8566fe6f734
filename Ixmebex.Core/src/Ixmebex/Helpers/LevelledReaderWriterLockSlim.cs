/*
 * Reader/writer lock with a level, used to keep a fixed lock order: while a thread holds locks it
 * may only take locks of a strictly lower level, so nested locks always run from high to low and
 * cannot deadlock each other. Taking a lock at or above the lowest level already held is a lock
 * conflict; it is still taken, but the conflict is queued for the debug log once per pair of lock
 * names and written off the locking thread (FlushPendingLockConflictLogs writes what is left).
 * Re-entering a lock the thread already holds is allowed. EnterWrite throws TimeoutException when
 * the lock cannot be had in time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Ixmebex.Helpers
{
    public class LevelledReaderWriterLockSlim
    {
        [ThreadStatic]
        private static List<LevelledReaderWriterLockSlim> t_HeldLocks;

        private static readonly ConcurrentQueue<string> s_PendingConflictLogs = new ConcurrentQueue<string>();
        private static readonly ConcurrentDictionary<string, bool> s_ReportedConflicts = new ConcurrentDictionary<string, bool>();
        private static readonly object s_FlushLock = new object();

        private readonly ReaderWriterLockSlim m_Lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        private readonly double m_Level;
        private readonly string m_Name;

        public LevelledReaderWriterLockSlim(double level, string name = "")
        {
            m_Level = level;
            m_Name = name;
        }

        public IReadWriteLock EnterRead()
        {
            CheckLevel();
            m_Lock.EnterReadLock();
            return new Holder(this, false);
        }

        /// <summary>
        /// Waits at most the given number of milliseconds (Timeout.Infinite, the default, waits
        /// for ever).
        /// </summary>
        public IReadWriteLock EnterWrite(double millisecondsTimeout = Timeout.Infinite)
        {
            CheckLevel();
            int timeout = millisecondsTimeout < 0 ? Timeout.Infinite : (int)Math.Min(millisecondsTimeout, int.MaxValue);
            if (!m_Lock.TryEnterWriteLock(timeout))
            {
                throw new TimeoutException(string.Format("Write lock '{0}' (level {1}) not obtained within {2} ms.", m_Name, m_Level, timeout));
            }
            return new Holder(this, true);
        }

        /// <summary>
        /// Writes every queued lock conflict to the debug log on the calling thread.
        /// </summary>
        public static void FlushPendingLockConflictLogs()
        {
            lock (s_FlushLock)
            {
                string message;
                while (s_PendingConflictLogs.TryDequeue(out message))
                {
                    WindowsEvent.Log(message, EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// True when the calling thread holds a lock of this level or lower (and not this one), so
        /// taking this one now would be a lock conflict.
        /// </summary>
        public bool WouldConflict
        {
            get
            {
                List<LevelledReaderWriterLockSlim> held = t_HeldLocks;
                return held != null && !held.Contains(this) && held.Exists(heldLock => heldLock.m_Level <= m_Level);
            }
        }

        private void CheckLevel()
        {
            if (!WouldConflict)
            {
                return;
            }

            List<LevelledReaderWriterLockSlim> held = t_HeldLocks;
            LevelledReaderWriterLockSlim lowest = held[0];
            foreach (LevelledReaderWriterLockSlim heldLock in held)
            {
                if (heldLock.m_Level < lowest.m_Level)
                {
                    lowest = heldLock;
                }
            }

            if (s_ReportedConflicts.TryAdd(lowest.m_Name + "|" + m_Name, true))
            {
                s_PendingConflictLogs.Enqueue(string.Format(
                    "Lock level conflict: '{0}' (level {1}) taken while holding '{2}' (level {3}).\r\n{4}",
                    m_Name, m_Level, lowest.m_Name, lowest.m_Level, new StackTrace(2, true)));
                ThreadPool.QueueUserWorkItem(state => FlushPendingLockConflictLogs());
            }
        }

        private void Acquired()
        {
            if (t_HeldLocks == null)
            {
                t_HeldLocks = new List<LevelledReaderWriterLockSlim>();
            }
            t_HeldLocks.Add(this);
        }

        private void Released()
        {
            t_HeldLocks.RemoveAt(t_HeldLocks.LastIndexOf(this));
        }

        private sealed class Holder : IReadWriteLock
        {
            private LevelledReaderWriterLockSlim m_Owner;
            private readonly bool m_bWrite;

            public Holder(LevelledReaderWriterLockSlim owner, bool bWrite)
            {
                m_Owner = owner;
                m_bWrite = bWrite;
                owner.Acquired();
            }

            public void Dispose()
            {
                LevelledReaderWriterLockSlim owner = Interlocked.Exchange(ref m_Owner, null);
                if (owner != null)
                {
                    owner.Released();
                    if (m_bWrite)
                    {
                        owner.m_Lock.ExitWriteLock();
                    }
                    else
                    {
                        owner.m_Lock.ExitReadLock();
                    }
                }
            }
        }
    }
}
