/*
 * Reads the most recent logged record of a given type and source through an ITracker
 * implementation whose constructor builds a geodesy, reference frame, filter and observation
 * manager around it. Each manager is created with this tracker (and, apart from geodesy, the
 * caller's time provider) before they are wired to each other; the offline device provider
 * (DummyDeviceManager) is the reference frame manager's. The logger read is asynchronous:
 * GetLastSQLDatabaseRecord clears a shared list, starts the read with ReadDataHandler as its
 * callback, then blocks on an AutoResetEvent that the handler sets after copying the returned
 * items into that list. The event, alarm and logging members accept calls and do nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NLogger;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Repository;
using Ixmebex.NTracker;
using Ixmebex.Time;
using Ixmebex.TrackerObservations;
using Ixmebex.Environmental;
using Ixmebex.FilterMgr;
using Ixmebex.ApplicationSettings;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.Generic;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using System.Threading;
using System.ServiceProcess;
using System.Management;
using Microsoft.SqlServer.Management.Smo;
using Ixmebex.SystemManager;
using Ixmebex.EventModel;
using Ixmebex.AlarmModel;
using Ixmebex.Devices;

namespace Ixmebex.DAT
{
    #region Helper classes

    #region DummyTracker class
    internal class DummyTracker : ITracker, IEventAndAlarm
    {
        private readonly ObservationManager m_ObservationManager;
        private readonly EnvironmentalManager m_EnvironmentalManager;
        private readonly ReferenceFrameManager m_ReferenceFrameManager;
        private readonly FilterManager m_FilterManager;

        private GeodesyManager m_GeodesyManager;
        private IDeviceProvider m_IDeviceProvider;
        private ILogger m_ILogger;

        /// <summary>
        /// Subscribers registered through SubscribeTo_CoVarianceMatrixUpdate are collected on this
        /// delegate.
        /// </summary>
        private SuperDelegate m_CovarianceMaxtixUpdate = new SuperDelegate("m_CovarianceMaxtixUpdate");
        private readonly SuperDelegate m_testDataFire = new SuperDelegate("m_testDataFire");

        /// <summary>
        /// Starts unsignalled, so GetLastSQLDatabaseRecord blocks until ReadDataHandler sets it;
        /// being auto-reset, a released wait returns it to unsignalled for the next request.
        /// </summary>
        private AutoResetEvent m_ReadDataEvent = new AutoResetEvent(false);
        /// <summary>
        /// Filled by ReadDataHandler and read by GetLastSQLDatabaseRecord, which clears it before
        /// each request so its count reflects only that request.
        /// </summary>
        private List<ILoggerDataItem> m_ReadDataList = new List<ILoggerDataItem>();
        /// <summary>
        /// Supplied by the caller and only handed back through NMathRWLock; this class never
        /// acquires it itself.
        /// </summary>
        private LevelledReaderWriterLockSlim m_NMathRWLock;

        /// <summary>
        /// All managers must exist before the cross-wiring below, because each interface property
        /// is set to an instance created earlier in this constructor.
        /// </summary>
        public DummyTracker(LevelledReaderWriterLockSlim NMathRWLock, ITimeProvider itp)
        {
            var tp = itp;
            m_NMathRWLock = NMathRWLock;
            m_GeodesyManager = new GeodesyManager(this);

            m_ReferenceFrameManager = new ReferenceFrameManager(this, tp);
            m_FilterManager = new FilterManager(this, tp);

            m_ObservationManager = new ObservationManager(this,tp);
            // The observation manager needs the filter, reference frame and geodesy managers, and
            // the filter manager needs the reference frame manager; these links are set here
            // rather than through the constructors.
            m_ObservationManager.FilterManagerInterface = m_FilterManager;
            m_ObservationManager.ReferenceFrameManagerInterface = m_ReferenceFrameManager;
            m_ObservationManager.GeodesyManagerInterface = m_GeodesyManager;
            m_FilterManager.ReferenceFrameManagerInterface = m_ReferenceFrameManager;
            m_IDeviceProvider = new DummyDeviceManager();
            m_ReferenceFrameManager.DeviceProviderInterface = m_IDeviceProvider;
        }

        public LevelledReaderWriterLockSlim NMathRWLock { get { return m_NMathRWLock; } }

        public virtual IEnvironmentalManager EnvironmentalManagerInterface { get { return m_EnvironmentalManager; } }

        public virtual IObservationManager ObservationManagerInterface { get { return m_ObservationManager; } }

        public virtual IReferenceFrameManager ReferenceFrameManagerInterface { get { return m_ReferenceFrameManager; } }

        public virtual IGeodesyManager GeodesyManagerInterface
        {
            get
            {
                return m_GeodesyManager;
            }
            set
            {}
        }

        public virtual ReferenceFrameManager ReferenceFrameManager { get { return m_ReferenceFrameManager; } }

        public virtual IFilterManager FilterManagerInterface { get { return m_FilterManager; } }

        public virtual IDeviceProvider DeviceProviderInterface
        {
            get
            {
                return m_IDeviceProvider;
            }
        }
        /// <summary>
        /// Property to access the Logger module interface.
        /// </summary>
        public virtual ILogger LoggerInterface
        {
            get
            {
                return m_ILogger;
            }
            set
            {
                // Reassigning the same instance is a no-op; assigning null makes
                // GetLastSQLDatabaseRecord return null without reading.
                if (!Object.ReferenceEquals(m_ILogger, value))
                {
                    m_ILogger = value;
                }
            }
        }

        /// <summary>
        /// <see cref="ITracker.EventMgrInterface"/>
        /// </summary>
        public IEventManager EventMgrInterface
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public IDualRedundantManager DualRedundantManagerInterface
        {
            get { throw new NotImplementedException(); }
        }

        public DualRedundantState DualRedundantState
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Forwards the subscriber to m_CovarianceMaxtixUpdate.
        /// </summary>
        public void SubscribeTo_CoVarianceMatrixUpdate(BaseSuperDelegate del)
        {
            this.m_CovarianceMaxtixUpdate.SubscribeTo(del);
        }

        public void SubscribeTo_UTMZoneReset(BaseSuperDelegate del)
        {
        }

        public void JobFinishLoading(string sJobName)
        {
            throw new NotImplementedException();
        }

        public void NewJobStartLoading()
        {
            throw new NotImplementedException();
        }

        public void NewJobFinishLoading()
        {
            throw new NotImplementedException();
        }

        public List<ILoggerDataItem> GetTopNSQLDatabaseRecords(DataItemType dit, PhysicalObjectUID SrcUID, int TopN)
        {
            throw new NotImplementedException();
        }

        public void LogAsync(IReadOnlyCollection<IDataItem> ToLog)
        {
        }

        /// <summary>
        /// Returns null when no logger is set, when no data arrives within 30 seconds, or when the
        /// handler gathered anything other than exactly one item.
        /// </summary>
        public ILoggerDataItem GetLastSQLDatabaseRecord(DataItemType dit, CommonTime time, PhysicalObjectUID SrcUID)
        {
            ILoggerDataItem loggerDataItem = null;

            if (LoggerInterface != null)
            {
                // Emptied first so that items from an earlier request cannot be counted as this
                // request's result.
                lock (m_ReadDataList)
                {
                    m_ReadDataList.Clear();
                    m_ReadDataEvent.Reset();
                }

                // TopN of 1 with descending direction asks the logger for only the newest matching
                // record.
                ReadDataLimits data = new ReadDataLimits();
                data.TopN = 1;
                data.Direction = eDirection.Descending;

                // Results arrive through ReadDataHandler rather than the return value, which is
                // why the wait on m_ReadDataEvent follows.
                LoggerInterface.Read(dit, SrcUID, null, null, data, eDataRetrievalMethod.Full, 1, ReadDataHandler);
                // The timeout is in milliseconds, so 30000 caps the wait at 30 seconds.
                if (m_ReadDataEvent.WaitOne(30000)) // Wait for 30 second
                {
                    // For example, if the handler collected two items the count is 2 and null is
                    // returned; only a single item is taken as the answer.
                    lock (m_ReadDataList)
                    {
                        if (m_ReadDataList.Count == 1)
                        {
                            loggerDataItem = m_ReadDataList[0];
                        }
                    }
                }
            }

            return loggerDataItem;
        }

        /// <summary>
        /// Appends every item from each ReceivedLoggerDataEventArgs to m_ReadDataList and sets
        /// m_ReadDataEvent, releasing the thread waiting in GetLastSQLDatabaseRecord.
        /// </summary>
        public void ReadDataHandler(object sender, IList<EventArgs> eaList)
        {
            lock (m_ReadDataList)
            {
                foreach (EventArgs e in eaList)
                {
                    ReceivedLoggerDataEventArgs args = e as ReceivedLoggerDataEventArgs;
                    if (args.Data != null)
                    {
                        foreach (var o in args.Data)
                        {
                            m_ReadDataList.Add(o);
                        }
                    }
                }
            }
            m_ReadDataEvent.Set();
        }

        /// <summary>
        /// These IEventAndAlarm members have empty bodies, so events and alarms raised through this
        /// tracker are dropped.
        /// </summary>
        public void RaiseEvent(eEventType eventType, string sMessage)
        {
        }

        public void RaiseEvent(int EventID)
        {
        }

        public void RaiseEvent(int EventID, params string[] sParam)
        {
        }

        public void RaiseAlarm(PhysicalObjectUID SourceUID, eTrackerAlarms alarmTypeID,
            eSeverity severity, List<String> Params)
        {
        }

        public void ClearAlarm(PhysicalObjectUID SourceUID, eTrackerAlarms alarmTypeID)
        {
        }
    }
    #endregion

    #endregion
}
