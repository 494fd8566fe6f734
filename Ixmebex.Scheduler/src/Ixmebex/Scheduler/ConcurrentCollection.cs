/*
 * A small thread-safe collection: items are added, tested for and cleared under one lock, so the
 * scheduler thread and the device-notification threads can share it.
 */
using System.Collections.Generic;

namespace Ixmebex.Scheduler
{
    public class ConcurrentCollection<T>
    {
        private readonly List<T> m_Items = new List<T>();

        public void Add(T item)
        {
            lock (m_Items)
            {
                m_Items.Add(item);
            }
        }

        public bool Contains(T item)
        {
            lock (m_Items)
            {
                return m_Items.Contains(item);
            }
        }

        public void Clear()
        {
            lock (m_Items)
            {
                m_Items.Clear();
            }
        }
    }
}
