/*
 * Buffers alarms and alarm state changes and forwards them to storage loggers, and routes history
 * queries to one of those loggers. AlarmPersistance is the front end: every LogAlarm* call funnels
 * into LogAlarmData, which enqueues items in a bounded queue and drains the whole queue to every
 * registered AlarmLogger only while the availability flag is set. LoggerAvailable sets that flag
 * and flushes what has accumulated, and LoggerUnavailable clears it so items just pile up. Each
 * AlarmLogger wraps one ILogger, converts every item's timestamp to common time before writing,
 * and runs history reads against it. Failures in any method are written to the Windows event log
 * and swallowed, so reads then return null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.ApplicationSettings;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.AlarmModel
{
    [Serializable]
    public class AlarmPersistance : IAlarmLogger, IAlarmManagerHistory
    {
        /// <summary>
        /// Registered loggers. ConcurrentBag has no defined enumeration order, so the "first"
        /// logger in the query methods is whichever AlarmLogger the bag yields first.
        /// </summary>
        ConcurrentBag<IAlarmLogger> m_AlarmLoggers;

        ITimeProvider m_TimeProvider;

        /// <summary>
        /// Gate for draining the queue: while false, logged items only accumulate in
        /// m_PreLogAlarmData.
        /// </summary>
        Boolean m_bLoggerAvailable;

        /// <summary>
        /// Holds every item between enqueue and flush, oldest first because a ConcurrentQueue backs
        /// it. With a bound of 2000, Add blocks the calling thread once 2000 items are waiting,
        /// until a flush takes some out.
        /// </summary>
        BlockingCollection<IDataItem> m_PreLogAlarmData = new BlockingCollection<IDataItem>(new ConcurrentQueue<IDataItem>(), 2000);

        /// <summary>
        /// Starts with no loggers and the flag cleared, so anything logged before LoggerAvailable
        /// is only queued.
        /// </summary>
        public AlarmPersistance(ITimeProvider itp)
        {
            m_TimeProvider = itp;

            m_AlarmLoggers = new ConcurrentBag<IAlarmLogger>();

            m_bLoggerAvailable = false;
        }

        /// <summary>
        /// Adds an AlarmLogger for iLog unless an existing AlarmLogger reports IsLoggerUsing for
        /// it, so two ILoggers on the same server yield one entry. If the flag is already set and
        /// items are waiting, the queue is flushed at once to all loggers, the new one included.
        /// </summary>
        public void CreateAlarmLogger(ILogger iLog)
        {
            Boolean bExists = false;
            foreach (var alarmLogger in m_AlarmLoggers)
            {
                if (alarmLogger is AlarmLogger)
                {
                    bExists = ((AlarmLogger)alarmLogger).IsLoggerUsing(iLog);
                    if (bExists)
                        break;
                }
            }

            if (!bExists)
            {
                AlarmLogger alarmLogger = new AlarmLogger(iLog, m_TimeProvider);
                if (alarmLogger != null)
                {
                    m_AlarmLoggers.Add(alarmLogger);
                    if (m_PreLogAlarmData != null && m_bLoggerAvailable && m_PreLogAlarmData.Count > 0)
                    {
                        // log the pending alarms which we have pre-stored before the logger became available
                        List<IAlarm> alarmdata = null;
                        // A null list adds nothing to the queue, so this call only drains what is
                        // pending.
                        LogAlarmData(alarmdata);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag and flushes whatever queued while it was clear; until this is called,
        /// nothing reaches any logger.
        /// </summary>
        public void LoggerAvailable()
        {
            m_bLoggerAvailable = true;
            if (m_PreLogAlarmData != null && m_PreLogAlarmData.Count > 0)
            {
                // log the pending alarms which we have pre-stored before the logger became available
                List<IAlarm> alarmdata = null;
                LogAlarmData(alarmdata);
            }
        }

        public void LoggerUnavailable()
        {
            // Queued items are kept, and later LogAlarmData calls keep queueing until
            // LoggerAvailable is called again.
            m_bLoggerAvailable = false;
        }

        /// <summary>
        /// Wraps the single alarm in a one-item list so it takes the same queued path as every
        /// other entry.
        /// </summary>
        public void LogAlarm(IAlarm alarm)
        {
            List<IDataItem> alarmdata = new List<IDataItem>() { alarm };
            LogAlarmData(alarmdata);
        }

        public void LogAlarmStateChange(AlarmStateChange alarmstatechange)
        {
            List<IDataItem> alarmdata = new List<IDataItem>() { alarmstatechange };
            LogAlarmData(alarmdata);
        }

        public void LogAlarmStateChange(List<AlarmStateChange> alarmstatechanges)
        {
            // Cast is lazy, so the list is enumerated once inside LogAlarmData. A null list makes
            // Cast throw ArgumentNullException here, outside LogAlarmData's try block.
            LogAlarmData(alarmstatechanges.Cast<IDataItem>());
        }

        /// <summary>
        /// Enqueues first, then drains only if the flag is set. Example: with the flag clear, three
        /// LogAlarm calls leave three items queued; LoggerAvailable then sends all three, oldest
        /// first, as one batch to each AlarmLogger, and a fourth call afterwards sends a batch of
        /// one.
        /// </summary>
        public void LogAlarmData(IEnumerable<IDataItem> alarmdata)
        {
            try
            {
                if (alarmdata != null && m_PreLogAlarmData != null)
                {
                    foreach (IDataItem alarmdatum in alarmdata)
                    {
                        m_PreLogAlarmData.Add(alarmdatum);
                    }
                }

                // only log the pre-stored alarm data if the log is available
                if (m_bLoggerAvailable && m_AlarmLoggers.Any(l => l is AlarmLogger))
                {
                    List<IDataItem> alarmdatalist = new List<IDataItem>();

                    IDataItem alarmdatumtolog = null;
                    // TryTake does not wait, so the loop ends as soon as the queue is empty; items
                    // added concurrently after that wait for the next flush.
                    while (m_PreLogAlarmData.TryTake(out alarmdatumtolog))
                    {
                        alarmdatalist.Add(alarmdatumtolog);
                    }

                    // iterate over every instance of logger
                    foreach (var alarmLogger in m_AlarmLoggers)
                    {
                        if (alarmLogger is AlarmLogger)
                        {
                            alarmLogger.LogAlarmData(alarmdatalist);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions stop here and go to the Windows event log under this method's own
                // event ID. Items already taken from the queue are not put back.
                WindowsEvent.Log(ex, "", 52044);
            }
        }

        /// <summary>
        /// Hands the query to a single AlarmLogger and returns its request UID. The result is null
        /// when no AlarmLogger is registered or the call throws.
        /// </summary>
        public DataObjectUID GetAlarms(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<eSeverity> Severities, ReadDataLimits limits, eDataRetrievalMethod retMethod, Int32 BufferSize, BaseSuperDelegate handler)
        {
            DataObjectUID requestUID = null;

            try
            {
                // use the first available logger
                foreach (var alarmLogger in m_AlarmLoggers)
                {
                    if (alarmLogger is AlarmLogger)
                    {
                        requestUID = alarmLogger.GetAlarms(Sources, Parents, Associations, Severities, limits, retMethod, BufferSize, handler);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52045);
            }

            return requestUID;
        }

        /// <summary>
        /// Same selection as GetAlarms, with the alarm UID filter passed through as well.
        /// </summary>
        public DataObjectUID GetAlarmStateChanges(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, ReadDataLimits limits, eDataRetrievalMethod retMethod, Int32 BufferSize, BaseSuperDelegate handler)
        {
            DataObjectUID requestUID = null;

            try
            {
                // use the first available logger
                foreach (var alarmLogger in m_AlarmLoggers)
                {
                    if (alarmLogger is AlarmLogger)
                    {
                        requestUID = alarmLogger.GetAlarmStateChanges(Sources, Parents, Associations, AlarmUIDs, Severities, limits, retMethod, BufferSize, handler);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52046);
            }

            return requestUID;
        }

        /// <summary>
        /// Same single-logger selection, forwarding every filter to AlarmLogger.GetAlarmData.
        /// </summary>
        public DataObjectUID GetAlarmData(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, ReadDataLimits limits, eDataRetrievalMethod retMethod, Int32 BufferSize, BaseSuperDelegate handler)
        {
            DataObjectUID requestUID = null;

            try
            {
                // use the first available logger
                foreach (var alarmLogger in m_AlarmLoggers)
                {
                    if (alarmLogger is AlarmLogger)
                    {
                        requestUID = alarmLogger.GetAlarmData(Sources, Parents, Associations, AlarmUIDs, Severities, limits, retMethod, BufferSize, handler);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52047);
            }

            return requestUID;
        }
    }

    /// <summary>
    /// Writes to and reads from one ILogger. It pairs each item with its timestamp converted
    /// through the shared ITimeProvider.
    /// </summary>
    [Serializable]
    public class AlarmLogger : IAlarmLogger, IAlarmManagerHistory
    {
        ILogger m_ILogger;

        ITimeProvider m_TimeProvider;

        public AlarmLogger(ILogger iLog, ITimeProvider itp)
        {
            m_TimeProvider = itp;

            m_ILogger = iLog;
        }

        public Boolean IsLoggerUsing(ILogger iLog)
        {
            Boolean bExists = false;

            // Two loggers count as the same when their LoggerAdminInterface.Server values are
            // equal under ==. A null m_ILogger or iLog throws here, and CreateAlarmLogger does not
            // catch it.
            if (m_ILogger.LoggerAdminInterface.Server == iLog.LoggerAdminInterface.Server)
            {
                bExists = true;
            }

            return bExists;
        }


        /// <summary>
        /// Writes one alarm straight to the ILogger without going through AlarmPersistance's queue.
        /// The alarm's TimeStamp is converted to common time and stored beside it in a
        /// LoggerDataItem.
        /// </summary>
        public void LogAlarm(IAlarm alarm)
        {
            try
            {
                if (alarm != null && m_ILogger != null)
                {
                    List<ILoggerDataItem> loggeritemslist = new List<ILoggerDataItem>();
                    loggeritemslist.Add(new LoggerDataItem(alarm, m_TimeProvider.ConvertToCommonTime(alarm.TimeStamp)));
                    m_ILogger.Log(loggeritemslist);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52048);
            }
        }

        public void LogAlarmStateChange(AlarmStateChange alarmstatechange)
        {
            try
            {
                if (alarmstatechange != null && m_ILogger != null)
                {
                    List<ILoggerDataItem> loggeritemslist = new List<ILoggerDataItem>();
                    loggeritemslist.Add(new LoggerDataItem(alarmstatechange, m_TimeProvider.ConvertToCommonTime(alarmstatechange.TimeStamp)));
                    m_ILogger.Log(loggeritemslist);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52049);
            }
        }

        /// <summary>
        /// Builds one batch so the ILogger gets a single Log call for the whole list. An empty list
        /// still produces one call with no items.
        /// </summary>
        public void LogAlarmStateChange(List<AlarmStateChange> alarmstatechanges)
        {
            try
            {
                if (alarmstatechanges != null && m_ILogger != null)
                {
                    List<ILoggerDataItem> loggeritemslist = new List<ILoggerDataItem>();
                    foreach (AlarmStateChange alarmstatechange in alarmstatechanges)
                    {
                        loggeritemslist.Add(new LoggerDataItem(alarmstatechange, m_TimeProvider.ConvertToCommonTime(alarmstatechange.TimeStamp)));
                    }
                    m_ILogger.Log(loggeritemslist);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52050);
            }
        }

        /// <summary>
        /// The path AlarmPersistance uses: a mixed batch of alarms and state changes is converted
        /// item by item and written in one Log call. An exception on any item means nothing from
        /// the batch is written.
        /// </summary>
        public void LogAlarmData(IEnumerable<IDataItem> alarmdata)
        {
            try
            {
                if (alarmdata != null && m_ILogger != null)
                {
                    List<ILoggerDataItem> loggeritemslist = new List<ILoggerDataItem>();
                    foreach (IDataItem alarmdatum in alarmdata)
                    {
                        loggeritemslist.Add(new LoggerDataItem(alarmdatum, m_TimeProvider.ConvertToCommonTime(alarmdatum.TimeStamp)));
                    }
                    m_ILogger.Log(loggeritemslist);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52051);
            }
        }

        /// <summary>
        /// Passes the filters straight to ReadAlarms. Errors are logged and reported as a null UID.
        /// </summary>
        public DataObjectUID GetAlarms(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<eSeverity> Severities, ReadDataLimits limits, eDataRetrievalMethod retMethod, Int32 BufferSize, BaseSuperDelegate handler)
        {
            DataObjectUID requestUID = null;

            try
            {
                requestUID = m_ILogger.ReadAlarms(Sources, Parents, Associations, Severities, limits, retMethod, BufferSize, handler);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52052);
            }

            return requestUID;
        }

        /// <summary>
        /// Same as GetAlarms, but reads state changes and also filters by alarm UID.
        /// </summary>
        public DataObjectUID GetAlarmStateChanges(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, ReadDataLimits limits, eDataRetrievalMethod retMethod, Int32 BufferSize, BaseSuperDelegate handler)
        {
            DataObjectUID requestUID = null;

            try
            {
                requestUID = m_ILogger.ReadAlarmStateChanges(Sources, Parents, Associations, AlarmUIDs, Severities, limits, retMethod, BufferSize, handler);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52053);
            }

            return requestUID;
        }

        public DataObjectUID GetAlarmData(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, ReadDataLimits limits, eDataRetrievalMethod retMethod, Int32 BufferSize, BaseSuperDelegate handler)
        {
            DataObjectUID requestUID = null;

            try
            {
                // Issues an alarm read and then a state-change read, both with the same filters
                // and handler.
                requestUID = m_ILogger.ReadAlarms(Sources, Parents, Associations, Severities, limits, retMethod, BufferSize, handler);
                requestUID = m_ILogger.ReadAlarmStateChanges(Sources, Parents, Associations, AlarmUIDs, Severities, limits, retMethod, BufferSize, handler);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52054);
            }

            return requestUID;
        }
    }


    /// <summary>
    /// Common contract for the front end and the per-ILogger writer, so AlarmPersistance can hold
    /// AlarmLoggers as IAlarmLogger and also be one itself.
    /// </summary>
    public interface IAlarmLogger : IAlarmManagerHistory
    {
        void LogAlarm(IAlarm alarm);

        void LogAlarmStateChange(AlarmStateChange alarmstatechange);

        void LogAlarmStateChange(List<AlarmStateChange> alarmstatechanges);

        void LogAlarmData(IEnumerable<IDataItem> alarmdata);
    }


    public interface IAlarmRegisteredComponent
    {
        DataObjectUID uid { get; set; }
        string Name { get; set; }
        System.Xml.XmlDocument AlarmResourceFile { get; set; }
    }
}
