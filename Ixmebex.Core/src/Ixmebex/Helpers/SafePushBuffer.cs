/*
 * Thread-safe buffer that collects items from any thread and pushes them to a callback in
 * batches, so the producer never waits on the consumer. A timer pushes whatever has collected
 * every Interval milliseconds; an Add that brings the buffer to MaxBufferCount items, or any Add
 * while Interval is 0, pushes at once on the adding thread. Batches are pushed one at a time and
 * in order. Callback exceptions are logged and the batch dropped.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixmebex.Helpers
{
    public class SafePushBuffer<T>
    {
        private readonly string m_sName;
        private readonly Func<T[], bool> m_PushCallback;
        private readonly List<T> m_Buffer = new List<T>();
        private readonly object m_BufferLock = new object();
        private readonly object m_PushLock = new object();
        private readonly Timer m_Timer;
        private int m_nInterval;

        public SafePushBuffer(string sName, Func<T[], bool> pushCallback, int nInterval, int nMaxBufferCount)
        {
            m_sName = sName;
            m_PushCallback = pushCallback;
            MaxBufferCount = nMaxBufferCount;
            m_Timer = new Timer(state => Push());
            Interval = nInterval;
        }

        /// <summary>
        /// Milliseconds between timed pushes; 0 pushes every item as it is added.
        /// </summary>
        public int Interval
        {
            get { return m_nInterval; }
            set
            {
                m_nInterval = value;
                m_Timer.Change(value > 0 ? value : Timeout.Infinite, value > 0 ? value : Timeout.Infinite);
            }
        }

        /// <summary>
        /// Number of buffered items that triggers an immediate push; 0 pushes every item.
        /// </summary>
        public int MaxBufferCount { get; set; }

        public void Add(T item)
        {
            bool bPushNow;
            lock (m_BufferLock)
            {
                m_Buffer.Add(item);
                bPushNow = m_nInterval <= 0 || m_Buffer.Count >= MaxBufferCount;
            }
            if (bPushNow)
            {
                Push();
            }
        }

        private void Push()
        {
            lock (m_PushLock)
            {
                T[] batch;
                lock (m_BufferLock)
                {
                    if (m_Buffer.Count == 0)
                    {
                        return;
                    }
                    batch = m_Buffer.ToArray();
                    m_Buffer.Clear();
                }
                try
                {
                    m_PushCallback(batch);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "Push buffer '" + m_sName + "' failed to push " + batch.Length + " items.");
                }
            }
        }
    }
}
