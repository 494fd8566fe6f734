/*
 * Collects observations from the logger for each requested data item type and writes them to one
 * or more CSV files. ExportData stores the time range, file name, callbacks and thread-stop
 * object, then Export starts one logger read per data item type, with ProcessRxData as the
 * callback for each. ProcessRxData buffers every received item in m_LoggerDataItems and counts
 * finished reads under a write lock. Once all reads report completion, or the stop object asks to
 * cancel, it calls WriteLoggerDataToFile, sets CompletionEvent and fires the completion handler
 * once. WriteLoggerDataToFile optionally sorts the buffer by time, writes a header block and rows,
 * and starts a new numbered file whenever the line counter reaches 65,536.
 */
namespace Ixmebex.DataExport
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.AccessControl;
    using System.Threading;
    using System.Xml.Serialization;
    using Ixmebex.AlarmModel;
    using Ixmebex.Data;
    using Ixmebex.Data.Calibration;
    using Ixmebex.Data.Tracker;
    using Ixmebex.EventModel;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.NLogger;
    using Ixmebex.NLogger.DataExport;
    using Ixmebex.NLogger.Helper;
    using Ixmebex.NLogger.Repository;
    using Ixmebex.NReferenceFrame;
    using Ixmebex.Observations;
    using Ixmebex.Time;
    using Ixmebex.UID;

    // Realisation of ICSVDataExport used for exports to CSV files
    [Serializable]
    public class CSVDataExport : EverlastingMarshalByRefObject, ICSVDataExport
    {
        /// <summary>
        /// When true, WriteLoggerDataToFile sorts the whole buffer by CommonTime before writing.
        /// Otherwise rows keep the order in which the read callbacks delivered them.
        /// </summary>
        private bool m_TimeOrderedData;

        /// <summary>
        /// When true, CreateFileHeader writes the header block at the top of the first file and of
        /// every split file.
        /// </summary>
        private bool m_IncludeHeader;

        /// <summary>
        /// ProcessRxData calls Set on this without a null check once the export completes, so it
        /// must be assigned before any read can finish.
        /// </summary>
        private ManualResetEvent m_CompletionEvent;

        /// <summary>
        /// Supplies the time used in the first header line and the approximate time passed to each
        /// csvheader call.
        /// </summary>
        private ITimeProvider m_TimeProvider;

        /// <summary>
        /// The number of entries fixes how many reads Export starts. Their order fixes the order of
        /// header lines.
        /// </summary>
        private List<DataItemType> m_DataItems;
        /// <summary>
        /// Built once by CreateFileHeader and reused for every split file, so all files of one
        /// export get the same header lines, including the same time line.
        /// </summary>
        private List<string> m_HeaderList;
        private Dictionary<DataItemType, ExportedDataBuffer> m_DataBuffers;

        //Stores the total number of records retrieved
        private int m_nRecordCount;

        //Stores the number of lines in the current file
        private int m_nLineCount;

        /// <summary>
        /// Full path of the first output file. Split files take their directory, base name and
        /// extension from it.
        /// </summary>
        private string m_sFileName = "";

        /// <summary>
        /// Both bounds default to CommonTime.MinValue and go unchanged into the ReadDataLimits that
        /// Export builds.
        /// </summary>
        private CommonTime m_From = CommonTime.MinValue;

        private CommonTime m_To = CommonTime.MinValue;

        //Flags whether or not the export has been cancelled
        private bool m_bExportCancelled;

        //Flags whether or not the export file has been written and completion signalled
        private bool m_bExportCompleted;

        //stores the number of files output;
        private int m_nFileCount = 1;

        //Keeps a track of how many threads are running
        ThreadCount m_ExportThreads = new ThreadCount();

        //Thread stop
        private IThreadStop m_ThreadStop;

        /// <summary>
        /// One UID per read started by Export. CancelDataExport uses this list to cancel each read
        /// and then sets it to null.
        /// </summary>
        private List<DataObjectUID> m_DataExportQueryThreads; // The thread IDs od the read threads used for export

        /// <summary>
        /// Taken in write mode by ProcessRxData around the completion bookkeeping, so updating the
        /// count, testing for completion and writing the file happen on one callback at a time.
        /// </summary>
        private LevelledReaderWriterLockSlim m_ExportThreadsLock = new LevelledReaderWriterLockSlim(1, "ExportThreadsLock");

        private LevelledReaderWriterLockSlim m_CSVOutputFileLock = new LevelledReaderWriterLockSlim(0, "OutputFileLock");

        //The callback handler on export completion
        public SuperDelegate m_CompletionHandler;

        //CallBack responsible for processing any status events for export
        public SuperDelegate m_StatusHandler;

        //Output CSV file.
        public StreamWriter m_OutputFile;

        /// <summary>
        /// Only closed and released in Dispose.
        /// </summary>
        public FileStream m_FileStream;

        //Logger to read data from for export
        private ILogger m_Logger;

        /// <summary>
        /// Turns source and parent UIDs into names for each row. When null, uncached names stay
        /// unresolved.
        /// </summary>
        private IReferenceFrameManager m_RFM;

        //Generic data export type
        private DataExportType m_ExportType;
        /// <summary>
        /// Buffer for every item received from all reads until the file is written. It also serves
        /// as the lock object between the callbacks that append to it and the writer that sorts,
        /// reads and clears it.
        /// </summary>
        private List<ILoggerDataItem> m_LoggerDataItems = new List<ILoggerDataItem>();

        //cache UID names to speed up CSV data export
        private Dictionary<BaseUID, string> m_UIDNameDict;

        //
        // Initialises a new instance of the CSVDataExport
        // class using a set of data items to retrieve from the logger
        //
        // Param: logger - The logger to read the data from
        // Param: dataitems - The types of data items to retrieve
        //
        public CSVDataExport(
            ILogger logger, List<DataItemType> dataitems)
        {
            // The logger is not used until Export, so a null logger only fails there, inside its
            // try block.
            SetDataItems(dataitems);
            m_Logger = logger;
        }

        //
        // Initialises a new instance of the CSVDataExport
        // class using a set of data items to retrieve from the logger along
        // from and to time boundaries
        //
        // Param: logger - The logger to read the data from
        // Param: dataitems - The types of data items to retrieve
        // Param: FromTime - The start time boundary to retrieve from
        // Param: ToTime - The end time boundary to retrieve from
        //
        public CSVDataExport(
            ILogger logger, List<DataItemType> dataitems,
            CommonTime FromTime, CommonTime ToTime)
        {
            // Same as the two-argument constructor, plus the time bounds. The ExportData overload
            // that takes times overwrites them again.
            SetDataItems(dataitems);
            m_Logger = logger;

            m_From = FromTime;
            m_To = ToTime;
        }

        /// <summary>
        /// Each release step has its own try block, so a failure closing the writer does not stop
        /// the stream or header list from being released. Each failure is logged with its own event
        /// number. Fields are set to null, so a second call skips the released parts.
        /// </summary>
        public void Dispose()
        {
           
            try
            {
                if (m_OutputFile != null)
                {
                    m_OutputFile.Flush();
                    m_OutputFile.Close();
                    m_OutputFile.Dispose();
                    m_OutputFile = null;
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(
                    exc, "[LOG]:[CDE] Unexpected exception thrown in CSVDataExport's Dispose() when closing Stream writer.", 59068);
            }
            try
            {
                if (m_FileStream != null)
                {
                    m_FileStream.Close();
                    m_FileStream.Dispose();
                    m_FileStream = null;
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(
                    exc, "[LOG]:[CDE] Unexpected exception thrown in CSVDataExport's Dispose() when closing File Stream.", 59069);
            }
            try
            {
                if (m_HeaderList != null)
                {
                    m_HeaderList.Clear();
                    m_HeaderList = null;
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(
                    exc, "[LOG]:[CDE] Unexpected exception thrown in CSVDataExport's Dispose() when clearing header list.", 59070);
            }
            
        }

        //
        // Does the export
        //
        // Param: FromTime - The start time boundary to retrieve from
        // Param: ToTime - The end time boundary to retrieve from
        // Param: sExportFileName - The name to assign the export file
        //
        public virtual bool ExportData(
            CommonTime FromTime, CommonTime ToTime,
            string sExportFileName,
            BaseSuperDelegate StatusHandler, BaseSuperDelegate CompletionHandler,
            IThreadStop threadstop)
        {
            bool bRetVal = false;

            try
            {
                // These bounds replace any set by the constructor or properties and become the
                // ReadDataLimits used by Export.
                m_From = FromTime;
                m_To = ToTime;
                m_sFileName = sExportFileName;
                m_ThreadStop = threadstop;
                // Each supplied callback is wrapped in a new SuperDelegate, replacing any earlier
                // one. A null callback leaves the previous wrapper in place.
                if (StatusHandler != null)
                {
                    m_StatusHandler = new SuperDelegate("m_StatusHandler");
                    m_StatusHandler.SubscribeTo(StatusHandler, 0);
                }

                if (CompletionHandler != null)
                {
                    m_CompletionHandler = new SuperDelegate("m_CompletionHandler");
                    m_CompletionHandler.SubscribeTo(CompletionHandler, 0);
                }

                // The UID name cache is created or emptied on every run, so names are looked up
                // again through RFM for each export. GetRefUIDName relies on this cache existing.
                if (m_UIDNameDict == null)
                {
                    m_UIDNameDict = new Dictionary<BaseUID, string>();
                }
                else
                {
                    m_UIDNameDict.Clear();
                }

                // Returns once the reads are started. The file is written later, from
                // ProcessRxData, so true means work was queued, not that the file exists.
                bRetVal = this.Export();
            }
            catch (Exception exc)
            {
                bRetVal = false;
                WindowsEvent.Log(
                    exc, "[LOG]:[CDE] Unexpected exception thrown when calling ExportData() (1).", 59067);
            }
            return bRetVal;
        }

        //
        // Does the export
        //
        // Param: sExportFileName - The name to assign the export file
        //
        public virtual bool ExportData(
            string sExportFileName,
            BaseSuperDelegate StatusHandler, BaseSuperDelegate CompletionHandler,
            IThreadStop threadstop)
        {
            bool bRetVal = false;

            try
            {
                // This overload keeps whatever range m_From and m_To already hold from the
                // constructor or the From and To properties. Both default to CommonTime.MinValue.
                m_sFileName = sExportFileName;
                m_ThreadStop = threadstop;
                if (StatusHandler != null)
                {
                    m_StatusHandler = new SuperDelegate("m_StatusHandler");
                    m_StatusHandler.SubscribeTo(StatusHandler, 0);
                }

                if (CompletionHandler != null)
                {
                    m_CompletionHandler = new SuperDelegate("m_CompletionHandler");
                    m_CompletionHandler.SubscribeTo(CompletionHandler, 0);
                }

                if (m_UIDNameDict == null)
                {
                    m_UIDNameDict = new Dictionary<BaseUID, string>();
                }
                else
                {
                    m_UIDNameDict.Clear();
                }

                bRetVal = this.Export();
            }
            catch (Exception exc)
            {
                bRetVal = false;
                WindowsEvent.Log(
                    exc,
                    "[LOG]:[CDE] Unexpected exception thrown when calling ExportData() (2).", 59068);
            }

            return bRetVal;
        }


        /// <summary>
        /// Gets or sets start time of data export
        /// </summary>
        public virtual CommonTime From
        {
            // Read by Export only when the reads start, so changing it after ExportData has no
            // effect on running reads.
            get
            {
                return m_From;
            }
            set
            {
                m_From = value;
            }
        }

        /// <summary>
        /// Gets or sets end time of data export
        /// </summary>
        public virtual CommonTime To
        {
            get
            {
                return m_To;
            }
            set
            {
                m_To = value;
            }
        }

        /// <summary>
        /// Gets or sets the file name of the export (Full path and filename)
        /// </summary>
        public virtual string FileName
        {
            get
            {
                return m_sFileName;
            }
            set
            {
                m_sFileName = value;
            }
        }

        /// <summary>
        /// Only read here. Nothing shown in this class assigns m_ExportType.
        /// </summary>
        public virtual DataExportType ExportType
        {
            get
            {
                return m_ExportType;
            }
        }

        /// <summary>
        /// Gets or sets the logger to export from
        /// </summary>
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
        /// Gets or sets the data items to export
        /// </summary>
        public virtual List<DataItemType> DataItems
        {
            // Setting a non-null list also updates the expected read count, which ProcessRxData
            // uses to decide completion.
            get
            {
                return m_DataItems;
            }
            set
            {
                SetDataItems(value);
            }
        }

        /// <summary>
        /// Stores the list and, when it is not null, sets the expected read count from it. This is
        /// the number of reads ProcessRxData waits for. Export starts one read per entry, so for
        /// three item types the export completes after three RetrievalComplete notifications.
        /// Not virtual, so the constructors do not call an override of DataItems.
        /// </summary>
        private void SetDataItems(List<DataItemType> dataitems)
        {
            m_DataItems = dataitems;
            if (this.m_ExportThreads != null && dataitems != null)
            {
                this.m_ExportThreads.ThreadsRunning = dataitems.Count;
            }
        }

        /// <summary>
        /// Gets or sets whether the output csv file should be time ordered
        /// </summary>
        public virtual bool TimeOrderedData
        {
            get
            {
                return m_TimeOrderedData;
            }
            set
            {
                m_TimeOrderedData = value;
            }
        }


        /// <summary>
        /// Gets or sets whether the output csv file should contain header
        /// </summary>
        public virtual bool IncludeHeader
        {
            get
            {
                return m_IncludeHeader;
            }
            set
            {
                m_IncludeHeader = value;
            }
        }
        /// <summary>
        /// ProcessRxData signals this after the file is written and before the completion handler
        /// fires, so a waiter may wake just before the handler runs.
        /// </summary>
        public virtual ManualResetEvent CompletionEvent
        {
            get
            {
                return m_CompletionEvent;
            }
            set
            {
                m_CompletionEvent = value;
            }
        }
        /// <summary>
        /// Used by CreateFileHeader. When null, the header has no time line.
        /// </summary>
        public virtual ITimeProvider TimeProvider
        {
            get
            {
                return m_TimeProvider;
            }
            set
            {
                m_TimeProvider = value;
            }
        }
        /// <summary>
        /// Assign before the export completes so that rows carry source and parent names.
        /// </summary>
        public virtual IReferenceFrameManager RFM
        {
            get
            {
                return m_RFM;
            }
            set
            {
                m_RFM = value;
            }
        }


        //
        // Attempts to perform the export
        //
        private bool Export()
        {
            bool bRetVal = false;
            

            try
            {
                // All-types retrieval (rows chosen by time alone) is set on the shared limits
                // object that every read receives.
                ReadDataLimits readLimits = new ReadDataLimits(this.m_From, this.m_To);
                readLimits.DataTypeRetrieval = eDataTypeRetrieval.All;
                m_DataExportQueryThreads = new List<DataObjectUID>();
                m_bExportCompleted = false;

                if (this.m_DataItems != null)
                {
                    foreach (DataItemType itemType in this.m_DataItems)
                    {
                        // Passed to each read as its pool size argument, together with
                        // Buffered retrieval.
                        int nReadPoolSize = 1000;
                        // Each read reports back through ProcessRxData. Its returned UID is kept
                        // so CancelDataExport can stop it.
                        DataObjectUID dataThreadUID = this.m_Logger.Read(itemType, null, null, null, readLimits, eDataRetrievalMethod.Buffered, nReadPoolSize, ProcessRxData);
                        m_DataExportQueryThreads.Add(dataThreadUID);
                    }
                }

                //if theres something to do, tell the caller;
                if (m_DataExportQueryThreads.Count > 0)
                {
                    bRetVal = true;
                }   
            }
            catch (Exception exc)
            {
                bRetVal = false;
                WindowsEvent.Log(
                    exc, "[LOG]:[CDE] Unexpected exception thrown when calling Export().", 59674);
            }
            
            return bRetVal;
        }

        //
        // Cancells the data export
        //
        private bool CancelDataExport()
        {
            bool bRetVal = false;
            try
            {
                // The flag makes cancellation happen at most once. Later calls return false
                // without touching the logger.
                if (m_bExportCancelled == false)
                {
                    m_bExportCancelled = true;

                    // The flag is already set when this test runs, so a null list or logger still
                    // counts as cancelled, but the method returns false.
                    if (this.m_DataExportQueryThreads != null && this.Logger != null)
                    {
                        foreach (DataObjectUID objid in this.m_DataExportQueryThreads)
                        {
                            this.Logger.CancelReadThread(objid);
                        }
                        // The list is then set to null, so a later Export call is needed to build
                        // a new one.
                        this.m_DataExportQueryThreads.Clear();
                        this.m_DataExportQueryThreads = null;
                        bRetVal = true;
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(
                    exc, "[LOG]:[CDE] Unexpected exception thrown when cancelling Data Export.", 59675);
            }
            return bRetVal;
        }


        /// <summary>
        /// Logger read callback, possibly called from several read threads. Each batch is appended
        /// to the shared buffer. Completion is checked under the write lock, and the file is
        /// written by whichever callback first finds every read finished or a cancel requested.
        /// </summary>
        public void ProcessRxData(object sender, IList<EventArgs> eaList)
        {
          


            // Each entry is handled in its own try block, so a bad entry is logged and the rest of
            // the batch is still processed.
            foreach (EventArgs args in eaList)
            {
                try
                {

                    // Once a stop is requested and the export has completed, later entries are
                    // skipped entirely. Until completion, each entry still reaches the check below.
                    if (!m_ThreadStop.CancelThread || !m_bExportCompleted)
                    {
                        // A null entry casts to null and is skipped. A non-null entry of another
                        // EventArgs type throws and is logged by the outer catch.
                        ReceivedLoggerDataEventArgs ea = (ReceivedLoggerDataEventArgs)args;

                        if (ea != null)
                        {
                            if (ea.Data != null)
                            {
                                // Appending and counting happen under the buffer lock, so they
                                // cannot interleave with the writer sorting or clearing the list.
                                lock (m_LoggerDataItems)
                                {
                                    m_LoggerDataItems.AddRange(ea.Data);
                                    m_nRecordCount += ea.Data.Count;
                                    if (m_StatusHandler != null)
                                    {
                                        // The status event carries the running total across all
                                        // reads. For example, batches of 1000 and 400 from two
                                        // item types report 1000 and then 1400.
                                        m_StatusHandler.Fire(this, new ReceivedLoggerDataEventArgs(m_nRecordCount, null, false));
                                    }
                                }
                            }

                            try
                            {
                                // The argument to EnterWrite is passed as is. Any failure inside,
                                // including one from writing, is logged by the inner catch.
                                using (m_ExportThreadsLock.EnterWrite(33000))
                                {
                                    // Only the final notification of a read has RetrievalComplete
                                    // set, so each read adds one to the completed count.
                                    if (ea.RetrievalComplete)
                                    {
                                        this.m_ExportThreads.ThreadsCompleted++;
                                    }
                                    // CancelDataExport cancels the outstanding logger reads, so no
                                    // further data is requested for this export.
                                    if (m_ThreadStop.CancelThread)
                                    {
                                        CancelDataExport();
                                    }

                                    // The expression is equivalent to "all reads completed or
                                    // cancel requested". With three expected reads and two
                                    // completed, it is false unless a stop was requested.
                                    if ((!m_ExportThreads.AllThreadsCompleted && !m_ThreadStop.CancelThread) == false)
                                    {
                                        // Writing and signalling happen once per export; the
                                        // completion handler is notified when one was supplied.
                                        // Setting the completed flag makes later callbacks skip
                                        // this block, so the file is written at most once.
                                        if (!m_bExportCompleted)
                                        {
                                            m_bExportCompleted = true;
                                            WriteLoggerDataToFile();
                                            this.CompletionEvent.Set();
                                            if (m_CompletionHandler != null)
                                            {
                                                m_CompletionHandler.Fire(this, new ReceivedLoggerDataEventArgs(m_nRecordCount, null, true));
                                            }
                                            // Clearing inside the write lock ensures that a
                                            // concurrent callback for another read sees the
                                            // export completed and does not write again.
                                            m_CompletionHandler = null;
                                        }
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                WindowsEvent.Log(exc, "[LOG]:[CDE] Unexpected exception thrown when checking export data retireval is complete (1).", 51677);
                            }
                        }
                    }


                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(
                        exc, "[LOG]:[CDE] Unexpected exception thrown when processing received data.", 51070);
                }
              }
           
        }

        // Returns a Repository.DataItemType from an
        //   Observations.DataItem
        private DataItemType GetDataItemType(IDataItem item)
        {
            // This value is returned when the item matches none of the tested types.
            DataItemType rtnDataItemType = DataItemType.UnknownDataItemType;

            // The cast throws for a non-null item that is not a DataItem. A null item gives a null
            // cast and falls through to the default value.
            DataItem observationDataItem = (DataItem)item;

            //Which type is it?
            if (item is LBLRangeObs)
            {
                rtnDataItemType = DataItemType.LBLRangeObs;
            }
            else if (item is USBLRangeObs)
            {
                rtnDataItemType = DataItemType.USBLRangeObs;
            }
            else if (item is USBLVectorObs)
            {
                rtnDataItemType = DataItemType.USBLVectorObs;
            }
            else if (item is RangeObs)
            {
                rtnDataItemType = DataItemType.RangeObs;
            }
            else if (item is PitchRollHeadingObs)
            {
                rtnDataItemType = DataItemType.PitchRollHeadingObs;
            }
            else if (item is PitchRollObs)
            {
                rtnDataItemType = DataItemType.PitchRollObs;
            }
            else if (item is HeadingObs)
            {
                rtnDataItemType = DataItemType.HeadingObs;
            }
            else if (item is GridPositionObs)
            {
                rtnDataItemType = DataItemType.GridPositionObs;
            }
            else if (item is GPSLatLongObs)
            {
                rtnDataItemType = DataItemType.GPSLatLongObs;
            }
            else if (item is LatLongObs)
            {
                rtnDataItemType = DataItemType.LatLongObs;
            }
            else if (item is DepthObs)
            {
                rtnDataItemType = DataItemType.DepthObs;
            }
            else if (item is DisplacementObs)
            {
                rtnDataItemType = DataItemType.DisplacementObs;
            }
            else if (item is VelocityObs)
            {
                rtnDataItemType = DataItemType.VelocityObs;
            }
            else if (item is AccelerationObs)
            {
                rtnDataItemType = DataItemType.AccelerationObs;
            }
            else if (item is PressureObs)
            {
                rtnDataItemType = DataItemType.PressureObs;
            }
            else if (item is SalinityObs)
            {
                rtnDataItemType = DataItemType.SalinityObs;
            }
            else if (item is SpeedObs)
            {
                rtnDataItemType = DataItemType.SpeedObs;
            }
            else if (item is TemperatureObs)
            {
                rtnDataItemType = DataItemType.TemperatureObs;
            }
            else if (item is SoundSpeedObs)
            {
                rtnDataItemType = DataItemType.SoundSpeedObs;
            }
            

            // Event, alarm, metrics and other non-observation types handled in CreateFileHeader
            // are not mapped here and also return the default value.
            return rtnDataItemType;
        }

        // Returns a data buffer from the pool of data buffers
        private ExportedDataBuffer GetDataBuffer(DataItemType type)
        {
            ExportedDataBuffer rtnBuffer = null;
            try
            {
                if (this.m_DataBuffers != null)
                {
                    // A missing key leaves rtnBuffer null through TryGetValue, so callers get null
                    // both for an unknown type and for an absent dictionary.
                    this.m_DataBuffers.TryGetValue(type, out rtnBuffer);
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(
                    exc, "[LOG]:[CDE] Unexpected exception thrown when getting data buffer.", 51073);
            }
            return rtnBuffer;
        }

        // Creates the file header from the list of data items
        // which are to be output from the logger in the sequence
        // defined by that list
        private void CreateFileHeader()
        {
            try
            {
                // Without an open writer, nothing is built or written and the line count stays
                // unchanged.
                if (m_OutputFile != null)
                { 
                    // The list is built only on the first call and reused on later calls, so split
                    // files repeat exactly the same header lines.
                    if (m_HeaderList == null)
                    {
                        m_HeaderList = new List<string>();

                        //If the data items is not null and the count
                        //is greater than 0, then iterate through the
                        //data items and add their headers to the list
                        if (this.m_DataItems != null && this.m_DataItems.Count > 0)
                        {
                            // This optional first line records the same moment twice: as a
                            // formatted CommonTime converted by TimeProvider, and as the raw
                            // instrument tick count.
                            if (TimeProvider != null)
                            {
                                InstrumentTime now = (InstrumentTime)PCInstrumentTime.Now;
                                CommonTime Now = TimeProvider.ConvertToCommonTime(now);
                                string sSystemTime = now.Ticks.ToString();
                                string sDateTimeNow = Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                                m_HeaderList.Add(string.Format("Time,DisplayTime,{0},SystemTime,{1}", sDateTimeNow, sSystemTime));
                            }

                            // Each item type adds the csvheader text of a newly constructed, empty
                            // observation, so the header order follows DataItems. Types without a
                            // case add nothing.
                            foreach (DataItemType itemType in this.m_DataItems)
                            {
                                IDataItem DataItem = null;
                                switch (itemType)
                                {
                                    case DataItemType.AccelerationObs:
                                        DataItem = new AccelerationObs();
                                        break;
                                    case DataItemType.PitchRollObs:
                                        DataItem = new PitchRollObs();
                                        break;
                                    case DataItemType.PitchRollHeadingObs:
                                        DataItem = new PitchRollHeadingObs();
                                        break;
                                    case DataItemType.DisplacementObs:
                                        DataItem = new DisplacementObs();
                                        break;
                                    case DataItemType.DepthObs:
                                        DataItem = new DepthObs();
                                        break;
                                    case DataItemType.HeadingObs:
                                        DataItem = new HeadingObs();
                                        break;
                                    case DataItemType.GPSLatLongObs:
                                        DataItem = new GPSLatLongObs();
                                        break;
                                    case DataItemType.LatLongObs:
                                        DataItem = new LatLongObs();
                                        break;
                                    case DataItemType.GridPositionObs:
                                        DataItem = new GridPositionObs();
                                        break;
                                    case DataItemType.USBLRangeObs:
                                        DataItem = new USBLRangeObs();
                                        break;
                                    case DataItemType.USBLVectorObs:
                                        DataItem = new USBLVectorObs();
                                        break;
                                    case DataItemType.LBLRangeObs:
                                        DataItem = new LBLRangeObs();
                                        break;
                                    case DataItemType.RangeObs:
                                        DataItem = new RangeObs();
                                        break;
                                    case DataItemType.SoundSpeedObs:
                                        DataItem = new SoundSpeedObs();
                                        break;
                                    case DataItemType.PressureObs:
                                        DataItem = new PressureObs();
                                        break;
                                    case DataItemType.SalinityObs:
                                        DataItem = new SalinityObs();
                                        break;
                                    case DataItemType.SpeedObs:
                                        DataItem = new SpeedObs();
                                        break;
                                    case DataItemType.TemperatureObs:
                                        DataItem = new TemperatureObs();
                                        break;
                                    case DataItemType.VelocityObs:
                                        DataItem = new VelocityObs();
                                        break;
                                    case DataItemType.Event:
                                        DataItem = new Event();
                                        break;
                                    case DataItemType.Alarm:
                                        DataItem = new Alarm();
                                        break;
                                    case DataItemType.AlarmStateChange:
                                        DataItem = new AlarmStateChange();
                                        break;
                                    case DataItemType.PRHCorrectionData:
                                        DataItem = new PRHCorrectionData();
                                        break;
                                    case DataItemType.ObsTrackerMetrics:
                                        DataItem = new ObsTrackerMetrics();
                                        break;
                                    case DataItemType.EstimateTrackerMetrics:
                                        DataItem = new EstimateTrackerMetrics();
                                        break;
                                    case DataItemType.CalibrationEvent:
                                        DataItem = new CalibrationEvent();
                                        break;
                                    case DataItemType.RFMParentOffsetUpdate:
                                        DataItem = new RFMParentOffsetUpdate();
                                        break;
                                    case DataItemType.JobData:
                                        DataItem = new JobData();
                                        break;
                                    case DataItemType.NavigationQualityObs:
                                        DataItem = new NavigationQualityObs();
                                        break;
                                    case DataItemType.DXMatrixObs:
                                        DataItem = new DXMatrixObs();
                                        break;
                                    case DataItemType.MUSBLObs:
                                        DataItem = new MUSBLObs();
                                        break;
                                    case DataItemType.BatteryObs:
                                        DataItem = new BatteryObs();
                                        break;
                                    case DataItemType.WaterCurrentObs:
                                        DataItem = new WaterCurrentObs();
                                        break;
                                    case DataItemType.USBLRangeObsExternalAttitude:
                                        DataItem = new USBLRangeObsExternalAttitude();
                                        break;
                                    case DataItemType.NameUIDMap:
                                        DataItem = new Ixmebex.Data.NameUIDMap();
                                        break;
                                    default:
                                        DataItem = null;
                                        break;
                                }
                                // A header line is added only for a recognised item type, so an
                                // unknown type shortens the header block rather than leaving a
                                // blank line.
                                if (DataItem != null)
                                {
                                    m_HeaderList.Add(DataItem.ToString("csvheader", m_TimeProvider != null ? m_TimeProvider.GetApproximateCommonTime() : CommonTime.MinValue));
                                }
                            }
                        }
                    }
                    // Header lines are counted in m_nLineCount, so they take up part of each
                    // file's line limit.
                    foreach (string header in m_HeaderList)
                    {
                        m_OutputFile.WriteLine(header);
                        m_nLineCount++;
                    }
                }

            }
            catch (Exception exc)
            {
                WindowsEvent.Log(
                    exc, "[LOG]:[CDE] Unexpected exception thrown in CSVDataExports CreateFileHeader().");
            }
        }

        // Looks up an UID to see if it is already in cache, otherwise asks RFM for it & caches it for future lookups
        private string GetRefUIDName(BaseUID uid)
        {
            string sRetVal = "";
            // A null UID gives an empty string without a lookup.
            if (uid == null)
            {
                return sRetVal;
            }

            try
            {
                //Try from our cache
                if (!m_UIDNameDict.TryGetValue(uid, out sRetVal))
                {
                    //no dupes check required.
                    if (m_RFM != null)
                    {
                        // The as cast yields null for a UID that is not a ReferenceFrameUID, and
                        // that null is what the reference frame manager is asked to resolve.
                        sRetVal = m_RFM.GetReferenceFrameName(uid as ReferenceFrameUID);
                        // The name is cached even when empty or null, so each UID is resolved at
                        // most once per export. When RFM is null, nothing is cached, and the out
                        // value from the failed TryGetValue, which is null, is returned.
                        m_UIDNameDict.Add(uid, sRetVal);
                    }
                }
            }
            catch (Exception exc)
            {
                // The log text names a different method, so search for this message when tracing
                // logs.
                WindowsEvent.Log(
                    exc, "[LOG]:[CDE] Unexpected exception thrown in CSVDataExports GetSourceName().");
            }
            return sRetVal;
        }

        // Writes the stored logger data to the output file
        private void WriteLoggerDataToFile()
        {
            try
            {
                // The directory must exist before the first file is opened. A failure here aborts
                // the whole write through the catch.
                CreateDirectory();
                // Counters are reset so that a reused instance starts again at the base file name.
                m_nFileCount = 1;
                m_nLineCount = 0;
                string DirectoryPath = Path.GetDirectoryName(m_sFileName);
                string FileName = m_sFileName;

                // The first file uses the exact given name and overwrites any existing file of
                // that name.
                m_OutputFile = CreateOutputFile(FileName);

                if (this.m_IncludeHeader)
                {
                    CreateFileHeader();
                }

                //lock collection until file written
                lock (m_LoggerDataItems)
                {
                    // The sort runs inside the buffer lock, so no callback can append to the list
                    // while it is reordered.
                    if (this.TimeOrderedData)
                    {
                        // List.Sort is not stable, so rows with equal CommonTime may not keep
                        // their arrival order.
                        this.m_LoggerDataItems.Sort(new LoggerDataItemSorter());
                    }

                    foreach (ILoggerDataItem loggerDataItem in this.m_LoggerDataItems)
                    {
                        //If the export has been aborted, do not continue
                        if (m_ThreadStop.CancelThread)
                        {
                            // A stop request ends writing. Rows written so far stay in the file,
                            // and the buffer is still cleared and the file closed below.
                            break;
                        }

                        //Dont forget to get the appropriate derived item  for method overriding to work correctly
                        Ixmebex.Observations.DataItem DataItem = (Ixmebex.Observations.DataItem)loggerDataItem.DataItem;
                        // Items without a DataItem produce no row and do not count toward the line
                        // limit.
                        if (DataItem != null)
                        {
                            // The split test runs after the increment, so the item that brings the
                            // count to 65,536 goes into the new file. With a three-line header,
                            // the first file holds 65,532 rows, and row 65,533 starts the second
                            // file. With no header, the first file holds 65,535 rows.
                            m_nLineCount++;
                            // If 2^16 lines have been written to the current file
                            //then open a new file and start at line 0
                            if (m_nLineCount == (2 << 15))
                            {
                                // After the reset, the header lines are counted again, but the row
                                // that triggered the split has already been counted and is not
                                // counted a second time.
                                m_nLineCount = 0;
                                m_nFileCount++;
                                string newFileName = string.Format("{0}\\{1}_{2}{3}", DirectoryPath, Path.GetFileNameWithoutExtension(m_sFileName), m_nFileCount, Path.GetExtension(m_sFileName));

                                // The old file is flushed and closed before the next one is
                                // opened, so at most one output file is open at a time.
                                CloseOutputFile(m_OutputFile);
                                m_OutputFile = CreateOutputFile(newFileName);
                                if (this.m_IncludeHeader)
                                {
                                    //Create the header for the new file
                                    CreateFileHeader();
                                }
                            }
                            //nicety, source name included iff source UID is valid
                            DataItem.SourceName = GetRefUIDName(DataItem.SourceUID);
                            // Names are set on the item itself before formatting, so its csv text
                            // can include them. Missing names come back empty or null from
                            // GetRefUIDName.
                            DataItem.ParentName = GetRefUIDName(DataItem.ParentUID);

                            //Now convert the data to csv output
                            string sOutputText = DataItem.ToString("csv", loggerDataItem.CommonTime);

                            //Write the text to the current file
                            m_OutputFile.WriteLine(sOutputText);
                        }
                    }

                    // Clearing here means a later write starts with an empty buffer. Rows skipped
                    // after a cancel are discarded as well.
                    this.m_LoggerDataItems.Clear();
                    // m_OutputFile still refers to this closed writer afterwards. Dispose calls
                    // Flush on it, and any exception from that is logged by Dispose's own catch.
                    CloseOutputFile(m_OutputFile);
                }
               
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
                try
                {
                    // Dispose closes the file even when flushing fails, e.g. on a full disk.
                    if (m_OutputFile != null) m_OutputFile.Dispose();
                }
                catch (Exception closeExc)
                {
                    WindowsEvent.Log(closeExc);
                }
            }
            
        }


        /// <summary>
        ///  Creates the full path to the parent dir of the specified output file if it does not exist.
        /// </summary>
        private void CreateDirectory()
        {
            // Uses the directory part of the first file's path. Split files go into the same
            // directory, so one check covers them all.
            string DirectoryPath = Path.GetDirectoryName(m_sFileName);

            // An existing directory is left untouched, including its permissions. Only a new
            // directory receives the security settings prepared below.
            if (Directory.Exists(DirectoryPath) == false)
            {
                //Create a directory security object to be applied to the Directory 
                DirectorySecurity dirSecurity = new DirectorySecurity();
                //Call Logger.Helpers namepsace function to set the users domain info;
                SystemSecurity.SetUserDirectorySecurity(dirSecurity);
                Directory.CreateDirectory(DirectoryPath, dirSecurity);
                return;
            }
        }

        //
        // Creates an output file stream
        //
        private StreamWriter CreateOutputFile(string sFilename)
        {
            // FileMode.Create truncates or replaces an existing file. FileShare.None keeps other
            // processes from opening it until the writer is closed.
            var fileStream = new FileStream(sFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
            // The writer owns the stream, so closing the writer in CloseOutputFile also closes the
            // file.
            return new StreamWriter(fileStream);
        }
        
        //
        // Closes an output file stream
        //
        private void CloseOutputFile(StreamWriter file)
        {
            // A null writer is ignored. Flush runs before Close so that buffered text reaches the
            // file first.
            if (file != null)
            {
                file.Flush();
                file.Close();
                file.Dispose();
            }
        }

        /// <summary>
        /// Comparer used by WriteLoggerDataToFile to order buffered items by their CommonTime.
        /// </summary>
        internal class LoggerDataItemSorter : IComparer<ILoggerDataItem>
        {
            public int Compare(ILoggerDataItem itemA, ILoggerDataItem itemB)
            {
                int nRetVal = 0;
                if (itemA != null && itemB != null)
                {
                    // When either item is null, the result is 0, so null entries compare equal to
                    // every item and their sorted position is not defined.
                    nRetVal = CommonTime.Compare(itemA.CommonTime, itemB.CommonTime);
                }
                return nRetVal;
            }
        }
    }
}
