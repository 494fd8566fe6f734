/*
 * Starts asynchronous reads of logged records and returns at once a DataObjectUID that names the
 * read. Each public Read method packs its arguments into a ReadDataParameters, registers a
 * ThreadMap in m_ActiveReads and starts a background thread function. That function picks
 * repositories with DetermineRepositoriesToQuery, asks a per-type log object to build and run the
 * query, and hands results to the caller's BaseSuperDelegate. Cancelling sets CancelThread on the
 * ThreadStop that the running thread shares, and the thread polls it between repositories. Every
 * thread function ends in RemoveFromThreadMapList, which signals a waiting canceller and drops the
 * map entry. Event lists cached under an instance uid are built by the cached count read, paged by
 * the cached events read and extended by UpdateCachedData.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Time;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Holds three repository lists (data logs, event logs, calibration logs), the map of running
    /// reads and the cached event lists. All of them are shared between the caller's thread and
    /// every read thread. Only m_ActiveReads is guarded by a lock. The repository lists are kept
    /// newest-first: AddRepositoryLog inserts at index 0, and DetermineRepositoriesToQuery relies
    /// on that order to walk them by direction.
    /// </summary>
    [Serializable]
    public class ReadData : EverlastingMarshalByRefObject, IReadData
    {
        #region Fields

        public ReadData(eRepositoryType RepType, ITimeProvider itp)
        {
#pragma warning disable 0618 // Just used for backward compatibility
            // The time provider is stored first because every read thread stamps each repository's
            // DTLastRead from it. The date range read also uses it to close the range of a
            // repository that is still open.
            m_TimeProvider = itp;
            RepositoryType = RepType;
            m_ActiveReads = new List<Helper.ThreadMap>();
            m_Repositories = new List<IRepositoryDetails>();
            m_EventRepositories = new List<IRepositoryDetails>();
            m_CalibrationRepositories = new List<IRepositoryDetails>();
            // The cache is keyed by the caller's InstanceUID from the read limits, not by the
            // thread uid. Successive count and page reads from the same view therefore share one
            // entry.
            m_CachedDataItems = new Dictionary<DataObjectUID, CachedData>();
#pragma warning restore 0618
        }

        /// <summary>
        /// Same set-up as the other constructor, then registers one repository. The collections
        /// must exist before AddRepositoryLog runs, which is why they are built first.
        /// </summary>
        public ReadData(IRepositoryDetails repository, ITimeProvider itp, eRepositoryType RepType)
        {
            #pragma warning disable 0618 // Just used for backward compatibility
            m_TimeProvider = itp;
            RepositoryType = RepType;
            m_ActiveReads = new List<Helper.ThreadMap>();
            m_Repositories = new List<IRepositoryDetails>();
            m_EventRepositories = new List<IRepositoryDetails>();
            m_CalibrationRepositories = new List<IRepositoryDetails>();
            m_CachedDataItems = new Dictionary<DataObjectUID, CachedData>();
            #pragma warning restore 0618

            // AddRepositoryLog accepts only data log, events and calibration types and rejects a
            // name already registered for that type. Its false result is dropped here, so a
            // rejected repository leaves the object with empty lists and no error.
            AddRepositoryLog(repository);
        }

        /// <summary>
        /// Empties and releases the cache dictionary when the object is collected.
        /// </summary>
        ~ReadData()
        {
            if (m_CachedDataItems != null)
            {
                m_CachedDataItems.Clear();
                m_CachedDataItems = null;
            }
        }

        /// <summary>
        /// Starts a thread that reports the earliest and latest record times over all registered
        /// data log repositories as one ReceivedFromToDateTimeEventArgs. The uid is created before
        /// anything that can throw, so it comes back non-null even when a later set-up step fails;
        /// that failure is only logged.
        /// </summary>
        public virtual DataObjectUID ReadDateTimeRange(List<DataItemType> DataItemTypes, List<PhysicalObjectUID> Sources, BaseSuperDelegate DataHandler)
        {
            DataObjectUID threaduid = null;
            Thread theThread = null;
            Helper.ThreadStop threadStopObj = null;

            try
            {
                // The uid keys the ThreadMap entry that ReadThreadCancel looks up and that the
                // thread function removes when it ends.
                threaduid = new DataObjectUID();
                threadStopObj = new Helper.ThreadStop();

                // This overload carries only the types and sources. The range thread reads
                // DataItemTypes alone and never needs the limits.
                ReadDataParameters rdp = new ReadDataParameters(threaduid, DataItemTypes, Sources);
                rdp.DataHandler = DataHandler;
                rdp.ThreadStopObj = threadStopObj;

                // Background threads do not keep the process alive, so an unfinished read cannot
                // block shutdown.
                theThread = new Thread(new ParameterizedThreadStart(ReadDateTimeRangeThread));
                theThread.Name = "ReadDateTimeRangeThread";
                theThread.IsBackground = true;

                // The entry is registered before Start. If it were added after, a fast thread
                // could call RemoveFromThreadMapList before the entry existed, which would leave a
                // stale entry behind and one that a cancel could never match.
                Helper.ThreadMap map = new Helper.ThreadMap(threaduid, theThread, threadStopObj);
                AddToThreadMapList(map);

                // The parameters travel as an object and are cast back at the top of the thread
                // function.
                theThread.Start(rdp);
            }
            catch (Exception e)
            {
                // Set-up failures never propagate to the caller; they are logged and the uid is
                // still returned.
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown starting read datetime range thread.", 51229);
            }
            return threaduid;
        }

        /// <summary>
        /// Spawns a thread to count the records of a data type (events with an instance uid are counted from the cached event logs).
        /// </summary>
        public virtual DataObjectUID ReadDataCount(DataItemType dataItemType, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, BaseSuperDelegate DataHandler)
        {
            DataObjectUID threaduid = null;
            Thread theThread = null;
            Helper.ThreadStop threadStopObj = null;

            try
            {
                threaduid = new DataObjectUID();
                threadStopObj = new Helper.ThreadStop();

                // The count thread reads only DataItemTypes[0], so the single type is wrapped into
                // a one-element list.
                List<DataItemType> DataItemTypes = new List<DataItemType>();
                DataItemTypes.Add(dataItemType);

                // The default retrieval method is used because a count returns one number rather
                // than streamed records.
                ReadDataParameters rdp = new ReadDataParameters(threaduid, DataItemTypes, Sources, Parents, Associations, DataLimits, default(eDataRetrievalMethod));
                rdp.DataHandler = DataHandler;
                rdp.ThreadStopObj = threadStopObj;

                // Event counts for a view with an InstanceUID come from the CSV event logs and
                // rebuild that view's cache entry; all other counts run SQL count statements.
                // DataLimits must be non-null here, or the exception is caught and logged and no
                // thread starts.
                if (dataItemType == DataItemType.Event && DataLimits.InstanceUID != null)
                {
                    theThread = new Thread(new ParameterizedThreadStart(ReadCachedEventCountThread));
                    theThread.Name = "ReadCachedEventCountThread";
                }
                else
                {
                    theThread = new Thread(new ParameterizedThreadStart(ReadDataCountThread));
                    theThread.Name = "ReadDataCountThread";
                    // Only the database path attaches offline repositories. The cached path reads
                    // files and does not need attached databases.
                    PrepareReadData(DataLimits);
                }
                theThread.IsBackground = true;

                Helper.ThreadMap map = new Helper.ThreadMap(threaduid, theThread, threadStopObj);
                AddToThreadMapList(map);

                theThread.Start(rdp);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown starting read data count thread.", 51230);
            }
            return threaduid;
        }

        /// <summary>
        /// Spawns a thread to read a set of a single data type (data logs or calibration event logs).
        /// </summary>
        public virtual DataObjectUID ReadDataSet(DataItemType dataItemType, PhysicalObjectUID Source, ReferenceFrameUID Parent, AssociationUID Association, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler)
        {
            DataObjectUID threaduid = null;
            Thread theThread = null;
            Helper.ThreadStop threadStopObj = null;

            try
            {
                threaduid = new DataObjectUID();
                threadStopObj = new Helper.ThreadStop();

                // This single-type overload of ReadDataParameters stores the one type, source,
                // parent and association, presumably as the one-element lists that the thread
                // functions read by index.
                ReadDataParameters rdp = new ReadDataParameters(threaduid, dataItemType, Source, Parent, Association, DataLimits, RetrievalMethod);
                rdp.DataHandler = DataHandler;
                // BufferSize reaches the log object's ReadData, which takes it together with the
                // retrieval method.
                rdp.BufferSize = BufferSize;
                rdp.ThreadStopObj = threadStopObj;

                // eType chooses the source: data log reads query SQL Server tables, and
                // calibration reads parse CSV files. Only the database branch attaches offline
                // repositories first.
                if (DataLimits.eType == eLogType.eDataLog)
                {
                    theThread = new Thread(new ParameterizedThreadStart(ReadDataSetThread));
                    theThread.Name = "ReadDataSetThread";
                    PrepareReadData(DataLimits);
                }
                else if (DataLimits.eType == eLogType.eCalEventLog)
                {
                    // Calibration reads go to the CSV files named after the calibration
                    // repositories' PathName, so nothing is attached here.
                    theThread = new Thread(new ParameterizedThreadStart(ReadCalEventSetThread));
                    theThread.Name = "ReadCalEventSetThread";
                }
                theThread.IsBackground = true;

                Helper.ThreadMap map = new Helper.ThreadMap(threaduid, theThread, threadStopObj);
                AddToThreadMapList(map);

                theThread.Start(rdp);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown starting read dataset thread.", 51231);
            }
            return threaduid;
        }

        /// <summary>
        /// Spawns a thread to read a set of several data types.
        /// </summary>
        public virtual DataObjectUID ReadDataSet(List<DataItemType> DataItemTypes, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler)
        {
            DataObjectUID threaduid = null;
            Thread theThread = null;
            Helper.ThreadStop threadStopObj = null;

            try
            {
                threaduid = new DataObjectUID();
                threadStopObj = new Helper.ThreadStop();

                // Several data types are read in one thread. ReadDataSetExThread fires a separate
                // result per type, tagged with that type.
                ReadDataParameters rdp = new ReadDataParameters(threaduid, DataItemTypes, Sources, Parents, Associations, DataLimits, RetrievalMethod);
                rdp.DataHandler = DataHandler;
                rdp.BufferSize = BufferSize;
                rdp.ThreadStopObj = threadStopObj;

                theThread = new Thread(new ParameterizedThreadStart(ReadDataSetExThread));
                theThread.Name = "ReadDataSetExThread";
                theThread.IsBackground = true;

                Helper.ThreadMap map = new Helper.ThreadMap(threaduid, theThread, threadStopObj);
                AddToThreadMapList(map);
                // PrepareReadData runs on the caller's thread, so this call blocks while offline
                // databases are attached, before the read thread starts.
                PrepareReadData(DataLimits);

                theThread.Start(rdp);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown starting read dataset thread (2).", 51232);
            }
            return threaduid;
        }

        /// <summary>
        /// Spawns a thread to read events (cached, indexed or plain depending on the read data limits).
        /// </summary>
        public virtual DataObjectUID ReadEvents(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler)
        {
            DataObjectUID threaduid = null;
            Thread theThread = null;
            Helper.ThreadStop threadStopObj = null;

            try
            {
                threaduid = new DataObjectUID();
                threadStopObj = new Helper.ThreadStop();

                // This overload carries no data type list; the event thread functions tag their
                // results with enumEvent themselves.
                ReadDataParameters rdp = new ReadDataParameters(threaduid, Sources, Parents, Associations, DataLimits, RetrievalMethod);
                rdp.DataHandler = DataHandler;
                rdp.BufferSize = BufferSize;
                rdp.ThreadStopObj = threadStopObj;

                // There are three paths. A non-negative Index with an InstanceUID pages from the
                // in-memory cache. A non-negative Index alone pages through the databases by
                // skipping Index events. A negative Index does a plain database read. Only the
                // plain path attaches offline repositories up front; the indexed thread attaches
                // them itself as it goes.
                if (DataLimits.Index >= 0 && DataLimits.InstanceUID != null)
                {
                    theThread = new Thread(new ParameterizedThreadStart(ReadCachedEventsThread));
                    // The start time is added to the name so that several event threads running
                    // together can be told apart while debugging.
                    theThread.Name = "ReadCachedEventsThread " + DateTime.Now.ToString();
                    rdp.ThreadHandle = theThread;
                }
                else if (DataLimits.Index >= 0)
                {
                    theThread = new Thread(new ParameterizedThreadStart(ReadIndexedEventsThread));
                    theThread.Name = "ReadIndexedEventsThread " + DateTime.Now.ToString();
                    rdp.ThreadHandle = theThread;
                }
                else
                {
                    // Plain event reads take the same repository loop as the data set read, but
                    // they build the query with EventsLog directly.
                    theThread = new Thread(new ParameterizedThreadStart(ReadEventsThread));
                    theThread.Name = "ReadEventsThread " + DateTime.Now.ToString();
                    PrepareReadData(DataLimits);
                }
                theThread.IsBackground = true;

                Helper.ThreadMap map = new Helper.ThreadMap(threaduid, theThread, threadStopObj);
                AddToThreadMapList(map);

                theThread.Start(rdp);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown starting read events thread.", 51235);
            }
            return threaduid;
        }

        /// <summary>
        /// Spawns a thread to read alarms.
        /// </summary>
        public virtual DataObjectUID ReadAlarms(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<eSeverity> Severities, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler)
        {
            DataObjectUID threaduid = null;
            Thread theThread = null;
            Helper.ThreadStop threadStopObj = null;

            try
            {
                threaduid = new DataObjectUID();
                threadStopObj = new Helper.ThreadStop();

                // Severities go into the same constructor slot that the event overload leaves out.
                // ReadAlarmsThread passes them to AlarmsLog.GenerateSQLStatement.
                ReadDataParameters rdp = new ReadDataParameters(threaduid, Severities, Sources, Parents, Associations, DataLimits, RetrievalMethod);
                rdp.DataHandler = DataHandler;
                rdp.BufferSize = BufferSize;
                rdp.ThreadStopObj = threadStopObj;

                theThread = new Thread(new ParameterizedThreadStart(ReadAlarmsThread));
                theThread.Name = "ReadAlarmsThread";
                theThread.IsBackground = true;

                Helper.ThreadMap map = new Helper.ThreadMap(threaduid, theThread, threadStopObj);
                AddToThreadMapList(map);
                // Offline repositories are attached on the caller's thread before the alarm thread
                // starts.
                PrepareReadData(DataLimits);

                theThread.Start(rdp);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown starting read alarms thread.", 51236);
            }
            return threaduid;
        }

        /// <summary>
        /// Spawns a thread to read alarm state changes.
        /// </summary>
        public virtual DataObjectUID ReadAlarmStateChanges(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler)
        {
            DataObjectUID threaduid = null;
            Thread theThread = null;
            Helper.ThreadStop threadStopObj = null;

            try
            {
                threaduid = new DataObjectUID();
                threadStopObj = new Helper.ThreadStop();

                // The state change read reuses the alarm parameter layout and adds the alarm uid
                // filter below.
                ReadDataParameters rdp = new ReadDataParameters(threaduid, Severities, Sources, Parents, Associations, DataLimits, RetrievalMethod);
                // A null or empty list is passed straight to
                // AlarmStateChangesLog.GenerateSQLStatement, which decides what it means for the
                // query.
                rdp.AlarmUIDs = AlarmUIDs;
                rdp.DataHandler = DataHandler;
                rdp.BufferSize = BufferSize;
                rdp.ThreadStopObj = threadStopObj;

                theThread = new Thread(new ParameterizedThreadStart(ReadAlarmStateChangesThread));
                theThread.Name = "ReadAlarmStateChanges";
                theThread.IsBackground = true;

                Helper.ThreadMap map = new Helper.ThreadMap(threaduid, theThread, threadStopObj);
                AddToThreadMapList(map);
                PrepareReadData(DataLimits);

                theThread.Start(rdp);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown starting read alarm state changes thread.", 51237);
            }
            return threaduid;
        }

        /// <summary>
        /// Spawns a thread to read generic data (stored procedure or XPath queried xml data).
        /// </summary>
        public virtual DataObjectUID ReadGenericData(IReadDataLimits DataLimits, Helper.IGenericData GenData, BaseSuperDelegate DataHandler)
        {
            DataObjectUID threaduid = null;
            Thread theThread = null;
            Helper.ThreadStop threadStopObj = null;

            try
            {
                threaduid = new DataObjectUID();
                threadStopObj = new Helper.ThreadStop();

                // The generic read has no data item type. enumUnknown fills the slot, and the
                // limits are set afterwards because this constructor overload does not take them.
                ReadDataParameters rdp = new ReadDataParameters(threaduid, DataItemType.UnknownDataItemType, default(eDataRetrievalMethod));
                rdp.GenericDataOptions = GenData;
                rdp.DataHandler = DataHandler;
                rdp.ThreadStopObj = threadStopObj;
                // The limits drive repository selection in ReadGenericDataThread, and
                // PrepareReadData below needs them too.
                rdp.DataRetrievalLimits = DataLimits;

                theThread = new Thread(new ParameterizedThreadStart(ReadGenericDataThread));
                theThread.Name = "ReadGenericDataThread";
                theThread.IsBackground = true;

                Helper.ThreadMap map = new Helper.ThreadMap(threaduid, theThread, threadStopObj);
                AddToThreadMapList(map);
                PrepareReadData(DataLimits);

                theThread.Start(rdp);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown starting read data item thread.", 51689);
            }
            return threaduid;
        }

        /// <summary>
        /// Attaches any offline data log repositories that a read with these limits will query.
        /// </summary>
        /// <param name="datalimits"></param>
        private void PrepareReadData(IReadDataLimits datalimits)
        {
            // Passes true for bIgnoreOnline, so every data log repository whose time span fits the
            // limits is chosen whether or not it is online. Offline ones are exactly the ones that
            // need attaching.
            List<IRepositoryDetails> reposToQuery = DetermineRepositoriesToQuery(datalimits, eLogType.eDataLog, true);
            RepositoryAdmin repadmin = new RepositoryAdmin(RepositoryType);

            foreach (IRepositoryDetails repository in reposToQuery)
            {
                // The outcome is stored on the repository. The thread functions make the same
                // check, so a repository attached successfully here is not attached again when the
                // thread reaches it.
                if (!repository.Online && !repository.AttachedForRead)
                    repository.AttachedForRead = repadmin.AttachRepository(repository);
            }
        }

        // Thread function
        private void ReadDateTimeRangeThread(object rdpobj)
        {
            // A null cast result returns at once. No uid is available then, so no map entry can be
            // removed.
            ReadDataParameters rdp = (ReadDataParameters)rdpobj;
            if (rdp == null)
                return;

            // Everything sits inside this try, so the removal after the catch always runs. The map
            // entry is dropped and any waiting canceller is signalled even when the read throws.
            try
            {
                BaseSuperDelegate DataHandler = rdp.DataHandler;
                List<DataItemType> DITs = rdp.DataItemTypes;
                Helper.ThreadStop threadStopObj = rdp.ThreadStopObj;

                // The accumulators start inverted, with from at MaxValue and to at MinValue, so
                // the first real span replaces both. Each repository's span then widens them: A
                // spanning 10:00 to 11:00 and B spanning 09:30 to 10:30 give 09:30 to 11:00. A
                // repository that was never opened keeps the inverted pair and changes nothing.
                CommonTime fromdatetime = CommonTime.MaxValue;
                CommonTime todatetime = CommonTime.MinValue;

                RepositoryAdmin repadmin = new RepositoryAdmin(RepositoryType);
                    // The RepositoryType parameter does not need to be passed in here as it's not used by the function below, but have it set for good practice.  Defaulting to standard repositories type at the moment.

                if (!threadStopObj.CancelThread && m_LogData != null)
                {
                    // The ad hoc update on the writer runs only when a WriteData was supplied
                    // through LogData.
                    m_LogData.AdhocBatchDatabaseUpdate(true, null);
                }

                if (!threadStopObj.CancelThread)
                {
                    // This walks every registered data log repository directly, not through
                    // DetermineRepositoriesToQuery. Online state and time limits play no part in
                    // the range.
                    foreach (IRepositoryDetails repository in m_Repositories)
                    {
                        if (threadStopObj.CancelThread)
                            break;

                        // The span is chosen by how many types were asked for. With no type list
                        // it comes from the repository's open and close times without a query. An
                        // empty list queries the whole database, but only for a repository that is
                        // still open. One type queries that type's table, and several types query
                        // a comma-joined table list.
                        CommonTime fromdt = CommonTime.MaxValue;
                        CommonTime todt = CommonTime.MinValue;

                        // If there are no data types set, we'll do a general query.
                        if (DITs == null)
                        {
                            if (repository != null && repository.DTOpened != CommonTime.MinValue)
                            {
                                fromdt = repository.DTOpened;
                                if (repository.DTClosed == CommonTime.MinValue)
                                {
                                    // For an open repository the end of its span is the current
                                    // approximate time. Without a time provider the end stays
                                    // MinValue, so that repository adds nothing to the latest
                                    // time.
                                    if (m_TimeProvider != null)
                                        todt = m_TimeProvider.GetApproximateCommonTime();
                                    else
                                        todt = CommonTime.MinValue;
                                }
                                else
                                {
                                    todt = repository.DTClosed;
                                }
                            }
                        }
                        else if (DITs != null && DITs.Count == 0)
                        {
                            // The empty list case sets from to DTOpened first. If the stored
                            // procedure fails before assigning, that value stays and to stays
                            // MinValue.
                            if (repository != null && repository.DTOpened != CommonTime.MinValue)
                            {
                                fromdt = repository.DTOpened;
                                if (repository.DTClosed == CommonTime.MinValue)
                                {
                                    // Only a repository with no close time is queried; a closed
                                    // one reports its open and close times.
                                    try
                                    {
                                        // get the min max record time
                                        GetDatabaseMinMaxRecordTime(repository, ref fromdt, ref todt);
                                    }
                                    catch (Exception x)
                                    {
                                        WindowsEvent.Log(x, "[LOG]:[RD] Unexpected exception thrown getting database min max record time.", 51239);
                                    }
                                }
                                else
                                {
                                    todt = repository.DTClosed;
                                }
                            }
                        }
                        else if (DITs != null && DITs.Count == 1)
                        {
                            if (repository != null && repository.DTOpened != CommonTime.MinValue)
                            {
                                // A single type is queried whether or not the repository is
                                // closed. GetTableName maps the type to its table by enum value,
                                // and an unmapped type yields an empty table name.
                                try
                                {
                                    // determine which table we need to check
                                    string tablename = GetTableName(DITs, 0);
                                    
                                    // get the min max record time
                                    GetTableMinMaxRecordTime(repository, tablename, ref fromdt, ref todt);
                                }
                                catch (Exception x)
                                {
                                    WindowsEvent.Log(x, "[LOG]:[RD] Unexpected exception thrown getting data type min max record time.", 51240);
                                }
                            }
                        }
                        else
                        {
                            if (repository != null && repository.DTOpened != CommonTime.MinValue)
                            {
                                // Several types are joined by GetTableName with index -1 into
                                // "A,B," and sent with a comma delimiter to the tables procedure.
                                try
                                {
                                    // determine which table we need to check
                                    string tablenames = GetTableName(DITs, -1);

                                    // get the min max record time
                                    GetTablesMinMaxRecordTime(repository, tablenames, ref fromdt, ref todt);
                                }
                                catch (Exception x)
                                {
                                    WindowsEvent.Log(x, "[LOG]:[RD] Unexpected exception thrown getting datatypes min max record time.", 51241);
                                }
                            }
                        }

                        // find the minimum 'from' datetime
                        if (fromdt < fromdatetime)
                            fromdatetime = fromdt;

                        // find the maximum 'to' datetime
                        if (todt > todatetime)
                            todatetime = todt;
                    }

                    // set default values (for when there are no logs recorded)
                    if (fromdatetime == CommonTime.MaxValue && todatetime == CommonTime.MinValue)
                    {
                        // When no repository moved the accumulators, both ends are reported as
                        // MinValue, which tells the handler there are no records.
                        fromdatetime = CommonTime.MinValue;
                        todatetime = CommonTime.MinValue;
                    }

                    // fire event - returning the min max datetimes
                    if (!threadStopObj.CancelThread)
                    {
                        // The handler is called directly with a one-element list, not through a
                        // SuperDelegate as the other reads do, and only if no cancel arrived.
                        DataHandler(this, new List<EventArgs>() { new ReceivedFromToDateTimeEventArgs(fromdatetime, todatetime) });
                    }

                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown getting datatypes min max record time.", 51747);
            }

            // unregister this thread from the map
            RemoveFromThreadMapList(rdp.ThreadUID);
        }

        // Thread function
        private void ReadDataCountThread(object rdpobj)
        {
            // Counts records of DataItemTypes[0] across the selected repositories and fires one
            // total.
            ReadDataParameters rdp = (ReadDataParameters)rdpobj;
            if (rdp == null)
                return;

            try
            {
                BaseSuperDelegate DataHandler = rdp.DataHandler;
                Helper.ThreadStop threadStopObj = rdp.ThreadStopObj;

                List<DataItemType> DataItemTypes = rdp.DataItemTypes;
                List<PhysicalObjectUID> Sources = rdp.Sources;
                List<ReferenceFrameUID> Parents = rdp.Parents;
                List<AssociationUID> Associations = rdp.Associations;
                IReadDataLimits DataRetrievalLimits = rdp.DataRetrievalLimits;

                if (!threadStopObj.CancelThread && m_LogData != null)
                {
                    // Runs the writer's ad hoc update before counting, like the other database
                    // reads.
                    m_LogData.AdhocBatchDatabaseUpdate(true, null);
                }

                if (!threadStopObj.CancelThread)
                {
                    // The selection ignores online state, the same as PrepareReadData, so offline
                    // repositories within the limits are counted once attached.
                    List<IRepositoryDetails> reposToQuery = DetermineRepositoriesToQuery(DataRetrievalLimits, eLogType.eDataLog, true);
                    // nCount only detects the last repository. The total is fired once after the
                    // loop, and only when that last repository was reached or the list was empty.
                    int nCount = 0;
                    bool bLastRepo = false;
                    int nTotalCount = 0;

                    RepositoryAdmin repadmin = new RepositoryAdmin(RepositoryType);
                        // The RepositoryType parameter does not need to be passed in here as it's not used by the function below, but have it set for good practice.  Defaulting to standard repositories type at the moment.

                    foreach (IRepositoryDetails repository in reposToQuery)
                    {
                        // A cancel breaks out before the last repository, so bLastRepo stays false
                        // and no total is fired.
                        if (threadStopObj.CancelThread)
                            break;

                        nCount++;

                        if (nCount == reposToQuery.Count)
                            bLastRepo = true;

                        // The attach is attempted here as well, for repositories that were added
                        // or went offline after PrepareReadData ran.
                        if (!repository.Online && !repository.AttachedForRead && repadmin != null)
                            repository.AttachedForRead = repadmin.AttachRepository(repository);

                        // A repository that RepositoryExists rejects is skipped but still counts
                        // toward bLastRepo and still gets DTLastRead.
                        if (repadmin != null && repadmin.RepositoryExists(repository))
                        {
                            // Find the dataitemlog object (pass a repository helper... repository.cs is the helper that contains services, database name, database version etc.)
                            DataItemLog datalog = GetDataItemLog(DataItemTypes[0], repository, DataHandler);

                            // Call the log from ReadData
                            if (datalog != null)
                            {
                                // Have Read Data Count function in the log call  count and return - if not matted report error
                                string sqlstatement = datalog.GenerateCountSQLStatement(Sources, Parents, Associations, DataRetrievalLimits);

                                try
                                {
                                    // A failing repository is logged and contributes nothing, so
                                    // the fired total is then the sum of the repositories that
                                    // succeeded.
                                    int nCountTemp = datalog.ReadDataCount(sqlstatement);
                                    nTotalCount += nCountTemp;
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading data count.", 51242);
                                }
                            }
                        }

                        // Update the time we last read from this repository.
                        repository.DTLastRead = m_TimeProvider.GetApproximateCommonTime();
                    }

                    // An empty repository list still fires a count of zero so the caller stops
                    // waiting.
                    if (bLastRepo || reposToQuery.Count == 0)
                    {
                        // The SuperDelegate is built per fire, subscribed to the caller's handler
                        // and fired once with the count constructor of
                        // ReceivedLoggerDataEventArgs.
                        SuperDelegate SD = new SuperDelegate("RxDataHandler");
                        if (SD != null && !threadStopObj.CancelThread)
                        {
                            SD.SubscribeTo(DataHandler);
                            List<IDataItem> lstdataitems = new List<IDataItem>();
                            SD.Fire(this, new ReceivedLoggerDataEventArgs(nTotalCount, DataItemTypes, true));       // bLastRecord is set to true here as this function target (the function raising this event) does not use this..only the reading data set function does.                            
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown getting data count.", 51749);
            }

            // unregister this thread from the map
            RemoveFromThreadMapList(rdp.ThreadUID);
        }

        // Thread function
        private void ReadCachedEventCountThread(object rdpobj)
        {
            // Counts events for a cached view by parsing the CSV event logs, then stores the
            // parsed items as that view's cache entry for ReadCachedEventsThread to page through.
            ReadDataParameters rdp = (ReadDataParameters)rdpobj;
            if (rdp == null)
                return;

            try
            {
                BaseSuperDelegate DataHandler = rdp.DataHandler;
                Helper.ThreadStop threadStopObj = rdp.ThreadStopObj;

                List<DataItemType> DataItemTypes = rdp.DataItemTypes;
                List<PhysicalObjectUID> Sources = rdp.Sources;
                List<ReferenceFrameUID> Parents = rdp.Parents;
                List<AssociationUID> Associations = rdp.Associations;
                IReadDataLimits DataRetrievalLimits = rdp.DataRetrievalLimits;

                // Equal non-MinValue From and To mark a poll: the cache entry is dropped and zero
                // is reported. Any other limits rebuild the entry from the files. For example,
                // From and To both at 10:00 is a poll, while From at MinValue rebuilds.
                if (!threadStopObj.CancelThread)
                {
                    // Start the read-cached-event-count thread's stopwatch.
                    System.Diagnostics.Stopwatch cacheOperationStopwatch = new System.Diagnostics.Stopwatch();
                    // The stopwatch is started and stopped around the cache operation; its elapsed
                    // time is not read in this method.
                    cacheOperationStopwatch.Restart();

                    // Check to see if the cached data can simply be removed.  We do this on subsequent GUI polls to see if the cached data is being updated with new data.
                    if (DataRetrievalLimits.From != CommonTime.MinValue && DataRetrievalLimits.From == DataRetrievalLimits.To)
                    {
                        // Clear out this cached data instance.
                        m_CachedDataItems.Remove(DataRetrievalLimits.InstanceUID);

                        // Raise an event to indicate there were no new events.
                        SuperDelegate SD = new SuperDelegate("RxDataHandler");
                        // The poll branch fires a count of zero, and the caller is expected to
                        // start a fresh count to rebuild the entry.
                        if (SD != null && !threadStopObj.CancelThread)
                        {
                            SD.SubscribeTo(DataHandler);
                            List<IDataItem> lstdataitems = new List<IDataItem>();
                            SD.Fire(this, new ReceivedLoggerDataEventArgs(0, DataItemTypes, true));       // bLastRecord is set to true here as this function target (the function raising this event) does not use this..only the reading data set function does.                            
                        }
                    }

                    // Otherwise if the cached data should be rebuilt, continue executing this thread's logic.
                    else
                    {
                        // The list receives every parsed event from every selected file in read
                        // order. The same list becomes the cache entry, and its count is the
                        // number fired.
                        List<ILoggerDataItem> lstdataitems = new List<ILoggerDataItem>();

                        // Normalise the 'like' to upper case.
                        string normalisedlike = DataRetrievalLimits.Like.ToUpper();

                        // Read each event from the logs.
                        if (!threadStopObj.CancelThread)
                        {
                            // Obtain a reference frame.
                            IReadDataLimits evendatalimits = new ReadDataLimits(DataRetrievalLimits as ReadDataLimits);
                            // A copy of the limits is made so that forcing ascending order here
                            // leaves the caller's limits untouched; the caller's limits object is
                            // the one stored with the cache entry.
                            evendatalimits.Direction = eDirection.Ascending;       // Set this to ascending so that we count/read events in the same order we add them into the cached data.

                            // Determine the repositories to query
                            List<IRepositoryDetails> reposToQuery = DetermineRepositoriesToQuery(evendatalimits, eLogType.eEventLog);
                            // Event repositories are selected without bIgnoreOnline, so only
                            // online ones are read unless FullLoad is set. Ascending order walks
                            // the list from its end, because the newest repository sits at index
                            // 0, so files are read oldest first.
                            int nCount = 0;
                            bool bLastRepo = false;

                            // collect together the events (in a cached object)
                            // Open a reader on the .csv file for this event repository (for cached event reading we read all events from the start of the MRU log)
                            FileStream fs = null;
                            // One stream pair is reused across files. It is closed before the next
                            // file is opened and again after the loop, including after an
                            // exception.
                            StreamReader sr = null;
                            try
                            {
                                // Read this data from the csv log files.
                                foreach (IRepositoryDetails evrepo in reposToQuery)
                                {
                                    // DetermineRepositoriesToQuery never adds a null entry, so
                                    // this skip does not occur for lists built by it.
                                    if (evrepo == null)
                                        continue;

                                    // The event log file path is the repository's PathName with
                                    // ".csv" appended.
                                    string strCSVFilename = evrepo.PathName + ".csv";
                                    if (File.Exists(strCSVFilename))
                                    {
                                        // Open or reopen the csv filestream and streamreader.
                                        try
                                        {
                                            // The previous file's stream and reader are closed
                                            // before the next file is opened, so only one file
                                            // handle is held at a time.
                                            if (fs != null)
                                            {
                                                fs.Close();
                                                fs = null;
                                            }
                                            if (sr != null)
                                            {
                                                sr.Close();
                                                sr = null;
                                            }

                                            // FileMode.Open throws if the file vanished after the
                                            // File.Exists check; that lands in the FileNotFound
                                            // branch and leaves sr null, so the file is skipped.
                                            fs = new FileStream(strCSVFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);        // Share mode set as read/write is important.  The Observation logger may be writing simultaneous to us reading here.
                                            if (fs != null)
                                                sr = new StreamReader(fs);
                                        }
                                        catch (FileNotFoundException fe)
                                        {
                                            WindowsEvent.Log(fe, "[LOG]:[RD] Unexpected exception thrown opening csv event log file '" + strCSVFilename + "' - FileNotFound.", 51243);
                                        }
                                        catch (Exception e)
                                        {
                                            WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown opening csv event log file '" + strCSVFilename + "'.", 51244);
                                        }

                                        // Read from this .csv file.
                                        try
                                        {
                                            // A failed open leaves sr null and no lines are read,
                                            // but the repository still counts toward bLastRepo.
                                            if (sr != null)
                                            {
                                                string strRecord = string.Empty;
                                                // Reads line by line until ReadLine returns null at
                                                // end of file, so lines the writer appends while the
                                                // loop runs are read too.
                                                for (;;)
                                                {
                                                    // Read an entire record from the log file
                                                    strRecord = sr.ReadLine();
                                                    // Null means end of stream; the loop then moves on
                                                    // to the next repository.
                                                    if (strRecord == null)
                                                        break;

                                                    // Strip leading and trailing whitespace.
                                                    strRecord = strRecord.Trim();
                                                    // Blank lines are skipped after trimming, so
                                                    // trailing newlines in a file being written do not
                                                    // reach the parser.
                                                    if (string.IsNullOrEmpty(strRecord))
                                                        continue;

                                                    // Convert the log line to an event class.
                                                    ILoggerDataItem ldi = EventsLog.TryParse_PartialRecordLogString(strRecord, evendatalimits);
                                                    // The parser takes the ascending copy of the limits.
                                                    // A null result drops that line from both the count
                                                    // and the cache.
                                                    if (ldi == null)
                                                        continue;

                                                    // Add this data item to our result set.
                                                    lstdataitems.Add(ldi);
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading events from file '" + strCSVFilename + "'.", 51748);
                                        }
                                    }

                                    // The repository is counted once its file has been handled,
                                    // whether the file existed, opened or parsed.
                                    nCount++;

                                    if (nCount == reposToQuery.Count)
                                        bLastRepo = true;

                                    // Update the time we last read from this repository.
                                    evrepo.DTLastRead = m_TimeProvider.GetApproximateCommonTime();
                                }
                            }
                            catch (Exception e)
                            {
                                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading cached event in foreach statement.", 51748);
                            }

                            // The last stream is closed here because the loop closes only the
                            // previous one when it moves to the next file.
                            if (fs != null)
                            {
                                fs.Close();
                                fs = null;
                            }
                            if (sr != null)
                            {
                                sr.Close();
                                sr = null;
                            }

                            // The count fires when the last repository was reached or none were
                            // selected. A cancel mid-loop leaves bLastRepo false and fires
                            // nothing.
                            if (bLastRepo || reposToQuery.Count == 0)
                            {
                                SuperDelegate SD = new SuperDelegate("RxDataHandler");
                                if (SD != null && !threadStopObj.CancelThread)
                                {
                                    SD.SubscribeTo(DataHandler);
                                    // The count is the number of parsed items, which is also the
                                    // size of the cache entry stored below.
                                    SD.Fire(this, new ReceivedLoggerDataEventArgs(lstdataitems.Count, DataItemTypes, true));       // bLastRecord is set to true here as this function target (the function raising this event) does not use this..only the reading data set function does.                            
                                }
                            }
                        }

                        // clear out this cached data instance.
                        m_CachedDataItems.Remove(DataRetrievalLimits.InstanceUID);

                        // Re-populate this cached data instance with our latest cached events list.
                        IEvent dummyEvent = new Event(null, null, null, eEventType.Debug, "", false);
                        // Any old entry is removed before adding, because Dictionary.Add throws on
                        // an existing key. The new entry holds the ascending item list and the
                        // caller's original limits, and is stored even after a cancel. The dummy
                        // Event with empty text is handed to CachedData with them.
                        m_CachedDataItems.Add(DataRetrievalLimits.InstanceUID, new CachedData(dummyEvent, (ReadDataLimits)DataRetrievalLimits, lstdataitems, true));
                    }

                    // Stop the read-cached-event-count thread's stopwatch.
                    cacheOperationStopwatch.Stop();
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading cached event count.", 51748);
            }

            // unregister this thread from the map
            RemoveFromThreadMapList(rdp.ThreadUID);
        }

        // Thread function
        private void ReadDataSetThread(object rdpobj)
        {
            // Reads one data type from each selected database in turn, accumulating results
            // through the log object's ReadData, and enforces TopN across repositories.
            ReadDataParameters rdp = (ReadDataParameters)rdpobj;
            if (rdp == null)
                return;

            try
            {
                BaseSuperDelegate DataHandler = rdp.DataHandler;
                Helper.ThreadStop threadStopObj = rdp.ThreadStopObj;

                List<DataItemType> DataItemTypes = rdp.DataItemTypes;
                List<PhysicalObjectUID> Sources = rdp.Sources;
                List<ReferenceFrameUID> Parents = rdp.Parents;
                List<AssociationUID> Associations = rdp.Associations;
                IReadDataLimits DataRetrievalLimits = rdp.DataRetrievalLimits;
                eDataRetrievalMethod RetrievalMethod = rdp.RetrievalMethod;
                int BufferSize = rdp.BufferSize;
                // When specific fields are requested, ReadData is told to include a header meta
                // record.
                bool bHeaderMetaRecord = (DataRetrievalLimits.Fields != null);

                if (!threadStopObj.CancelThread && m_LogData != null)
                {
                    m_LogData.AdhocBatchDatabaseUpdate(true, null);
                }

                if (!threadStopObj.CancelThread)
                {
                    // The selection ignores online state; each offline repository is attached
                    // inside the loop if PrepareReadData did not already do it.
                    List<IRepositoryDetails> reposToQuery = DetermineRepositoriesToQuery(DataRetrievalLimits, eLogType.eDataLog, true);
                    int nCount = 0;
                    bool bLastRepo = false;
                    // Set when the TopN budget runs out before the last repository, so the
                    // leftover batch is fired after the loop.
                    bool bTopNFinished = false;

                    RepositoryAdmin repadmin = new RepositoryAdmin(RepositoryType);
                        // The RepositoryType parameter does not need to be passed in here as it's not used by the function below, but have it set for good practice.  Defaulting to standard repositories type at the moment.

                    bool bTopNSet = false;
                    // TopN is treated as a budget that the loop spends. It is stored back into the
                    // caller's limits object, so the caller sees the reduced value afterwards.
                    if (DataRetrievalLimits != null && DataRetrievalLimits.TopN > 0)
                        bTopNSet = true;

                    // One list is passed by ref to every repository's ReadData, so items can carry
                    // over between repositories until ReadData hands them on.
                    List<ILoggerDataItem> lstldis = null;
                    // The offset passed to GenerateSQLStatement grows by each visited repository's
                    // EventsCount statistic, even for a repository that was skipped. After
                    // repositories holding 500 and 300 records the third gets an offset of 800.
                    int nNumEventsRead = 0;

                    // Each repository is visited in the order DetermineRepositoriesToQuery
                    // returned, which follows the direction in the limits.
                    foreach (IRepositoryDetails repository in reposToQuery)
                    {
                        if (threadStopObj.CancelThread)
                            break;

                        nCount++;

                        if (nCount == reposToQuery.Count)
                            bLastRepo = true;

                        if (!repository.Online && !repository.AttachedForRead && repadmin != null)
                            repository.AttachedForRead = repadmin.AttachRepository(repository);

                        // Before building the query, the repository's schema version is copied
                        // into the shared limits, so both query generation and reading use that
                        // repository's layout.
                        if (repadmin != null && repadmin.RepositoryExists(repository))
                        {
                            // Supply the schema version of this repository to the data retrieval limits.  Let this schema version be used when we generate our SQL query and when we read our data.
                            if (DataRetrievalLimits != null && repository != null && repository.Version != null)
                                DataRetrievalLimits.SchemaVersion = repository.Version.SchemaVersion;
                            
                            // Find the dataitemlog object (pass a repository helper... repository.cs is the helper that contains services, database name, database version etc.)
                            DataItemLog datalog = GetDataItemLog(DataItemTypes[0], repository, DataHandler);

                            // Call the log from ReadData
                            if (datalog != null)
                            {
                                // Have Read Data set function in the log call generate sql statement - if not matted report error
                                string sqlstatement = datalog.GenerateSQLStatement(Sources, Parents, Associations, DataRetrievalLimits, nNumEventsRead);
                                
                                // TopN trace: with TopN 100, a first repository returning 60
                                // leaves 40, and a second returning 40 leaves 0. The third
                                // repository then breaks before ReadData with bTopNFinished set.
                                // The statement was already generated, but it is never run.
                                try
                                {
                                    // Perform topN early exit check.
                                    if (bTopNSet && DataRetrievalLimits.TopN <= 0)
                                    {
                                        bTopNFinished = true;
                                        break;
                                    }

                                    // Have Read Data Count function in the log call the sql  (function what calls the sql counts bytes and returns - if not matted report error)
                                    int nNumEventsReadInThisRepository = datalog.ReadData(sqlstatement, RetrievalMethod, BufferSize, bLastRepo, bHeaderMetaRecord, ref lstldis);

                                    // Calculate the total number of events read so far.
                                    if (bTopNSet && DataRetrievalLimits.TopN > 0)
                                    {
                                        // The budget drops by exactly what this repository
                                        // returned; a failing read subtracts nothing.
                                        DataRetrievalLimits.TopN = DataRetrievalLimits.TopN - nNumEventsReadInThisRepository;
                                    }
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading data set.", 51245);
                                }
                            }
                        }

                        // Update the count of pre-existing number of events read in previous repositories (i.e. {W-1} in the {W-1}:{W-2}:{W-3}:...{W}
                        if (repository.Statistics != null)
                            nNumEventsRead += (int)repository.Statistics.EventsCount;

                        // Update the time we last read from this repository.
                        repository.DTLastRead = m_TimeProvider.GetApproximateCommonTime();
                    }

                    // If this is a Top-N query, then we need to check for an early exit out of the topN query.  The early exit would mean we haven't set the lastrepo flag, 
                    // therefore for this function we need to raise the event here so that the "lastrepo" event actually gets told about and the gui will stop listening.
                    //
                    //if we go right through the repositories, and strings are left over, then there haven't been enough events read to satisfy the BulkLoadThreshold requirement
                    //i.e. we just loaded all the data.
                    if (bTopNSet && !bLastRepo || (bTopNFinished && lstldis != null && lstldis.Count > 0))
                    {
                        // Pass the last lot of events (not enough for the specified topN) so that we can return them to the gui.
                        if (lstldis != null && lstldis.Count > 0)
                        {
                            // Precedence makes the condition "TopN set and the last repository not
                            // reached" or "finished early with items left". Leftover items are
                            // fired tagged as the last record, so the caller stops waiting even
                            // though the loop ended early.
                            SuperDelegate SD = new SuperDelegate("RxDataHandler");
                            if (SD != null && !threadStopObj.CancelThread)
                            {
                                SD.SubscribeTo(DataHandler);                                                    
                                SD.Fire(this, new ReceivedLoggerDataEventArgs(lstldis, DataItemTypes, true));       // bLastRecord is set to true here as this function target (the firing of SD) hasn't happened because we've jumped out of topN early.  Although we're not exactly finished, we don't care.
                            }
                        }
                    }

                    // Otherwise if we've finished looping all repositories, we need to raise the event here so the gui stops wait icon gets shut off etc...
                    if (reposToQuery == null || (reposToQuery != null && reposToQuery.Count == 0))
                    {
                        // We didn't get to the 'bLastRepo' at the end of the loop, because there were no repositories.  We will raise an event here so that the gui can stop waiting.
                        SuperDelegate SD = new SuperDelegate("RxDataHandler");
                        // With no repository selected, an empty result marked as last is fired so
                        // the caller is not left waiting.
                        if (SD != null && !threadStopObj.CancelThread)
                        {
                            SD.SubscribeTo(DataHandler);
                            List<ILoggerDataItem> lstdataitems = new List<ILoggerDataItem>();
                            SD.Fire(this, new ReceivedLoggerDataEventArgs(lstdataitems, DataItemTypes, true));     // bLastRecord is set to true here as this function target (the firing of SD) will never happen because there were no repositories - we have a null read set to return to the GUI.
                        }
                    }

                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading data set.", 51749);
            }

            // unregister this thread from the map
            RemoveFromThreadMapList(rdp.ThreadUID);
        }

        // Thread function
        private void ReadDataSetExThread(object rdpobj)
        {
            // Reads several data types one after another, each through every selected repository,
            // and fires one result per type when TopN is set.
            ReadDataParameters rdp = (ReadDataParameters)rdpobj;
            if (rdp == null)
                return;

            try
            {
                BaseSuperDelegate DataHandler = rdp.DataHandler;
                Helper.ThreadStop threadStopObj = rdp.ThreadStopObj;

                List<DataItemType> DataItemTypes = rdp.DataItemTypes;
                List<PhysicalObjectUID> Sources = rdp.Sources;
                List<ReferenceFrameUID> Parents = rdp.Parents;
                List<AssociationUID> Associations = rdp.Associations;
                IReadDataLimits DataRetrievalLimits = rdp.DataRetrievalLimits;
                eDataRetrievalMethod RetrievalMethod = rdp.RetrievalMethod;
                int BufferSize = rdp.BufferSize;
                // Fields decide whether ReadData includes a header meta record, the same as in the
                // single-type read.
                bool bHeaderMetaRecord = (DataRetrievalLimits.Fields != null);

                // Properly support reading the 'Top N' out of multiple data types
                bool bLimitTopNDataItems = false;
                // The original TopN is kept because the loop spends the budget in the shared
                // limits. It is restored before each type, so every type gets up to the full
                // count. For example, TopN 50 with two types allows up to 50 of each.
                int LimitTopNDataItemsTo = 0;
                if (DataRetrievalLimits != null && DataRetrievalLimits.TopN > 0)
                {
                    LimitTopNDataItemsTo = DataRetrievalLimits.TopN;
                    bLimitTopNDataItems = true;
                }

                if (!threadStopObj.CancelThread && m_LogData != null)
                {
                    m_LogData.AdhocBatchDatabaseUpdate(true, null);
                }

                if (!threadStopObj.CancelThread)
                {
                    // Repositories are chosen once for all types, from the same limits, ignoring
                    // online state.
                    List<IRepositoryDetails> reposToQuery = DetermineRepositoriesToQuery(DataRetrievalLimits, eLogType.eDataLog, true);

                    // Loop through each data type
                    for (int dtCnt = 0; dtCnt < DataItemTypes.Count; dtCnt++)
                    {
                        // Loop through each repository that has data matching the DateTime range of the read
                        if (threadStopObj.CancelThread)
                            break;

                        // nCount and bLastRepo restart for each type, so each type's final
                        // repository is flagged as last to its own ReadData.
                        DataItemType dataItemType = DataItemTypes[dtCnt];
                        int nCount = 0;
                        bool bLastRepo = false;

                        // The RepositoryAdmin is made once per type; it decides attachment and
                        // existence for every repository of that type.
                        RepositoryAdmin repadmin = new RepositoryAdmin(RepositoryType);
                            // The RepositoryType parameter does not need to be passed in here as it's not used by the function below, but have it set for good practice.  Defaulting to standard repositories type at the moment.

                        if (bLimitTopNDataItems == true)
                            DataRetrievalLimits.TopN = LimitTopNDataItemsTo;

                        // The carry-over list and the offset restart for each type, so items of
                        // different types never share one batch. The offset is never advanced
                        // inside this method.
                        List<ILoggerDataItem> lstldis = null;
                        int nNumEventsRead = 0;

                        // The walk repeats the single-type loop for each type; the schema version
                        // is again copied into the shared limits per repository.
                        foreach (IRepositoryDetails repository in reposToQuery)
                        {
                            if (threadStopObj.CancelThread)
                                break;

                            // The TopN early exit inside the try breaks this repository loop,
                            // which ends the current type only; the next type then restores the
                            // budget.
                            nCount++;
                            if (nCount == reposToQuery.Count)
                                bLastRepo = true;

                            if (!repository.Online && !repository.AttachedForRead && repadmin != null)
                                repository.AttachedForRead = repadmin.AttachRepository(repository);

                            if (repadmin != null && repadmin.RepositoryExists(repository))
                            {
                                // Supply the schema version of this repository to the data retrieval limits.  Let this schema version be used when we generate our SQL query and when we read our data.
                                if (DataRetrievalLimits != null && repository != null && repository.Version != null)
                                    DataRetrievalLimits.SchemaVersion = repository.Version.SchemaVersion;

                                // Find the dataitemlog object (pass a repository helper... repository.cs is the helper that contains services, database name, database version etc.)
                                DataItemLog datalog = GetDataItemLog(dataItemType, repository, DataHandler);

                                // Call the log from ReadData
                                if (datalog != null)
                                {
                                    // Have Read Data set function in the log call generate sql statement - if not matted report error
                                    string sqlstatement = datalog.GenerateSQLStatement(Sources, Parents, Associations, DataRetrievalLimits, nNumEventsRead);

                                    // Have Read Data Count function in the log call the sql  (function what calls the sql counts bytes and returns - if not matted report error)
                                    try
                                    {
                                        // Perform early exit if we've read enough events.
                                        if (bLimitTopNDataItems == true && DataRetrievalLimits.TopN <= 0)
                                            break;

                                        // Continue reading events (not the topN'th event)
                                        int nNumEventsReadInThisRepository = datalog.ReadData(sqlstatement, RetrievalMethod, BufferSize, bLastRepo, bHeaderMetaRecord, ref lstldis);

                                        // Calculate the total number of events read so far.
                                        if (bLimitTopNDataItems == true && DataRetrievalLimits.TopN > 0)
                                            DataRetrievalLimits.TopN = DataRetrievalLimits.TopN - nNumEventsReadInThisRepository;
                                    }
                                    catch (Exception e)
                                    {
                                        WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading data set (2).", 51246);
                                    }
                                }
                            }

                            // Update the time we last read from this repository.
                            repository.DTLastRead = m_TimeProvider.GetApproximateCommonTime();
                        }

                        // Fire an event with the data items read for this data type
                        if (bLimitTopNDataItems == true)
                        {
                            // Fire an event if there are events read (at the end of the last repository)
                            if (bLastRepo || (lstldis != null && lstldis.Count > 0))
                            {
                                // With TopN set, the type's results are fired once after its
                                // repositories. Without TopN this thread raises no event per type
                                // and leaves delivery to the log object's ReadData calls.
                                SuperDelegate SD = new SuperDelegate("RxDataHandler");
                                if (SD != null && !threadStopObj.CancelThread)
                                {
                                    SD.SubscribeTo(DataHandler);

                                    if (lstldis != null && lstldis.Count > 0)
                                    {
                                        // If this is the last data type we're sending back to the GUI, then be sure to tell the GUI.
                                        bool bLastDataItems = false;
                                        // The last-record flag is true only for the final type, so
                                        // the caller keeps listening until every type has been
                                        // sent. Two types fire false and then true.
                                        if (dtCnt + 1 == DataItemTypes.Count)
                                            bLastDataItems = true;

                                        // update the stack of items used to identify the data items being sent back to the gui.
                                        List<DataItemType> dataItemTypes = new List<DataItemType>();
                                        // Each batch is tagged with its own single type rather
                                        // than the whole request list, so the caller can tell the
                                        // batches apart.
                                        dataItemTypes.Add(dataItemType);
                                        // Send back the next few records.
                                        SD.Fire(this, new ReceivedLoggerDataEventArgs(lstldis, dataItemTypes, bLastDataItems));
                                    }
                                }
                            }
                        }
                    }

                    // Otherwise if we've finished looping all repositories, we need to raise the event here so the gui stops wait icon gets shut off etc...
                    if (reposToQuery == null || (reposToQuery != null && reposToQuery.Count == 0))
                    {
                        // We didn't get to the 'bLastRepo' at the end of the loop, because there were no repositories.  We will raise an event here so that the gui can stop waiting.
                        SuperDelegate SD = new SuperDelegate("RxDataHandler");
                        // With no repositories, one empty result tagged with every requested type
                        // is fired.
                        if (SD != null && !threadStopObj.CancelThread)
                        {
                            SD.SubscribeTo(DataHandler);
                            List<ILoggerDataItem> lstdataitems = new List<ILoggerDataItem>();
                            SD.Fire(this, new ReceivedLoggerDataEventArgs(lstdataitems, DataItemTypes, true));     // bLastRecord is set to true here as this function target (the firing of SD) will never happen because there were no repositories - we have a null read set to return to the GUI.
                        }
                    }
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown when reading data set (extended version).", 51750);
            }

            // unregister this thread from the map
            RemoveFromThreadMapList(rdp.ThreadUID);
        }

        // Thread function
        private void ReadEventsThread(object rdpobj)
        {
            // Plain event read: the same repository loop as the data set read, but it always
            // builds EventsLog and tags results as enumEvent.
            ReadDataParameters rdp = (ReadDataParameters)rdpobj;
            if (rdp == null)
                return;

            try
            {
                BaseSuperDelegate DataHandler = rdp.DataHandler;
                Helper.ThreadStop threadStopObj = rdp.ThreadStopObj;

                List<PhysicalObjectUID> Sources = rdp.Sources;
                List<ReferenceFrameUID> Parents = rdp.Parents;
                List<AssociationUID> Associations = rdp.Associations;
                IReadDataLimits DataRetrievalLimits = rdp.DataRetrievalLimits;
                eDataRetrievalMethod RetrievalMethod = rdp.RetrievalMethod;
                int BufferSize = rdp.BufferSize;

                if (!threadStopObj.CancelThread && m_LogData != null)
                {
                    m_LogData.AdhocBatchDatabaseUpdate(true, null);
                }

                if (!threadStopObj.CancelThread)
                {
                    // Events are read from data log repositories, ignoring online state, not from
                    // the CSV event repository list.
                    List<IRepositoryDetails> reposToQuery = DetermineRepositoriesToQuery(DataRetrievalLimits, eLogType.eDataLog, true);
                    int nCount = 0;
                    bool bLastRepo = false;
                    bool bTopNFinished = false;

                    RepositoryAdmin repadmin = new RepositoryAdmin(RepositoryType);
                        // The RepositoryType parameter does not need to be passed in here as it's not used by the function below, but have it set for good practice.  Defaulting to standard repositories type at the moment.

                    bool bTopNSet = false;
                    // Requested fields turn on the header meta record flag passed to
                    // EventsLog.ReadData.
                    bool bFieldsSet = false;
                    if (DataRetrievalLimits != null)
                    {
                        if (DataRetrievalLimits.TopN > 0)
                            bTopNSet = true;

                        if (DataRetrievalLimits.Fields != null)
                            bFieldsSet = true;
                    }

                    List<ILoggerDataItem> lstldis = null;
                    int nNumEventsRead = 0;

                    // The order follows the direction in the limits; TopN is spent across
                    // repositories as in the data set read.
                    foreach (IRepositoryDetails repository in reposToQuery)
                    {
                        if (threadStopObj.CancelThread)
                            break;

                        nCount++;

                        if (nCount == reposToQuery.Count)
                            bLastRepo = true;

                        if (!repository.Online && !repository.AttachedForRead && repadmin != null)
                            repository.AttachedForRead = repadmin.AttachRepository(repository);

                        // Repositories that the admin cannot find are skipped, but their
                        // EventsCount statistic still advances the offset and DTLastRead is still
                        // stamped.
                        if (repadmin != null && repadmin.RepositoryExists(repository))
                        {
                            // Supply the schema version of this repository to the data retrieval limits.  Let this schema version be used when we generate our SQL query and when we read our data.
                            if (DataRetrievalLimits != null && repository != null && repository.Version != null)
                                DataRetrievalLimits.SchemaVersion = repository.Version.SchemaVersion;

                            // Have Read Data set function in the log call generate sql statement - if not matted report error
                            EventsLog eventslog = new EventsLog(repository, DataHandler);

                            // Call the log from ReadData
                            if (eventslog != null)
                            {
                                // The offset tells the query how many events earlier repositories
                                // already held.
                                string sqlstatement = eventslog.GenerateSQLStatement(Sources, Parents, Associations, DataRetrievalLimits, nNumEventsRead);

                                // Have Read Data Count function in the log call the sql  (function what calls the sql counts bytes and returns - if not matted report error)
                                try
                                {
                                    // Perform topN early exit check.
                                    if (bTopNSet && DataRetrievalLimits.TopN <= 0)
                                    {
                                        bTopNFinished = true;
                                        break;
                                    }

                                    // The log's ReadData gets the last-repository flag, and the
                                    // shared list collects items across calls.
                                    int nNumEventsReadInThisRepository = eventslog.ReadData(sqlstatement, RetrievalMethod, BufferSize, bLastRepo, bFieldsSet, ref lstldis);

                                    // Calculate the total number of events read so far.
                                    if (bTopNSet && DataRetrievalLimits.TopN > 0)
                                    {
                                        // For example, TopN 25 with 10 events returned leaves 15
                                        // for the next repository.
                                        DataRetrievalLimits.TopN = DataRetrievalLimits.TopN - nNumEventsReadInThisRepository;
                                    }
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading events.", 51248);
                                }
                            }
                        }

                        // Update the count of pre-existing number of events read in previous repositories (i.e. {W-1} in the {W-1}:{W-2}:{W-3}:...{W}
                        if (repository.Statistics != null)
                            nNumEventsRead += (int)repository.Statistics.EventsCount;

                        // Update the time we last read from this repository.
                        repository.DTLastRead = m_TimeProvider.GetApproximateCommonTime();
                    }

                    // Without TopN nothing is fired here; with TopN any items still in the list
                    // are fired as the last batch, including when the loop ended early.
                    if (bTopNSet)
                    {
                        // If this is a Top-N query, then we need to check for an early exit out of the topN query.  The early exit would mean we haven't set the lastrepo flag, 
                        // therefore for this function we need to raise the event here so that the "lastrepo" event actually gets told about and the gui will stop listening.
                        //
                        //if we go right through the repositories, and strings are left over, then there haven't been enough events read to satisfy the BulkLoadThreshold requirement
                        //i.e. we just loaded all the data.
                        if (bLastRepo == false || bTopNFinished == true || (lstldis != null && lstldis.Count > 0))
                        {
                            // Pass the last lot of events (not enough for the specified topN) so that we can return them to the gui.
                            if (lstldis != null && lstldis.Count > 0)
                            {
                                // The batch is tagged enumEvent because this read has no data type
                                // list of its own.
                                SuperDelegate SD = new SuperDelegate("RxDataHandler");
                                if (SD != null && !threadStopObj.CancelThread)
                                {
                                    SD.SubscribeTo(DataHandler);
                                    List<DataItemType> lstDITs = new List<DataItemType>();
                                    lstDITs.Add(DataItemType.Event);
                                    SD.Fire(this, new ReceivedLoggerDataEventArgs(lstldis, lstDITs, true));       // bLastRecord is set to true here as this function target (the firing of SD) hasn't happened because we've jumped out of topN early.  Although we're not exactly finished, we don't care.
                                }
                            }
                        }
                    }

                    // Otherwise if we've finished looping all repositories, we need to raise the event here so the gui stops 'loading' icon gets shut off etc...
                    if (reposToQuery == null || (reposToQuery != null && reposToQuery.Count == 0))
                    {
                        // We didn't get to the 'bLastRepo' at the end of the loop, because there were no repositories.  We will raise an event here so that the gui can stop waiting.
                        SuperDelegate SD = new SuperDelegate("RxDataHandler");
                        // With no repositories, an empty event result marked as last is fired.
                        if (SD != null && !threadStopObj.CancelThread)
                        {
                            SD.SubscribeTo(DataHandler);
                            List<ILoggerDataItem> lstdataitems = new List<ILoggerDataItem>();
                            List<DataItemType> lstDITs = new List<DataItemType>();
                            lstDITs.Add(DataItemType.Event);
                            SD.Fire(this, new ReceivedLoggerDataEventArgs(lstdataitems, lstDITs, true));     // bLastRecord is set to true here as this function target (the firing of SD) will never happen because there were no repositories - we have a null read set to return to the GUI.
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading events.", 51752);
            }

            // unregister this thread from the map
            RemoveFromThreadMapList(rdp.ThreadUID);
        }

        // Thread function
        private void ReadIndexedEventsThread(object rdpobj)
        {
            // Pages events by skipping Index events across repositories before reading TopN of
            // them, counting each repository first so that whole repositories can be skipped.
            ReadDataParameters rdp = (ReadDataParameters)rdpobj;
            if (rdp == null)
                return;

            try
            {
                BaseSuperDelegate DataHandler = rdp.DataHandler;
                Helper.ThreadStop threadStopObj = rdp.ThreadStopObj;

                List<PhysicalObjectUID> Sources = rdp.Sources;
                List<ReferenceFrameUID> Parents = rdp.Parents;
                List<AssociationUID> Associations = rdp.Associations;
                IReadDataLimits DataRetrievalLimits = rdp.DataRetrievalLimits;
                eDataRetrievalMethod RetrievalMethod = rdp.RetrievalMethod;
                int BufferSize = rdp.BufferSize;

                if (!threadStopObj.CancelThread && m_LogData != null)
                {
                    m_LogData.AdhocBatchDatabaseUpdate(true, null);
                }

                if (!threadStopObj.CancelThread)
                {
                    List<IRepositoryDetails> reposToQuery = DetermineRepositoriesToQuery(DataRetrievalLimits, eLogType.eDataLog, true);
                    // An EventsLog with no repository or handler is used only to build the count
                    // statement. That statement is built once and reused for every repository.
                    EventsLog eventObj = new EventsLog((System.Data.SQLite.SQLiteConnection)null, null);
                    // The count statement carries the same source, parent, association and limit
                    // filters as the read, so the counts match what a read would return.
                    string SQLCountStatement = eventObj.GenerateCountSQLStatement(Sources, Parents, Associations, DataRetrievalLimits);
                    int nEventCount = 0;
                    // nIndex keeps the original skip count. DataRetrievalLimits.Index is what gets
                    // reduced as repositories are skipped, and it feeds into each generated read
                    // statement.
                    int nIndex = DataRetrievalLimits.Index;
                    // This holds the last counted repository's size. Once counting stops, later
                    // repositories are compared using that stale value.
                    int nNumEventsInThisRepository = 0;
                    int nCount = 0;
                    bool bLastRepo = false;
                    bool bTopNFinished = false;

                    RepositoryAdmin repadmin = new RepositoryAdmin(RepositoryType);
                        // The RepositoryType parameter does not need to be passed in here as it's not used by the function below, but have it set for good practice.  Defaulting to standard repositories type at the moment.

                    bool bTopNSet = false;
                    bool bFieldsSet = false;
                    if (DataRetrievalLimits != null)
                    {
                        if (DataRetrievalLimits.TopN > 0)
                            bTopNSet = true;

                        if (DataRetrievalLimits.Fields != null)
                            bFieldsSet = true;
                    }

                    List<ILoggerDataItem> lstldis = null;
                    int nNumEventsRead = 0;

                    // Trace for Index 150, TopN 50 and repository counts 100, 80, 200: the first
                    // is skipped and Index becomes 50. The second is read from event 50, giving 30
                    // events, so TopN becomes 20 and Index 0. The third is read for the remaining
                    // 20.
                    foreach (IRepositoryDetails repository in reposToQuery)
                    {
                        if (threadStopObj.CancelThread)
                            break;

                        nCount++;

                        if (nCount == reposToQuery.Count)
                            bLastRepo = true;

                        // Perform topN early exit check.
                        if (bTopNSet && DataRetrievalLimits.TopN <= 0)
                        {
                            // Here the budget check comes before any attach or count, so a spent
                            // budget touches no further repositories.
                            bTopNFinished = true;
                            break;
                        }

                        if (!repository.Online && !repository.AttachedForRead && repadmin != null)
                            repository.AttachedForRead = repadmin.AttachRepository(repository);

                        if (repadmin != null && repadmin.RepositoryExists(repository))
                        {
                            // Have Read Data set function in the log call generate sql statement - if not matted report error
                            EventsLog eventslog = new EventsLog(repository, DataHandler);

                            // Call the log from ReadData
                            if (eventslog != null)
                            {
                                // Have Read Data Count function in the log call the sql  (function what calls the sql counts bytes and returns - if not matted report error)
                                // Optimize the reads from each repository as we know how many events they hold (from the number of events read during the 'read count' operation earlier.

                                // If we haven't read enough events yet to start reading needed events.
                                if (nEventCount <= nIndex)
                                {
                                    // Counting stops once the running total passes the original
                                    // index. After that, only reads happen.
                                    nNumEventsInThisRepository = eventslog.ReadDataCount(SQLCountStatement);
                                    nEventCount += nNumEventsInThisRepository;
                                }

                                // If we've read enough to start reading some events
                                if (nNumEventsInThisRepository >= DataRetrievalLimits.Index && DataRetrievalLimits.TopN > 0)
                                {
                                    // The repository is read only when it holds at least the
                                    // remaining Index events and budget remains. With TopN at 0
                                    // nothing is ever read. The statement uses the reduced Index
                                    // and TopN now stored in the limits.
                                    string sqlstatement = eventslog.GenerateSQLStatement(Sources, Parents, Associations, DataRetrievalLimits, nNumEventsRead);

                                    try
                                    {
                                        // Perform topN early exit check.
                                        if (bTopNSet && DataRetrievalLimits.TopN <= 0)
                                        {
                                            bTopNFinished = true;
                                            break;
                                        }

                                        // Continue reading events (not the topN'th event)
                                        int nNumEventsReadInThisRepository = eventslog.ReadData(sqlstatement, RetrievalMethod, BufferSize, bLastRepo, bFieldsSet, ref lstldis);

                                        // Calculate the total number of events read so far.                    
                                        if (bTopNSet && DataRetrievalLimits.TopN > 0)
                                        {
                                            // The budget falls by what this repository returned,
                                            // so the next repository asks only for the rest.
                                            DataRetrievalLimits.TopN = DataRetrievalLimits.TopN - nNumEventsReadInThisRepository;
                                        }

                                        // After the first successful read the skip is used up, so
                                        // later repositories start reading from their first event.
                                        if (nNumEventsReadInThisRepository > 0 && DataRetrievalLimits.Index > 0)
                                            DataRetrievalLimits.Index = 0;                                        
                                    }
                                    catch (Exception e)
                                    {
                                        WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading indexed events.", 51249);
                                    }
                                }
                                else
                                {
                                    // The whole repository lies before the page, so its size comes
                                    // off the remaining skip. For example, Index 150 minus 100
                                    // events leaves 50.
                                    DataRetrievalLimits.Index = DataRetrievalLimits.Index - nNumEventsInThisRepository;
                                }
                            }
                        }

                        // Update the time we last read from this repository.
                        repository.DTLastRead = m_TimeProvider.GetApproximateCommonTime();
                    }

                    // Any items left in the shared list after the loop are fired as the final
                    // batch tagged enumEvent.
                    if (bTopNSet)
                    {
                        // If this is a Top-N query, then we need to check for an early exit out of the topN query.  The early exit would mean we haven't set the lastrepo flag, 
                        // therefore for this function we need to raise the event here so that the "lastrepo" event actually gets told about and the gui will stop listening.
                        //
                        //if we go right through the repositories, and strings are left over, then there haven't been enough events read to satisfy the BulkLoadThreshold requirement
                        //i.e. we just loaded all the data.
                        if (bLastRepo == false || bTopNFinished == true || (lstldis != null && lstldis.Count > 0))
                        {
                            // Pass the last lot of events (not enough for the specified topN) so that we can return them to the gui.
                            if (lstldis != null && lstldis.Count > 0)
                            {
                                SuperDelegate SD = new SuperDelegate("RxDataHandler");
                                if (SD != null && !threadStopObj.CancelThread)
                                {                                    
                                    SD.SubscribeTo(DataHandler);
                                    List<DataItemType> lstDIT = new List<DataItemType>();
                                    lstDIT.Add(DataItemType.Event);
                                    SD.Fire(this, new ReceivedLoggerDataEventArgs(lstldis, lstDIT, true));       // bLastRecord is set to true here as this function target (the firing of SD) hasn't happened because we've jumped out of topN early.  Although we're not exactly finished, we don't care.
                                }
                            }
                        }
                    }

                    // Otherwise if we've finished looping all repositories, we need to raise the event here so the gui stops wait icon gets shut off etc...
                    if (reposToQuery == null || (reposToQuery != null && reposToQuery.Count == 0))
                    {
                        // We didn't get to the 'bLastRepo' at the end of the loop, because there were no repositories.  We will raise an event here so that the gui can stop waiting.
                        SuperDelegate SD = new SuperDelegate("RxDataHandler");
                        if (SD != null && !threadStopObj.CancelThread)
                        {
                            SD.SubscribeTo(DataHandler);
                            List<ILoggerDataItem> lstdataitems = new List<ILoggerDataItem>();
                            List<DataItemType> lstDIT = new List<DataItemType>();
                            lstDIT.Add(DataItemType.Event);
                            SD.Fire(this, new ReceivedLoggerDataEventArgs(lstdataitems, lstDIT, true));     // bLastRecord is set to true here as this function target (the firing of SD) will never happen because there were no repositories - we have a null read set to return to the GUI.
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading indexed events.", 51753);
            }

            // unregister this thread from the map
            RemoveFromThreadMapList(rdp.ThreadUID);
        }

        // Thread function
        private void ReadCachedEventsThread(object rdpobj)
        {
            // Serves one page of a cached event view without touching any repository. Index and
            // TopN pick a slice of the cache entry that ReadCachedEventCountThread built.
            ReadDataParameters rdp = (ReadDataParameters)rdpobj;
            if (rdp == null)
                return;

            try
            {
                BaseSuperDelegate DataHandler = rdp.DataHandler;
                Helper.ThreadStop threadStopObj = rdp.ThreadStopObj;

                List<PhysicalObjectUID> Sources = rdp.Sources;
                List<ReferenceFrameUID> Parents = rdp.Parents;
                List<AssociationUID> Associations = rdp.Associations;
                IReadDataLimits DataRetrievalLimits = rdp.DataRetrievalLimits;
                eDataRetrievalMethod RetrievalMethod = rdp.RetrievalMethod;
                int BufferSize = rdp.BufferSize;

                // Neither the ad hoc update nor DTLastRead is touched here, because no database or
                // file is read.
                if (!threadStopObj.CancelThread)
                {
                    // A view with no cache entry, or an entry with no list, produces an empty page
                    // instead of a database read.
                    CachedData cacheddata = null;
                    List<ILoggerDataItem> lstdataitems = null;

                    // When searching an incremental list we can be clever with our service calls.
                    // If we have saved a previous copy of what we've already got, just pass back a range of that set.
                    if (m_CachedDataItems.TryGetValue(DataRetrievalLimits.InstanceUID, out cacheddata) && cacheddata.CachedDataItems != null)
                    {
                        // Index counts from the newest end when the direction is descending, and
                        // from the oldest end otherwise.
                        int nIndex = DataRetrievalLimits.Index;
                        // TopN is the page size; with TopN 0 the range is empty and an empty page
                        // is fired.
                        int nRangeSize = DataRetrievalLimits.TopN;   // Can't trim this value without being stuck with a range of event items less than a full page (undesirable in the gui)

                        // If this is list is descending we need to flip our starting read a bit.                        
                        if (DataRetrievalLimits.Direction == eDirection.Descending)
                        {
                            // Descending example: with 1000 cached items, Index 0 and size 25, the
                            // start is 975 and the slice covers items 975 to 999.
                            nIndex = cacheddata.CachedDataItems.Count - nIndex - nRangeSize;        // The last page '0' and the hundreds of items in between is 10,000 times less efficinet to read backwards from the end.

                            // Make sure the number is still valid.
                            if (nIndex < 0)
                            {
                                // The slice is clipped at the start of the list. For example, 1000
                                // items, Index 990 and size 25 give a start of -15, clipped to
                                // start 0 with size 10.
                                nRangeSize += nIndex;            // Makes nRangeSize smaller by the amount the index overshot the start of the list
                                nIndex = 0;                      // Start reading from the first item in the cached data array
                            }
                        }

                        // The slice is clipped at the end too. Ascending with 1000 items, Index
                        // 990 and size 25 gives size 10, covering items 990 to 999. An Index past
                        // the end gives a size of zero or less, so nothing is taken.
                        int nEventCount = cacheddata.CachedDataItems.Count;
                        if (nEventCount < (nIndex + nRangeSize))
                            nRangeSize = nEventCount - nIndex;      // Adjust if we're reading too many.

                        // (Start,Size) e.g. (100, 25) = [100,101,...,124]
                        if (nRangeSize > 0)
                        {
                            // GetRange returns a new list holding the same items, so the Reverse
                            // below reorders only the page and not the cache.
                            lstdataitems = cacheddata.CachedDataItems.GetRange(nIndex, nRangeSize);
                            // Both directions reverse the slice, so every page lists items from
                            // the later end of its range first.
                            lstdataitems.Reverse();
                        }
                    }

                    // An empty list replaces null so the handler always receives a list.
                    if (lstdataitems == null)
                        lstdataitems = new List<ILoggerDataItem>();

                    SuperDelegate SD = new SuperDelegate("RxDataHandler");
                    if (SD != null && !threadStopObj.CancelThread)
                    {
                        List<DataItemType> DataItemTypes = new List<DataItemType>();
                        DataItemTypes.Add(DataItemType.Event);
                        SD.SubscribeTo(DataHandler);
                        // The page is always marked as the last record, because a cached page is
                        // delivered in a single fire.
                        SD.Fire(this, new ReceivedLoggerDataEventArgs(lstdataitems, DataItemTypes, true));       // bLastRecord is set to true here as this function target (the function raising this event) does not use this..only the reading data set function does.                        
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading cached events.", 51754);
            }

            // unregister this thread from the map
            RemoveFromThreadMapList(rdp.ThreadUID);
        }

        // Thread function
        private void ReadAlarmsThread(object rdpobj)
        {
            // Reads alarms from the selected data log repositories with the severity filter,
            // spending TopN across repositories like the event read.
            ReadDataParameters rdp = (ReadDataParameters)rdpobj;
            if (rdp == null)
                return;

            try
            {
                BaseSuperDelegate DataHandler = rdp.DataHandler;
                Helper.ThreadStop threadStopObj = rdp.ThreadStopObj;

                List<PhysicalObjectUID> Sources = rdp.Sources;
                List<ReferenceFrameUID> Parents = rdp.Parents;
                List<AssociationUID> Associations = rdp.Associations;
                List<eSeverity> Severities = rdp.Severities;
                IReadDataLimits DataRetrievalLimits = rdp.DataRetrievalLimits;
                eDataRetrievalMethod RetrievalMethod = rdp.RetrievalMethod;
                int BufferSize = rdp.BufferSize;
                // Set only when specific fields are requested; it tells AlarmsLog.ReadData to
                // include a header meta record.
                bool bHeaderMetaRecord = false;

                if (!threadStopObj.CancelThread && m_LogData != null)
                {
                    m_LogData.AdhocBatchDatabaseUpdate(true, null);
                }

                if (!threadStopObj.CancelThread)
                {
                    // Alarms come from the data log repositories, chosen ignoring online state.
                    List<IRepositoryDetails> reposToQuery = DetermineRepositoriesToQuery(DataRetrievalLimits, eLogType.eDataLog, true);
                    int nCount = 0;
                    bool bLastRepo = false;
                    bool bTopNFinished = false;

                    RepositoryAdmin repadmin = new RepositoryAdmin(RepositoryType);
                        // The RepositoryType parameter does not need to be passed in here as it's not used by the function below, but have it set for good practice.  Defaulting to standard repositories type at the moment.

                    bool bTopNSet = false;
                    if (DataRetrievalLimits != null)
                    {
                        if (DataRetrievalLimits.TopN > 0)
                            bTopNSet = true;

                        if (DataRetrievalLimits.Fields != null)
                            bHeaderMetaRecord = true;
                    }

                    List<ILoggerDataItem> lstldis = null;
                    // The offset grows by each visited repository's AlarmsCount statistic rather
                    // than its event count.
                    int nNumEventsRead = 0;

                    foreach (IRepositoryDetails repository in reposToQuery)
                    {
                        if (threadStopObj.CancelThread)
                            break;

                        nCount++;

                        if (nCount == reposToQuery.Count)
                            bLastRepo = true;

                        if (!repository.Online && !repository.AttachedForRead && repadmin != null)
                            repository.AttachedForRead = repadmin.AttachRepository(repository);

                        // Each existing repository gets its own AlarmsLog bound to it and to the
                        // caller's handler.
                        if (repadmin != null && repadmin.RepositoryExists(repository))
                        {
                            // Have Read Data set function in the log call generate sql statement - if not matted report error
                            AlarmsLog alarmslog = new AlarmsLog(repository, DataHandler);

                            // Call the log from ReadData
                            if (alarmslog != null)
                            {
                                // Have Read Data set function in the log call generate sql statement - if not matted report error
                                string sqlstatement = alarmslog.GenerateSQLStatement(Sources, Parents, Associations, Severities, DataRetrievalLimits, nNumEventsRead);

                                // Have Read Data Count function in the log call the sql  (function what calls the sql counts bytes and returns - if not matted report error)
                                try
                                {
                                    // Perform topN early exit check.
                                    if (bTopNSet && DataRetrievalLimits.TopN <= 0)
                                    {
                                        bTopNFinished = true;
                                        break;
                                    }

                                    // Have Read Data Count function in the log call the sql  (function what calls the sql counts bytes and returns - if not matted report error)
                                    int nNumEventsReadInThisRepository = alarmslog.ReadData(sqlstatement, RetrievalMethod, BufferSize, bLastRepo, bHeaderMetaRecord, ref lstldis );

                                    // Calculate the total number of events read so far.
                                    if (bTopNSet && DataRetrievalLimits.TopN > 0)
                                    {
                                        // For example, TopN 100 with 70 alarms returned leaves 30
                                        // for the next repository.
                                        DataRetrievalLimits.TopN = DataRetrievalLimits.TopN - nNumEventsReadInThisRepository;
                                    }
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading alarms.", 51250);
                                }
                            }
                        }

                        // Update the count of pre-existing number of events read in previous repositories (i.e. {W-1} in the {W-1}:{W-2}:{W-3}:...{W}
                        if (repository.Statistics != null)
                            nNumEventsRead += (int)repository.Statistics.AlarmsCount;

                        // Update the time we last read from this repository.
                        repository.DTLastRead = m_TimeProvider.GetApproximateCommonTime();
                    }

                    // With TopN set, leftover alarms are fired as the final batch; without it
                    // nothing is fired here.
                    if (bTopNSet)
                    {
                        // If this is a Top-N query, then we need to check for an early exit out of the topN query.  The early exit would mean we haven't set the lastrepo flag, 
                        // therefore for this function we need to raise the event here so that the "lastrepo" event actually gets told about and the gui will stop listening.
                        //
                        //if we go right through the repositories, and strings are left over, then there haven't been enough events read to satisfy the BulkLoadThreshold requirement
                        //i.e. we just loaded all the data.
                        if (bLastRepo == false || bTopNFinished == true || (lstldis != null && lstldis.Count > 0))
                        {
                            // Pass the last lot of events (not enough for the specified topN) so that we can return them to the gui.
                            if (lstldis != null && lstldis.Count > 0)
                            {
                                SuperDelegate SD = new SuperDelegate("RxDataHandler");
                                if (SD != null && !threadStopObj.CancelThread)
                                {                                    
                                    SD.SubscribeTo(DataHandler);
                                    List<DataItemType> lstDIT = new List<DataItemType>();
                                    // Results are tagged enumAlarm, since this read has no data
                                    // type list.
                                    lstDIT.Add(DataItemType.Alarm);
                                    SD.Fire(this, new ReceivedLoggerDataEventArgs(lstldis, lstDIT, true));       // bLastRecord is set to true here as this function target (the firing of SD) hasn't happened because we've jumped out of topN early.  Although we're not exactly finished, we don't care.
                                }
                            }
                        }
                    }

                    // Otherwise if we've finished looping all repositories, we need to raise the event here so the gui stops wait icon gets shut off etc...
                    if (reposToQuery == null || (reposToQuery != null && reposToQuery.Count == 0))
                    {
                        // We didn't get to the 'bLastRepo' at the end of the loop, because there were no repositories.  We will raise an event here so that the gui can stop waiting.
                        SuperDelegate SD = new SuperDelegate("RxDataHandler");
                        if (SD != null && !threadStopObj.CancelThread)
                        {
                            SD.SubscribeTo(DataHandler);
                            List<ILoggerDataItem> lstdataitems = new List<ILoggerDataItem>();
                            List<DataItemType> lstDIT = new List<DataItemType>();
                            lstDIT.Add(DataItemType.Alarm);
                            SD.Fire(this, new ReceivedLoggerDataEventArgs(lstdataitems, lstDIT, true));     // bLastRecord is set to true here as this function target (the firing of SD) will never happen because there were no repositories - we have a null read set to return to the GUI.
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading alarms.", 51755);
            }

            // unregister this thread from the map
            RemoveFromThreadMapList(rdp.ThreadUID);
        }

        // Thread function
        private void ReadAlarmStateChangesThread(object rdpobj)
        {
            // Reads alarm state changes, filtered by alarm uid and severity, from the selected
            // data log repositories, spending TopN across them.
            ReadDataParameters rdp = (ReadDataParameters)rdpobj;
            if (rdp == null)
                return;

            try
            {
                BaseSuperDelegate DataHandler = rdp.DataHandler;
                Helper.ThreadStop threadStopObj = rdp.ThreadStopObj;

                // The alarm uid list goes only to this read's query builder; no other read uses
                // it.
                List<DataObjectUID> alarmUIDs = rdp.AlarmUIDs;
                List<eSeverity> severities = rdp.Severities;
                List<PhysicalObjectUID> Sources = rdp.Sources;
                List<ReferenceFrameUID> Parents = rdp.Parents;
                List<AssociationUID> Associations = rdp.Associations;
                IReadDataLimits DataRetrievalLimits = rdp.DataRetrievalLimits;
                eDataRetrievalMethod RetrievalMethod = rdp.RetrievalMethod;
                int BufferSize = rdp.BufferSize;
                bool bHeaderMetaRecord = false;

                if (!threadStopObj.CancelThread && m_LogData != null)
                {
                    m_LogData.AdhocBatchDatabaseUpdate(true, null);
                }

                if (!threadStopObj.CancelThread)
                {
                    List<IRepositoryDetails> reposToQuery = DetermineRepositoriesToQuery(DataRetrievalLimits, eLogType.eDataLog, true);
                    int nCount = 0;
                    bool bLastRepo = false;
                    bool bTopNFinished = false;

                    RepositoryAdmin repadmin = new RepositoryAdmin(RepositoryType);
                        // The RepositoryType parameter does not need to be passed in here as it's not used by the function below, but have it set for good practice.  Defaulting to standard repositories type at the moment.

                    bool bTopNSet = false;
                    if (DataRetrievalLimits != null)
                    {
                        if (DataRetrievalLimits.TopN > 0)
                            bTopNSet = true;

                        if (DataRetrievalLimits.Fields != null)
                            bHeaderMetaRecord = true;
                    }

                    // No offset from earlier repositories is kept here; the state change query
                    // builder does not take one.
                    List<ILoggerDataItem> lstldis = null;

                    foreach (IRepositoryDetails repository in reposToQuery)
                    {
                        if (threadStopObj.CancelThread)
                            break;

                        nCount++;

                        if (nCount == reposToQuery.Count)
                            bLastRepo = true;

                        if (!repository.Online && !repository.AttachedForRead && repadmin != null)
                            repository.AttachedForRead = repadmin.AttachRepository(repository);

                        // Each existing repository gets its own AlarmStateChangesLog bound to it
                        // and to the handler.
                        if (repadmin != null && repadmin.RepositoryExists(repository))
                        {
                            // Have Read Data set function in the log call generate sql statement - if not matted report error
                            AlarmStateChangesLog alarmstatechangeslog = new AlarmStateChangesLog(repository, DataHandler);

                            // Call the log from ReadData
                            if (alarmstatechangeslog != null)
                            {
                                // Have Read Data set function in the log call generate sql statement - if not matted report error
                                string sqlstatement = alarmstatechangeslog.GenerateSQLStatement(Sources, Parents, Associations, alarmUIDs, severities, DataRetrievalLimits);

                                // Have Read Data Count function in the log call the sql  (function what calls the sql counts bytes and returns - if not matted report error)
                                try
                                {
                                    // Perform topN early exit check.
                                    if (bTopNSet && DataRetrievalLimits.TopN <= 0)
                                    {
                                        bTopNFinished = true;
                                        break;
                                    }

                                    // Have Read Data Count function in the log call the sql  (function what calls the sql counts bytes and returns - if not matted report error)
                                    int nNumEventsReadInThisRepository = alarmstatechangeslog.ReadData(sqlstatement, RetrievalMethod, BufferSize, bLastRepo, bHeaderMetaRecord, ref lstldis);

                                    // Calculate the total number of events read so far.
                                    if (bTopNSet && DataRetrievalLimits.TopN > 0)
                                    {
                                        DataRetrievalLimits.TopN = DataRetrievalLimits.TopN - nNumEventsReadInThisRepository;
                                    }
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading alarm state changes.", 51251);
                                }
                            }
                        }

                        // Update the time we last read from this repository.
                        repository.DTLastRead = m_TimeProvider.GetApproximateCommonTime();
                    }

                    // With TopN set, leftover state changes are fired as the final batch tagged
                    // enumAlarmStateChange.
                    if (bTopNSet)
                    {
                        // If this is a Top-N query, then we need to check for an early exit out of the topN query.  The early exit would mean we haven't set the lastrepo flag, 
                        // therefore for this function we need to raise the event here so that the "lastrepo" event actually gets told about and the gui will stop listening.
                        //
                        //if we go right through the repositories, and strings are left over, then there haven't been enough events read to satisfy the BulkLoadThreshold requirement
                        //i.e. we just loaded all the data.
                        if (bLastRepo == false || bTopNFinished == true || (lstldis != null && lstldis.Count > 0))
                        {
                            // Pass the last lot of events (not enough for the specified topN) so that we can return them to the gui.
                            if (lstldis != null && lstldis.Count > 0)
                            {
                                SuperDelegate SD = new SuperDelegate("RxDataHandler");
                                if (SD != null && !threadStopObj.CancelThread)
                                {                                    
                                    SD.SubscribeTo(DataHandler);
                                    List<DataItemType> lstDIT = new List<DataItemType>();
                                    // The tag lets the handler tell state changes apart from alarm
                                    // results sharing the same args type.
                                    lstDIT.Add(DataItemType.AlarmStateChange);
                                    SD.Fire(this, new ReceivedLoggerDataEventArgs(lstldis, lstDIT, true));       // bLastRecord is set to true here as this function target (the firing of SD) hasn't happened because we've jumped out of topN early.  Although we're not exactly finished, we don't care.
                                }
                            }
                        }
                    }

                    // Otherwise if we've finished looping all repositories, we need to raise the event here so the gui stops wait icon gets shut off etc...
                    if (reposToQuery == null || (reposToQuery != null && reposToQuery.Count == 0))
                    {
                        // We didn't get to the 'bLastRepo' at the end of the loop, because there were no repositories.  We will raise an event here so that the gui can stop waiting.
                        SuperDelegate SD = new SuperDelegate("RxDataHandler");
                        if (SD != null && !threadStopObj.CancelThread)
                        {
                            SD.SubscribeTo(DataHandler);
                            List<ILoggerDataItem> lstdataitems = new List<ILoggerDataItem>();
                            List<DataItemType> lstDIT = new List<DataItemType>();
                            lstDIT.Add(DataItemType.AlarmStateChange);
                            SD.Fire(this, new ReceivedLoggerDataEventArgs(lstdataitems, lstDIT, true));     // bLastRecord is set to true here as this function target (the firing of SD) will never happen because there were no repositories - we have a null read set to return to the GUI.
                        }
                    }

                }

            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading alarm state changes.", 51756);
            }

            // unregister this thread from the map
            RemoveFromThreadMapList(rdp.ThreadUID);
        }

        // Thread function
        private void ReadCalEventSetThread(object rdpobj)
        {
            // Reads calibration events from the CSV files of the calibration repositories, filters
            // them by time and fires them all at once.
            ReadDataParameters rdp = (ReadDataParameters)rdpobj;
            if (rdp == null)
                return;

            try
            {
                BaseSuperDelegate DataHandler = rdp.DataHandler;
                Helper.ThreadStop threadStopObj = rdp.ThreadStopObj;
              
                List<DataItemType> DataItemTypes = rdp.DataItemTypes;
                List<PhysicalObjectUID> Sources = rdp.Sources;
                List<ReferenceFrameUID> Parents = rdp.Parents;
                List<AssociationUID> Associations = rdp.Associations;
                IReadDataLimits DataRetrievalLimits = rdp.DataRetrievalLimits;

                // No ad hoc update runs here, because the data comes from files, not the database.
                if (!threadStopObj.CancelThread)
                {
                    // This list collects the matches from every file in repository order and is
                    // the one list fired at the end.
                    List<ILoggerDataItem> lstdataitems = new List<ILoggerDataItem>();

                    // Read each event and see if it matches the filters set.
                    if (!threadStopObj.CancelThread)
                    {
                        // Determine the repositories to query
                        List<IRepositoryDetails> reposToQuery = DetermineRepositoriesToQuery(DataRetrievalLimits, eLogType.eCalEventLog);
                        // Calibration repositories are selected without bIgnoreOnline, so offline
                        // ones are skipped unless FullLoad is set.
                        int nCount = 0;
                        bool bLastRepo = false;
                        
                        // collect together the events (in a cached object)
                        // Open a reader on the .csv file for this event repository (for cached event reading we read all events from the start of the MRU log and filter them ourselves)
                        FileStream fs = null;
                        StreamReader sr = null;
                        // filedata holds one file's matches; it is cleared per repository,
                        // reversed, then appended to the overall list.
                        List<ILoggerDataItem> filedata = new List<ILoggerDataItem>();
                        try
                        {
                            // Read this data from the csv log files.
                            foreach (IRepositoryDetails calrepo in reposToQuery)
                            {
                                // A null repository skips the file read, but DTLastRead below is
                                // still written on it.
                                if (calrepo != null)
                                {
                                    // Clear the temporary processing list of the previous file's events
                                    filedata.Clear();

                                    // The calibration log file path is PathName with ".csv"
                                    // appended.
                                    string strCSVFilename = calrepo.PathName + ".csv";
                                    if (File.Exists(strCSVFilename))
                                    {
                                        // Open or reopen the csv filestream and streamreader.
                                        try
                                        {
                                            if (fs != null)
                                            {
                                                fs.Close();
                                                fs = null;
                                            }
                                            if (sr != null)
                                            {
                                                sr.Close();
                                                sr = null;
                                            }

                                            // A failed open leaves sr null; the file then adds
                                            // nothing, but the repository still counts.
                                            fs = new FileStream(strCSVFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);        // Share mode set as read/write is important.  The Calibration logger may be writing simultaneous to us reading here.
                                            if (fs != null)
                                                sr = new StreamReader(fs);
                                        }
                                        catch (FileNotFoundException fe)
                                        {
                                            WindowsEvent.Log(fe, "[LOG]:[RD] Unexpected exception thrown opening calibration event csv log file '" + strCSVFilename + "' - FileNotFound.", 51252);
                                        }
                                        catch (Exception e)
                                        {
                                            WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown opening calibration event csv log file '" + strCSVFilename + "'.", 51253);
                                        }

                                        // Read from this .csv file.
                                        try
                                        {
                                            // The whole file is parsed, with no paging, because
                                            // the filtering is done here line by line.
                                            if (sr != null)
                                            {
                                                string strRecord = string.Empty;
                                                for (;;)
                                                {
                                                    // Read an entire record from the log file
                                                    strRecord = sr.ReadLine();
                                                    // Null from ReadLine marks end of file. Lines are
                                                    // not trimmed here, so the parser receives them as
                                                    // read.
                                                    if (strRecord == null)
                                                        break;

                                                    // Convert the log line to an event class.
                                                    ILoggerDataItem ldi = CalibrationEventLog.TryParse_RecordLogString(strRecord);
                                                    // Lines that the parser cannot turn into an item are
                                                    // skipped.
                                                    if (ldi == null)
                                                        continue;

                                                    // Filter down to the events asked for in the read data limits.
                                                    bool bMatch = false;
                                                    // Equal From and To, including both at MinValue,
                                                    // accept every event. Otherwise both bounds are
                                                    // inclusive: with 10:00 to 11:00, events at 10:00
                                                    // and 11:00 are kept and one at 11:01 is not.
                                                    if (DataRetrievalLimits.From == DataRetrievalLimits.To)
                                                        bMatch = true;
                                                    else
                                                    {
                                                        // Go with most efficient check first,
                                                        if (ldi.CommonTime >= DataRetrievalLimits.From && ldi.CommonTime <= DataRetrievalLimits.To)
                                                            bMatch = true;
                                                    }

                                                    // This data item has survived our filtering - add it to our result set.
                                                    if (bMatch == true)
                                                        filedata.Add(ldi);
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading calibration events from file '" + strCSVFilename + "'.", 51757);
                                        }
                                        
                                        // Each file's matches are reversed before they are
                                        // appended, so events within a file run from last line to
                                        // first; the files themselves keep repository order.
                                        filedata.Reverse();
                                        // The reversed matches of this file go after those of
                                        // earlier files.
                                        lstdataitems.AddRange(filedata);
                                    }
                                }

                                // The repository is counted whether or not its file existed.
                                nCount++;

                                if (nCount == reposToQuery.Count)
                                    bLastRepo = true;

                                // Update the time we last read from this repository.
                                calrepo.DTLastRead = m_TimeProvider.GetApproximateCommonTime();
                            }
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading each calibration event csv log.", 51757);
                        }

                        // The last open file is closed here, after the loop or after an exception
                        // inside it.
                        if (fs != null)
                        {
                            fs.Close();
                            fs = null;
                        }
                        if (sr != null)
                        {
                            sr.Close();
                            sr = null;
                        }

                        // All calibration events are fired in one result marked as last, or an
                        // empty one when no repository was selected.
                        if (bLastRepo || reposToQuery.Count == 0)
                        {
                            SuperDelegate SD = new SuperDelegate("RxDataHandler");
                            if (SD != null && !threadStopObj.CancelThread)
                            {
                                SD.SubscribeTo(DataHandler);
                                // The types fired are the ones from the parameters, which
                                // ReadDataSet filled with the single requested type.
                                SD.Fire(this, new ReceivedLoggerDataEventArgs(lstdataitems, DataItemTypes, true));       // bLastRecord is set to true here as this function target (the function raising this event) does not use this..only the reading data set function does.
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown reading calibration event csv log.", 51757);
            }

            // unregister this thread from the map
            RemoveFromThreadMapList(rdp.ThreadUID);
        }

        // Thread function
        private void ReadGenericDataThread(object rdpobj)
        {
            // Runs a generic stored procedure or XPath query against each selected repository and
            // gathers rows into one shared list of lists.
            ReadDataParameters rdp = (ReadDataParameters)rdpobj;
            if (rdp == null)
                return;

            try
            {
                // The options object is tested against both interfaces separately; the stored
                // procedure branch is checked first.
                Helper.IGenericStoredProcedureData gspData = null;
                if (rdp.GenericDataOptions is Helper.IGenericStoredProcedureData)
                    gspData = rdp.GenericDataOptions as Helper.IGenericStoredProcedureData;

                // The XPath variant also carries the optional legs used to skip repositories.
                Helper.IGenericXPathQueriedXMLData gspXMLData = null;
                if (rdp.GenericDataOptions is Helper.IGenericXPathQueriedXMLData)
                    gspXMLData = rdp.GenericDataOptions as Helper.IGenericXPathQueriedXMLData;

                BaseSuperDelegate DataHandler = rdp.DataHandler;
                IReadDataLimits DataRetrievalLimits = rdp.DataRetrievalLimits;

                Helper.ThreadStop threadStopObj = rdp.ThreadStopObj;

                if (!threadStopObj.CancelThread && m_LogData != null)
                {
                    m_LogData.AdhocBatchDatabaseUpdate(true, null);
                }

                if (!threadStopObj.CancelThread)
                {
                    // Repositories are selected from the limits, ignoring online state; offline
                    // ones are attached in the loop.
                    List<IRepositoryDetails> reposToQuery = DetermineRepositoriesToQuery(DataRetrievalLimits, eLogType.eDataLog, true);
                    int nCount = 0;
                    bool bLastRepo = false;

                    RepositoryAdmin repadmin = new RepositoryAdmin(RepositoryType);
                        // The RepositoryType parameter does not need to be passed in here as it's not used by the function below, but have it set for good practice.  Defaulting to standard repositories type at the moment.

                    List<List<object>> genericData = null;

                    // genericData is passed by ref to every repository's reader, so rows collect
                    // across repositories. The last-repository flag goes with each call.
                    foreach (IRepositoryDetails repository in reposToQuery)
                    {
                        if (threadStopObj.CancelThread)
                            break;
                            
                        nCount++;
                        if (nCount == reposToQuery.Count)
                            bLastRepo = true;

                        if (!repository.Online && !repository.AttachedForRead && repadmin != null)
                            repository.AttachedForRead = repadmin.AttachRepository(repository);

                        // An options object that implements both interfaces is handled as a stored
                        // procedure; one that implements neither reads nothing but still stamps
                        // DTLastRead.
                        if (repadmin != null && repadmin.RepositoryExists(repository))
                        {
                            // Determine the type of data we've been requested to read - SPROCS or XPATH.
                            if (gspData != null)
                            {
                                // A GenericStoredProcedure is built per repository, bound to it
                                // and to the caller's handler.
                                GenericStoredProcedure gsp = new GenericStoredProcedure(repository, DataHandler);

                                if (gsp != null)
                                {
                                    try
                                    {                                        
                                        // A failure is logged per repository and the loop goes on
                                        // to the next one.
                                        gsp.ReadData(gspData, bLastRepo, ref genericData);
                                    }
                                    catch (Exception e)
                                    {
                                        WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown Read Generic Data.", 51690);
                                    }
                                }
                            }
                            else if (gspXMLData != null)
                            {
                                // relevantlegs stays null when no legs were given, and the reader
                                // then gets no leg restriction.
                                List<Helper.IFromToDateTime> relevantlegs = null;
                                if (gspXMLData.Legs != null)
                                    relevantlegs = DetermineLegsWithinRepository(repository, gspXMLData.Legs);

                                // The XPath query runs when no legs were given or when at least
                                // one leg overlaps this repository's time span. A repository
                                // outside every leg is skipped.
                                if (gspXMLData.Legs == null || (gspXMLData.Legs != null && relevantlegs != null) )
                                {
                                    GenericXPathQueriedXml gpxq = new GenericXPathQueriedXml(repository, DataHandler);

                                    if (gpxq != null)
                                    {
                                        // The reader gets only the legs overlapping this
                                        // repository, not the full list.
                                        gpxq.Legs = relevantlegs;

                                        try
                                        {
                                            // The XPath reader shares the same row list and
                                            // last-repository flag as the stored procedure path.
                                            gpxq.ReadData(gspXMLData, bLastRepo, ref genericData);
                                        }
                                        catch (Exception e)
                                        {
                                            WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown Read Generic Data.", 51690);
                                        }
                                    }
                                }
                            }
                        }

                        // Update the time we last read from this repository.
                        repository.DTLastRead = m_TimeProvider.GetApproximateCommonTime();
                    }

                    // With no repositories, an empty generic result marked as last is fired so the
                    // caller stops waiting.
                    if (reposToQuery == null || (reposToQuery != null && reposToQuery.Count == 0))
                    {
                        // We didn't get to the 'bLastRepo' at the end of the loop, because there were no repositories.  We will raise an event here so that the gui can stop waiting.
                        SuperDelegate SD = new SuperDelegate("RxDataHandler");
                        if (SD != null && !threadStopObj.CancelThread)
                        {
                            SD.SubscribeTo(DataHandler);
                            List<List<object>> lstDataItems = new List<List<object>>();
                            // Generic results use ReceivedGenericDataEventArgs with rows of
                            // objects instead of logger data items.
                            SD.Fire(this, new ReceivedGenericDataEventArgs(lstDataItems, true));     // bLastRecord is set to true here as this function target (the firing of SD) will never happen because there were no repositories - we have a null read set to return to the GUI.
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown Read Generic Data.", 51758);
            }

            // unregister this thread from the map
            RemoveFromThreadMapList(rdp.ThreadUID);
        }

        /// <summary>
        /// Spawns a thread to cancel a specific reading thread.
        /// </summary>
        /// <param name="threadtocancelUID"></param>
        // Cancel Thread
        public virtual void ReadThreadCancel(DataObjectUID threadtocancelUID)
        {
            // Cancelling runs on its own background thread because it can wait up to ten seconds.
            // The caller returns at once and learns nothing of the outcome from this call.
            try
            {
                object obj = threadtocancelUID;

                // The uid travels as an object and is cast back in ReadThreadCancelThread.
                Thread theThread = new Thread(new ParameterizedThreadStart(ReadThreadCancelThread));
                theThread.Name = "ReadThreadCancelThread";
                theThread.IsBackground = true;
                theThread.Start(obj);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown starting ReadThread cancel thread.", 51238);
            }
        }

        /// <summary>
        /// This thread function will make the read thread responsive quickly when a cancel is requested (rather than just waiting out the worst case scenario)
        /// </summary>
        /// <param name="obj"></param>
        // Cancel Thread Function
        private void ReadThreadCancelThread(object obj)
        {
            // A null uid ends the cancel at once.
            DataObjectUID threadtocancelUID = (DataObjectUID)obj;
            if (threadtocancelUID == null)
                return;

            try
            {
                // A read that already finished has removed its entry, so nothing is found and
                // nothing happens.
                Helper.ThreadMap thread = FindThreadMapFromList(threadtocancelUID);
                // A thread that has already ended is left alone, since it can no longer signal.
                if (thread != null && thread.ThreadObj.IsAlive)
                {
                    // The read thread's name becomes the message reported with the outcome.
                    List<string> msg = new List<string>();
                    msg.Add(thread.ThreadObj.Name);

                    // The event must exist before CancelThread is set. If the flag came first, the
                    // read thread could reach RemoveFromThreadMapList while the event was still
                    // null, skip the Set, and leave this wait to time out.
                    thread.ThreadStopObj.ThreadStoppedEvent = new ManualResetEvent(false);      // Flag used to signal thread completion.
                    // Read threads poll this flag between repositories, so a long single query
                    // still runs to its end before the thread notices.
                    thread.ThreadStopObj.CancelThread = true;                                   // Flags the read thread to shut down.

                    // Wait for the read thread to gracefully shut down for 10 seconds and report whether it did so in time.
                    if (thread.ThreadStopObj.ThreadStoppedEvent.WaitOne(10000, false))
                    {
                        // The alarm and event manager is told which of two outcomes happened, but
                        // only when one was supplied through LoggerAlarmAndEvents.
                        if (m_AlarmEventMgrs != null)
                            m_AlarmEventMgrs.RaiseEvent(null, null, null, 50032, msg);     // Notify that a read thread stopped nicely after it was cancelled.
                    }
                    else
                    {
                        // After the wait times out the read thread keeps running. The flag stays
                        // set, so it stops at its next check.
                        if (m_AlarmEventMgrs != null)
                            m_AlarmEventMgrs.RaiseEvent(null, null, null, 50033, msg);     // Notify that the read thread didn't finish in time.
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown cancelling read thread.", 51254);
            }
        }

        #region Repository Management

        /// <summary>
        /// Appends a repository this ReadData object is aware of.
        /// </summary>
        /// <param name="repository">An instance of obtained from either one of the Create or Attach functions within this ReadData object.</param>
        /// <returns>True on success, False ifthe logttype is Unknown or if the repository is already added (or in the coarse event of an exception occuring).</returns>
        // Add RepositoryLog
        public virtual bool AddRepositoryLog(IRepositoryDetails aRepository)
        {
            // Returns true only when the repository was added to the list for its log type.
            bool bRes = false;
            try
            {
                // Each log type goes to its own list. A null repository or any other type is
                // rejected and returns false.
                if (aRepository != null && aRepository.LogType == eLogType.eDataLog)
                {
                    IRepositoryDetails repodonotcare = null;
                    // Names are unique per type. For example, "LogA" is refused a second data log
                    // entry but can still be added as an events repository.
                    if (FindRepository(aRepository.Name, eLogType.eDataLog, out repodonotcare) < 0 && m_Repositories != null)
                    {
                        // Inserting at index 0 keeps the most recently added repository first.
                        // DetermineRepositoriesToQuery walks this order forward for descending
                        // reads and backward for ascending ones.
                        m_Repositories.Insert(0, aRepository);
                        bRes = true;
                    }
                }
                else if (aRepository != null && aRepository.LogType == eLogType.eEventLog)
                {
                    IRepositoryDetails repodonotcare = null;
                    if (FindRepository(aRepository.Name, eLogType.eEventLog, out repodonotcare) < 0 && m_EventRepositories != null)
                    {
                        m_EventRepositories.Insert(0, aRepository);
                        bRes = true;
                    }
                }
                else if (aRepository != null && aRepository.LogType == eLogType.eCalEventLog)
                {
                    IRepositoryDetails repodonotcare = null;
                    if (FindRepository(aRepository.Name, eLogType.eCalEventLog, out repodonotcare) < 0 && m_CalibrationRepositories != null)
                    {
                        m_CalibrationRepositories.Insert(0, aRepository);
                        bRes = true;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown adding repository log.", 51255);
            }
            return bRes;
        }

        /// <summary>
        /// Removes a repository this ReadData object is aware of.
        /// </summary>
        /// <param name="repository">An instance of obtained from either one of the Create or Attach functions within this ReadData object.</param>
        /// <returns>True on success, False if the repository isn't in the list of added repositories (or in the coarse event of an exception occuring).</returns>
        // Remove RepositoryLog
        public virtual bool RemoveRepositoryLog(IRepositoryDetails aRepository)
        {
            // Removes the registered entry whose name and log type match, which need not be the
            // same object that was passed in.
            bool bRes = false;
            try
            {
                if (aRepository != null)
                {
                    IRepositoryDetails repodonotcare = null;
                    // The index comes from FindRepository's search of the list for this log type,
                    // so it points into that same list.
                    int nIndex = FindRepository(aRepository.Name, aRepository.LogType, out repodonotcare);
                    if (nIndex >= 0)
                    {
                        if (aRepository.LogType == eLogType.eDataLog)
                        {
                            if (m_Repositories != null)
                            {
                                // The removal takes out whatever entry sits at the index found by
                                // name.
                                m_Repositories.RemoveAt(nIndex);
                                bRes = true;
                            }
                        }
                        else if (aRepository.LogType == eLogType.eEventLog)
                        {
                            if (m_EventRepositories != null)
                            {
                                m_EventRepositories.RemoveAt(nIndex);
                                bRes = true;
                            }
                        }
                        else if (aRepository.LogType == eLogType.eCalEventLog)
                        {
                            if (m_CalibrationRepositories != null)
                            {
                                m_CalibrationRepositories.RemoveAt(nIndex);
                                bRes = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown removing repository log.", 51256);
            }
            return bRes;
        }

        /// <summary>
        /// Removes all the repositories of a log type this ReadData object is aware of.
        /// </summary>
        /// <returns>True on success, False in the coarse event of an exception occuring.</returns>
        // Remove All Repository Logs
        public virtual bool RemoveAllRepositoryLogs(eLogType eType)
        {
            // Returns true even for a log type with no list, so the result reports only whether an
            // exception happened.
            bool bRes = false;
            try
            {
                if (eType == eLogType.eDataLog)
                {
                    if (m_Repositories != null) m_Repositories.Clear();
                }
                else if (eType == eLogType.eEventLog)
                {
                    if (m_EventRepositories != null) m_EventRepositories.Clear();
                }
                else if (eType == eLogType.eCalEventLog)
                {
                    if (m_CalibrationRepositories != null) m_CalibrationRepositories.Clear();
                }
                // Set after whichever branch ran, or after none ran for an unknown type.
                bRes = true;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown removing all repository logs.", 51257);
            }
            return bRes;
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// This is a local function to return a datetime range from a logger's database. 
        /// </summary>
        /// <param name="repository"></param>The name of the database connection.
        /// <param name="FromDateTime"></param>The datetime of the earliest data record in the logger database.
        /// <param name="ToDateTime"></param>The datetime of the latest data record in the logger database.
        /// <returns></returns>True on success, False otherwise.
        // Local Function - Do Not use unless its in an ASYNC manner.
        private bool GetDatabaseMinMaxRecordTime(IRepositoryDetails repository, ref CommonTime FromDateTime, ref CommonTime ToDateTime)
        {
            // Asks a stored procedure in the repository's database for its earliest and latest
            // record times through two output parameters. It blocks for the length of the query.
            bool bRes = false;
            SqlConnection m_Connection = null;
            try
            {
                if (repository != null)
                {
                    // The connection string comes from the repository, and the repository's Name
                    // is used as the database name.
                    string sConnectionName = repository.ConnectionString;
                    string sDatabaseName = repository.Name;

                    m_Connection = new SqlConnection(sConnectionName);

                    System.Data.SqlClient.SqlCommand m_SqlCommand = new System.Data.SqlClient.SqlCommand();
                    m_SqlCommand.Connection = m_Connection;
                    m_SqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    // The name is quoted with QuoteIdentifier, which brackets it and doubles any
                    // closing bracket, then qualified with ".dbo." so the procedure runs in that
                    // database.
                    m_SqlCommand.CommandText = new SqlCommandBuilder().QuoteIdentifier(sDatabaseName) + ".dbo.DetermineDatabaseMinMaxRecordTime";      // "DetermineDatabaseMinMaxRecordTime"

                    // Both output parameters are SQL datetime values read after ExecuteNonQuery.
                    SqlParameter pMinDateTime = new SqlParameter("@MinDateTime", System.Data.SqlDbType.DateTime);
                    SqlParameter pMaxDateTime = new SqlParameter("@MaxDateTime", System.Data.SqlDbType.DateTime);
                    pMinDateTime.Direction = System.Data.ParameterDirection.Output;
                    pMaxDateTime.Direction = System.Data.ParameterDirection.Output;
                    pMinDateTime.Value = null;
                    pMaxDateTime.Value = null;

                    m_SqlCommand.Parameters.Add(pMinDateTime);
                    m_SqlCommand.Parameters.Add(pMaxDateTime);

                    // The connection is opened here and closed in finally on every path.
                    m_Connection.Open();
                    m_SqlCommand.ExecuteNonQuery();

                    // convert the returned objects to commontime data types.
                    FromDateTime = new CommonTime(Convert.ToDateTime(pMinDateTime.Value));
                    // From is assigned before To. If converting the second value throws, From has
                    // already changed while To keeps its old value; the method then logs and
                    // returns false.
                    ToDateTime = new CommonTime(Convert.ToDateTime(pMaxDateTime.Value));

                    // the user might not actually have data, in which case there is no min or max, so assume success.
                    bRes = true;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown getting getting repository min max record times.", 51258);
            }
            finally
            {
                // Closing in finally releases the connection even when the query or a conversion
                // throws.
                if (m_Connection != null)
                {
                    m_Connection.Close();
                    m_Connection = null;
                }
            }
            return bRes;
        }

        /// <summary>
        /// This is a local function to return a datetime range from a logger's table within a database. 
        /// </summary>
        /// <param name="sTable">The datatype of the table we want to query.</param>
        /// <param name="FromDateTime"></param>The datetime of the earliest data record in the table.
        /// <param name="ToDateTime"></param>The datetime of the latest data record in the table.
        /// <returns></returns>True on success, False otherwise.
        private bool GetTableMinMaxRecordTime(IRepositoryDetails repository, string sTable, ref CommonTime FromDateTime, ref CommonTime ToDateTime)
        {
            // Same flow as the database-wide version, with the table name as an input parameter,
            // so the span covers one table only.
            bool bRes = false;
            SqlConnection m_Connection = null;
            try
            {
                if (repository != null)
                {
                    string sConnectionName = repository.ConnectionString;
                    string sDatabaseName = repository.Name;

                    m_Connection = new SqlConnection(sConnectionName);

                    System.Data.SqlClient.SqlCommand m_SqlCommand = new System.Data.SqlClient.SqlCommand();
                    m_SqlCommand.Connection = m_Connection;
                    m_SqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    m_SqlCommand.CommandText = new SqlCommandBuilder().QuoteIdentifier(sDatabaseName) + ".dbo.DetermineTableMinMaxRecordTime";       // "DetermineTableMinMaxRecordTime"

                    SqlParameter pTableName = new SqlParameter("@TableName", System.Data.SqlDbType.VarChar);
                    SqlParameter pMinDateTime = new SqlParameter("@MinDateTime", System.Data.SqlDbType.DateTime);
                    SqlParameter pMaxDateTime = new SqlParameter("@MaxDateTime", System.Data.SqlDbType.DateTime);
                    pTableName.Direction = System.Data.ParameterDirection.Input;
                    pMinDateTime.Direction = System.Data.ParameterDirection.Output;
                    pMaxDateTime.Direction = System.Data.ParameterDirection.Output;
                    // An empty table name from GetTableName is sent as is; what the procedure does
                    // with it is up to the procedure.
                    pTableName.Value = sTable;
                    pMinDateTime.Value = null;
                    pMaxDateTime.Value = null;

                    m_SqlCommand.Parameters.Add(pTableName);
                    m_SqlCommand.Parameters.Add(pMinDateTime);
                    m_SqlCommand.Parameters.Add(pMaxDateTime);

                    m_Connection.Open();
                    m_SqlCommand.ExecuteNonQuery();

                    // convert the returned objects to commontime data types.
                    FromDateTime = new CommonTime(Convert.ToDateTime(pMinDateTime.Value));
                    ToDateTime = new CommonTime(Convert.ToDateTime(pMaxDateTime.Value));

                    // the user might not actually have data, in which case there is no min or max, so assume success.
                    bRes = true;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown getting getting table min max record times.", 51259);
            }
            finally
            {
                if (m_Connection != null)
                {
                    m_Connection.Close();
                    m_Connection = null;
                }
            }
            return bRes;
        }

        /// <summary>
        /// This is a local function to return a datetime range across several of a logger's tables within a database. 
        /// </summary>
        /// <param name="sTables">A comma separated list of the tables we want to query.</param>
        /// <param name="FromDateTime"></param>The datetime of the earliest data record in the tables.
        /// <param name="ToDateTime"></param>The datetime of the latest data record in the tables.
        /// <returns></returns>True on success, False otherwise.
        private bool GetTablesMinMaxRecordTime(IRepositoryDetails repository, string sTables, ref CommonTime FromDateTime, ref CommonTime ToDateTime)
        {
            // Same flow as the single table version, with a delimited list of tables as input, so
            // the span covers all of them together.
            bool bRes = false;
            SqlConnection m_Connection = null;
            try
            {
                if (repository != null)
                {
                    string sConnectionName = repository.ConnectionString;
                    string sDatabaseName = repository.Name;

                    m_Connection = new SqlConnection(sConnectionName);

                    System.Data.SqlClient.SqlCommand m_SqlCommand = new System.Data.SqlClient.SqlCommand();
                    m_SqlCommand.Connection = m_Connection;
                    m_SqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    m_SqlCommand.CommandText = new SqlCommandBuilder().QuoteIdentifier(sDatabaseName) + ".dbo.DetermineTablesMinMaxRecordTime";       // "DetermineTablesMinMaxRecordTime"

                    SqlParameter pTableNames = new SqlParameter("@TableNames", System.Data.SqlDbType.VarChar);
                    SqlParameter pDelimiter = new SqlParameter("@Delimiter", System.Data.SqlDbType.Char);
                    SqlParameter pMinDateTime = new SqlParameter("@MinDateTime", System.Data.SqlDbType.DateTime);
                    SqlParameter pMaxDateTime = new SqlParameter("@MaxDateTime", System.Data.SqlDbType.DateTime);
                    pTableNames.Direction = System.Data.ParameterDirection.Input;
                    pDelimiter.Direction = System.Data.ParameterDirection.Input;
                    pMinDateTime.Direction = System.Data.ParameterDirection.Output;
                    pMaxDateTime.Direction = System.Data.ParameterDirection.Output;
                    pTableNames.Value = sTables;
                    // The comma delimiter matches how GetTableName joins names with index -1,
                    // including its trailing comma.
                    pDelimiter.Value = ",";
                    pMinDateTime.Value = null;
                    pMaxDateTime.Value = null;

                    m_SqlCommand.Parameters.Add(pTableNames);
                    m_SqlCommand.Parameters.Add(pDelimiter);
                    m_SqlCommand.Parameters.Add(pMinDateTime);
                    m_SqlCommand.Parameters.Add(pMaxDateTime);

                    m_Connection.Open();
                    m_SqlCommand.ExecuteNonQuery();

                    // convert the returned objects to commontime data types.
                    FromDateTime = new CommonTime(Convert.ToDateTime(pMinDateTime.Value));
                    ToDateTime = new CommonTime(Convert.ToDateTime(pMaxDateTime.Value));

                    // the user might not actually have data, in which case there is no min or max, so assume success.
                    bRes = true;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown getting getting tables min max record times.", 51260);
            }
            finally
            {
                if (m_Connection != null)
                {
                    m_Connection.Close();
                    m_Connection = null;
                }
            }
            return bRes;
        }

        /// <summary>
        /// This function will either pick out a single datatype from the DITs stack which is passed in, or it will pick them all out as a comma separated string.
        /// </summary>
        /// <param name="DITs"></param>
        /// <param name="i"></param>To pick one data item from the stack, pass in this int (i).  To pick all dataitems out as a comma separated string, pass in -1.
        /// <returns></returns>
        private string GetTableName(List<DataItemType> DITs, int i)
        {
            // Errors, such as an enum value outside the table array, are logged and whatever was
            // built so far is returned; that is empty for a single lookup.
            string sRes = "";
            try
            {
                if (DITs != null && m_DatabaseTables != null)
                {
                    // With -1 every type is joined with a comma after each name. For example, two
                    // types give "Events,Alarms,".
                    if (i == -1)
                    {
                        for (int x = 0; x < DITs.Count; x++)
                        {
                            // The enum's integer value indexes m_DatabaseTables, so the array
                            // order must match the declaration order of DataItemType.
                            sRes = sRes + m_DatabaseTables[(int)DITs[x]] + ",";
                        }
                    }
                    else
                    {
                        // Any index other than -1 selects one type, which must be within the list.
                        sRes = m_DatabaseTables[(int)DITs[i]];
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown in helper function GetTableName.", 51759);
            }
            return sRes;
        }

        /// <summary>
        /// Maps one data type to its table name by enum value. A value past the table array is
        /// logged and gives an empty string.
        /// </summary>
        private string GetTableName(DataItemType DIT)
        {
            string sRes = "";
            try
            {
                if (m_DatabaseTables != null)
                {
                    sRes = m_DatabaseTables[(int)DIT];
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown in helper function GetTableName.", 51760);
            }
            return sRes;
        }


        /// <summary>
        /// This function will pick out the dataitem(s) from the 'databasetables' array variable.
        /// </summary>
        /// <param name="DITs"></param>
        /// <returns></returns>
        private List<string> GetTableNames(List<DataItemType> DITs)
        {
            // Returns one table name per type in input order; a value past the array stops the
            // list there and logs.
            List<string> lstRes = new List<string>();
            try
            {
                if (DITs != null && m_DatabaseTables != null)
                {
                    for (int x = 0; x < DITs.Count; x++)
                    {
                    // The enum value is used as an index into the table array here as well.
                    lstRes.Add(m_DatabaseTables[(int)DITs[x]]);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown in helper function GetTableNames.", 51761);
            }
            return lstRes;
        }

        /// <summary>
        /// Gets the DataItemLog object (i.e. the 'oky' object of the READ data library - the data items from the original write data library)
        /// </summary>
        /// <param name="dataItemType"></param>
        /// <param name="repository"></param>
        /// <returns></returns>
        private DataItemLog GetDataItemLog(DataItemType dataItemType, IRepositoryDetails repository, BaseSuperDelegate RxDataHandler, eRepositoryType RepType = eRepositoryType.Unknown)
        {
            // Maps a data item type to a log object bound to the repository and handler. Types
            // without a case return null, and callers skip them.
            DataItemLog tmpdatalog = null;
            try
            {
                //Observation datatypes:
                switch (dataItemType)
                {
                    case DataItemType.AccelerationObs:
                        tmpdatalog = new AccelerationObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.Alarm:
                        tmpdatalog = new AlarmsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.AlarmStateChange:
                        tmpdatalog = new AlarmStateChangesLog(repository, RxDataHandler);
                        break;
                    case DataItemType.DepthObs:
                        tmpdatalog = new DepthObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.DisplacementObs:
                        tmpdatalog = new DisplacementObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.Event:
                        tmpdatalog = new EventsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.GPSLatLongObs:
                        tmpdatalog = new GPSLatLongObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.GridPositionObs:
                        tmpdatalog = new GridPositionObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.HeadingObs:
                        tmpdatalog = new HeadingObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.LatLongObs:
                        tmpdatalog = new LatLongObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.LBLRangeObs:
                        tmpdatalog = new LBLRangeObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.PressureObs:
                        tmpdatalog = new PressureObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.RangeObs:
                        tmpdatalog = new RangeObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.PitchRollHeadingObs:
                        tmpdatalog = new PitchRollHeadingObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.PitchRollObs:
                        tmpdatalog = new PitchRollObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.SalinityObs:
                        tmpdatalog = new SalinityObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.SoundSpeedObs:
                        tmpdatalog = new SoundSpeedObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.SpeedObs:
                        tmpdatalog = new SpeedObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.TemperatureObs:
                        tmpdatalog = new TemperatureObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.USBLRangeObs:
                        tmpdatalog = new USBLRangeObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.USBLVectorObs:
                        tmpdatalog = new USBLVectorObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.VelocityObs:
                        tmpdatalog = new VelocityObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.PRHCorrectionData:
                        tmpdatalog = new PRHCorrectionDataLog(repository, RxDataHandler);
                        break;
                    case DataItemType.CasiusAcousticData:
                        tmpdatalog = new CasiusAcousticDataLog(repository, RxDataHandler);
                        break;
                    case DataItemType.CasiusPositionData:
                        tmpdatalog = new CasiusPositionDataLog(repository, RxDataHandler);
                        break;
                    case DataItemType.ObsTrackerMetrics:
                        tmpdatalog = new ObsTrackerMetricsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.EstimateTrackerMetrics:
                        tmpdatalog = new EstimateTrackerMetricsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.CalibrationEvent:
                        tmpdatalog = new CalibrationEventLog(repository, RxDataHandler);
                        break;
                    case DataItemType.JobData:
                        tmpdatalog = new JobDataLog(repository, RxDataHandler);
                        break;
                    case DataItemType.RFMParentOffsetUpdate:
                        tmpdatalog = new RFMParentOffsetUpdateLog(repository, RxDataHandler);
                        break;
                    case DataItemType.NavigationQualityObs:
                        tmpdatalog = new NavigationQualityObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.DXMatrixObs:
                        tmpdatalog = new DXMatrixObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.MUSBLObs:
                        tmpdatalog = new MUSBLObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.BatteryObs:
                        tmpdatalog = new BatteryObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.WaterCurrentObs:
                        tmpdatalog = new WaterCurrentObsLog(repository, RxDataHandler);
                        break;
                    case DataItemType.USBLRangeObsExternalAttitude:
                        tmpdatalog = new USBLRangeObsExternalAttitudeLog(repository, RxDataHandler);
                        break;
                    // There is no default case, so unknown types fall through and leave the result
                    // null.
                    case DataItemType.NameUIDMap:
                        tmpdatalog = new NameUIDMapLog(repository, RxDataHandler);
                        break;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown in helper function GetDataItemLog.", 51762);
            }
            return tmpdatalog;
        }

        /// <summary>
        /// This function attempts to locate an added repository and return it to the caller.
        /// </summary>
        /// <param name="sName"></param>The name of the database on the database server.
        /// <param name="repository"></param>The repository on success, otherwise null.
        /// <param name="eType"></param>The type of log - either, standard, events or calibration.
        /// <returns></returns>Returns the index of the repository in its list on success, -1 otherwise.
        private int FindRepository(string sName, eLogType eType, out IRepositoryDetails repository)
        {
            // The variable holds the found index, not a flag. It stays -1 for no match, a null
            // list or a log type without a list.
            int bContinue = -1;
            repository = null;
            try
            {
                if (eType == eLogType.eDataLog && m_Repositories != null)
                {
                    int nCount = m_Repositories.Count;
                    // The loop stops at the first match, so with duplicate names the earliest
                    // index wins; AddRepositoryLog prevents duplicates per type.
                    for (int n = 0; n < nCount && bContinue == -1; n++)
                    {
                        IRepositoryDetails rd = m_Repositories[n];
                        if (rd != null)
                        {
                            // Names are compared with string ==, an exact case-sensitive match.
                            if (rd.Name == sName)
                            {
                                bContinue = n;
                                repository = rd;
                            }
                        }
                    }
                }
                else if (eType == eLogType.eEventLog && m_EventRepositories != null)
                {
                    int nCount = m_EventRepositories.Count;
                    for (int n = 0; n < nCount && bContinue == -1; n++)
                    {
                        IRepositoryDetails rd = m_EventRepositories[n];
                        if (rd != null)
                        {
                            if (rd.Name == sName)
                            {
                                bContinue = n;
                                repository = rd;
                            }
                        }
                    }
                }
                else if (eType == eLogType.eCalEventLog && m_CalibrationRepositories != null)
                {
                    int nCount = m_CalibrationRepositories.Count;
                    for (int n = 0; n < nCount && bContinue == -1; n++)
                    {
                        IRepositoryDetails rd = m_CalibrationRepositories[n];
                        if (rd != null)
                        {
                            if (rd.Name == sName)
                            {
                                bContinue = n;
                                repository = rd;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown in helper function FindRepository.", 51763);
            }
            return bContinue;
        }

        /// <summary>
        /// This is a helper method to determine which repositories we need to query on a data read thread.  
        /// We determine this based on the data retrieval limits passed in.
        /// </summary>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        private List<IRepositoryDetails> DetermineRepositoriesToQuery(IReadDataLimits DataLimits, eLogType eType, bool bIgnoreOnline = false)
        {
            // Picks the repositories of one log type whose open and close times fit the limits, in
            // an order set by the direction. It returns an empty list, never null, for null
            // limits, no list or an exception.
            List<IRepositoryDetails> reposToQuery = new List<IRepositoryDetails>();
            try
            {
                // Data log, events and calibration each have their own list; any other type falls
                // back to the data log list.
                List<IRepositoryDetails> repos = null;
                if (eType == eLogType.eEventLog)
                    repos = m_EventRepositories;
                else if (eType == eLogType.eCalEventLog) 
                    repos = m_CalibrationRepositories;
                else
                    repos = m_Repositories;

                // Null limits or an empty list return the empty result.
                if (DataLimits != null && repos != null && repos.Count > 0)
                {
                    // Descending walks the list forward from index 0, which is the newest
                    // repository. Ascending walks backward from the last index down to 0, which is
                    // the oldest first.
                    int nCount = 0;
                    int nStop = repos.Count;
                    int nStep = 1;

                    if (DataLimits.Direction == eDirection.Ascending)
                    {
                        nCount = nStop - 1;
                        nStop = 0;
                        nStep = -1;
                    }

                    // drtqContinue supplies the loop test for each direction; with 3 repositories,
                    // ascending visits 2, 1, 0 and descending visits 0, 1, 2.
                    for (int n = nCount; drtqContinue(DataLimits.Direction, n, nStop); n += nStep)
                    {
                        IRepositoryDetails r = repos[n];

                        // Repositories never opened (DTOpened at MinValue) are always left out.
                        // When both limits are set, an open repository is included if To is after
                        // its open time. A closed one is included if its open or close time falls
                        // inside the limits, or if it fully contains them. For example, a
                        // repository from 08:00 to 10:00 with limits 09:00 to 09:30 is included by
                        // containment.
                        if (r != null)
                        {
                            //if our repository is open..
                            if (r.DTOpened != CommonTime.MinValue)
                            {
                                // always add the latest log if the requested time range is 000-000
                                if (DataLimits.From == CommonTime.MinValue && DataLimits.To == CommonTime.MinValue)
                                {
                                    // With no limits only the online test applies. Every opened
                                    // repository that is online, or included by FullLoad or
                                    // bIgnoreOnline, is taken.
                                    if (r.Online || FullLoad || bIgnoreOnline)
                                        reposToQuery.Add(r);
                                }
                                // determine if we need to include rep only 'from'
                                else if (DataLimits.From != CommonTime.MinValue && DataLimits.To == CommonTime.MinValue)
                                {
                                    // With only From set, a repository qualifies if it opened
                                    // after From, spans From, or opened before From and is still
                                    // open. With From at 10:00, one from 09:00 to 09:30 is left
                                    // out.
                                    if ((r.Online || FullLoad || bIgnoreOnline) && (r.DTOpened >= DataLimits.From || (r.DTOpened <= DataLimits.From && r.DTClosed >= DataLimits.From) || (r.DTOpened <= DataLimits.From && r.DTClosed == CommonTime.MinValue)))
                                        reposToQuery.Add(r);
                                }
                                // determine if we just want everything up to this point in time..
                                else if (DataLimits.From == CommonTime.MinValue && DataLimits.To != CommonTime.MinValue)
                                {
                                    // With only To set, every repository opened at or before To
                                    // qualifies, however long ago it closed.
                                    if ((r.Online || FullLoad || bIgnoreOnline) && (r.DTOpened <= DataLimits.To))
                                        reposToQuery.Add(r);
                                }
                                // determine if we need to include the repository..
                                else
                                {
                                    // if we're online, and the requested end-date is greater than the repos start date, add the repo.
                                    if (r.Online || FullLoad || bIgnoreOnline)
                                    {
                                        //(note: exclude the left operands for the 2nd operator containing 'r.DTOpen'on the right)
                                        if (r.DTClosed == CommonTime.MinValue && DataLimits.To > r.DTOpened)
                                            reposToQuery.Add(r);
                                        else if ((r.DTOpened >= DataLimits.From && r.DTOpened <= DataLimits.To) || (r.DTClosed >= DataLimits.From && r.DTClosed <= DataLimits.To) || (DataLimits.From >= r.DTOpened && DataLimits.To <= r.DTClosed))
                                            reposToQuery.Add(r);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown in helper function DetermineRepositoriesToQuery.", 51764);
            }
            return reposToQuery;
        }

        /// <summary>
        /// Keeps the legs whose time span overlaps the repository, using the same overlap test as
        /// DetermineRepositoriesToQuery. It returns null, not an empty list, when none overlap, and
        /// ReadGenericDataThread relies on that null to skip the repository.
        /// </summary>
        private List<Helper.IFromToDateTime> DetermineLegsWithinRepository(IRepositoryDetails repository, List<Helper.IFromToDateTime> legs)
        {
            // based on the list of legs given in argument, keep the legs which overlap the time span of the repository
            List<Helper.IFromToDateTime> retlegs = null;
            // A null legs list throws inside the try and is logged, giving null; the only caller
            // passes a non-null list.
            try
            {
                foreach(Helper.IFromToDateTime leg in legs)
                {
                    // A still-open repository overlaps any leg ending after it opened. A closed
                    // one overlaps when its open or close time lies in the leg, or when the leg
                    // lies within it.
                    if((repository.DTClosed == CommonTime.MinValue && leg.To > repository.DTOpened) ||
                       (repository.DTOpened >= leg.From && repository.DTOpened <= leg.To) || (repository.DTClosed >= leg.From && repository.DTClosed <= leg.To) || (leg.From >= repository.DTOpened && leg.To <= repository.DTClosed))
                    {
                        // The list is created on the first match only, which keeps null as the
                        // answer for no overlap.
                        if (retlegs == null)
                            retlegs = new List<Helper.IFromToDateTime>();

                        retlegs.Add(leg);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return retlegs;
        }

        /// <summary>
        /// Ascending counts down and continues while the index is at least 0; descending counts up
        /// and continues while the index is below the count.
        /// </summary>
        private bool drtqContinue(eDirection direction, int nCount, int nFinish)
        {
            bool bRes = false;

            // to continue the loop on an ascending sort (walking back from the end of the list)
            if (direction == eDirection.Ascending)
            {
                if (nCount >= nFinish) bRes = true;
            }
            // to continue the loop on a descending sort
            else
            {
                if (nCount < nFinish) bRes = true;
            }

            return bRes;
        }

        /// <summary>
        /// This function checks in our cached data for any 'listeners'.
        /// If there are any 'listeners', then we check to see if the datatier event passed into this function will match their read data limits criteria.
        /// If the event matches, we can then update the particular cached data 'listener'
        /// </summary>
        /// <param name="data"></param>
        // Update cached data.
        public void UpdateCachedData(ILoggerDataItem data)
        {
            // Appends a newly logged item to every cached view whose type and filters accept it,
            // inserting it at the end or the start depending on the view's direction.
            try
            {
                // If we have dynamic data, check for updates.
                if (m_CachedDataItems != null && m_CachedDataItems.Count > 0)
                {
                    // for each 'cached' listener (of which there could be many) which has its rdl deemed the same as the this one
                    foreach (KeyValuePair<DataObjectUID, CachedData> cachedDataItem in m_CachedDataItems)
                    {
                        // Is this cached data object ready to have updates?
                        if (cachedDataItem.Value.AllowUpdates == false)
                            continue;

                        // ... and is this cached data using the data item we're updating it with?
                        if (cachedDataItem.Value.CachedDataType.GetType() != data.GetType())
                            continue;

#region filter matching logic - determines if the cached data will be updated with our read event item.

                        // We start off matching - if these criteria need to get checked, then we'll set him to false and then perform the checks
                        bool bmatch = true;
                        // A view starts out matching and inserting at the start; the limits can
                        // turn off matching or switch to appending at the end.
                        bool badd = true;

                        // if there are any read data limits in the cached data object, we start adding new 'event' data items (we won't replace the whole list)
                        IReadDataLimits rdl = cachedDataItem.Value.CachedReadDataLimits;
                        // A view stored without limits accepts every item of its type and inserts
                        // it at the start.
                        if (rdl != null)
                        {
                            // Check the event types match what this read thread is interested in.
                            if (rdl.EventTypes != null)
                            {
                                // The event type filter applies only to items that are IEvent;
                                // other items pass it.
                                IEvent eventObj = data as IEvent;
                                if (eventObj != null)
                                {
                                    // An event whose type is not in the view's list is dropped.
                                    if (rdl.EventTypes.Contains(eventObj.EventType) == false)
                                    {
                                        bmatch = false;
                                    }
                                }
                            }

                            // With both bounds set, both are exclusive: for 10:00 to 11:00, items
                            // at 10:00 or 11:00 are dropped and 10:30 is kept. With one bound set
                            // it is inclusive: From 10:00 keeps an item at 10:00.
                            if (rdl.From != CommonTime.MinValue || rdl.To != CommonTime.MinValue)
                            {
                                // Both bounds present select the strict range test.
                                if (rdl.From != CommonTime.MinValue && rdl.To != CommonTime.MinValue)
                                {
                                    // Items equal to either bound fail this test.
                                    if (!(data.CommonTime > rdl.From && data.CommonTime < rdl.To))
                                        bmatch = false;
                                }
                                else
                                {
                                    // Only From set drops items strictly before From.
                                    if ((rdl.From != CommonTime.MinValue && rdl.To == CommonTime.MinValue) && data.CommonTime < rdl.From)
                                        bmatch = false;

                                    // Only To set drops items strictly after To.
                                    if ((rdl.From == CommonTime.MinValue && rdl.To != CommonTime.MinValue) && data.CommonTime > rdl.To)
                                        bmatch = false;
                                }
                            }
                            // Check for maximum cached event list reached.
                            if (rdl.TopN > 0)
                            {
                                bmatch = false;     // Just don't worry about this event item - we've got what we need.
                            }

                            // Descending views get new items at the end of the list and the others
                            // at the start.
                            if (rdl.Direction == eDirection.Descending)
                            {
                                // Clearing the flag selects the branch that appends at the end of
                                // the list.
                                badd = false;
                            }
                        }

                        #endregion

                        // A failure on one view is logged and the loop continues with the
                        // remaining views.
                        try
                        {
                            // ... and then appending it 
                            if (bmatch == true && badd == false)
                            {
                                // Appending keeps the list in the order the cached count built it,
                                // with the newest item last.
                                cachedDataItem.Value.CachedDataItems.Add(data);

                                // Capped at 1,000,000 items: an append that makes 1,000,001
                                // removes the item at the front, which is the oldest in this
                                // order.
                                if (cachedDataItem.Value.CachedDataItems.Count > 1000000)
                                    cachedDataItem.Value.CachedDataItems.RemoveAt(0);       // Remove the earliest item so that we don't consume too much ram.
                            }
                            // ... and if the cached data is in the reverse direction, instert the item at the start of the list
                            else if (bmatch == true && badd == true)
                            {
                                // Inserting at the start puts the newest item first.
                                cachedDataItem.Value.CachedDataItems.Insert(0, data);

                                // The same cap, but the item removed is the one at the end of the
                                // list, opposite to where the new one went.
                                if (cachedDataItem.Value.CachedDataItems.Count > 1000000)
                                    cachedDataItem.Value.CachedDataItems.RemoveAt(cachedDataItem.Value.CachedDataItems.Count - 1);       // Remove the earliest item so that we don't consume too much ram.
                            }
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown updating cached data.", 51284);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown updating cached data.", 51765);
            }
        }

        /// <summary>
        /// This function will add the thread information to a list (for our local user).
        /// </summary>
        /// <param name="ItemToAdd"></param>
        // Add 
        public void AddToThreadMapList(Helper.ThreadMap ItemToAdd)
        {
            // A null entry is ignored.
            if (ItemToAdd == null)
                return;

            try
            {
                // only add to list if it's not already on the list...
                if (FindThreadMapFromList(ItemToAdd.ThreadUID) == null)
                {
                    try
                    {
                        // The duplicate check above holds only the read lock and is released
                        // before this write lock is taken. Uniqueness here rests on each read
                        // making a fresh uid.
                        using (m_ActiveReadsLock.EnterWrite(33000))
                        {
                            m_ActiveReads.Add(ItemToAdd);
                        }
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown adding thread from map.", 51788);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown adding thread from map. (2)", 51789);
            }
        }

        /// <summary>
        /// This function will remove a thread from the list (held by a local user).
        /// </summary>
        /// <param name="ThreadUID"></param>
        // Remove
        public void RemoveFromThreadMapList(DataObjectUID ThreadUID)
        {
            // A null uid is ignored, so a thread started without a uid never touches the map.
            if (ThreadUID == null)
                return;

            try
            {
                // The entry is looked up under the read lock, then removed under the write lock in
                // a separate step.
                Helper.ThreadMap ThreadItem = FindThreadMapFromList(ThreadUID);
                if (ThreadItem != null)
                {
                    // The event exists only if ReadThreadCancelThread created it. Setting it wakes
                    // that canceller before its ten second limit.
                    if (ThreadItem.ThreadStopObj.ThreadStoppedEvent != null)
                    {
                        ThreadItem.ThreadStopObj.ThreadStoppedEvent.Set();
                    }
                }

                // we've finished this read request, remove it from our list.
                if (ThreadItem != null)
                {
                    try
                    {
                        // Removal happens after the signal, so a canceller woken here sees the
                        // read as stopped even if the entry is still listed for a moment.
                        using (m_ActiveReadsLock.EnterWrite(33000))
                        {
                            m_ActiveReads.Remove(ThreadItem);
                        }
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown removing thread from map.", 51285);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown when removing thread from map.", 51766);
            }
        }

        /// <summary>
        /// This throwaway inline function will find the thread map with the given thread uid.
        /// </summary>
        /// <param name="ThreadUID"></param>
        /// <returns></returns>
        // Find
        private Helper.ThreadMap FindThreadMapFromList(DataObjectUID ThreadUID)
        {
            // Returns the first entry with a matching uid, or null when none matches or the lock
            // cannot be taken.
            Helper.ThreadMap tmpThreadMap = null;
            try
            {
                // Lock down the active reads list for safe iteration (of which a caller will take and inspect the elements).
                using (m_ActiveReadsLock.EnterRead())
                {
                    try
                    {
                        if (m_ActiveReads != null)
                        {
                            foreach (Helper.ThreadMap map in m_ActiveReads)
                            {
                                if (map != null)
                                {
                                    // Uids are compared with DataObjectUID's == operator, which is
                                    // what the cancel and removal lookups depend on.
                                    if (map.ThreadUID == ThreadUID)
                                    {
                                        tmpThreadMap = map;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "[LOG]:[RD] Unexpected exception thrown when finding thread in the map.", 51767);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return tmpThreadMap;
        }

        #endregion

#endregion

#region Properties

        /// <summary>
        /// This call sets the local logger alarm and event console handler within this object.
        /// </summary>
        // Set
        public Ixmebex.NLogger.IAlarmsAndEvents LoggerAlarmAndEvents 
        {
            // Write-only. When left null, cancel outcomes are not reported anywhere.
            set { m_AlarmEventMgrs = value; }
        }

        // Set write log logger (so that we can check the connection strings surivive prior and the adhoc database update also happens)
        public WriteData LogData
        {
            // When left null, read threads skip the ad hoc batch update and go straight to
            // querying.
            set { m_LogData = value; }
        }

        /// <summary>
        /// Sets/Gets whether this reading device will only add repository reads.
        /// </summary>
        // Set/Get
        public bool ReadOnly 
        {
            // Stores the flag for callers; no read path in this class reads it.
            set { m_bReadOnly = value; }
            get { return m_bReadOnly; }
        }

        /// <summary>
        /// Sets/Gets the loggers' mode to either full download or just to date.
        /// </summary>
        // Set/Get
        public bool FullLoad
        {
            // When true, DetermineRepositoriesToQuery includes offline repositories even for reads
            // that do not ignore online state, such as event count and calibration reads.
            set { m_bFullLoad = value; }
            get { return m_bFullLoad; }
        }

        /// <summary>
        /// Sets/Gets the repository type being read - this is made to allow multiple types of repositories to be read on one read data thread.
        /// </summary>
        public eRepositoryType RepositoryType
        {
            // Every RepositoryAdmin made by the reads is built with this type.
            set { m_eRepositoryType = value; }
            get { return m_eRepositoryType; }
        }

#endregion

#region Locals

        /// <summary>
        /// Set only through LoggerAlarmAndEvents; the cancel thread reports through it when it is
        /// not null.
        /// </summary>
        private IAlarmsAndEvents m_AlarmEventMgrs;         // Local logger alarm and event consoles.
        /// <summary>
        /// Read on every repository visit to stamp DTLastRead, and by the range read to close an
        /// open repository's span.
        /// </summary>
        private ITimeProvider m_TimeProvider;
        /// <summary>
        /// Set only through LogData; read threads call its ad hoc update before querying when it is
        /// not null.
        /// </summary>
        private WriteData m_LogData;
        /// <summary>
        /// Both constructors overwrite this default with their argument.
        /// </summary>
        private eRepositoryType m_eRepositoryType = eRepositoryType.Unknown;

        private bool m_bReadOnly;                          // Read and logger device mode settings.
        /// <summary>
        /// Backs FullLoad, which widens repository selection to include offline repositories.
        /// </summary>
        private bool m_bFullLoad;
        /// <summary>
        /// Indexed by the integer value of DataItemType, so the entries must stay in enum
        /// declaration order. Types declared past the last entry have no table name, and
        /// GetTableName logs and returns an empty string for them.
        /// </summary>
        private string[] m_DatabaseTables = new string[] { "AccelerationObs",       // enumAcceleration
                                                            "PitchRollObs",         // enumRollPitch
                                                            "PitchRollHeadingObs",  // enumRollPitchHeading
                                                            "DisplacementObs",      // enumDisplacement
                                                            "DepthObs",             // enumDepth
                                                            "HeadingObs",           // enumHeading
                                                            "GPSLatLongObs",        // enumGPSLatLong
                                                            "LatLongObs",           // enumLatLong
                                                            "GridPositionObs",      // enumGridPosition
                                                            "USBLRangeObs",         // enumUSBLRange
                                                            "USBLVectorObs",        // enumUSBLVector
                                                            "LBLRangeObs",          // enumLBLRange
                                                            "RangeObs",             // enumRange
                                                            "SoundSpeedObs",        // enumSoundSpeed
                                                            "PressureObs",          // enumPressure
                                                            "SalinityObs",          // enumSalinity
                                                            "SpeedObs",             // enumSpeed
                                                            "TemperatureObs",       // enumTemperature
                                                            "VelocityObs",          // enumVelocity
                                                            "Events",               // enumEvent
                                                            "Alarms",               // enumAlarm
                                                            "AlarmStateChanges",    // enumAlarmStateChange
                                                            "VRUCorrectionData"     // enumPRHCorrectionData
                                                           };                       // Datatier Database Table names - we order this array in ascending to so that we can simply easily look up the correct table name for the particular dataitemtype we're looking for.
        /// <summary>
        /// Data log repositories, newest first, which drives the walking order in
        /// DetermineRepositoriesToQuery.
        /// </summary>
        private List<IRepositoryDetails> m_Repositories;            // A list of all repositories this reader device has access to.
        /// <summary>
        /// Thread maps are not serialized, because running threads do not carry across
        /// serialization.
        /// </summary>
        [NonSerialized]
        private List<Helper.ThreadMap> m_ActiveReads;               // A list of the data read threads this object is currently running

        /// <summary>
        /// Event log repositories; their PathName leads to the CSV files read by the cached event
        /// count.
        /// </summary>
        private List<IRepositoryDetails> m_EventRepositories;       // A list of all repositories containing event logs.
        private List<IRepositoryDetails> m_CalibrationRepositories; // A list of all repositories containing calibration event logs.

        // This dictionary holds our dynamic data, this is the data which updates the GUI as data comes in when Record observation session is false.
        private Dictionary<DataObjectUID, CachedData> m_CachedDataItems;

        /// <summary>
        /// Guards m_ActiveReads only. Finds take the read side, and adds and removes take the write
        /// side.
        /// </summary>
        [NonSerialized]
        private LevelledReaderWriterLockSlim m_ActiveReadsLock = new LevelledReaderWriterLockSlim( 1.0, "ActiveReadsLock" );    // Avoid iterator exceptions due to the read data threads collection accesses through multiple threads.

#endregion

    }


}
