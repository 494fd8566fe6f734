/*
 * Queue served by its own background thread: QueueItem returns at once and the handler is called
 * for each item in order on the queue's thread. The queue holds at most the given number of
 * items, counting the one being handled, and refuses more (QueueItem returns false), as it does
 * after Shutdown. Handler exceptions are logged and the next item is served.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixmebex.Helpers
{
    public class ThreadQueue<T>
    {
        private readonly Func<T, bool> m_Handler;
        private readonly int m_nMaxItems;
        private readonly Queue<T> m_Queue = new Queue<T>();
        private readonly object m_Lock = new object();
        private bool m_bBusy;
        private bool m_bShutdown;

        public ThreadQueue(Func<T, bool> handler, int nMaxItems)
        {
            m_Handler = handler;
            m_nMaxItems = nMaxItems;
            Thread thread = new Thread(ServiceQueue);
            thread.IsBackground = true;
            thread.Name = "ThreadQueue<" + typeof(T).Name + ">";
            thread.Start();
        }

        public bool QueueItem(T item)
        {
            lock (m_Lock)
            {
                if (m_bShutdown || m_Queue.Count + (m_bBusy ? 1 : 0) >= m_nMaxItems)
                {
                    return false;
                }
                m_Queue.Enqueue(item);
                Monitor.Pulse(m_Lock);
                return true;
            }
        }

        /// <summary>
        /// Drops the items still waiting and ends the thread once the current item is handled.
        /// </summary>
        public void Shutdown()
        {
            lock (m_Lock)
            {
                m_bShutdown = true;
                m_Queue.Clear();
                Monitor.Pulse(m_Lock);
            }
        }

        private void ServiceQueue()
        {
            while (true)
            {
                T item;
                lock (m_Lock)
                {
                    m_bBusy = false;
                    while (m_Queue.Count == 0 && !m_bShutdown)
                    {
                        Monitor.Wait(m_Lock);
                    }
                    if (m_bShutdown)
                    {
                        return;
                    }
                    item = m_Queue.Dequeue();
                    m_bBusy = true;
                }

                try
                {
                    m_Handler(item);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }
    }
}
