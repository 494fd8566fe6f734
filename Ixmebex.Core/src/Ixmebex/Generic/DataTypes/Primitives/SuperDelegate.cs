/*
 * A named multicast event with throttled, batched delivery. Each subscriber is a BaseSuperDelegate
 * with a maximum notify rate: the least time in ms between two calls to it (0 for as soon as
 * possible). Fire queues the event arguments for every subscriber and returns; a pool thread then
 * calls each subscriber with everything queued for it since its last call, one call per run of
 * arguments from the same sender, never two calls to one subscriber at once and never sooner than
 * its rate allows, so a slow or throttled subscriber receives larger batches. Two kinds of call
 * skip the queue and run at once on the firing thread: calls to High priority subscribers and
 * events whose sender is an IForceSynchronizeInvoke. Fires made inside a SuperDelegateTransaction
 * are held back until the transaction ends. Arguments queued before an unsubscribe are still
 * delivered; exceptions thrown by subscribers are logged, not passed back to the firing code.
 */
namespace Ixmebex.Generic.DataTypes.Primitives
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;
    using Ixmebex.Helpers;

    public class SuperDelegate
    {
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        private readonly string m_sName;
        private readonly object m_Lock = new object();
        private volatile Subscriber[] m_Subscribers = new Subscriber[0];

        public SuperDelegate(string sName)
        {
            m_sName = sName;
        }

        public int SubscriberCount
        {
            get { return m_Subscribers.Length; }
        }

        public void SubscribeTo(BaseSuperDelegate del)
        {
            Subscribe(del, 0, false);
        }

        public void SubscribeTo(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            Subscribe(del, nMaxNotifyRateMs, false);
        }

        /// <summary>
        /// Keeps SubscribeTo(del, 0) from being ambiguous with the PriorityLevel form, since a
        /// literal 0 also converts to an enum.
        /// </summary>
        public void SubscribeTo(BaseSuperDelegate del, int nMaxNotifyRateMs)
        {
            Subscribe(del, nMaxNotifyRateMs, false);
        }

        public void SubscribeTo(BaseSuperDelegate del, PriorityLevel priority)
        {
            Subscribe(del, 0, priority == PriorityLevel.High);
        }

        /// <summary>
        /// A delegate already subscribed (same target and method) keeps its place and queue and
        /// takes the new rate and priority. High priority subscribers are called before the rest.
        /// </summary>
        private void Subscribe(BaseSuperDelegate del, long nMaxNotifyRateMs, bool bSynchronous)
        {
            if (del == null)
            {
                return;
            }

            lock (m_Lock)
            {
                List<Subscriber> subscribers = new List<Subscriber>(m_Subscribers);
                Subscriber subscriber = subscribers.Find(s => s.Handler == del);

                if (subscriber != null)
                {
                    subscriber.MaxNotifyRateMs = nMaxNotifyRateMs;
                    subscriber.Synchronous = bSynchronous;
                }
                else
                {
                    subscribers.Add(new Subscriber(this, del, nMaxNotifyRateMs, bSynchronous));
                }

                List<Subscriber> ordered = subscribers.FindAll(s => s.Synchronous);
                ordered.AddRange(subscribers.FindAll(s => !s.Synchronous));
                m_Subscribers = ordered.ToArray();
            }
        }

        public void UnSubscribeTo(BaseSuperDelegate del)
        {
            lock (m_Lock)
            {
                List<Subscriber> subscribers = new List<Subscriber>(m_Subscribers);
                subscribers.RemoveAll(s => s.Handler == del);
                m_Subscribers = subscribers.ToArray();
            }
        }

        public void RemoveAllSubscribers()
        {
            lock (m_Lock)
            {
                m_Subscribers = new Subscriber[0];
            }
        }

        public void Fire(object sender, EventArgs ea)
        {
            Fire(sender, new List<EventArgs> { ea });
        }

        /// <summary>
        /// An empty or null list, or no subscriber, fires nothing. The list is copied, so the
        /// caller may reuse it.
        /// </summary>
        public void Fire(object sender, IList<EventArgs> eaList)
        {
            if (eaList == null || eaList.Count == 0 || m_Subscribers.Length == 0 || SuperDelegateTransaction.Defer(this, sender, eaList))
            {
                return;
            }

            List<KeyValuePair<object, EventArgs>> items = new List<KeyValuePair<object, EventArgs>>(eaList.Count);

            foreach (EventArgs ea in eaList)
            {
                items.Add(new KeyValuePair<object, EventArgs>(sender, ea));
            }

            Dispatch(items);
        }

        internal void Dispatch(List<KeyValuePair<object, EventArgs>> items)
        {
            List<KeyValuePair<object, EventArgs>> forced = items.FindAll(item => item.Key is IForceSynchronizeInvoke);
            List<KeyValuePair<object, EventArgs>> queued = (forced.Count == 0) ? items : items.FindAll(item => !(item.Key is IForceSynchronizeInvoke));

            foreach (Subscriber subscriber in m_Subscribers)
            {
                if (subscriber.Synchronous)
                {
                    Invoke(subscriber.Handler, items);
                    continue;
                }

                if (forced.Count > 0)
                {
                    Invoke(subscriber.Handler, forced);
                }

                if (queued.Count > 0)
                {
                    subscriber.Enqueue(queued);
                }
            }
        }

        /// <summary>
        /// One call per run of consecutive items from the same sender, each with a list of its own.
        /// </summary>
        private void Invoke(BaseSuperDelegate handler, List<KeyValuePair<object, EventArgs>> items)
        {
            int nStart = 0;

            while (nStart < items.Count)
            {
                object sender = items[nStart].Key;
                List<EventArgs> batch = new List<EventArgs>();

                while (nStart < items.Count && ReferenceEquals(items[nStart].Key, sender))
                {
                    batch.Add(items[nStart].Value);
                    nStart++;
                }

                try
                {
                    handler(sender, batch);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e, "SuperDelegate " + m_sName + " subscriber failed");
                }
            }
        }

        private sealed class Subscriber
        {
            private readonly SuperDelegate m_Owner;
            private readonly object m_Lock = new object();
            private List<KeyValuePair<object, EventArgs>> m_Pending = new List<KeyValuePair<object, EventArgs>>();
            private long m_nMaxNotifyRateMs;
            private long m_nLastCallMs = long.MinValue / 2;
            private bool m_bCallPending;
            private Timer m_Timer;

            internal Subscriber(SuperDelegate owner, BaseSuperDelegate handler, long nMaxNotifyRateMs, bool bSynchronous)
            {
                m_Owner = owner;
                Handler = handler;
                m_nMaxNotifyRateMs = nMaxNotifyRateMs;
                Synchronous = bSynchronous;
            }

            internal BaseSuperDelegate Handler { get; private set; }

            internal volatile bool Synchronous;

            internal long MaxNotifyRateMs
            {
                set
                {
                    lock (m_Lock)
                    {
                        m_nMaxNotifyRateMs = value;
                    }
                }
            }

            internal void Enqueue(List<KeyValuePair<object, EventArgs>> items)
            {
                lock (m_Lock)
                {
                    m_Pending.AddRange(items);

                    if (!m_bCallPending)
                    {
                        m_bCallPending = true;
                        ScheduleCall();
                    }
                }
            }

            /// <summary>
            /// Call with m_Lock held.
            /// </summary>
            private void ScheduleCall()
            {
                long nWaitMs = m_nLastCallMs + m_nMaxNotifyRateMs - s_Clock.ElapsedMilliseconds;

                if (nWaitMs <= 0)
                {
                    ThreadPool.QueueUserWorkItem(Call);
                }
                else
                {
                    if (m_Timer == null)
                    {
                        m_Timer = new Timer(Call);
                    }

                    m_Timer.Change(nWaitMs, Timeout.Infinite);
                }
            }

            private void Call(object state)
            {
                List<KeyValuePair<object, EventArgs>> batch;

                lock (m_Lock)
                {
                    batch = m_Pending;
                    m_Pending = new List<KeyValuePair<object, EventArgs>>();
                    m_nLastCallMs = s_Clock.ElapsedMilliseconds;
                }

                m_Owner.Invoke(Handler, batch);

                lock (m_Lock)
                {
                    if (m_Pending.Count > 0)
                    {
                        ScheduleCall();
                    }
                    else
                    {
                        m_bCallPending = false;
                    }
                }
            }
        }
    }
}
