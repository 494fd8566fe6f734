/*
 * Builds the environmental, geodesy, reference-frame, filter and observation managers once, wires
 * them to each other and to this instance, and then passes later device-provider and logger
 * assignments on to the managers that take them. Historical reads pass a callback to the logger,
 * gather the results in a list of their own, and block the caller on an
 * AutoResetEvent until a callback reports RetrievalComplete or 30 seconds pass. Registering with
 * alarms or events needs the matching manager property to be set first. Covariance and UTM zone
 * updates from the dual redundant manager are passed on to local subscribers through
 * SuperDelegates.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Threading;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Environmental;
using Ixmebex.Geodesy;
using Ixmebex.NLogger;
using Ixmebex.NReferenceFrame;
using Ixmebex.TrackerObservations;
using Ixmebex.NLogger.Repository;
using Ixmebex.FilterMgr;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.AlarmModel;
using Ixmebex.SystemManager;
using Ixmebex.Time;

namespace Ixmebex.NTracker
{
    /// <summary>
    /// Every manager gets this instance in its constructor, so the managers reach the device
    /// provider, logger, time and alarm services through this one object.
    /// </summary>
    [Serializable]
    public class Tracker : EverlastingMarshalByRefObject, ITracker, IEventAndAlarm, IAlarmsReg, IEventsReg
    {
        #region Private Members

        /// <summary>
        /// The five manager fields are assigned only in the constructor; if a step there throws,
        /// the exception is logged and the remaining managers stay null.
        /// </summary>
        private readonly GeodesyManager m_GeodesyManager;
        private readonly ObservationManager m_ObservationManager;
        private readonly EnvironmentalManager m_EnvironmentalManager;
        private readonly ReferenceFrameManager m_ReferenceFrameManager; 
        private readonly FilterManager m_FilterManager;
        private IDeviceProvider m_IDeviceProvider;
        private ILogger m_ILogger;
        /// <summary>
        /// Built from the hash of the type name string, widened to long; the same value identifies
        /// this component in every alarm and event registration and raise.
        /// </summary>
        private readonly DataObjectUID m_ComponentUID;
        private IAlarmManagerClientComponent m_AlarmManager;  // the client interface of the Alarm Manager
        private IEventManager m_EventManager;
        private IDualRedundantManager m_DualRedundantManagerInterface;
        /// <summary>
        /// The two flags make each registration happen at most once per instance.
        /// </summary>
        private bool m_bRegisteredWithAlarmManager = false;
        private bool m_bRegisteredWithEventManager = false;
        /// <summary>
        /// The update handlers below fire these delegates, so callers who subscribe through
        /// SubscribeTo_CoVarianceMatrixUpdate or SubscribeTo_UTMZoneReset get the relayed updates.
        /// </summary>
        private SuperDelegate m_CovarianceMaxtixUpdate = new SuperDelegate(@"CovarianceMatrixUpdateHandler");
        private SuperDelegate m_UTMZoneReset = new SuperDelegate(@"UTMZoneResetHandler");
        private readonly SuperDelegate m_testDataFire = new SuperDelegate(@"TestDataHandler");
        private LevelledReaderWriterLockSlim m_NMathRWLock;
        /// <summary>
        /// LogAsync uses the time provider to turn item timestamps into CommonTime.
        /// </summary>
        private ITimeProvider m_TimeProvider;

        #endregion 

        #region Constructors

        public Tracker(LevelledReaderWriterLockSlim NMathRWLock, ITimeProvider itp)
        {
            try
            {
                m_TimeProvider = itp;
                m_NMathRWLock = NMathRWLock;

                //the data object UID identifies our component
                //within the smite system
                m_ComponentUID = new DataObjectUID((long)typeof(Tracker).ToString().GetHashCode());

                //Create sub components
                m_EnvironmentalManager = new EnvironmentalManager(this);
                // The geodesy, reference-frame and filter managers must exist before the
                // observation manager is given their interfaces below.
                m_GeodesyManager = new GeodesyManager(this);
                m_ReferenceFrameManager = new ReferenceFrameManager(this, itp);

                m_FilterManager = new FilterManager(this, itp);

                m_ObservationManager = new ObservationManager(this, itp);
                m_ObservationManager.GeodesyManagerInterface = m_GeodesyManager;
                m_ObservationManager.FilterManagerInterface = m_FilterManager;
                m_ObservationManager.ReferenceFrameManagerInterface = m_ReferenceFrameManager;

                // The filter manager gets the reference-frame manager directly and does not get
                // the geodesy manager.
                m_FilterManager.ReferenceFrameManagerInterface = m_ReferenceFrameManager;

            }
            catch (Exception exc)
            {
                // The exception is logged with ID 41068 and not rethrown, so the caller receives
                // an object that may be only partly built.
                WindowsEvent.Log(exc, "", 41068);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns one logged item of the given type and source found near the given time, or null
        /// when there is no logger, no reply within 30 seconds, or a reply that does not hold
        /// exactly one item.
        /// </summary>
        public ILoggerDataItem GetLastSQLDatabaseRecord(DataItemType dit, CommonTime time, PhysicalObjectUID SrcUID)
        {
            ILoggerDataItem Rtn = null;

            if (LoggerInterface != null)
            {
                // The window is five minutes either side of the time, limited to one item; for a
                // time of 12:00 it spans 11:55 to 12:05, searching after the start first and then
                // before.
                ReadDataLimits readDataLimits = new ReadDataLimits(time - TimeSpan.FromMinutes(5), time + TimeSpan.FromMinutes(5), eDirection.AfterStartThenBefore, 1);
                bool fSignalled;
                List<ILoggerDataItem> readList = ReadFromLogger(dit, SrcUID, readDataLimits, 1, out fSignalled);

                // The wait gives false after 30000 ms without a signal, and Rtn then stays null.
                if (fSignalled && readList.Count == 1)
                {
                    Rtn = readList[0];
                }
            }

            return Rtn;
        }

        /// <summary>
        /// Returns a list made for this request; when LoggerInterface is null, the list is empty.
        /// </summary>
        public List<ILoggerDataItem> GetTopNSQLDatabaseRecords(DataItemType dit, PhysicalObjectUID SrcUID, int topN)
        {
            List<ILoggerDataItem> Rtn = new List<ILoggerDataItem>();
            if (LoggerInterface != null)
            {
                ReadDataLimits readDataLimits = new ReadDataLimits();
                readDataLimits.DataTypeRetrieval = eDataTypeRetrieval.TopNRecords;
                readDataLimits.Direction = eDirection.AfterStartThenBefore;
                readDataLimits.TopN = topN;
                // The request asks for the topN most recent items and allows up to 100 per
                // callback batch, so the callback may be called several times before
                // RetrievalComplete.
                // The result of the wait is not checked, so after a timeout the caller gets
                // whatever items had arrived by then.
                bool fResult;
                Rtn = ReadFromLogger(dit, SrcUID, readDataLimits, 100, out fResult);
            }
            return Rtn;
        }

        /// <summary>
        /// Each request gets its own list and event, so a callback for an earlier request cannot
        /// fill this list or signal this event. Waits up to 30000 ms for a batch that reports
        /// RetrievalComplete; once it returns, no late callback changes the list.
        /// </summary>
        private List<ILoggerDataItem> ReadFromLogger(DataItemType dit, PhysicalObjectUID SrcUID, ReadDataLimits readDataLimits, int batchSize, out bool signalled)
        {
            List<ILoggerDataItem> readList = new List<ILoggerDataItem>();
            AutoResetEvent readEvent = new AutoResetEvent(false);
            bool finished = false;
            LoggerInterface.Read(dit, SrcUID, null, null, readDataLimits, eDataRetrievalMethod.FromStorage, batchSize,
                (s, e) => { lock (readList) { if (!finished) CollectReadData(e, readList, readEvent); } });

            signalled = readEvent.WaitOne(30000);
            lock (readList)
            {
                finished = true;
            }

            // A late callback sees finished and skips the closed event.
            readEvent.Close();
            return readList;
        }

        /// <summary>
        /// Adds every item from each batch to the given list and signals the waiting reader only
        /// when a batch reports RetrievalComplete.
        /// </summary>
        private static void CollectReadData(IList<EventArgs> eaList, List<ILoggerDataItem> list, AutoResetEvent evt)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // An argument of another type gives null here, and the NullReferenceException
                    // that follows is caught and logged for that one argument only, so the loop
                    // goes on.
                    var RetrievalArgs = ea as ReceivedLoggerDataEventArgs;
                    if (RetrievalArgs.Data != null)
                    {
                        foreach (ILoggerDataItem Data in RetrievalArgs.Data)
                        {
                            list.Add(Data);
                        }
                    }
                    //only want to set the event when all data has been (successfully) retrieved
                    if (RetrievalArgs.RetrievalComplete)
                    {
                        evt.Set();
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
            }
        }


        #endregion 

        #region Properties

        public virtual IEnvironmentalManager EnvironmentalManagerInterface
        {
            get { return m_EnvironmentalManager; }
        }

        public virtual IGeodesyManager GeodesyManagerInterface
        {
            get { return m_GeodesyManager; }
        }

        public virtual IObservationManager ObservationManagerInterface
        {
            get { return m_ObservationManager; }
        }

        public virtual IReferenceFrameManager ReferenceFrameManagerInterface
        {
            get { return m_ReferenceFrameManager; }
        }

        /// <summary>
        /// Gives the concrete reference-frame manager, while ReferenceFrameManagerInterface gives
        /// the same object through its interface.
        /// </summary>
        public virtual ReferenceFrameManager ReferenceFrameManager
        {
            get { return m_ReferenceFrameManager; }
        }

        public virtual IFilterManager FilterManagerInterface
        {
            get { return m_FilterManager; }
        }

        public virtual IDeviceProvider DeviceProviderInterface
        {
            get { return m_IDeviceProvider; }
            set
            {
                // A new provider is passed on only when it differs, so setting the same one again
                // does nothing; the geodesy manager is not given it.
                if (m_IDeviceProvider != value)
                {
                    m_IDeviceProvider = value;
                    //these are the managers that need the device interface and have to be informed, updated
                    m_ObservationManager.DeviceProviderInterface = value;
                    m_ReferenceFrameManager.DeviceProviderInterface = value;
                    m_FilterManager.DeviceProviderInterface = value;
                    m_EnvironmentalManager.DeviceProviderInterface = value;
                }
            }
        }

        public virtual ILogger LoggerInterface
        {
            get { return m_ILogger; }
            set
            {
                // Only the observation and filter managers get the logger; LogAsync and the read
                // methods use the stored field directly.
                if (m_ILogger != value)
                {
                    m_ILogger = value;
                    m_ObservationManager.Logger = value;
                    m_FilterManager.LoggerInterface = value;
                }
            }
        }

        /// <summary>
        /// Tells the observation, reference-frame and filter managers, in that order, that the
        /// named job has loaded.
        /// </summary>
        public void JobFinishLoading(string sJobName)
        {
            m_ObservationManager.JobFinishedLoading(sJobName);
            m_ReferenceFrameManager.JobFinishLoading(sJobName);
            m_FilterManager.JobFinishLoading(sJobName);
        }

        /// <summary>
        /// Only the observation manager is suspended.
        /// </summary>
        public void Suspend()
        {
            m_ObservationManager.Suspend();
        }

        /// <summary>
        /// this is the client interface of the alarm manager
        /// </summary>
        /// <remarks>It should be set by the application during initialization
        /// </remarks>
        /// 
        public virtual IAlarmManagerClientComponent AlarmMgrClientInterface
        {
            get { return m_AlarmManager; }
            set { m_AlarmManager = value; }
        }

        /// <summary>
        /// This method handles the registration with the alarm manager
        /// This method is virtual to support multiple registration (from a cast)
        /// </summary>
        ///<remarks>The SMite Application sets the Alarm Manager through the property
        /// AlarmMgrClientInterface and calls this method when it
        /// wishes to register the component with the alarm manager
        /// In this way, the method can be overridden (to support multiple registration from a cast)
        /// </remarks>

        public virtual bool RegisterWithAlarmMgr()
        {
            // Starts from the stored flag, so after one success later calls return true without
            // registering again; with no alarm manager set, the previous flag is returned
            // unchanged.
            bool bResult = m_bRegisteredWithAlarmManager;

            if (m_AlarmManager != null)
            {
                if (!bResult)
                {

                    try
                    {
                        ResourceManager rm = new ResourceManager("Ixmebex.NTracker.Resources",
                                                         Assembly.GetExecutingAssembly());

                        if (rm != null)
                        {
                            // The resource entry names the alarm ID resource file; a missing entry
                            // makes GetObject return null, and the ToString call then throws,
                            // which the catch below turns into false.
                            string sResourceFile = rm.GetObject("AlarmIDResourceFile").ToString();

                            m_AlarmManager.Register(m_ComponentUID, "Tracker", sResourceFile);

                            bResult = true;
                        }
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc, "", 41069);
                        bResult = false;
                    } 
                }
            }

            // Storing the result lets a failed attempt be retried on the next call.
            m_bRegisteredWithAlarmManager = bResult;

            return bResult;
        }

        /// <summary>
        /// this is the client interface of the event manager
        /// </summary>
        /// <remarks>It should be set by the application during initialization
        /// </remarks>
        /// 
        public virtual IEventManager EventMgrInterface
        {
            get { return m_EventManager; }
            set
            {
                if (m_EventManager != value)
                {
                    m_EventManager = value;
                }
            }
        }

        /// <summary>
        /// This method handles the registration with the event manager
        /// This method is virtual to support multiple registration (from a cast)
        /// </summary>
        ///<remarks>The Application sets the Event Manager through the property
        /// EventMgrInterface and calls this method when it
        /// wishes to register the component with the event manager
        /// In this way, the method can be overridden (to support multiple registration from a cast)
        /// </remarks>

        public virtual bool RegisterWithEventMgr()
        {
            // Follows the same once-only rule as RegisterWithAlarmMgr, using its own flag.
            bool bResult = m_bRegisteredWithEventManager;

            if (m_EventManager != null)
            {
                if (!bResult)
                {
                    try
                    {
                        ResourceManager rm = new ResourceManager("Ixmebex.NTracker.Resources",
                                                         Assembly.GetExecutingAssembly());

                        if (rm != null)
                        {
                            // The event manager must also implement IEventRaiser; otherwise the
                            // cast throws and the catch below returns false.
                            string sResourceFile = rm.GetObject("EventIDResourceFile").ToString();

                            ((IEventRaiser)m_EventManager).Register(m_ComponentUID, "Tracker", @"",
                                             sResourceFile);
                            bResult = true;
                        }
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc, "", 41070);
                        bResult = false;
                    }
                }
            }

            m_bRegisteredWithEventManager = bResult;

            return bResult;
        }

        /// <summary>
        /// Wraps each item in a LoggerDataItem with a CommonTime stamp and hands the whole batch to
        /// the logger in one call; nothing is logged while no logger is set.
        /// </summary>
        public void LogAsync(IReadOnlyCollection<IDataItem> ToLog)
        {
            try
            {
                if (m_ILogger != null)
                {
                    #region Create a list of loggable data items

                    List<ILoggerDataItem> Loggable = new List<ILoggerDataItem>();

                    foreach (var Unloggable in ToLog)
                    {
                        CommonTime ctTimeStamp;
                        // A valid timestamp is converted; an invalid one is replaced by the
                        // provider's approximate current common time, so every logged item has a
                        // time.
                        if (Unloggable.TimeStamp.IsValid)
                        {
                            ctTimeStamp = m_TimeProvider.ConvertToCommonTime(Unloggable.TimeStamp);
                        }
                        else
                        {
                            ctTimeStamp = m_TimeProvider.GetApproximateCommonTime();
                        }
                        Loggable.Add(new LoggerDataItem(Unloggable, ctTimeStamp));
                    }

                    #endregion

                    m_ILogger.Log(Loggable);
                }
            }
            catch (Exception exc)
            {
                // A null collection, or a failure while converting or logging, is caught here and
                // logged with ID 41071, and the batch is dropped.
                WindowsEvent.Log(exc, "", 41071);
            }
        }

        #endregion 

        #region Alarms and Events  

        #region Sending alarms

        /// <summary>
        /// Tries first to reactivate an alarm with the same component, source and type, and raises
        /// a new alarm only when reactivation returns false, so repeats from one source reuse the
        /// existing alarm.
        /// </summary>
        public void RaiseAlarm(PhysicalObjectUID SourceUID,
                                       eTrackerAlarms alarmTypeID,
                                       eSeverity severity,
                                       List<string> Params)
        {
            ///Use the source UID to identify the alarm
            ///There is a possibility that we can receive multiple alarms from the same alarm type
            ///This is because so many components are involved in delivering tide and using their UID
            ///as the source identity  

            IAlarmManagerClientComponent alarm = AlarmMgrClientInterface;
            if (alarm != null)
            {
                bool bReactivate = alarm.ReActivateAlarm(m_ComponentUID,
                                                         null,
                                                         SourceUID,
                                                         (int)alarmTypeID,
                                                         Params);

                if (bReactivate == false)
                {
                    DataObjectUID alarmUID = alarm.RaiseAlarm(m_ComponentUID,
                                                              SourceUID,
                                                              null,
                                                              null,
                                                              severity,
                                                              (int)alarmTypeID,
                                                              Params);

                }
            }
        }

        /// <summary>
        /// Clears by the same component, source and type key that RaiseAlarm uses.
        /// </summary>
        public void ClearAlarm(PhysicalObjectUID SourceUID, eTrackerAlarms alarmTypeID)
        {
            IAlarmManagerClientComponent alarm = AlarmMgrClientInterface;
            if (alarm != null)
            {
                alarm.ClearAlarm(m_ComponentUID,
                                 null,
                                 SourceUID,
                                 (int)alarmTypeID);
            }
        }

        #endregion 

        #region Sending events

        /// <summary>
        /// Raises a free-text event with null source fields; it does nothing when no event manager
        /// is set.
        /// </summary>
        public void RaiseEvent(eEventType eventType, string sMessage)
        {
            IEventManager eventMgr = EventMgrInterface;
            if (eventMgr != null)
            {
                eventMgr.RaiseEvent( new Event(null, 
                                               null, 
                                               null, 
                                               eventType, 
                                               sMessage,
                                               false));
            }
        }

          
        public void RaiseEvent(int EventID)
        {
            IEventManager eventMgr = EventMgrInterface;
            if (eventMgr != null)
            {
                // The source object UID is made from the component UID value, so the tracker
                // itself shows as the event source.
                PhysicalObjectUID puid = new PhysicalObjectUID(m_ComponentUID.Value);
                eventMgr.RaiseEvent(puid, null, null, m_ComponentUID, EventID, null);
            }
        }

        public void RaiseEvent(int EventID, params string[] sParam)
        {
            IEventManager eventMgr = EventMgrInterface;
            if (eventMgr != null)
            {
                // The params array is copied into a list; passing an explicit null array makes
                // AddRange throw, and that exception is not caught here.
                List<string> parameters = new List<string>();

                parameters.AddRange(sParam);

                PhysicalObjectUID puid = new PhysicalObjectUID(m_ComponentUID.Value);
                eventMgr.RaiseEvent(puid, null, null, m_ComponentUID, EventID, parameters);
            }
        }

        #endregion 

        #endregion 

        #region NMath Thread Safety

        /// <summary>
        /// Gives the lock that the caller passed to the constructor, so every manager shares one
        /// lock.
        /// </summary>
        public LevelledReaderWriterLockSlim NMathRWLock
        {
            get { return m_NMathRWLock; }
        }

        #endregion 

        #region Redundancy support

        //From IDualRedundantManager
        public IDualRedundantManager DualRedundantManagerInterface
        {
            get { return m_DualRedundantManagerInterface; }
            set
            {
                // The new manager is stored before subscribing, so setting null throws at the
                // first subscribe call.
                m_DualRedundantManagerInterface = value;
                m_DualRedundantManagerInterface.SubscribeTo_CoVarianceMatrixUpdate(CovarianceMatrixUpdateHandler);
                m_DualRedundantManagerInterface.SubscribeTo_ZoneResetUpdate(UTMZoneResetHandler);
            }
        }

        /// <summary>
        /// Fires each update to local subscribers on its own, so a failure in one is logged and the
        /// rest are still sent.
        /// </summary>
        public void CovarianceMatrixUpdateHandler(Object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    m_CovarianceMaxtixUpdate.Fire(sender, ea);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
            }
        }

        public void SubscribeTo_CoVarianceMatrixUpdate(BaseSuperDelegate del)
        {
            m_CovarianceMaxtixUpdate.SubscribeTo(del);
        }

        /// <summary>
        /// Passes on UTM zone reset updates the same way as CovarianceMatrixUpdateHandler.
        /// </summary>
        public void UTMZoneResetHandler(Object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    m_UTMZoneReset.Fire(sender, ea);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
            }
        }

        public void SubscribeTo_UTMZoneReset(BaseSuperDelegate del)
        {
            m_UTMZoneReset.SubscribeTo(del);
        }



        #endregion 


    }
}
