/*
 * The logger's repository component: the job's collection of repository details (data, event and
 * calibration logs), the writer and the reader over them, and the job archive of the details.
 * Setting a repository active hands it to the writer for its log type. Every repository that is
 * not waiting is registered with the reader, oldest first, so reads span all the job's logs; a
 * read of all logs runs over the data logs and then the calibration event logs.
 * Logging runs while the writer's batched updates run: StopLogging flushes and stops them,
 * StartLogging restarts them, and the critical disk latch keeps them stopped and the writer
 * read-only until it is cleared. The archive is an element named after this type holding the job
 * name and one list of RepositoryDetails elements per log type. On load a repository is online
 * unless it has an offline time, and the active one of each type is the online repository that
 * was opened and not closed, with the highest index.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixmebex.AlarmModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger.Helper;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Keeps one list of the job's repository details under a single lock, and derives from it the
    /// waiting set, the active repository of each log type and the logs registered with the reader.
    /// Each change to the list re-registers that log type with the reader before the lock is
    /// released. Add, remove, activate and update find a repository by its log type and name, not
    /// by reference, so a new details object with a known name replaces the stored one in place.
    /// The writer is called after the lock is released, both when activating and when a load
    /// reactivates repositories. The read-only flag and the disk latch are kept apart and combined
    /// only for the writer, so clearing one does not undo the other.
    /// </summary>
    [Serializable]
    public class LoggerRepository : EverlastingMarshalByRefObject, ILoggerRepository, IArchive
    {
        /// <summary>
        /// The archive's list element for each log type, indexed by the eLogType value.
        /// </summary>
        private static readonly string[] s_ListElementNames = { "Repositories", "EventRepositories", "CalibrationEventRepositories" };

        /// <summary>
        /// The writer's read-only flag is recomputed from m_bReadOnly and m_bCriticalDiskSpace by
        /// the ReadOnly setter and by the two disk latch methods.
        /// </summary>
        private WriteData m_WriteData;
        /// <summary>
        /// The logs registered with the reader are rebuilt per log type by RefreshReadLogs whenever
        /// m_Repositories changes.
        /// </summary>
        private ReadData m_ReadData;
        /// <summary>
        /// Supplies the opened time stamped by SetActiveRepository, and is shared with the writer
        /// and the reader.
        /// </summary>
        private ITimeProvider m_TimeProvider;

        /// <summary>
        /// All repositories of the job in the order they were added; guarded by locking itself.
        /// </summary>
        private List<IRepositoryDetails> m_Repositories = new List<IRepositoryDetails>();
        /// <summary>
        /// A subset of m_Repositories that RefreshReadLogs keeps away from the reader;
        /// SetActiveRepository takes a repository out of it. It is guarded by the m_Repositories
        /// lock.
        /// </summary>
        private List<IRepositoryDetails> m_WaitingRepositories = new List<IRepositoryDetails>();
        /// <summary>
        /// Holds at most one repository per log type, and each entry is an object held in
        /// m_Repositories; Remove and Update keep it in step. Guarded by the m_Repositories lock.
        /// </summary>
        private Dictionary<eLogType, IRepositoryDetails> m_ActiveRepositories = new Dictionary<eLogType, IRepositoryDetails>();

        /// <summary>
        /// Written to the archive. The job load, new job and save-as notifications set it, and
        /// LoadFromXML takes the saved name only while this is still empty.
        /// </summary>
        private string m_JobName = "";
        /// <summary>
        /// The flag last given to ReadOnly, kept so that clearing the disk latch can put the writer
        /// back to it.
        /// </summary>
        private bool m_bReadOnly;
        /// <summary>
        /// Set by SetCriticalDiskSpaceThreshold and cleared by ClearCriticalDiskSpaceThreshold;
        /// while it is set, StartLogging refuses to run.
        /// </summary>
        private bool m_bCriticalDiskSpace;

        public LoggerRepository(ILogger iLogger, ITimeProvider itp)
        {
            m_TimeProvider = itp;
            m_WriteData = new WriteData(iLogger, itp);
            // The reader starts with the SQL Server type; ActivateWriteLog replaces it once a data
            // log is activated.
            m_ReadData = new ReadData(eRepositoryType.SQLServer, itp);

            // Reads flush the writer's buffers first, and logged events update the reader's cache.
            m_ReadData.LogData = m_WriteData;
            m_WriteData.LoadData = m_ReadData;
        }

        /// <summary>
        /// Write-only; the same object goes to both the writer and the reader.
        /// </summary>
        public IAlarmsAndEvents LoggerAlarmAndEvents
        {
            set
            {
                m_WriteData.LoggerAlarmAndEvents = value;
                m_ReadData.LoggerAlarmAndEvents = value;
            }
        }

        /// <summary>
        /// The writer stays read-only while the disk latch is set. For example, setting false
        /// during a critical-disk state leaves the writer read-only until the latch is cleared,
        /// while the reader turns writable at once.
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                m_bReadOnly = value;
                m_WriteData.ReadOnly = value || m_bCriticalDiskSpace;
                m_ReadData.ReadOnly = value;
            }
        }

        public bool FullLoad
        {
            // Only the reader takes this setting.
            set { m_ReadData.FullLoad = value; }
        }

        #region IRepositoryConfig

        /// <summary>
        /// Returns false without touching the writer when read-only, when latched, or when the
        /// writer has no active data log. Active event or calibration logs alone are not enough to
        /// start.
        /// </summary>
        public virtual bool StartLogging()
        {
            if (m_bReadOnly || m_bCriticalDiskSpace || m_WriteData.GetActiveLog(eLogType.eDataLog) == null)
            {
                return false;
            }

            // Cleared here so that a start after ShutdownEvent or Close no longer runs with the
            // job marked as closing.
            m_WriteData.JobClosing = false;
            // Flushes anything buffered while stopped and restarts the batched updates.
            m_WriteData.AdhocBatchDatabaseUpdate(true, null);
            return true;
        }

        public virtual bool StopLogging()
        {
            // Writes out the buffers now and leaves the batched updates stopped.
            m_WriteData.AdhocBatchDatabaseUpdate(false, null);
            // Reports true whatever the writer does.
            return true;
        }

        public virtual void ShutdownEvent()
        {
            // Set before the stop, so the final batched update runs with the job already closing.
            // Only StartLogging, New and LoadFromXML set it back to false.
            m_WriteData.JobClosing = true;
            StopLogging();
        }

        /// <summary>
        /// Returns false on null or when a repository of the same log type and name is already
        /// held. A waiting repository is stored but not given to the reader, because
        /// RefreshReadLogs skips it until SetActiveRepository takes it out of the waiting set.
        /// </summary>
        public virtual bool AddRepository(IRepositoryDetails aRepository, bool bWaiting)
        {
            if (aRepository == null)
            {
                return false;
            }

            lock (m_Repositories)
            {
                if (IndexOf(aRepository) >= 0)
                {
                    return false;
                }

                m_Repositories.Add(aRepository);
                if (bWaiting)
                {
                    m_WaitingRepositories.Add(aRepository);
                }
                // Only the added repository's log type is re-registered with the reader; the other
                // types keep their registrations.
                RefreshReadLogs(aRepository.LogType);
            }
            return true;
        }

        /// <summary>
        /// Because matching is by name, a different object with a known name removes the stored
        /// one. The active entry is dropped only when that stored object is the active one. The
        /// writer's active log is left as it was.
        /// </summary>
        public virtual bool RemoveRepository(IRepositoryDetails aRepository)
        {
            if (aRepository == null)
            {
                return false;
            }

            lock (m_Repositories)
            {
                int nIndex = IndexOf(aRepository);
                if (nIndex < 0)
                {
                    return false;
                }

                // The stored object, not the argument, is the one held in the waiting list and the
                // active map, so it is used for both removals.
                IRepositoryDetails stored = m_Repositories[nIndex];
                m_Repositories.RemoveAt(nIndex);
                m_WaitingRepositories.Remove(stored);
                IRepositoryDetails active;
                if (m_ActiveRepositories.TryGetValue(stored.LogType, out active) && active == stored)
                {
                    m_ActiveRepositories.Remove(stored.LogType);
                }
                RefreshReadLogs(stored.LogType);
            }
            return true;
        }

        /// <summary>
        /// An unknown repository is added at the end of the list. A known one replaces the stored
        /// object at its index and leaves the waiting set, so the reader now sees it. The
        /// collection changes stay even when the writer then returns false.
        /// </summary>
        public virtual bool SetActiveRepository(IRepositoryDetails aRepository)
        {
            if (aRepository == null)
            {
                return false;
            }

            lock (m_Repositories)
            {
                int nIndex = IndexOf(aRepository);
                if (nIndex < 0)
                {
                    m_Repositories.Add(aRepository);
                }
                else
                {
                    m_WaitingRepositories.Remove(m_Repositories[nIndex]);
                    m_Repositories[nIndex] = aRepository;
                }

                // The repository being written to is online and opened from now on.
                aRepository.Online = true;
                aRepository.DTOffline = CommonTime.MinValue;
                // An existing opened time is kept, so reactivating a repository keeps its first
                // opened time. Once stamped, the repository is no longer a candidate for
                // GetNextRepository.
                if (aRepository.DTOpened == CommonTime.MinValue)
                {
                    aRepository.DTOpened = m_TimeProvider.GetApproximateCommonTime();
                }

                m_ActiveRepositories[aRepository.LogType] = aRepository;
                RefreshReadLogs(aRepository.LogType);
            }

            return ActivateWriteLog(aRepository);
        }

        /// <summary>
        /// Swaps in the given object for the stored one with the same type and name, carrying over
        /// its waiting and active status. Passing the stored object itself changes nothing and
        /// still returns true. The writer is not told, even when the repository is the active one.
        /// </summary>
        public virtual bool UpdateRepositoryDetails(IRepositoryDetails aRepository)
        {
            if (aRepository == null)
            {
                return false;
            }

            lock (m_Repositories)
            {
                int nIndex = IndexOf(aRepository);
                if (nIndex < 0)
                {
                    return false;
                }

                IRepositoryDetails stored = m_Repositories[nIndex];
                if (stored != aRepository)
                {
                    m_Repositories[nIndex] = aRepository;
                    if (m_WaitingRepositories.Remove(stored))
                    {
                        m_WaitingRepositories.Add(aRepository);
                    }
                    IRepositoryDetails active;
                    if (m_ActiveRepositories.TryGetValue(stored.LogType, out active) && active == stored)
                    {
                        m_ActiveRepositories[stored.LogType] = aRepository;
                    }
                    // The argument's log type equals the stored one's, because IndexOf matched on
                    // it.
                    RefreshReadLogs(aRepository.LogType);
                }
            }
            return true;
        }

        public virtual bool GetRepositoryStatistics(ref IRepositoryDetails aRepository)
        {
            // A new RepositoryAdmin is made for each call, for the repository's own repository
            // type; a null repository gives false.
            return aRepository != null && new RepositoryAdmin(aRepository.RepositoryType).GetDatabaseStatistics(ref aRepository);
        }

        public virtual List<IRepositoryDetails> GetRepositoryDetails(eLogType eType)
        {
            // FindAll returns a new list, so callers get a snapshot taken under the lock. eAllLogs
            // returns every type.
            return FindRepositories(eType, r => true);
        }

        public virtual List<IRepositoryDetails> GetOnlineRepositoryDetails(eLogType eType)
        {
            return FindRepositories(eType, r => r.Online);
        }

        public virtual List<IRepositoryDetails> GetOfflineRepositoryDetails(eLogType eType)
        {
            return FindRepositories(eType, r => !r.Online);
        }

        public virtual List<IRepositoryDetails> GetAttachedOfflineRepositoryDetails(eLogType eType)
        {
            // Only offline repositories that are still marked as attached for reading.
            return FindRepositories(eType, r => !r.Online && r.AttachedForRead);
        }

        /// <summary>
        /// Static repositories are the online ones whose logging has ended: opened and closed.
        /// </summary>
        public virtual List<IRepositoryDetails> GetStaticOnlineRepositoryDetails(eLogType eType)
        {
            return FindRepositories(eType, r => r.Online && r.DTOpened != CommonTime.MinValue && r.DTClosed != CommonTime.MinValue);
        }

        public virtual List<IRepositoryDetails> GetNonStaticRepositoryDetails(eLogType eType)
        {
            // The exact complement of the static set: offline, never opened, or opened but not yet
            // closed.
            return FindRepositories(eType, r => !(r.Online && r.DTOpened != CommonTime.MinValue && r.DTClosed != CommonTime.MinValue));
        }

        public virtual List<IRepositoryDetails> GetNonActiveRepositoryDetails(eLogType eType)
        {
            // The predicate runs inside FindRepositories' lock, so it reads the active map under
            // the same lock as the list.
            return FindRepositories(eType, r => !m_ActiveRepositories.ContainsValue(r));
        }

        public virtual IRepositoryDetails GetActiveRepository(eLogType eType)
        {
            lock (m_Repositories)
            {
                IRepositoryDetails active;
                // Returns null when the type has no active repository.
                m_ActiveRepositories.TryGetValue(eType, out active);
                return active;
            }
        }

        /// <summary>
        /// The next repository is an online one of the type that has not been opened yet, with the
        /// lowest index above the active repository's.
        /// </summary>
        public virtual IRepositoryDetails GetNextRepository(eLogType eType)
        {
            IRepositoryDetails active = GetActiveRepository(eType);
            // With no active repository, long.MinValue lets any unopened online repository
            // qualify, so the one with the lowest index is chosen.
            long nActiveIndex = (active != null) ? active.Index : long.MinValue;
            IRepositoryDetails next = null;

            foreach (IRepositoryDetails candidate in FindRepositories(eType, r => r.Online && r.DTOpened == CommonTime.MinValue && r != active))
            {
                // For example, with the active index 3 and unopened online candidates at indices
                // 2, 5 and 4, index 2 fails the first test, 5 is taken first, and then 4 replaces
                // it.
                if (candidate.Index > nActiveIndex && (next == null || candidate.Index < next.Index))
                {
                    next = candidate;
                }
            }
            return next;
        }

        public virtual void SetCriticalDiskSpaceThreshold()
        {
            // Only the first call acts; repeated calls while latched do nothing.
            if (!m_bCriticalDiskSpace)
            {
                m_bCriticalDiskSpace = true;
                // The stop comes before the writer is made read-only, so the flush it asks for is
                // issued while the writer is still writable.
                StopLogging();
                m_WriteData.ReadOnly = true;
            }
        }

        public virtual void ClearCriticalDiskSpaceThreshold()
        {
            if (m_bCriticalDiskSpace)
            {
                m_bCriticalDiskSpace = false;
                // Restores the writer to the last ReadOnly value. StartLogging can still refuse,
                // on read-only or on no active data log, and its result is ignored, so logging may
                // stay stopped.
                m_WriteData.ReadOnly = m_bReadOnly;
                StartLogging();
            }
        }

        #endregion IRepositoryConfig

        #region IWriteData, IWriteDataConfig

        public virtual bool WriteDataSet(IEnumerable<ILoggerDataItem> dataset)
        {
            return m_WriteData.WriteDataSet(dataset);
        }

        public virtual bool WriteEvent(ILoggerDataItem anEvent)
        {
            return m_WriteData.WriteEvent(anEvent);
        }

        public virtual bool WriteAlarm(ILoggerDataItem anAlarm)
        {
            return m_WriteData.WriteAlarm(anAlarm);
        }

        public virtual bool WriteAlarmStateChange(ILoggerDataItem anAlarmStateChange)
        {
            return m_WriteData.WriteAlarmStateChange(anAlarmStateChange);
        }

        public virtual bool WriteJob(ILoggerDataItem aJob)
        {
            return m_WriteData.WriteJob(aJob);
        }

        public virtual bool SetActiveLog(IRepositoryDetails repository)
        {
            // Goes straight to the writer. Unlike SetActiveRepository, it leaves the collection,
            // the active map and the repository type untouched.
            return m_WriteData.SetActiveLog(repository);
        }

        public virtual IRepositoryDetails GetActiveLog(eLogType eType)
        {
            // Reports the writer's view, which SetActiveLog can change without GetActiveRepository
            // seeing it.
            return m_WriteData.GetActiveLog(eType);
        }

        public virtual bool VerifyActiveLogSettings()
        {
            return m_WriteData.VerifyActiveLogSettings();
        }

        #endregion IWriteData, IWriteDataConfig

        #region IReadData, IReadDataConfig

        public virtual DataObjectUID ReadDateTimeRange(List<DataItemType> DataItemTypes, List<PhysicalObjectUID> Sources, BaseSuperDelegate DateTimeHandler)
        {
            return m_ReadData.ReadDateTimeRange(DataItemTypes, Sources, DateTimeHandler);
        }

        public virtual DataObjectUID ReadDataCount(DataItemType dataItemType, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, BaseSuperDelegate DataHandler)
        {
            return m_ReadData.ReadDataCount(dataItemType, Sources, Parents, Associations, DataLimits, DataHandler);
        }

        public virtual DataObjectUID ReadDataSet(DataItemType dataItemType, PhysicalObjectUID Source, ReferenceFrameUID Parent, AssociationUID Association, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler)
        {
            // An eAllLogs read is sent to ReadAllLogs. The cast requires the limits to be a
            // ReadDataLimits instance.
            if (DataLimits != null && DataLimits.eType == eLogType.eAllLogs)
            {
                return ReadAllLogs(dataItemType, Source, Parent, Association, (ReadDataLimits)DataLimits, RetrievalMethod, BufferSize, DataHandler);
            }
            return m_ReadData.ReadDataSet(dataItemType, Source, Parent, Association, DataLimits, RetrievalMethod, BufferSize, DataHandler);
        }

        public virtual DataObjectUID ReadDataSet(List<DataItemType> DataItemTypes, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler)
        {
            // This overload passes eAllLogs limits straight to the reader, with no split into two
            // reads.
            return m_ReadData.ReadDataSet(DataItemTypes, Sources, Parents, Associations, DataLimits, RetrievalMethod, BufferSize, DataHandler);
        }

        public virtual DataObjectUID ReadEvents(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler)
        {
            return m_ReadData.ReadEvents(Sources, Parents, Associations, DataLimits, RetrievalMethod, BufferSize, DataHandler);
        }

        public virtual DataObjectUID ReadAlarms(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<eSeverity> Severities, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler)
        {
            return m_ReadData.ReadAlarms(Sources, Parents, Associations, Severities, DataLimits, RetrievalMethod, BufferSize, DataHandler);
        }

        public virtual DataObjectUID ReadAlarmStateChanges(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler)
        {
            return m_ReadData.ReadAlarmStateChanges(Sources, Parents, Associations, AlarmUIDs, Severities, DataLimits, RetrievalMethod, BufferSize, DataHandler);
        }

        public virtual DataObjectUID ReadGenericData(IReadDataLimits DataLimits, IGenericData GenData, BaseSuperDelegate DataHandler)
        {
            return m_ReadData.ReadGenericData(DataLimits, GenData, DataHandler);
        }

        public virtual void ReadThreadCancel(DataObjectUID threadtocancelUID)
        {
            m_ReadData.ReadThreadCancel(threadtocancelUID);
        }

        public virtual bool AddRepositoryLog(IRepositoryDetails aRepository)
        {
            // Registers directly with the reader, outside the collection; the next RefreshReadLogs
            // for that log type drops the registration again.
            return m_ReadData.AddRepositoryLog(aRepository);
        }

        public virtual bool RemoveRepositoryLog(IRepositoryDetails aRepository)
        {
            return m_ReadData.RemoveRepositoryLog(aRepository);
        }

        public virtual bool RemoveAllRepositoryLogs(eLogType sType)
        {
            return m_ReadData.RemoveAllRepositoryLogs(sType);
        }

        #endregion IReadData, IReadDataConfig

        #region IArchive

        public virtual IArchive GetArchive()
        {
            return this;
        }

        public string ArchiveName
        {
            // Uses typeof rather than GetType, so a derived class saves and expects the same root
            // name, the full name of LoggerRepository.
            get { return typeof(LoggerRepository).ToString(); }
        }

        public virtual string SaveToXML()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xmlEle = xmlDoc.CreateElement(ArchiveName);
            xmlDoc.AppendChild(xmlEle);
            XMLHelper.SaveAttribute(ref xmlDoc, ref xmlEle, "JobName", m_JobName);

            // The loop index is used as the eLogType value, so the order of s_ListElementNames
            // must follow the enum values 0, 1 and 2.
            for (int nType = 0; nType < s_ListElementNames.Length; nType++)
            {
                XmlElement xmlList = xmlDoc.CreateElement(s_ListElementNames[nType]);
                xmlEle.AppendChild(xmlList);
                // Each log type takes its own snapshot under the lock. Waiting status is not
                // written, so after a load every repository is registered with the reader.
                foreach (IRepositoryDetails repository in GetRepositoryDetails((eLogType)nType))
                {
                    // Every element is named after RepositoryDetails, whatever the stored object's
                    // type; LoadFromXML selects on that name.
                    XmlElement xmlRep = xmlDoc.CreateElement(typeof(RepositoryDetails).ToString());
                    repository.Save(ref xmlDoc, ref xmlRep);
                    xmlList.AppendChild(xmlRep);
                }
            }
            return xmlDoc.InnerXml;
        }

        /// <summary>
        /// Replaces the whole collection from the archive. An exception is logged and swallowed,
        /// and one thrown after the clear leaves whatever had been loaded so far.
        /// </summary>
        public virtual void LoadFromXML(string sXml)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(sXml);
                // A document with a different root returns before anything is cleared, so the
                // current repositories stay.
                if (xmlDoc.DocumentElement.Name != ArchiveName)
                {
                    return;
                }

                // A job name set by the job file manager wins over the saved one.
                string sJobName = XMLHelper.LoadAttribute(xmlDoc.DocumentElement, "JobName", "");
                // JobStartLoading, NewJobStartLoading or JobSaveAsStart set the name before the
                // load, so calling one of them first keeps that name.
                if (string.IsNullOrEmpty(m_JobName))
                {
                    m_JobName = sJobName;
                }

                List<IRepositoryDetails> toActivate = new List<IRepositoryDetails>();
                lock (m_Repositories)
                {
                    m_Repositories.Clear();
                    m_WaitingRepositories.Clear();
                    m_ActiveRepositories.Clear();

                    for (int nType = 0; nType < s_ListElementNames.Length; nType++)
                    {
                        IRepositoryDetails active = null;
                        foreach (XmlElement xmlRep in xmlDoc.DocumentElement.SelectNodes(s_ListElementNames[nType] + "/" + typeof(RepositoryDetails).ToString()))
                        {
                            RepositoryDetails repository = new RepositoryDetails();
                            repository.Load(xmlRep);
                            // Online is recomputed from the offline time, overriding any value
                            // Load set.
                            repository.Online = (repository.DTOffline == CommonTime.MinValue);
                            m_Repositories.Add(repository);

                            // For example, online repositories at index 1 (open), index 2 (closed)
                            // and index 3 (open) make index 3 the active one; index 2 fails the
                            // closed test.
                            if (repository.Online && repository.DTOpened != CommonTime.MinValue && repository.DTClosed == CommonTime.MinValue
                                && (active == null || repository.Index > active.Index))
                            {
                                active = repository;
                            }
                        }

                        // Called after the whole type has loaded, so the reader gets them in
                        // archive order, oldest first.
                        RefreshReadLogs((eLogType)nType);
                        if (active != null)
                        {
                            m_ActiveRepositories[(eLogType)nType] = active;
                            toActivate.Add(active);
                        }
                    }
                }

                // Cleared before reactivation so the writer no longer treats the job as closing.
                m_WriteData.JobClosing = false;
                foreach (IRepositoryDetails activeRepository in toActivate)
                {
                    // Runs outside the lock in log-type order, so the data log sets the repository
                    // type first. The writer's results are ignored.
                    ActivateWriteLog(activeRepository);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LR] Unexpected exception thrown when loading the repositories from the job.", (int)LoggerRepositoryEventsEnum.eUnexpectedExceptionCaught);
            }
        }

        public virtual void UpdateFromXML(string sXml)
        {
        }

        /// <summary>
        /// A new job goes on logging into the repositories already in use.
        /// </summary>
        public virtual void New()
        {
            m_WriteData.JobClosing = false;
            // Logging resumes only if StartLogging's conditions hold; its result is ignored.
            StartLogging();
        }

        public virtual void Close()
        {
            // Does the same as ShutdownEvent.
            m_WriteData.JobClosing = true;
            StopLogging();
        }

        public virtual bool ContainsTemplateData()
        {
            return false;
        }

        public virtual void SetAsTemplate(bool bTemplate)
        {
        }

        public virtual void JobStartLoading(string sJobName)
        {
            // Must come before LoadFromXML for this name to win over the saved one.
            m_JobName = sJobName;
        }

        public virtual void JobFinishLoading(string sJobName)
        {
        }

        public virtual void NewJobStartLoading(string sJobName)
        {
            m_JobName = sJobName;
        }

        public virtual void NewJobFinishLoading(string sJobName)
        {
        }

        public virtual void JobSaveAsStart(string sJobName)
        {
            // The next SaveToXML writes this name.
            m_JobName = sJobName;
        }

        public virtual void JobSaveAsFinish(string sJobName)
        {
        }

        /// <summary>
        /// Job saves after repository changes are requested by the logger's administrator.
        /// </summary>
        public virtual void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
        }

        public virtual void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
        }

        #endregion IArchive

        #region Private methods

        /// <summary>
        /// An all-logs read runs over the job's data logs and then over its calibration event logs
        /// (the logs the reader reads sets from), as one read: the handler gets the data of both
        /// and a single completion, at the end of the second.
        /// </summary>
        private DataObjectUID ReadAllLogs(DataItemType dataItemType, PhysicalObjectUID Source, ReferenceFrameUID Parent, AssociationUID Association, ReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler)
        {
            // Each copy keeps the caller's limits and changes only the log type.
            ReadDataLimits dataLogLimits = new ReadDataLimits(DataLimits) { eType = eLogType.eDataLog };
            ReadDataLimits calLogLimits = new ReadDataLimits(DataLimits) { eType = eLogType.eCalEventLog };
            return m_ReadData.ReadDataSet(dataItemType, Source, Parent, Association, dataLogLimits, RetrievalMethod, BufferSize, (sender, eaList) =>
            {
                foreach (EventArgs ea in eaList)
                {
                    ReceivedLoggerDataEventArgs args = ea as ReceivedLoggerDataEventArgs;
                    // The data log's completion is passed on as a new args object with the same
                    // data and types but RetrievalComplete false, so the caller does not see an
                    // end until the calibration read finishes.
                    DataHandler(sender, new List<EventArgs> { (args != null && args.RetrievalComplete) ? new ReceivedLoggerDataEventArgs(args.Data, args.DataTypes, false) : ea });
                    if (args != null && args.RetrievalComplete)
                    {
                        // The caller's handler is given directly, so this read's completion
                        // reaches the caller unchanged. The UID returned to the caller is the data
                        // log read's; this read's UID is not kept.
                        m_ReadData.ReadDataSet(dataItemType, Source, Parent, Association, calLogLimits, RetrievalMethod, BufferSize, DataHandler);
                    }
                }
            });
        }

        /// <summary>
        /// Repositories are matched by name within their log type. Call under the collection lock.
        /// </summary>
        private int IndexOf(IRepositoryDetails aRepository)
        {
            // String == compares ordinally and is case-sensitive. A data log and an event log can
            // share the name "Log1" and stay two entries.
            return m_Repositories.FindIndex(r => r.LogType == aRepository.LogType && r.Name == aRepository.Name);
        }

        private List<IRepositoryDetails> FindRepositories(eLogType eType, Predicate<IRepositoryDetails> match)
        {
            lock (m_Repositories)
            {
                // The caller's predicate is evaluated while the lock is held.
                return m_Repositories.FindAll(r => (eType == eLogType.eAllLogs || r.LogType == eType) && match(r));
            }
        }

        /// <summary>
        /// Registers the type's repositories that are not waiting with the reader, oldest first, as
        /// the reader keeps the newest at the front. Call under the collection lock.
        /// </summary>
        private void RefreshReadLogs(eLogType eType)
        {
            // Everything of the type is unregistered first, so removed or replaced objects do not
            // linger in the reader. m_Repositories is in insertion order, which gives oldest
            // first.
            m_ReadData.RemoveAllRepositoryLogs(eType);
            foreach (IRepositoryDetails repository in m_Repositories)
            {
                if (repository.LogType == eType && !m_WaitingRepositories.Contains(repository))
                {
                    m_ReadData.AddRepositoryLog(repository);
                }
            }
        }

        /// <summary>
        /// Hands the repository to the writer for its log type; a data log also sets the database
        /// type the writer and reader work with.
        /// </summary>
        private bool ActivateWriteLog(IRepositoryDetails aRepository)
        {
            // Only a data log changes the repository type; activating event or calibration logs
            // keeps the earlier type.
            if (aRepository.LogType == eLogType.eDataLog)
            {
                m_WriteData.RepositoryType = aRepository.RepositoryType;
                m_ReadData.RepositoryType = aRepository.RepositoryType;
            }
            return m_WriteData.SetActiveLog(aRepository);
        }

        #endregion Private methods
    }
}
