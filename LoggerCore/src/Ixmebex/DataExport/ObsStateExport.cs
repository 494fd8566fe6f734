/*
 * Buffers several logger read streams and replays them as time-ordered snapshots of the latest
 * item per stream. ExportData makes one ObsDataBuffer per RetrieveDataParams, starts a logger read
 * whose callback ProcessRxData appends to that buffer, then starts a background thread. On each
 * pass the thread moves every buffer's Index cursor to its last item at or before the current
 * state time, fires the snapshot, then steps to the next later timestamp. When the thread ends it
 * clears buffers, subscribers and requests, so AddDataToRetrieve and SetDataHandler must be called
 * again before another export.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Helper;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;

namespace Ixmebex.DataExport
{
    /// <summary>
    /// Holds the items of one read stream in arrival order, with a read cursor. The cursor methods
    /// work from Index, while GetNext and RemoveTop always work on position 0. RemoveTop shifts
    /// every item down one place without changing Index, so the cursor then points at the item that
    /// followed.
    /// </summary>
    [Serializable]
    public class ExportedDataBuffer : EverlastingMarshalByRefObject
    {
        /// <summary>
        /// Items are kept in the order AddRange received them. Nothing here sorts them by
        /// timestamp, so their time order depends on the reader delivering them forwards.
        /// </summary>
        private List<ILoggerDataItem> m_Data;
        private bool m_RetrievalComplete;
        /// <summary>
        /// Cursor into m_Data. It starts at 0, moves through GetNextIndex or the Index setter, and
        /// returns to 0 when RemoveTopToIndex runs.
        /// </summary>
        private int m_Index;

        /// <summary>
        /// The item type is fixed at construction and has no setter. The list starts empty, and the
        /// retrieval flag stays false until a reader reports completion.
        /// </summary>
        private DataItemType m_DataBufferType = DataItemType.UnknownDataItemType;public ExportedDataBuffer(DataItemType dit)
        {
            m_DataBufferType = dit;
            m_Data = new List<ILoggerDataItem>();
            m_RetrievalComplete = false;
        }

        /*
         * Properties.
         */
        public DataItemType DataBufferType
        {
            get
            {
                return m_DataBufferType;
            }
        }

        public bool RetrievalComplete
        {
            get
            {
                return m_RetrievalComplete;
            }
            set
            {
                m_RetrievalComplete = value;
            }
        }

        public int Count
        {
            get
            {
                int nCount = 0;
                if (m_Data != null)
                {
                    nCount = m_Data.Count;
                }
                return nCount;
            }
        }

        public int RemainingCount
        {
            get
            {
                int nCount = 0;
                if (m_Data != null)
                {
                    // Counts the item at the cursor as remaining, so a buffer whose current item
                    // is its last one reports 1. Example: Count 50 with Index 49 gives 1, and
                    // Index 50 gives 0.
                    nCount = m_Data.Count - m_Index;
                }
                return nCount;
            }
        }

        public int Index
        {
            get
            {
                return m_Index;
            }
            // The setter does no range check, so callers must keep Index within the list for
            // RemainingCount and the cursor scans to make sense.
            set
            {
                m_Index = value;
            }
        }

        /*
         * Methods.
         */
        public void AddRange(List<ILoggerDataItem> Range)
        {
            // Appends to the end without sorting or removing duplicates. A null Range throws from
            // List.AddRange.
            if (m_Data != null)
            {
                m_Data.AddRange(Range);
            }
        }

        public List<ILoggerDataItem> GetRange(int nIndex, int nCount)
        {
            if (m_Data == null)
            {
                return null;
            }
            return m_Data.GetRange(nIndex, nCount);
        }

        /// <summary>
        /// Peeks at position 0 whatever the cursor is. It returns null on an empty buffer, and
        /// GetAndRemoveTop relies on that to skip the removal.
        /// </summary>
        public ILoggerDataItem GetNext()
        {
            ILoggerDataItem Obj = null;
            if (m_Data != null && m_Data.Count > 0)
            {
                Obj = m_Data[0];
            }
            return Obj;            
        }

        public ILoggerDataItem GetAndRemoveTop()
        {
            ILoggerDataItem Obj = GetNext();
            if (Obj != null) { RemoveTop(); }
            return Obj;
        }

        /// <summary>
        /// Returns the item at the cursor and then advances the cursor by one. At or past the end
        /// it returns null and leaves Index unchanged.
        /// </summary>
        public ILoggerDataItem GetNextIndex()
        {
            ILoggerDataItem Obj = null;
            if (m_Data != null && m_Data.Count > m_Index)
            {
                Obj = m_Data[m_Index++];
            }
            return Obj;
        }

        /// <summary>
        /// Reads any position without moving the cursor. An index at or past Count yields null
        /// rather than an exception.
        /// </summary>
        public ILoggerDataItem GetAtIndex(int nIndex)
        {
            ILoggerDataItem Obj = null;
            lock (this)
            {
                if (m_Data != null && m_Data.Count > nIndex)
                {
                    Obj = m_Data[nIndex];
                }
            }
            return Obj;
        }

        /// <summary>
        /// Returns InstrumentTime.MinValue both when the index is out of range and when the stored
        /// item is null. Callers looking for a later time therefore treat those slots as too early.
        /// </summary>
        public InstrumentTime GetTimeAt(int nIndex)
        {
            InstrumentTime itTime = InstrumentTime.MinValue;
            lock (this)
            {
                if (m_Data != null && nIndex < m_Data.Count)
                {
                    ILoggerDataItem ldi = m_Data[nIndex];
                    if (ldi != null)
                    {
                        itTime = ldi.DataItem.TimeStamp;
                    }
                }
            }
            return itTime;
        }

        public void RemoveTop()
        {
            if (m_Data != null && m_Data.Count > 0)
            {
                m_Data.RemoveAt(0);
            }
        }

        /// <summary>
        /// Drops everything before the cursor, so the current item becomes position 0 and Index
        /// resets to 0. Example: Count 250 with Index 210 removes 210 items, leaving 40 with Index
        /// 0. Nothing happens when Index equals or exceeds Count.
        /// </summary>
        public void RemoveTopToIndex()
        {
            lock (this)
            {
                if (m_Data != null && m_Data.Count > m_Index)
                {
                    m_Data.RemoveRange(0, m_Index);
                    m_Index = 0;
                }
            }
        }

        /// <summary>
        /// Empties the items but leaves Index and the retrieval flag as they were.
        /// </summary>
        public void ClearBuffer()
        {
            if (m_Data != null)
            {
                m_Data.Clear();
            }
        }
    }

    /// <summary>
    /// Carries one published snapshot: the latest item per buffer name, an estimates map, a
    /// reference frame manager and a completion flag. The dictionaries are held by reference, not
    /// copied here.
    /// </summary>
    [Serializable]
    public class ReceivedStateDataEventArgs : EventArgs
    {
        private ReferenceFrameManager m_RFM;
        private Dictionary<string, ILoggerDataItem> m_Data;
        private Dictionary<string, List<ILoggerDataItem>> m_Estimates;
        private bool m_RetrievalComplete;
        private int m_Count;

        public ReceivedStateDataEventArgs(Dictionary<string, ILoggerDataItem> data, 
                                        ReferenceFrameManager rfm,
                                        Dictionary<string, List<ILoggerDataItem>> estimates,
                                        bool bRetrievalComplete)
        {
            m_Data = data;
            m_RetrievalComplete = bRetrievalComplete;
            m_RFM = rfm;
            m_Estimates = estimates;
            // Count is captured once at construction, so it reports the dictionary's size at the
            // moment of firing.
            m_Count = 0;
            if (data != null)
            {
                m_Count = data.Count;
            }
        }

        public Dictionary<string, ILoggerDataItem> Data
        {
            get
            {
                return m_Data;
            }
        }

        public bool RetrievalComplete
        {
            get
            {
                return m_RetrievalComplete;
            }
        }

        public int Count
        {
            get
            {
                return m_Count;
            }
        }

        public ReferenceFrameManager RFM
        {
            get
            {
                return m_RFM;
            }
        }

        public Dictionary<string, List<ILoggerDataItem>> Estimates
        {
            get
            {
                return m_Estimates;
            }
        }
    }

    /// <summary>
    /// Adds a name, a required flag and a processed flag, which ObsStateExport's completion checks
    /// use. Items arrive through ProcessRxData on the logger's callback while the export thread
    /// reads them.
    /// </summary>
    [Serializable]
    public class ObsDataBuffer : ExportedDataBuffer
    {
        /// <summary>
        /// Set once by CheckObsDataExists, so a finished buffer increments the completed count only
        /// one time.
        /// </summary>
        private bool m_BufferProcessed;
        private string m_Name = string.Empty;private bool m_RequiredForProcessing = true;

        public ObsDataBuffer(string sName,
                            DataItemType dit,
                            bool bRequired)
                            : base(dit)
        {
            Name = sName;
            RequiredForProcessing = bRequired;
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public bool RequiredForProcessing
        {
            get
            {
                return m_RequiredForProcessing;
            }
            set
            {
                m_RequiredForProcessing = value;
            }
        }

        /// <summary>
        /// Stays false until CheckObsDataExists finds this buffer exhausted. After that the buffer
        /// is no longer counted again.
        /// </summary>
        public bool BufferProcessed
        {
            get
            {
                return m_BufferProcessed;
            }
            set
            {
                m_BufferProcessed = value;
            }
        }

        // Data items received may be for different states so try after lock to add to the buffer
        public void ProcessRxData(object sender, IList<EventArgs> eaList)
        {
            // Each entry is handled on its own. A failure on one entry is logged, and the rest of
            // the list is still processed.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // A direct cast, so an argument of any other type throws and lands in the
                    // catch. Only a null entry reaches the null check below.
                    ReceivedLoggerDataEventArgs args = (ReceivedLoggerDataEventArgs)ea;
                    if (args != null)
                    {
                        if (args.Data != null && args.Data.Count > 0)
                        {
                            // Appends and the completion flag are written while holding this
                            // buffer's monitor. Empty or null batches are skipped, but a
                            // completion signal is honoured even when a batch carries no data.
                            Monitor.Enter(this);
                            try
                            {
                                AddRange(args.Data);
                            }
                            finally
                            {
                                Monitor.Exit(this);
                            }
                        }
                        if (args.RetrievalComplete)
                        {
                            Monitor.Enter(this);
                            try
                            {
                                RetrievalComplete = true;
                            }
                            finally
                            {
                                Monitor.Exit(this);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "[LOG]:[OSE] Unexpected exception thrown when processing received data.", 51078);
                }
            }
        }
    }

    /// <summary>
    /// Describes one stream to read: its buffer name, item type, the identifiers passed to the
    /// logger, the time limits, and whether the export must wait for that stream's data.
    /// </summary>
    public class RetrieveDataParams
    {
        private PhysicalObjectUID m_SourceUID;
        private ReferenceFrameUID m_ParentUID;
        private AssociationUID m_AssociationUID;
        private ReadDataLimits m_ReadDataLimits;
        private bool m_UseAsReferenceBuffer;
        private string m_Name = string.Empty;
        private DataItemType m_DataItemType = DataItemType.UnknownDataItemType;
        private bool m_RequiredForProcessing = true;

        public RetrieveDataParams(  string sName, DataItemType dit,
                                    PhysicalObjectUID SrcUID,
                                    ReferenceFrameUID ParUID,
                                    AssociationUID AssUID,
                                    ReadDataLimits rdl)
        {
            Name = sName;
            DItemType = dit;
            SourceUID = SrcUID;
            ParentUID = ParUID;
            AssocUID = AssUID;
            DataLimits = rdl;
            // The shorter constructor always marks the stream as required. Neither constructor
            // sets UseAsReferenceBuffer, which stays false until set through its property.
            RequiredForProcessing = true;
        }

        public RetrieveDataParams(  string sName, DataItemType dit,
                                    PhysicalObjectUID SrcUID,
                                    ReferenceFrameUID ParUID,
                                    AssociationUID AssUID, 
                                    ReadDataLimits rdl,
                                    bool bRequiredForProcessing)
        {
            Name = sName;
            DItemType = dit;
            SourceUID = SrcUID;
            ParentUID = ParUID;
            AssocUID = AssUID;
            DataLimits = rdl;
            RequiredForProcessing = bRequiredForProcessing;
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public DataItemType DItemType
        {
            get
            {
                return m_DataItemType;
            }
            set
            {
                m_DataItemType = value;
            }
        }

        public ReadDataLimits DataLimits
        {
            get
            {
                return m_ReadDataLimits;
            }
            set
            {
                m_ReadDataLimits = value;
            }
        }

        public PhysicalObjectUID SourceUID
        {
            get
            {
                return m_SourceUID;
            }
            set
            {
                m_SourceUID = value;
            }
        }

        public ReferenceFrameUID ParentUID
        {
            get
            {
                return m_ParentUID;
            }
            set
            {
                m_ParentUID = value;
            }
        }

        public AssociationUID AssocUID
        {
            get
            {
                return m_AssociationUID;
            }
            set
            {
                m_AssociationUID = value;
            }
        }

        public bool RequiredForProcessing
        {
            get
            {
                return m_RequiredForProcessing;
            }
            set
            {
                m_RequiredForProcessing = value;
            }
        }

        /// <summary>
        /// When true, ExportData names this request's buffer as ReferenceBuffer. If several
        /// requests set it, the last one in the list wins.
        /// </summary>
        public bool UseAsReferenceBuffer
        {
            get
            {
                return m_UseAsReferenceBuffer;
            }
            set
            {
                m_UseAsReferenceBuffer = value;
            }
        }
    }

    /// <summary>
    /// Runs one export over the configured requests. InitializeLifetimeService returns null, so
    /// this remoted object's lease never expires.
    /// </summary>
    public class ObsStateExport : MarshalByRefObject, IExport
    {
        private List<RetrieveDataParams> m_RetrieveData;
        private Dictionary<string, ObsDataBuffer> m_ObsDataBuffers;
        /// <summary>
        /// Set by the first CancelExport call and never cleared, so later calls on the same
        /// instance do nothing.
        /// </summary>
        private bool m_bExportCancelled;
        private string m_sReferenceBuffer = string.Empty;
        /// <summary>
        /// Completion counter. ThreadsRunning is set to the number of buffers, and ThreadsCompleted
        /// is raised once per finished buffer or forced to ThreadsRunning to end the replay loop.
        /// </summary>
        private ThreadCount m_ExportThreads = new ThreadCount();

        /// <summary>
        /// Created fresh by each ExportData call. The processing loop and CheckObsDataExists poll
        /// its CancelThread flag.
        /// </summary>
        private IThreadStop m_ThreadStop;
        /// <summary>
        /// These start inverted so the first CheckMinMaxTimes call replaces both. Example: From 100
        /// and To 200 leave min 100 and max 200, and a later 50 to 150 only moves min to 50.
        /// </summary>
        private CommonTime m_MinTimeStamp = CommonTime.MaxValue;
        private CommonTime m_MaxTimeStamp = CommonTime.MinValue;
        private List<DataObjectUID> m_DataExportQueryThreads;

        /// <summary>
        /// Public and excluded from serialization. Subscribers receive every snapshot fired by
        /// UpdateReferenceFrameResolver.
        /// </summary>
        [NonSerialized]
        public SuperDelegate m_StateDataHandler;

        private ILogger m_Logger;

        private int m_Updates;
        /// <summary>
        /// Keeps CheckObsDataExists from logging the same failure on every 200 ms retry. It is set
        /// after the first logged exception and never cleared.
        /// </summary>
        private bool m_bCheckObsDataExistsException;

        /*
         * Constructor
         */
        public ObsStateExport(ILogger logger)
        {
            m_Logger = logger;
            m_ObsDataBuffers = new Dictionary<string, ObsDataBuffer>();
            m_RetrieveData = new List<RetrieveDataParams>();
            m_StateDataHandler = new SuperDelegate("m_StateDataHandler");
        }

        /*
         * Properties.
         */
        public string ReferenceBuffer
        {
            get
            {
                return m_sReferenceBuffer;
            }
            set
            {
                m_sReferenceBuffer = value;
            }
        }

        public virtual ILogger Logger
        {
            get
            {
                return m_Logger;
            }
            set
            {
                m_Logger = value;
            }
        }

        /// <summary>
        /// Does the same reset as the processing thread's finally block: query ids, buffers,
        /// subscribers and requests are all cleared.
        /// </summary>
        public void CleanUp()
        {
            if (m_DataExportQueryThreads != null)
            {
                m_DataExportQueryThreads.Clear();
            }
            ClearAllBuffers();
            if (m_StateDataHandler != null)
            {
                m_StateDataHandler.RemoveAllSubscribers();
            }
            if (m_RetrieveData != null)
            {
                m_RetrieveData.Clear();
            }
        }

        /// <summary>
        /// Returning null gives this remoted object an unlimited lifetime instead of a leased one.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
       

        /*
         * Methods
         */

        public void AddDataToRetrieve(RetrieveDataParams rdp)
        {
            // Ignores a null request or one without limits. It forces forward reading, since the
            // replay scans assume each buffer rises in time.
            if(rdp != null && rdp.DataLimits != null && m_RetrieveData != null)
            {
                rdp.DataLimits.Direction = eDirection.Ascending;
                m_RetrieveData.Add(rdp);
                CheckMinMaxTimes(rdp.DataLimits);
            }
        }

        public void AddDataToRetrieve(  string sName, DataItemType dit, 
                                        PhysicalObjectUID SrcUID, 
                                        ReferenceFrameUID ParUID,
                                        AssociationUID AssUID, 
                                        ReadDataLimits rdl,
                                        bool bDataRequired)
        {
            RetrieveDataParams rdp = new RetrieveDataParams(sName, dit, SrcUID, ParUID, AssUID, rdl, bDataRequired);
            // This overload leaves the direction as given, but ExportData sets Forwards on every
            // request before reading. CheckMinMaxTimes skips null limits.
            if (rdp != null && m_RetrieveData != null)
            {
                m_RetrieveData.Add(rdp);
                CheckMinMaxTimes(rdp.DataLimits);
            }
        }

        public void SetDataHandler(BaseSuperDelegate receivedDataHandler)
        {
            if (m_StateDataHandler != null && receivedDataHandler != null)
            {
                // Each call adds another subscriber. CleanUp and the end of the processing thread
                // remove them all.
                m_StateDataHandler.SubscribeTo(receivedDataHandler, 0L);
            }
        }

        /// <summary>
        /// Widens the stored span to cover the request's From and To.
        /// </summary>
        private void CheckMinMaxTimes(ReadDataLimits rdl)
        {
            if (rdl != null)
            {
                if (m_MinTimeStamp > rdl.From) { m_MinTimeStamp = rdl.From; }
                if (m_MaxTimeStamp < rdl.To) { m_MaxTimeStamp = rdl.To; }
            }
        }

        /// <summary>
        /// Builds one buffer and starts one logger read per request, then starts the processing
        /// thread. The thread is created before the reads but started after them, so every buffer
        /// is already in m_ObsDataBuffers when the thread counts them. It returns a new identifier,
        /// not any read's id.
        /// </summary>
        public virtual DataObjectUID ExportData(object exportparams)
        {
            DataObjectUID ExportUID = new DataObjectUID();

            m_ThreadStop = new ThreadStop();

            Thread thrExport = null;
            try
            {
                // If the thread cannot be created, nothing is read and the new identifier is still
                // returned.
                thrExport = new Thread(new ThreadStart(ProcessObsStateThread));
                thrExport.Name = "ProcessObsStateThread";
                thrExport.IsBackground = true;
            }
            catch (Exception ex)
            {
                thrExport = null;
                WindowsEvent.Log(ex, "[LOG]:[OSE] Unexpected exception thrown when creating process observation state thread.", 51079);
            }
            if(thrExport != null)
            {
                m_DataExportQueryThreads = new List<DataObjectUID>();
                foreach (RetrieveDataParams rdp in m_RetrieveData)
                {
                    ObsDataBuffer odb = null;
                    try
                    {
                        odb = new ObsDataBuffer(rdp.Name, rdp.DItemType, rdp.RequiredForProcessing);
                        // Buffers are keyed by request name. That name is what snapshots,
                        // ReferenceBuffer and the special names RFM, RFUpdate and Estimates are
                        // matched against.
                        AddBuffer(rdp.Name, odb);
                        if (rdp.UseAsReferenceBuffer)
                        {
                            ReferenceBuffer = rdp.Name;
                        }
                        rdp.DataLimits.Direction = eDirection.Ascending;
                        // Data arrives asynchronously: the logger delivers batches to this
                        // buffer's ProcessRxData. The returned id is kept so CancelExport can stop
                        // the read.
                        DataObjectUID newExportUID =
                            m_Logger.Read(rdp.DItemType,
                                            rdp.SourceUID,
                                            rdp.ParentUID,
                                            rdp.AssocUID,
                                            rdp.DataLimits,
                                            eDataRetrievalMethod.Buffered,
                                            1000,
                                            new BaseSuperDelegate(odb.ProcessRxData));
                        m_DataExportQueryThreads.Add(newExportUID);
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                        ObsDataBuffer registered = null;
                        if (odb != null && rdp.Name != null &&
                            m_ObsDataBuffers.TryGetValue(rdp.Name, out registered) && registered == odb)
                        {
                            RemoveBuffer(rdp.Name);
                        }
                    }
                }
                if (thrExport != null)
                {
                    thrExport.Start();
                }
                else { this.CancelExport(ExportUID); }
                // A null return means no read was started, even though the processing thread has
                // already been started.
                if (m_DataExportQueryThreads == null ||
                    (m_DataExportQueryThreads != null && m_DataExportQueryThreads.Count == 0))
                {
                    ExportUID = null;
                }
            }
            return ExportUID;
        }

        /*
         * Export states and all observations together.
         */

        // Process All the observation states
        protected void ProcessObsStateThread()
        {
            // The whole replay runs inside one try, so an exception anywhere ends the export. The
            // finally block then clears all shared state either way.
            try
            {
                Dictionary<string, ILoggerDataItem> StateDataItems = new Dictionary<string, ILoggerDataItem>();
                Dictionary<string, List<ILoggerDataItem>> Estimates = new Dictionary<string, List<ILoggerDataItem>>();
                ReferenceFrameManager RFM = null;
                InstrumentTime lastRFMTime = InstrumentTime.MinValue;
                Dictionary<long, ILoggerDataItem> RefFrameUpdates = new Dictionary<long, ILoggerDataItem>();
                bool bCompactionDone = false;
                InstrumentTime tempStateTime = InstrumentTime.MinValue;
                // Set number of observations types
                m_ExportThreads.ThreadsRunning = m_ObsDataBuffers.Count;
                // The buffer count is the number of completions needed. CheckObsDataExists and the
                // end-of-time check below raise ThreadsCompleted toward it.
                m_ExportThreads.ThreadsCompleted = 0; // Set to zero in case this method is called more than once

                // Setup special records for buffers that don't receive data but need to be updated further down the code.
                Dictionary<string, bool> processPendingBuffers = new Dictionary<string, bool>();
                // Every buffer starts pending, so the first pass writes an entry for each buffer
                // even when its cursor does not move. That includes RFM and Estimates buffers,
                // which GetFirstObsStateTime leaves out. An empty buffer gets a null entry.
                foreach (KeyValuePair<string, ObsDataBuffer> kvp in m_ObsDataBuffers)
                {
                    processPendingBuffers.Add(kvp.Key, true);
                }

                // Blocks, polling every 200 ms, until the required buffers hold data. A false
                // result means completion or cancellation came first, and the replay loop is
                // skipped.
                if (CheckObsDataExists())
                {
                    // Get first states and update resolver
                    tempStateTime = GetFirstObsStateTime(ref StateDataItems);

                    // Each pass publishes one snapshot for tempStateTime and then moves
                    // tempStateTime forward.
                    while (!m_ThreadStop.CancelThread && !m_ExportThreads.AllThreadsCompleted)
                    {
                        // Update from/to state time with next states
                        foreach (KeyValuePair<string, ObsDataBuffer> kvp in m_ObsDataBuffers)
                        {
                            bool bPending;
                            // All buffers were registered above, so each one is pending on exactly
                            // the first pass.
                            processPendingBuffers.TryGetValue(kvp.Key, out bPending);

                            int nStart = kvp.Value.Index;
                            int nFinish = nStart;
                            int nCount = kvp.Value.Count;

                            bool bFoundMatch = false;

                            // Scans forward from the cursor to the last item at or before the
                            // state time, stopping at the first later one. Example: state time 20,
                            // Index 3, and times 12, 18, 20, 25 at positions 3 to 6 give nFinish
                            // 5.
                            for (int i = nStart; i < nCount && !bFoundMatch; i++)
                            {
                                ILoggerDataItem ldi = kvp.Value.GetAtIndex(i);

                                if (tempStateTime < ldi.DataItem.TimeStamp)
                                {
                                    bFoundMatch = true;
                                }
                                else
                                {
                                    nFinish = i;
                                }                               
                            }

                            // A buffer whose cursor does not move keeps its previous entry, so
                            // each snapshot holds the newest item not later than the state time.
                            // Earlier items stay in the list until housekeeping removes them.
                            if (nStart != nFinish || bPending == true)
                            {
                                StateDataItems[kvp.Key] = kvp.Value.GetAtIndex(nFinish);
                                kvp.Value.Index = nFinish;
                                // A cursor that started past 200 requests compaction after this
                                // pass.
                                if (nStart > 200) { bCompactionDone = true; }
                            }

                            if (bPending == true)
                            {
                                processPendingBuffers[kvp.Key] = false;
                            }
                        }

                        // In code below we send these items to delegates to be processed, so make a copy of state
                        // time found at this point before potentially overwriting it the GetNextObsState
                        InstrumentTime tempCurrentStateTime = tempStateTime;

                        // GetNextObsStateTime returns its argument unchanged when no buffer holds
                        // a later timestamp. The check below treats that as the end.
                        tempStateTime = GetNextObsStateTime(tempStateTime);

                        // While reads are still delivering, wait for a later timestamp to arrive
                        // rather than treating the data received so far as the end.
                        while (tempStateTime <= tempCurrentStateTime && !m_ThreadStop.CancelThread &&
                               !m_bExportCancelled && !m_ExportThreads.AllThreadsCompleted)
                        {
                            bool bAllReceived = AllBuffersRetrievalComplete();
                            tempStateTime = GetNextObsStateTime(tempCurrentStateTime);
                            if (bAllReceived || tempStateTime > tempCurrentStateTime)
                            {
                                break;
                            }
                            Thread.Sleep(200);
                        }

                        // If the new time is the same as the current time then it means all
                        // the buffers are full of end of input data signals and we should
                        // drop out before processing that SRF or BFR time.
                        if (tempStateTime <= tempCurrentStateTime)
                        {
                            // Forcing completion ends the loop after this pass. The snapshot fired
                            // below then carries RetrievalComplete as read from
                            // AllThreadsCompleted.
                            m_ExportThreads.ThreadsCompleted = m_ExportThreads.ThreadsRunning;
                        }

                        // Monitor obs buffers and also check for states outside of PL window. NB. only call
                        // this when have update states otherwise this call costs too much of the CPU
                        CheckObsDataExists();

                        // Publishes the entries gathered for tempCurrentStateTime. StateDataItems
                        // is replaced with a copy, so the next pass's writes leave the dictionary
                        // subscribers received untouched.
                        UpdateReferenceFrameResolver(ref StateDataItems,
                                                    ref RFM,
                                                    lastRFMTime,
                                                    ref RefFrameUpdates,
                                                    ref Estimates);

                        // Compaction runs only after publishing. It drops items before each
                        // cursor, so the current items move to position 0 and stay available.
                        if (bCompactionDone)
                        {
                            PerformBufferMemoryHouseKeeping();
                            bCompactionDone = false;
                        }
                    }
                }

                // Stops the logger reads when the loop ended through cancellation. CancelExport
                // does not read its argument, so null is passed.
                if (m_ThreadStop.CancelThread)
                {
                    this.CancelExport(null);
                }
                return;
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed; subscribers simply receive no further
                // snapshots.
                WindowsEvent.Log(ex, "[LOG]:[OSE] Unexpected exception thrown when processing observation and state data.", 51080);
                return;
            }
            finally
            {
                // This also runs after an exception, so a failed export leaves the same empty
                // state as a finished one. The query id list is cleared here, not set to null.
                if (m_DataExportQueryThreads != null)
                {
                    if (Logger != null)
                    {
                        CancelReadThreads();
                    }
                    m_DataExportQueryThreads.Clear();
                }
                ClearAllBuffers();
                if (m_StateDataHandler != null)
                {
                    m_StateDataHandler.RemoveAllSubscribers();
                }
                if (m_RetrieveData != null)
                {
                    m_RetrieveData.Clear();
                }
            }
        }

        // Launch this method until obs data exists or is completed.
        private bool CheckObsDataExists()
        {
            // Polls until data is ready or the export is over. The result is true when every
            // required buffer, and every optional buffer still retrieving, has at least one item
            // at or after its cursor. As a side effect it counts finished buffers into
            // m_ExportThreads.
            bool bDataExists = false;
            bool bAllDataBuffersCompleted = false;
            bool bContinue = true;
            while (bContinue)
            {
                try
                {
                    // With no buffers, neither flag becomes true, so only cancellation or
                    // AllThreadsCompleted ends the wait.
                    if (m_ObsDataBuffers != null && m_ObsDataBuffers.Count > 0)
                    {
                        bDataExists = true;
                        bAllDataBuffersCompleted = true;

                        foreach (KeyValuePair<string, ObsDataBuffer> kvp in m_ObsDataBuffers)
                        {
                            // Check that all buffers have data
                            if (kvp.Value.RequiredForProcessing || (!kvp.Value.RequiredForProcessing && !kvp.Value.RetrievalComplete))
                            {
                                // && binds tighter than ?:, so this is a plain AND. One buffer
                                // with no item at or after its cursor makes the result false.
                                bDataExists = bDataExists && kvp.Value.RemainingCount >= 1 ? true : false;
                            }
                        }

                        // Without a reference buffer, each buffer is finished once its retrieval
                        // is complete and at most its current item remains. Example: Count 50 and
                        // Index 49 with retrieval complete counts that buffer once toward
                        // ThreadsCompleted.
                        if (string.IsNullOrEmpty(ReferenceBuffer))
                        {
                            foreach (KeyValuePair<string, ObsDataBuffer> kvp in m_ObsDataBuffers)
                            {
                                if (kvp.Value != null)
                                {
                                    if (kvp.Value.RemainingCount <= 1 && kvp.Value.RetrievalComplete && !kvp.Value.BufferProcessed)
                                    {
                                        kvp.Value.BufferProcessed = true;
                                        m_ExportThreads.ThreadsCompleted++;
                                    }
                                }
                                bAllDataBuffersCompleted = bAllDataBuffersCompleted && (kvp.Value.RetrievalComplete && kvp.Value.RemainingCount <= 1) ? true : false;
                            }
                        }
                        else
                        {
                            ObsDataBuffer odb = null;
                            if (m_ObsDataBuffers.TryGetValue(ReferenceBuffer, out odb))
                            {
                                if (odb != null)
                                {
                                    // With a reference buffer, only that buffer matters. Once
                                    // RemainingCount is zero and its retrieval is complete,
                                    // completion is forced for all buffers at once.
                                    if (odb.RemainingCount <= 0 && odb.RetrievalComplete && !odb.BufferProcessed)
                                    {
                                        odb.BufferProcessed = true;
                                        m_ExportThreads.ThreadsCompleted = m_ExportThreads.ThreadsRunning;
                                    }
                                }
                                bAllDataBuffersCompleted = bAllDataBuffersCompleted && (odb.RetrievalComplete && odb.RemainingCount <= 1) ? true : false;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the first failure is logged. The loop keeps retrying with whatever
                    // flags were set before the exception.
                    if (!m_bCheckObsDataExistsException)
                    {
                        WindowsEvent.Log(ex);
                        m_bCheckObsDataExistsException = true;
                    }
                }

                // The wait also ends on cancellation or when completion was forced elsewhere.
                // Otherwise it sleeps 200 ms before checking again.
                if (bDataExists == true || bAllDataBuffersCompleted == true || m_ThreadStop.CancelThread || m_ExportThreads.AllThreadsCompleted)
                {
                    bContinue = false;
                }
                if (bContinue) { Thread.Sleep(200); }
            }
            return bDataExists;
        }

        // Find the first state time and collect intial state and obs data
        private InstrumentTime GetFirstObsStateTime(ref Dictionary<string, ILoggerDataItem> StateDataItems)
        {
            // The start time is the latest of the buffers' first timestamps, so every buffer that
            // took part already has an item at or before it. Example: first times 10 and 15 give
            // 15.
            InstrumentTime itLatestTime = InstrumentTime.MinValue;
            string sLatestType = string.Empty;

            foreach (KeyValuePair<string, ObsDataBuffer> kvp in m_ObsDataBuffers)
            {
                try
                {
                    if (kvp.Value != null)
                    {
                        // Uses position 0, which is the cursor on a buffer that has not yet been
                        // advanced.
                        ILoggerDataItem ldi = kvp.Value.GetAtIndex(0);

                        if (ldi != null)
                        {
                            bool bUpdateStateTime = true;
                            bool bAddItem = true;

                            // RFM and names containing Estimates still set the start time but are
                            // not put in the snapshot here. RFUpdate does neither.
                            if (kvp.Key.CompareTo("RFM") == 0 || kvp.Key.Contains("Estimates"))
                            {
                                bAddItem = false;
                            }
                            else if (kvp.Key.CompareTo("RFUpdate") == 0)
                            {
                                bUpdateStateTime = false;
                                bAddItem = false;
                            }

                            if (bAddItem) { StateDataItems.Add(kvp.Key, ldi); }

                            if(bUpdateStateTime && itLatestTime < ldi.DataItem.TimeStamp)
                            {
                                itLatestTime = ldi.DataItem.TimeStamp;
                                sLatestType = kvp.Key;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            // If we have a reference buffer that hasn't been chosen go with it
            if (!string.IsNullOrEmpty(ReferenceBuffer) && sLatestType != ReferenceBuffer)
            {
                // When a reference buffer is set but did not supply the latest time, its cursor
                // moves to its first item strictly later than that time, which becomes the start.
                // Example: first times 10 and 15 with reference items at 8, 12, 18 give Index 2
                // and start 18. If no item is later, both stay unchanged.
                try
                {
                    ObsDataBuffer odb = null;
                    if (m_ObsDataBuffers.TryGetValue(ReferenceBuffer, out odb))
                    {
                        int nFirst = odb.Index;
                        int nCount = odb.Count;

                        bool bFoundMatch = false;

                        for (int i = nFirst; i < nCount && !bFoundMatch; i++)
                        {
                            ILoggerDataItem ldi = odb.GetAtIndex(i);
                            if (ldi.DataItem.TimeStamp > itLatestTime)
                            {
                                bFoundMatch = true;
                                itLatestTime = ldi.DataItem.TimeStamp;
                                odb.Index = i;

                                StateDataItems[ReferenceBuffer] = ldi;
                                sLatestType = ReferenceBuffer;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            return itLatestTime;
        }

        // Find the next relevant item
        private InstrumentTime GetNextObsStateTime(InstrumentTime currentStateTime)
        {
            // Returns the smallest timestamp strictly later than currentStateTime. If no later
            // time is found, it returns currentStateTime itself.
            InstrumentTime itNewTime = currentStateTime;
            InstrumentTime itLowestTime = InstrumentTime.MaxValue;

            try
            {
                if (string.IsNullOrEmpty(ReferenceBuffer))
                {
                    foreach (KeyValuePair<string, ObsDataBuffer> kvp in m_ObsDataBuffers)
                    {
                        // RFM, RFUpdate and Estimates buffers never set the pace; only the other
                        // buffers' next later timestamps compete. Example: at current 20, buffers
                        // whose next later times are 25 and 22 give 22.
                        if (kvp.Key.CompareTo("RFM") != 0 &&
                            kvp.Key.CompareTo("RFUpdate") != 0 &&
                            !kvp.Key.Contains("Estimates"))
                        {
                            int nBuffIndex = kvp.Value.Index;
                            int nBuffCount = kvp.Value.Count;

                            bool bFoundMatch = false;

                            // Stops at each buffer's first later item, which is its earliest later
                            // one because the buffers are read forwards.
                            for (int i = nBuffIndex; i < nBuffCount && !bFoundMatch; i++)
                            {
                                InstrumentTime testTime = kvp.Value.GetTimeAt(i);
                                if (testTime > itNewTime)
                                {
                                    if (testTime < itLowestTime)
                                    {
                                        itLowestTime = testTime;
                                    }
                                    bFoundMatch = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    ObsDataBuffer odb = null;
                    if (m_ObsDataBuffers.TryGetValue(ReferenceBuffer, out odb))
                    {
                        // In reference mode only the reference buffer sets the pace, starting one
                        // past its cursor. The replay therefore steps through that buffer item by
                        // item, skipping items not later than the current time.
                        int nBuffIndex = odb.Index+1;
                        int nBuffCount = odb.Count;

                        bool bFoundMatch = false;

                        for (int i = nBuffIndex; i < nBuffCount && !bFoundMatch; i++)
                        {
                            InstrumentTime testTime = odb.GetTimeAt(i);
                            if (testTime > itNewTime && testTime < itLowestTime)
                            {
                                itLowestTime = testTime;
                                bFoundMatch = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            // MaxValue means nothing later was found. The time is then left unchanged so the
            // caller can detect the end.
            if (itLowestTime > itNewTime && itLowestTime != InstrumentTime.MaxValue)
            {
                itNewTime = itLowestTime;
            }

            return itNewTime;
        }

        private bool AllBuffersRetrievalComplete()
        {
            ObsDataBuffer odb = null;
            if (!string.IsNullOrEmpty(ReferenceBuffer) && m_ObsDataBuffers.TryGetValue(ReferenceBuffer, out odb) && odb != null)
            {
                return odb.RetrievalComplete;
            }
            foreach (KeyValuePair<string, ObsDataBuffer> kvp in m_ObsDataBuffers)
            {
                if (kvp.Value != null && !kvp.Value.RetrievalComplete)
                {
                    return false;
                }
            }
            return true;
        }

        // Update from all latest states in dictionary
        private void UpdateReferenceFrameResolver(ref Dictionary<string, ILoggerDataItem> StateDataItems,
                                                  ref ReferenceFrameManager RFM,
                                                  InstrumentTime RFMTime,
                                                  ref Dictionary<long, ILoggerDataItem> RefFrameUpdates,
                                                  ref Dictionary<string, List<ILoggerDataItem>> Estimates)
        {
            // Fires one snapshot per call, but only when a handler and the completion counter
            // exist.
            if (StateDataItems != null)
            {
                // Push out the state data and cloned Ref Frame Ref Frame Instance ready for the next state data.
                if (m_StateDataHandler != null && m_ExportThreads != null)
                {
                    // Read at firing time, so the last snapshot after forced completion reports
                    // completion.
                    bool bRetrievalComplete = m_ExportThreads.AllThreadsCompleted;
                    m_StateDataHandler.Fire(this, new ReceivedStateDataEventArgs(StateDataItems, 
                                                RFM, Estimates, bRetrievalComplete));
                    m_Updates++;
                    // A shallow copy. The event keeps the old dictionary while later passes write
                    // into the new one, but both share the same item objects.
                    StateDataItems = new Dictionary<string, ILoggerDataItem>(StateDataItems);
                }
            }
        }

        public virtual void CancelExport(DataObjectUID exportUID)
        {
            // Stops each logger read that ExportData started, at most once per instance.
            if (!m_bExportCancelled)
            {
                m_bExportCancelled = true;
                if (m_DataExportQueryThreads != null && Logger != null)
                {
                    CancelReadThreads();
                    // With the list set to null, the later finally block and CleanUp skip it.
                    m_DataExportQueryThreads.Clear();
                    m_DataExportQueryThreads = null;
                }
            }           
        }

        /// <summary>
        /// Cancels each logger read that ExportData started. A failure on one read is logged and
        /// the others are still cancelled.
        /// </summary>
        private void CancelReadThreads()
        {
            foreach (DataObjectUID uid in m_DataExportQueryThreads)
            {
                try
                {
                    if (uid != null)
                    {
                        Logger.CancelReadThread(uid);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        // Methods to add and remove dictionary buffers
        private void AddBuffer(string sName, ObsDataBuffer obsBuff)
        {
            try
            {
                if(m_ObsDataBuffers != null)
                {
                    // A repeated name is ignored and the first buffer kept. A null name makes the
                    // dictionary throw, and that is logged.
                    if (!m_ObsDataBuffers.ContainsKey(sName))
                    {
                        m_ObsDataBuffers.Add(sName, obsBuff);
                    }
                }
            }
            catch (Exception Err)
            {
                WindowsEvent.Log(Err, "[LOG]:[OSE] Unexpected exception thrown when adding receive data buffer.", 51081);
            }
        }

        /// <summary>
        /// Clears the buffer's items before removing it. Returns false when the name is absent or
        /// the removal failed.
        /// </summary>
        private bool RemoveBuffer(string sName)
        {
            bool bSuccess = false;
            try
            {
                if (m_ObsDataBuffers != null)
                {
                    if (m_ObsDataBuffers.ContainsKey(sName))
                    {
                        ObsDataBuffer odb = null;
                        if (m_ObsDataBuffers.TryGetValue(sName, out odb))
                        {
                            odb.ClearBuffer();
                        }
                        bSuccess = m_ObsDataBuffers.Remove(sName);
                    }
                }
            }
            catch (Exception Err)
            {
                WindowsEvent.Log(Err, "[LOG]:[OSE] Unexpected exception thrown when removing data buffer.", 51082);
            }
            return bSuccess;
        }

        private void PerformBufferMemoryHouseKeeping()
        {
            foreach (KeyValuePair<string, ObsDataBuffer> kvp in m_ObsDataBuffers)
            {
                try
                {
                    // The RFM buffer is compacted once its cursor passes 20, all others once it
                    // passes 200. The replay loop only requests this when some cursor started past
                    // 200.
                    if (kvp.Value != null && kvp.Key == "RFM" && kvp.Value.Index > 20)
                    {
                        kvp.Value.RemoveTopToIndex();
                    }
                    else if (kvp.Value != null && kvp.Value.Index > 200)
                    {
                        kvp.Value.RemoveTopToIndex();
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Empties each buffer's list before emptying the dictionary. Each step is guarded, so one
        /// failure does not stop the rest.
        /// </summary>
        private void ClearAllBuffers()
        {
            if (m_ObsDataBuffers != null)
            {
                foreach (KeyValuePair<string, ObsDataBuffer> kvp in m_ObsDataBuffers)
                {
                    try
                    {
                        if (kvp.Value != null)
                        {
                            kvp.Value.ClearBuffer();
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }
                try
                {
                    m_ObsDataBuffers.Clear();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }


    }
}
