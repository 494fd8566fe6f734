/*
 * Buffers event messages pushed by the event UI's mini-view feed and hands each one out once to
 * the dashboard. The feed handler appends every IEvent to a shared list and raises an asynchronous
 * update for each one. GetDynamicStatusItems and GetEventStatusXML both drain and clear that list,
 * so whichever runs first consumes the events and the other sees only newer ones. Every access to
 * the list happens under a lock on it, because the feed and the getters can run on different
 * threads.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger.Repository;
using Ixmebex.Time;
using Ixmebex.Observations;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Xml;
using Ixmebex.EventModel;

namespace Ixmebex.SystemManager
{
    public class EventsState
    {
        private IEventUI m_iEventManagerUI;
        /// <summary>
        /// Grows until one of the getters drains it, and nothing else limits its size.
        /// </summary>
        private readonly List<IEvent> m_events = new List<IEvent>();

        public EventsState()
        {
        }

        public event EventHandler DataUpdateEventHandler;
        public ITimeProvider TimeProvider { get; set; }

        /// <summary>
        /// Listeners run on a thread-pool thread with a null sender and null args, so they must
        /// pull the data through a getter.
        /// </summary>
        private void FireAsyncUpdateEvent()
        {
            Utils.BeginInvokeEach(DataUpdateEventHandler, null);
        }
        public void Subscribe(IEventUI iEventUi)
        {
            m_iEventManagerUI = iEventUi;
            m_iEventManagerUI.SubscribeTo_MiniViewEvents(new BaseSuperDelegate(GeneralEventManagerEventsEventHandler));
        }

        /// <summary>
        /// Reads the event UI stored by Subscribe, so Subscribe must have been called first.
        /// </summary>
        public void UnSubscribe()
        {
            m_iEventManagerUI.UnSubscribeTo_MiniViewEvents(new BaseSuperDelegate(GeneralEventManagerEventsEventHandler));
        }
        private void GeneralEventManagerEventsEventHandler(object sender, IList<EventArgs> eaList)
        {
            lock (m_events)
            {
                foreach (EventArgs e in eaList)
                {
                    ReceivedLoggerDataEventArgs args = e as ReceivedLoggerDataEventArgs;
                    if (args != null)
                    {
                        foreach (ILoggerDataItem item in args.Data)
                        {
                            IEvent evt = item.DataItem as IEvent;
                            if (evt != null)
                            {
                                m_events.Add(evt);
                                // Fired once per event added, so a batch of five events triggers
                                // five updates. A listener may find the list already drained by an
                                // earlier update.
                                FireAsyncUpdateEvent();
                            }
                        }
                    }
                }
            }
        }

        public System.Object GetDynamicStatusItems()
        {
            List<ExpandoObject> items = new List<ExpandoObject>();
            lock (m_events)
            {
                if (m_events != null && m_events.Count > 0)
                {
                    foreach (IEvent evt in m_events)
                    {
                        dynamic status = new ExpandoObject();
                        status.D = evt.Message;
                        items.Add(status);

                    }
                    // Clearing under the same lock means each message is reported only once,
                    // across both getters.
                    m_events.Clear();
                }
            }
            return items;
        }

        /// <summary>
        /// Unlike the dynamic version, this also writes each event's formatted time stamp. An
        /// exception is logged, and whatever was built so far is still returned.
        /// </summary>
        public XmlElement GetEventStatusXML(ref XmlDocument doc)
        {
            XmlElement xEvents = doc.CreateElement("EventsStatus");
            try
            {
                lock (m_events)
                {
                    if (m_events != null && m_events.Count > 0)
                    {
                        foreach (IEvent evt in m_events)
                        {
                            XmlElement xEvent = doc.CreateElement("Event");
                            XMLHelper.SaveAttribute(ref doc, ref xEvent, "Description", evt.Message);
                            XMLHelper.SaveAttribute(ref doc, ref xEvent, "TimeOfValidity", Utils.FormatTimeStamp(evt.TimeStamp, TimeProvider));
                            xEvents.AppendChild(xEvent);
                        }
                        m_events.Clear();
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return xEvents;
        }
    }
}
