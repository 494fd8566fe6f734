/*
 * Turns raised events into timestamped Event objects with cleaned-up text, using event definitions
 * loaded from components' XML, and sends each event two ways: into a bounded queue that is drained
 * into the logger, and out to the subscribers of its type and of the mini viewer. Every raise path
 * goes through LogEvent, which counts usage, queues the event and drains the queue only when a
 * logger is set and has been marked available. Events raised early therefore wait until
 * LoggerInterface is set and LoggerAvailable is called. Logger queries come in two forms: blocking
 * ones, which collect callback results into shared fields and wait on one reset event, and
 * asynchronous ones, which return the logger's retrieval UID for cancellation. Subscriptions are
 * held per event type in separate SuperDelegate instances, and all RaiseEvent overloads fire
 * these.
 */
namespace Ixmebex.EventModel
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Xml;

    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.NLogger;
    using Ixmebex.NLogger.Repository;
    using Ixmebex.Observations;
    using Ixmebex.Time;
    using Ixmebex.UID;
    using Ixmebex.UsageCounters;

    /// <summary>
    /// Ixmebex RMA Event Manager doing basic tasks of registering EventController Components, raise events,
    /// </summary>
    [Serializable()]
    public class EventManager : EverlastingMarshalByRefObject, IEventManager, IEventRaiser, IEventUI
    {
        // Event Controller report holder
        private List<ILoggerDataItem> m_EventRecords;              // Logger Data Item records
        /// <summary>
        /// Results of the blocking queries: GetEvents fills m_EventRecords through
        /// ReadEventsHandler, and GetEventsCount fills m_nEventCount through ReadEventCountHandler.
        /// Both methods clear these fields first and share one wait handle, so only one blocking
        /// query may run at a time.
        /// </summary>
        private int m_nEventCount = 0;                         // Logger Event count
        // Loggers, providers and collections
        private ILogger m_ILogger = null;
        /// <summary>
        /// Queued events are written only while this is true and a logger is set. It starts false
        /// in both constructors and is changed only by LoggerAvailable and LoggerUnavailable.
        /// </summary>
        private bool m_bLoggerAvailable = false;
        /// <summary>
        /// Converts each event's InstrumentTime stamp to common time when the event is wrapped in a
        /// LoggerDataItem, both for queuing and for subscribers.
        /// </summary>
        private ITimeProvider m_TimeProvider;
        // Storage classes
        private Dictionary<DataObjectUID, EventRegisteredComponent> m_RegisteredComponents;
        //
        private ManualResetEvent m_ReadEventsCompleteEvent;
        // event notification, all raised by transmitter and received by window
        private SuperDelegate m_ReceivedInformationDelegate = new SuperDelegate("m_ReceivedInformationDelegate");
        /// <summary>
        /// There is one delegate per event type. RaiseEvent picks a delegate by eEventType, and the
        /// Subscribe and UnSubscribe methods add or remove handlers on these same instances.
        /// </summary>
        private SuperDelegate m_ReceivedAcousticInformationDelegate = new SuperDelegate("m_ReceivedAcousticInformationDelegate");
        private SuperDelegate m_ReceivedWarningDelegate = new SuperDelegate("m_ReceivedWarningDelegate");
        private SuperDelegate m_ReceivedAlarmEventDelegate = new SuperDelegate("m_ReceivedAlarmEventDelegate");
        private SuperDelegate m_ReceivedUserTransactionDelegate = new SuperDelegate("m_ReceivedUserTransactionDelegate");
        private SuperDelegate m_ReceivedDebugTraceDelegate = new SuperDelegate("m_ReceivedDebugTraceDelegate");
        /// <summary>
        /// Fired for any event whose definition or Event object sets the mini-viewer flag, whatever
        /// its type, in addition to the type delegate.
        /// </summary>
        private SuperDelegate m_MiniViewEventDelegate = new SuperDelegate("m_MiniViewEventDelegate");

        //pre logging events
        private readonly BlockingCollection<ILoggerDataItem> m_PreLogEvents = new BlockingCollection<ILoggerDataItem>(new ConcurrentQueue<ILoggerDataItem>(), 2000);

        #region Constructor
        /// <summary>
        /// Builds a manager with no logger. Events raised before LoggerInterface is set and
        /// LoggerAvailable is called stay in the pre-log queue, which keeps first-in, first-out
        /// order and is bounded at 2000 items.
        /// </summary>
        public EventManager(Ixmebex.Time.ITimeProvider itp) : base()
        {
            this.m_TimeProvider = itp;
            this.m_ILogger = null;
            this.m_bLoggerAvailable = false;
            m_RegisteredComponents = new Dictionary<DataObjectUID,EventRegisteredComponent>();
            // Starts unsignalled. Each blocking query resets it before calling the logger, and the
            // read handlers set it when results are complete.
            m_ReadEventsCompleteEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Even with a logger supplied here, the availability flag starts false, so nothing is
        /// written until LoggerAvailable is called.
        /// </summary>
        public EventManager(ILogger iLog, ITimeProvider itp) : base()
        {
            this.m_TimeProvider = itp;
            this.m_ILogger = iLog;
            this.m_bLoggerAvailable = false;
            m_RegisteredComponents = new Dictionary<DataObjectUID,EventRegisteredComponent>();
            m_ReadEventsCompleteEvent = new ManualResetEvent(false);
        }

        #endregion

        #region Instanced Variables

        #region IEventRaiser Members

        /// <summary>
        /// Returns/sets the LoggerInterface
        /// </summary>
        public ILogger LoggerInterface
        {
            get => m_ILogger;
            // Assigning a logger where none was set drains the queue at once if the logger was
            // already marked available. Replacing an existing logger only swaps the reference, and
            // the next LogEvent call drains to the new one.
            set
            {
                if (m_ILogger == null)
                {
                    m_ILogger = value;
                    if (m_ILogger != null && m_bLoggerAvailable && m_PreLogEvents != null && m_PreLogEvents.Count > 0)
                    {
                        List<Event> logEvents = new List<Event>();
                        // An empty list adds nothing new, so this call only drains the pre-log
                        // queue into the newly set logger.
                        LogEvent(logEvents);
                    }
                }
                else
                {
                    m_ILogger = value;
                }
            }
        }
        #endregion

        #endregion

        #region Instanced Methods
        /// <summary>
        /// Marks the logger usable and drains anything queued in the meantime. The flag must be set
        /// first because LogEvent checks it, and the drain also needs LoggerInterface to be
        /// non-null.
        /// </summary>
        public void LoggerAvailable()
        {
            // pick up any pre logs
            m_bLoggerAvailable = true;
            if (m_PreLogEvents != null && m_PreLogEvents.Count > 0)
            {
                List<Event> logEvents = new List<Event>();
                // The same empty-list call as in the LoggerInterface setter: it queues nothing new
                // and only drains.
                LogEvent(logEvents);
            }
        }

        /// <summary>
        /// Later events keep collecting in the bounded pre-log queue until LoggerAvailable is
        /// called again.
        /// </summary>
        public void LoggerUnavailable()
        {
            m_bLoggerAvailable = false;
        }

        #region IEventRaiser Members

        /// <summary>
        /// Registers an EventController Component resource file
        /// </summary>
        /// <param name="ComponentUID">Component UID</param>
        /// <param name="ComponentName">Component Name</param>
        /// <param name="sAbbrevName">Component abbreviated name</param>
        /// <param name="sEventResourceFile">Component resource xml string</param>
        public void Register(DataObjectUID ComponentUID, string ComponentName, string sAbbrevName, string sEventResourceFile)
        {
            XmlDocument xmlDoc = null;
            bool bXmlLoaded = false;

            // If the XML cannot be parsed, the exception goes to WindowsEvent.Log and a new
            // registration still goes ahead with the XmlDocument that was created before LoadXml,
            // left empty by the failed load, while an existing one keeps its definitions.
            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(sEventResourceFile);
                bXmlLoaded = true;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "", 53002);
            }

            // An existing registration is updated rather than added again, which keeps
            // Dictionary.Add from ever seeing a duplicate key.
            EventRegisteredComponent registeredComponent = FindRegisteredComponent(ComponentUID);
            if (registeredComponent == null)
            {
                try
                {
                    // If the EventRegisteredComponent constructor throws, the exception is logged,
                    // nothing is stored and the component stays unregistered.
                    EventRegisteredComponent newComponent = new EventRegisteredComponent(ComponentUID, ComponentName, sAbbrevName, xmlDoc);
                    if (newComponent != null && m_RegisteredComponents != null)
                    {
                        m_RegisteredComponents.Add(ComponentUID, newComponent);
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e, "", 53003);
                }
            }
            else
            {
                // update the existing one if there was one
                if (bXmlLoaded) registeredComponent.EventResourceFile = xmlDoc;
                // Only the resource XML and the name are refreshed. The abbreviated name from the
                // first registration stays, and GetEventInfo returns it as the raiser prefix.
                registeredComponent.Name = ComponentName;
            }
        }

        /// <summary>
        /// Raises a registered component event: builds its message, logs it
        /// and fires it to the subscribers of its event type.
        /// </summary>
        /// <param name="SrcUID">Physical Object TargetUID</param>
        /// <param name="ParentUID">Hierarchical Object ParentUID</param>
        /// <param name="AssocUID">Source Association UID</param>
        /// <param name="ComponentUID">Component TargetUID</param>
        /// <param name="EventID">Specific Event ID of Component</param>
        /// <param name="Params">Parameter list, for the format string</param>
        public void RaiseEvent(PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, DataObjectUID ComponentUID, int EventID, List<String> Params)
        {
            // An unknown component or event ID makes GetEventInfo return false, and the call then
            // ends without logging, counting or firing anything.
            string sMessage = "";
            string sEventData = "";
            string sRaiser = "";
            eEventType evType = eEventType.information;
            bool bShowInMiniViewer = false;

            // get event string, lookup raiser and check params are same amount in format string
            if (GetEventInfo(ComponentUID, EventID, out sEventData, out evType, out sRaiser, out bShowInMiniViewer))
            {
                // Formatting happens only when the number of format items found in the text equals
                // the number of supplied parameters. For example, "Depth {0} at {1}" with ["12",
                // "3"] becomes "Depth 12 at 3".
                int nFormatParamCount = this.CountNumberofParams(sEventData);
                int nSuppliedParamCount = 0;
                if (Params != null)
                {
                    nSuppliedParamCount = Params.Count;
                }

                if (nFormatParamCount == 0)
                {
                    // Text without format items ignores any supplied parameters.
                    sMessage = sEventData;
                }
                else if (nFormatParamCount > 0 && nFormatParamCount == nSuppliedParamCount)
                {
                    try
                    {
                        // The parameter strings are copied into an array that string.Format takes
                        // as its argument array. If formatting throws, the exception is logged and
                        // the definition text is used unformatted.
                        string[] sParams = new string[Params.Count];
                        Params.CopyTo(sParams);
                        sMessage = string.Format(sEventData, sParams);
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "", 53004);
                        sMessage = sEventData;
                    }
                }
                else
                {
                    // A count mismatch keeps the definition text with its placeholders. Two format
                    // items with one parameter, or with a null Params list, both end up here.
                    sMessage = sEventData;
                }

                // Cleaning happens after formatting, so commas and line breaks inside supplied
                // parameters are replaced too. For example, the parameter "1,5" appears in the
                // message as "1- 5".
                sMessage = RemoveCommasCarriageReturnsAndLinefeeds(sMessage);

                
                // Raise event
                InstrumentTime ic = (InstrumentTime)PCInstrumentTime.Now;
                // The event is stamped with the time it is raised, taken from the PC instrument
                // clock, not with any time given by the caller.
                Event ttevent = new Event(SrcUID, ParentUID, AssocUID, ic, evType, EventID, sMessage, false);

                // Queuing and usage counting happen before any subscriber is called, so an
                // exception thrown by a handler cannot keep the event out of the log queue.
                LogEvent(ttevent);

                string sLocalMsg = String.Format("[{0}]:[{1}]: {2} ", sRaiser, evType.ToString(), ttevent.Message);
                
                List<ILoggerDataItem> logEvents = new List<ILoggerDataItem>();
                // The common-time conversion is done once here. The same one-item list is then
                // wrapped in a separate ReceivedLoggerDataEventArgs for each delegate fired.
                logEvents.Add(new LoggerDataItem((IDataItem)ttevent, m_TimeProvider.ConvertToCommonTime(ttevent.TimeStamp)));
                List<DataItemType> itemTypes = new List<DataItemType>();
                itemTypes.Add(DataItemType.Event);

                // The mini viewer is fired first and independently of the type. An event type
                // outside the six handled below reaches only the mini viewer.
                if (m_MiniViewEventDelegate != null && bShowInMiniViewer)
                {
                    m_MiniViewEventDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                }

                if (evType == eEventType.information)
                {
                    if (m_ReceivedInformationDelegate != null)
                    {
                        m_ReceivedInformationDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                    }
                }
                else if (evType == eEventType.acoustic)
                {
                    if (m_ReceivedAcousticInformationDelegate != null)
                    {
                        m_ReceivedAcousticInformationDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                    }
                }
                else if (evType == eEventType.warning)
                {
                    if (m_ReceivedWarningDelegate != null)
                    {
                        m_ReceivedWarningDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                    }
                }
                else if (evType == eEventType.alarm)
                {
                    if (m_ReceivedAlarmEventDelegate != null)
                    {
                        m_ReceivedAlarmEventDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                    }
                }
                else if (evType == eEventType.transaction)
                {
                    if (m_ReceivedUserTransactionDelegate != null)
                    {
                        m_ReceivedUserTransactionDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                    }
                }
                else if (evType == eEventType.trace)
                {
                    if (m_ReceivedDebugTraceDelegate != null)
                    {
                        m_ReceivedDebugTraceDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                    }
                }
            }
            else
            {
                string sLocalMsg = String.Format("Component UID {0} tried to raise event using EventID {1}", ComponentUID.ToString(), EventID.ToString());
            }
        }

        /// <summary>
        /// Raises an event: timestamps and logs it and fires it
        /// to the subscribers of its event type.
        /// </summary>
        /// <param name="aEvent">Event to raise</param>
        public void RaiseEvent(Event aEvent)
        {
            // The caller's Event is changed in place: its timestamp is overwritten with the
            // current time and its message is cleaned up, so a timestamp set by the caller is
            // lost. The message must be non-null for the cleanup step.
            aEvent.TimeStamp = (InstrumentTime)PCInstrumentTime.Now;

            // Replace commas and line breaks in the message
            aEvent.Message = RemoveCommasCarriageReturnsAndLinefeeds(aEvent.Message);

            // Raise event to logger
            LogEvent(aEvent);

            // Acoustic events still reach subscribers from here, even though LogEvent neither
            // counts nor queues them.
            List<ILoggerDataItem> logEvents = new List<ILoggerDataItem>();
            logEvents.Add(new LoggerDataItem(aEvent, m_TimeProvider.ConvertToCommonTime(aEvent.TimeStamp)));
            List<DataItemType> itemTypes = new List<DataItemType>();
            itemTypes.Add(DataItemType.Event);

            // Routing matches the ID-based overload: the mini viewer fires on the event's own
            // flag, then exactly one type delegate is chosen by EventType.
            if (m_MiniViewEventDelegate != null && aEvent.ShowInMiniViewer)
            {
                m_MiniViewEventDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
            }
            

            if (aEvent.EventType == eEventType.information)
            {
                if (m_ReceivedInformationDelegate != null)
                {
                    m_ReceivedInformationDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                }
            }
            else if (aEvent.EventType == eEventType.acoustic)
            {
                if (m_ReceivedAcousticInformationDelegate != null)
                {
                    m_ReceivedAcousticInformationDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                }
            }
            else if (aEvent.EventType == eEventType.warning)
            {
                if (m_ReceivedWarningDelegate != null)
                {
                    m_ReceivedWarningDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                }
            }
            else if (aEvent.EventType == eEventType.alarm)
            {
                if (m_ReceivedAlarmEventDelegate != null)
                {
                    m_ReceivedAlarmEventDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                }
            }
            else if (aEvent.EventType == eEventType.transaction)
            {
                if (m_ReceivedUserTransactionDelegate != null)
                {
                    m_ReceivedUserTransactionDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                }
            }
            else if (aEvent.EventType == eEventType.trace)
            {
                if (m_ReceivedDebugTraceDelegate != null)
                {
                    m_ReceivedDebugTraceDelegate.Fire(this, new ReceivedLoggerDataEventArgs(logEvents, itemTypes, true));
                }
            }
        }

        /// <summary>
        /// Raises a list of events: timestamps and logs them and fires
        /// them, grouped by event type, to the subscribers.
        /// </summary>
        /// <param name="EventList">List Event to raise</param>
        public void RaiseEvent(List<Event> EventList)
        {
            // One timestamp is taken before the loop, so every event in the batch carries the same
            // time. Each caller-owned Event is updated in place.
            InstrumentTime ic = (InstrumentTime)PCInstrumentTime.Now;

            // EventList must be non-null. An empty list still reaches LogEvent, which then only
            // drains whatever is already queued.
            for (int i = 0; i < EventList.Count; i++)
            {
                Event aEvent = EventList[i];
                aEvent.TimeStamp = ic;

                // Replace commas and line breaks in the message
                aEvent.Message = RemoveCommasCarriageReturnsAndLinefeeds(aEvent.Message);
            }

            // Raise event to logger
            LogEvent(EventList);

            // Events are sorted into one list per type so that each delegate fires at most once
            // with the whole batch rather than once per event. For example, two warnings and one
            // alarm give one warning fire carrying two items and one alarm fire carrying one.
            List<ILoggerDataItem> infoEvents = new List<ILoggerDataItem>();
            List<ILoggerDataItem> acousticEvents = new List<ILoggerDataItem>();
            List<ILoggerDataItem> warnEvents = new List<ILoggerDataItem>();
            List<ILoggerDataItem> alarmEvents = new List<ILoggerDataItem>();
            List<ILoggerDataItem> userEvents = new List<ILoggerDataItem>();
            List<ILoggerDataItem> debugEvents = new List<ILoggerDataItem>();
            List<ILoggerDataItem> displayEvents = new List<ILoggerDataItem>();
            
            foreach (Event aEvent in EventList)
            {
                ILoggerDataItem logEvent = new LoggerDataItem(aEvent, m_TimeProvider.ConvertToCommonTime(aEvent.TimeStamp));
                if (aEvent.EventType == eEventType.information)
                {
                    infoEvents.Add(logEvent);
                }
                else if (aEvent.EventType == eEventType.acoustic)
                {
                    acousticEvents.Add(logEvent);
                }
                else if (aEvent.EventType == eEventType.warning)
                {
                    warnEvents.Add(logEvent);
                }
                else if (aEvent.EventType == eEventType.alarm)
                {
                    alarmEvents.Add(logEvent);
                }
                else if (aEvent.EventType == eEventType.transaction)
                {
                    userEvents.Add(logEvent);
                }
                else if (aEvent.EventType == eEventType.trace)
                {
                    debugEvents.Add(logEvent);
                }

                // An event flagged for the mini viewer goes into displayEvents as well as its type
                // list, so the same LoggerDataItem object can reach two delegates.
                if (aEvent.ShowInMiniViewer)
                {
                    displayEvents.Add(logEvent);
                }
            }

            // fire
            List<DataItemType> itemTypes = new List<DataItemType>();
            itemTypes.Add(DataItemType.Event);

            // Delegates with no matching events are skipped, so subscribers never get an empty
            // batch. The mini-viewer batch is fired before the type batches.
            if (m_MiniViewEventDelegate != null && displayEvents.Count > 0)
            {
                m_MiniViewEventDelegate.Fire(this, new ReceivedLoggerDataEventArgs(displayEvents, itemTypes, true));
            }

            if (m_ReceivedInformationDelegate != null && infoEvents.Count > 0)
            {
                m_ReceivedInformationDelegate.Fire(this, new ReceivedLoggerDataEventArgs(infoEvents, itemTypes, true));
            }

            if (m_ReceivedAcousticInformationDelegate != null && acousticEvents.Count > 0)
            {
                m_ReceivedAcousticInformationDelegate.Fire(this, new ReceivedLoggerDataEventArgs(acousticEvents, itemTypes, true));
            }

            if (m_ReceivedWarningDelegate != null && warnEvents.Count > 0)
            {
                m_ReceivedWarningDelegate.Fire(this, new ReceivedLoggerDataEventArgs(warnEvents, itemTypes, true));
            }

            if (m_ReceivedAlarmEventDelegate != null && alarmEvents.Count > 0)
            {
                m_ReceivedAlarmEventDelegate.Fire(this, new ReceivedLoggerDataEventArgs(alarmEvents, itemTypes, true));
            }

            if (m_ReceivedUserTransactionDelegate != null && userEvents.Count > 0)
            {
                m_ReceivedUserTransactionDelegate.Fire(this, new ReceivedLoggerDataEventArgs(userEvents, itemTypes, true));
            }

            if (m_ReceivedDebugTraceDelegate != null && debugEvents.Count > 0)
            {
                m_ReceivedDebugTraceDelegate.Fire(this, new ReceivedLoggerDataEventArgs(debugEvents, itemTypes, true));
            }
        }

        /// <summary>
        /// Handle retrieving events
        /// </summary>
        /// <param name="sender">Sender Component</param>
        /// <param name="eaList">List of received logger data event arguments</param>
        public void ReadEventsHandler(object sender, IList<EventArgs> eaList)
        {
            // The logger may call this several times per query, since the blocking GetEvents asks
            // for buffers of 1000 items. Items collect in m_EventRecords, which GetEvents must
            // have created beforehand.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // Any argument that is not a ReceivedLoggerDataEventArgs throws on this cast.
                    // The exception is logged, that argument is skipped, and the loop goes on with
                    // the next one.
                    ReceivedLoggerDataEventArgs rldea = (ReceivedLoggerDataEventArgs)ea;
                    if (rldea.Data != null)
                    {
                        foreach (ILoggerDataItem item in rldea.Data)
                        {
                            m_EventRecords.Add(item);
                        }
                    }

                    // Only the callback marked RetrievalComplete releases the waiting GetEvents.
                    // Earlier callbacks just add data.
                    if (rldea.RetrievalComplete)
                    {
                        m_ReadEventsCompleteEvent.Set();
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e, "", 53005);
                }
            }
        }
        
        public void ReadEventCountHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // Each argument overwrites the count and sets the completion event, so the
                    // first argument processed already releases the waiting GetEventsCount.
                    ReceivedLoggerDataEventArgs rldea = (ReceivedLoggerDataEventArgs)ea;
                    m_nEventCount = rldea.Count;
                    m_ReadEventsCompleteEvent.Set();
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e, "", 53006);
                }
            }
        }

        /// <summary>
        /// Retrieves events from the logger and blocks until data received
        /// </summary>
        /// <param name="Sources">The objects for who to retrieve events from</param>
        /// <param name="Parents">Parent reference frames</param>
        /// <param name="Associations">Associations</param>
        /// <param name="limits">Read limits</param>
        /// <returns>The events read, or null on timeout or without a logger</returns>
        public List<ILoggerDataItem> GetEvents(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits limits)
        {
            // Prepare the attributes
            m_nEventCount = 0;
            // Both result fields are cleared first, so a missing logger or a timeout returns null
            // rather than the results of an earlier query.
            m_EventRecords = null;

            // Make the call
            if (m_ILogger != null)
            {
                // The reset must come before the read request. Otherwise a signal left over from a
                // previous query would end the wait at once.
                m_ReadEventsCompleteEvent.Reset();
                m_EventRecords = new List<ILoggerDataItem>();
                // The blocked retrieval method with buffer size 1000 makes the logger deliver
                // results to ReadEventsHandler, while this thread waits for the completion signal.
                m_ILogger.ReadEvents(Sources, Parents, Associations, limits, eDataRetrievalMethod.Full, 1000, ReadEventsHandler);
                // The wait lasts up to 300000 ms, that is five minutes. On timeout the partly
                // filled list is dropped and null is returned.
                if (!m_ReadEventsCompleteEvent.WaitOne(300000, false))
                {
                    m_nEventCount = 0;
                    m_EventRecords = null;
                }
            }
            return m_EventRecords;
        }

        /// <summary>
        /// Retrieves the number of logged events and blocks until data received
        /// </summary>
        /// <param name="Sources">The objects for who to count events from</param>
        /// <param name="Parents">Parent reference frames</param>
        /// <param name="Associations">Associations</param>
        /// <param name="limits">Read limits</param>
        /// <returns>The event count, or 0 on timeout or without a logger</returns>
        public int GetEventsCount(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits limits)
        {
            // Prepare the attributes
            m_nEventCount = 0;
            // This shares the result fields and the wait handle with the blocking GetEvents, so
            // the two must not run at the same time.
            m_EventRecords = null;

            // Make the call
            if (m_ILogger != null)
            {
                m_ReadEventsCompleteEvent.Reset();
                // ReadEventCountHandler stores the count and signals completion. This wait lasts
                // at most 30000 ms, and a timeout returns 0, the same value as a query that finds
                // no events.
                m_ILogger.ReadDataCount(DataItemType.Event, Sources, Parents, Associations, limits, ReadEventCountHandler);
                if (!m_ReadEventsCompleteEvent.WaitOne(30000, false))
                {
                    m_nEventCount = 0;
                    m_EventRecords = null;
                }
            }
            return m_nEventCount;
        }

        /// <summary>
        /// Retrieves events from the logger and delegates return data to caller
        /// </summary>
        /// <param name="Sources">The objects for who to retrieve events from</param>
        /// <param name="Parents">Parent reference frames</param>
        /// <param name="Associations">Associations</param>
        /// <param name="limits">Read limits</param>
        /// <param name="RetrievalMethod">Retrieval method</param>
        /// <param name="buffersize">Buffer size</param>
        /// <param name="handler">delegate to pass in to return data to</param>
        public DataObjectUID GetEvents(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits limits, eDataRetrievalMethod RetrievalMethod, int buffersize, BaseSuperDelegate handler)
        {
            // Returns at once with the UID the logger gives to the read, which CancelGetEvents
            // accepts. Results go straight to the caller's handler rather than through this
            // class's fields, and the UID is null when no logger is set.
            DataObjectUID dataRetrievalThreadUID = null;

            if (m_ILogger != null)
            {
                dataRetrievalThreadUID = m_ILogger.ReadEvents(Sources, Parents, Associations, limits, RetrievalMethod, buffersize, handler);
            }

            return dataRetrievalThreadUID;
        }

        /// <summary>
        /// Works like the asynchronous GetEvents but for the event count. The handler gets the
        /// logger's count callback directly, and the returned UID is null when no logger is set.
        /// </summary>
        public DataObjectUID GetEventsCount(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits limits, BaseSuperDelegate handler)
        {
            DataObjectUID dataRetrievalThreadUID = null;

            if (m_ILogger != null)
            {
                dataRetrievalThreadUID = m_ILogger.ReadDataCount(DataItemType.Event, Sources, Parents, Associations, limits, handler);
            }

            return dataRetrievalThreadUID;
        }

        /// <summary>
        /// Cancel a running GetEvents async method
        /// </summary>
        /// <param name="GetEventsThreadUID">The UID returned by the GetEvents method</param>
        public void CancelGetEvents(DataObjectUID GetEventsThreadUID)
        {
            // Without a logger nothing happens, which matches the null UID the asynchronous
            // queries return in that case.
            if (m_ILogger != null)
            {
                m_ILogger.CancelReadThread(GetEventsThreadUID);
            }
        }

        /// <summary>
        /// Subscribes for MiniView Event delegation
        /// </summary>
        /// <param name="handler">Delegate to subscribe to</param>
        public void SubscribeTo_MiniViewEvents(BaseSuperDelegate handler)
        {
            // Mini-viewer handlers receive events of every type whose definition or Event sets the
            // mini-viewer flag.
            m_MiniViewEventDelegate.SubscribeTo(handler, 0L);
        }

        /// <summary>
        /// Unsubscribes for MiniView Event delegation
        /// </summary>
        /// <param name="handler">Delegate to unsubscribe from</param>
        public void UnSubscribeTo_MiniViewEvents(BaseSuperDelegate handler)
        {
            m_MiniViewEventDelegate.UnSubscribeTo(handler);
        }

        /// <summary>
        /// Subscribes for RxEvents delegation
        /// </summary>
        /// <param name="type">Event type (Alarm, Warning, Status, User) to subscribe to</param>
        /// <param name="handler">Delegate to subscribe to</param>
        public void SubscribeTo_RxEvents(eEventType type, BaseSuperDelegate handler)
        {
            // Each named type maps to its own delegate. Any other value falls to the default
            // branch, which subscribes the handler to information, warning and alarm together, but
            // not to acoustic, transaction or trace.
            switch (type)
            {
                case eEventType.alarm:
                    this.m_ReceivedAlarmEventDelegate.SubscribeTo(handler, 0L);
                    break;
                case eEventType.information:
                    this.m_ReceivedInformationDelegate.SubscribeTo(handler, 0L);
                    break;
                case eEventType.acoustic:
                    this.m_ReceivedAcousticInformationDelegate.SubscribeTo(handler, 0L);
                    break;
                case eEventType.warning:
                    this.m_ReceivedWarningDelegate.SubscribeTo(handler, 0L);
                    break;
                case eEventType.transaction:
                    this.m_ReceivedUserTransactionDelegate.SubscribeTo(handler, 0L);
                    break;
                case eEventType.trace:
                    this.m_ReceivedDebugTraceDelegate.SubscribeTo(handler, 0L);
                    break;
                default:
                    this.m_ReceivedInformationDelegate.SubscribeTo(handler, 0L);
                    this.m_ReceivedWarningDelegate.SubscribeTo(handler, 0L);
                    this.m_ReceivedAlarmEventDelegate.SubscribeTo(handler, 0L);
                    break;
            }
        }

        /// <summary>
        /// Subscribes for RxEvents delegation
        /// </summary>
        /// <param name="types">List of event types (Alarm, Warning, Status, User) to subscribe to</param>
        /// <param name="handler">Delegate to subscribe to</param>
        public void SubscribeTo_RxEvents(List<eEventType> types, BaseSuperDelegate handler)
        {
            // Each entry is handled as in the single-type overload, including the default branch
            // for values outside the six named types.
            foreach(eEventType type in types)
            {
                switch(type)
                {
                    case eEventType.alarm:
                        this.m_ReceivedAlarmEventDelegate.SubscribeTo(handler, 0L);
                        break;
                    case eEventType.information:
                        this.m_ReceivedInformationDelegate.SubscribeTo(handler, 0L);
                        break;
                    case eEventType.acoustic:
                        this.m_ReceivedAcousticInformationDelegate.SubscribeTo(handler, 0L);
                        break;
                    case eEventType.warning:
                        this.m_ReceivedWarningDelegate.SubscribeTo(handler, 0L);
                        break;
                    case eEventType.transaction:
                        this.m_ReceivedUserTransactionDelegate.SubscribeTo(handler, 0L);
                        break;
                    case eEventType.trace:
                        this.m_ReceivedDebugTraceDelegate.SubscribeTo(handler, 0L);
                        break;
                    default:
                        this.m_ReceivedInformationDelegate.SubscribeTo(handler, 0L);
                        this.m_ReceivedWarningDelegate.SubscribeTo(handler, 0L);
                        this.m_ReceivedAlarmEventDelegate.SubscribeTo(handler, 0L);
                        break;
                }
            }
        }



        /// <summary>
        /// Unsubscribes for RxEvents delegation
        /// </summary>
        /// <param name="type">Event type (Alarm, Warning, Status, User) to unsubscribe from</param>
        /// <param name="handler">Delegate to unsubscribe from</param>
        public void UnSubscribeTo_RxEvents(eEventType type, BaseSuperDelegate handler)
        {
            // Each branch catches and logs its own failure, so an unsubscribe problem never
            // reaches the caller. The default branch removes the handler from the same three
            // delegates that the subscribe default adds it to.
            switch (type)
            {
                case eEventType.alarm:
                    try
                    {
                        this.m_ReceivedAlarmEventDelegate.UnSubscribeTo(handler);
                    }
                    catch(Exception e)
                    {
                        WindowsEvent.Log(e, "", 53007);
                    }
                    break;
                case eEventType.information:
                    try
                    {
                        this.m_ReceivedInformationDelegate.UnSubscribeTo(handler);
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "", 53008);
                    }
                    break;
                case eEventType.acoustic:
                    try
                    {
                        this.m_ReceivedAcousticInformationDelegate.UnSubscribeTo(handler);
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "", 53009);
                    }
                    break;
                case eEventType.warning:
                    try
                    {
                        this.m_ReceivedWarningDelegate.UnSubscribeTo(handler);
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "", 53010);
                    }
                    break;
                case eEventType.transaction:
                    try
                    {
                        this.m_ReceivedUserTransactionDelegate.UnSubscribeTo(handler);
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "", 53011);
                    }
                    break;
                case eEventType.trace:
                    try
                    {
                        this.m_ReceivedDebugTraceDelegate.UnSubscribeTo(handler);
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "", 53012);
                    }
                    break;
                default:
                    try
                    {
                        // The three removals share one try block, so if the first one throws, the
                        // other two are not attempted.
                        this.m_ReceivedInformationDelegate.UnSubscribeTo(handler);
                        this.m_ReceivedWarningDelegate.UnSubscribeTo(handler);
                        this.m_ReceivedAlarmEventDelegate.UnSubscribeTo(handler);
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "", 53013);
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes for RxEvents delegation
        /// </summary>
        /// <param name="types">List of event types (Alarm, Warning, Status, User) to unsubscribe from</param>
        /// <param name="handler">Delegate to unsubscribe from</param>
        public void UnSubscribeTo_RxEvents(List<eEventType> types, BaseSuperDelegate handler)
        {
            // Uses the same mapping for each list entry. A failure for one entry is logged and the
            // loop continues with the next.
            foreach (eEventType type in types)
            {
                switch (type)
                {
                    case eEventType.alarm:
                        try
                        {
                            this.m_ReceivedAlarmEventDelegate.UnSubscribeTo(handler);
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "", 53014);
                        }
                        break;
                    case eEventType.information:
                        try
                        {
                            this.m_ReceivedInformationDelegate.UnSubscribeTo(handler);
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "", 53015);
                        }
                        break;
                    case eEventType.acoustic:
                        try
                        {
                            this.m_ReceivedAcousticInformationDelegate.UnSubscribeTo(handler);
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "", 53016);
                        }
                        break;
                    case eEventType.warning:
                        try
                        {
                            this.m_ReceivedWarningDelegate.UnSubscribeTo(handler);
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "", 53017);
                        }
                        break;
                    case eEventType.transaction:
                        try
                        {
                            this.m_ReceivedUserTransactionDelegate.UnSubscribeTo(handler);
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "", 53018);
                        }
                        break;
                    case eEventType.trace:
                        try
                        {
                            this.m_ReceivedDebugTraceDelegate.UnSubscribeTo(handler);
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "", 53019);
                        }
                        break;
                    default:
                        try
                        {
                            // As in the single-type overload, a throw here skips the remaining
                            // removals for this entry only.
                            this.m_ReceivedInformationDelegate.UnSubscribeTo(handler);
                            this.m_ReceivedWarningDelegate.UnSubscribeTo(handler);
                            this.m_ReceivedAlarmEventDelegate.UnSubscribeTo(handler);
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "", 53020);
                        }

                        break;
                }
            }
        }



        /// <summary>
        /// Asks the logger for the date-time range of logged Event items only, with results going
        /// to the handler. Returns the retrieval UID, or null when no logger is set.
        /// </summary>
        public DataObjectUID GetEventsDateTimeRange(BaseSuperDelegate handler)
        {
            DataObjectUID dataRetrievalThreadUID = null;

            if (m_ILogger != null)
            {
                List<DataItemType> itemTypes = new List<DataItemType>();
                itemTypes.Add(DataItemType.Event);
                dataRetrievalThreadUID = this.m_ILogger.ReadDateTimeRange(itemTypes, null, handler);
            }

            return dataRetrievalThreadUID;
        }

        #endregion

        #region Private helper Methods

        /// <summary>
        /// Logs a single event
        /// </summary>
        /// <param name="aEvent">Event to log</param>
        private void LogEvent(Event aEvent)
        {
            // Wraps a single event in a list so that every raise path shares the list version's
            // counting, queuing and draining.
            List<Event> events = new List<Event> { aEvent };
            this.LogEvent(events);
        }

        /// <summary>
        /// Increments the usage counter for an event
        /// </summary>
        /// <param name="evt">Event to count</param>
        private void LogUsageCounter(Event evt)
        {

            // Don't count acoustic events
            if (evt.EventType == eEventType.acoustic)
            {
                // Acoustic events are never counted, and LogEvent does not queue them either, so
                // they appear only in subscriber notifications.
                return;
            }

            // check for component trace events
            if (evt.EventType == eEventType.trace)
            {
                // we only want ones from 30000 up to 49999
                if (evt.EventID < 30000 || evt.EventID >= 50000)
                {
                    // Trace events are counted only for IDs 30000 to 49999 inclusive: 29999 and
                    // 50000 are skipped, while 30000 and 49999 are counted. Other types are
                    // counted whatever their ID.
                    return;
                }
            }

            // Messages containing either phrase are left out of counting for every type. The check
            // is case-sensitive and matches anywhere in the text.
            if (evt.Message.Contains("Updating setting") || evt.Message.Contains("Command sequence complete"))
            {
                return;
            }

            // strip quotes out of the message
            string output = evt.Message.Replace("\"", "");

            // Double quotes are removed and surrounding whitespace is trimmed. For example, the
            // text "Pump on" with its quote marks and a trailing space becomes Pump on.
            output = output.Trim();

            // Passes three name-value pairs, all typed as strings (event type, event ID and the
            // cleaned message), to the Event counter category with an increment of 1.
            UsageCounterManager.IncrementCounter(Category.Events, new List<Ixmebex.UsageCounters.NameValue>() { new Ixmebex.UsageCounters.NameValue("EventType", evt.EventType.ToString(), Ixmebex.UsageCounters.Type.String), new Ixmebex.UsageCounters.NameValue("EventID", evt.EventID.ToString(), Ixmebex.UsageCounters.Type.String), new Ixmebex.UsageCounters.NameValue("Message", output, Ixmebex.UsageCounters.Type.String) }, 1, false);
        }

        /// <summary>
        /// Queues events for the logger and writes the queue when the logger is available
        /// </summary>
        /// <param name="EventList">Events to log</param>
        private void LogEvent(List<Event> EventList)
        {
            // Every event is counted, but only non-acoustic events are queued. TryAdd on the
            // bounded collection returns false without waiting once 2000 items are queued, so
            // events raised after that point, while the logger stays unavailable, are not queued.
            foreach (Event evt in EventList)
            {
                LogUsageCounter(evt);
                if (evt.EventType != eEventType.acoustic)
                {
                    if (m_PreLogEvents != null)
                    {
                        m_PreLogEvents.TryAdd(new LoggerDataItem(evt, m_TimeProvider.ConvertToCommonTime(evt.TimeStamp)));
                    }
                }
            }

            // Check for events in the m_PreLogEvents Queue
            try
            {
                // The queue is drained only when a logger is set, the logger has been marked
                // available and something is queued. Otherwise events stay queued until the next
                // raise, the next LoggerAvailable call or the LoggerInterface setter.
                if (m_ILogger != null && m_bLoggerAvailable && m_PreLogEvents != null && m_PreLogEvents.Count > 0)
                {
                    List<ILoggerDataItem> preLogs = new List<ILoggerDataItem>();
                    ILoggerDataItem item;
                    // TryTake empties the queue without blocking, and the whole backlog goes to
                    // the logger in one Log call, in queue order.
                    while (m_PreLogEvents.TryTake(out item))
                    {
                        preLogs.Add(item);
                    }

                    // Any exception while draining or logging is swallowed, so raising an event
                    // never fails because of the logger. Items already taken from the queue at
                    // that point are not put back.
                    m_ILogger.Log(preLogs);
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns a Registered component based on passed ComponentUID
        /// </summary>
        /// <param name="componentUID">Component UID to compare against</param>
        /// <returns>An Event Registered component or null</returns>
        private EventRegisteredComponent FindRegisteredComponent(DataObjectUID componentUID)
        {
            // Returns null when the component is not registered, and also when the lookup throws,
            // after logging the exception.
            EventRegisteredComponent registeredComponent = null;

            try
            {
                if (m_RegisteredComponents != null)
                {
                    m_RegisteredComponents.TryGetValue(componentUID, out registeredComponent);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "", 53021);
            }

            return registeredComponent;
        }

        /// <summary>
        /// Looks within the specific component resource file for the passed event ID
        /// and fetches the xml string associated with it
        /// </summary>
        /// <param name="componentUID">Component to look into resource file with</param>
        /// <param name="EventID">Specific component EventID</param>
        /// <param name="EventString">References the xml String associated with EventID</param>
        /// <returns>True if successful, otherwise false</returns>
        private bool GetEventInfo(DataObjectUID componentUID, int EventID, out string EventString, out eEventType eventType, out string sRaiser, out bool bShowInMiniViewer)
        {
            // All out values get defaults first, so a failed lookup reports the information type,
            // empty text, an empty raiser and no mini-viewer display.
            bool bSuccessful = false; 
            EventString = "";
            sRaiser = "";
            eventType = eEventType.information;
            bShowInMiniViewer = false;

            EventRegisteredComponent registeredComponent = null;
            try
            {
                if (m_RegisteredComponents != null)
                {
                    m_RegisteredComponents.TryGetValue(componentUID, out registeredComponent);

                    if (registeredComponent != null)
                    {
                        // The raiser abbreviation is filled in as soon as the component is found,
                        // even if the event ID then turns out to be unknown. Success depends only
                        // on the component's own GetEventInfo.
                        sRaiser = registeredComponent.AbbrevName;
                        bSuccessful = registeredComponent.GetEventInfo(EventID, out EventString, out eventType, out bShowInMiniViewer);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "", 53022);
            }

            return bSuccessful;
        }

        /// <summary>
        /// Counts the number of escape sequence parameters in a format string
        /// </summary>
        /// <param name="sFmtString">String to count params for</param>
        /// <returns>Number of escape sequence params in string</returns>
        private int CountNumberofParams(string sFmtString)
        {
            int nCount = 0;
            try
            {
                // Counts every match of ParamNumCheck rather than distinct indices, so "{0} or
                // {0}" gives 2 and needs two supplied parameters before it is formatted. Alignment
                // items such as {0,5} do not match the pattern, so text using only those is
                // treated as having no parameters.
                if (ParamNumCheck.IsMatch(sFmtString))
                {
                    nCount = ParamNumCheck.Matches(sFmtString).Count;
                }
            }
            catch(Exception e)
            {
                // A regex exception, including the ArgumentNullException for a null string, is
                // logged and the count stays 0, so RaiseEvent uses the text as it is.
                WindowsEvent.Log(e, "", 53023);
            }

            return nCount;
        }

        /// <summary>
        /// Replaces commas, carriage returns and linefeeds in a string with "- ".
        /// </summary>
        /// <param name="sMessage">String to Remove comma, carrigeRetruns and Linefeeds from</param>
        /// <returns>Message without commas and CR,LF's</returns>
        private string RemoveCommasCarriageReturnsAndLinefeeds(string sMessage)
        {
            string sAmendedMessage = sMessage;
            // Contains with a char resolves to the LINQ Enumerable extension on .NET Framework,
            // which is why System.Linq is imported. A null message throws at this point.
            if (sAmendedMessage.Contains(','))
            {
                // Every comma becomes a dash followed by a space; for example, "A,B" becomes "A-
                // B".
                sAmendedMessage = sAmendedMessage.Replace(",", "- ");
            }

            if (sAmendedMessage.Contains('\r') || sAmendedMessage.Contains('\n'))
            {
                // The two-character pairs are replaced before the single characters so that each
                // pair yields one "- " instead of two. For example, "a", CR, LF, "b" becomes "a-
                // b", whereas replacing CR on its own first would give "a- - b".
                sAmendedMessage = sAmendedMessage.Replace("\r\n", "- ");
                sAmendedMessage = sAmendedMessage.Replace("\n\r", "- ");
                sAmendedMessage = sAmendedMessage.Replace("\r", "- ");
                sAmendedMessage = sAmendedMessage.Replace("\n", "- ");
            }

            return sAmendedMessage;
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Matches c# format items ({0},{1:N2}) etc
        /// </summary>
        private static Regex ParamNumCheck = new Regex(@"{\d+(\:[^{}]*)?}",
                                                       RegexOptions.CultureInvariant
                                                     | RegexOptions.IgnorePatternWhitespace
                                                     | RegexOptions.Compiled
                                                     | RegexOptions.Singleline
                                                     | RegexOptions.Multiline);

        #endregion
        #endregion
    }
}
