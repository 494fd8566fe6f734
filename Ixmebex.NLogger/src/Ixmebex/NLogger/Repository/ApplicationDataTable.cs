/*
 * Holds the state a logging service keeps for one database table: a lock that guards the buffer,
 * one of two kinds of buffer chosen at construction, counters and alarm references. It also
 * defines a small status type that carries only the alarm-related fields. The constructor picks
 * the buffer from the runtime type of the object it is given, and callers take Lock before they
 * touch either buffer. Empty resets the buffer and counters between flushes. GetStatus copies the
 * alarm fields out only while an alarm is outstanding, and SetStatus writes them back into the
 * table with the matching name, so alarm state can be moved between instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Ixmebex;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Helpers;


namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// sonarLogger has one or more application specific database tables
    /// associated with a logging service. This class aggregates information
    /// held for each table.
    /// </summary>
    [Serializable]
    public class ApplicationDataTable : EverlastingMarshalByRefObject
    {
        #region Constructors

        /// <summary>
        /// Constructs a new ApplicationTable instance.
        /// </summary>
        /// <param name="sTable">
        /// The name of the table within the sonarLogger database.
        /// </param>
        /// <param name="obsUID">
        /// UID of Observation with which logging was initialised.
        /// </param>
        /// <param name="datatable">
        /// The ADO.Net DataTable buffer.
        /// </param>
        /// <param name="nLockLevel">
        /// Localized component of the lock level at which locks taken on the underlying
        /// LevelledReaderWriterLockSlim are allowed to operate. If the possibility of
        /// deadlock arises due, for example, to interaction with other components, it may
        /// be necessary to increase this figure. Must not be negative.
        /// </param>
        public ApplicationDataTable(string sTable, Ixmebex.UID.DataObjectUID obsUID, object datatable, int nLockLevel = 0)
        {
            // The lock level is 3.0 plus the local offset, so an nLockLevel of 2 gives level 5.0.
            // The lock name is the table name with Lock appended, so a table named Orders gets a
            // lock named OrdersLock.
            m_Lock = new Ixmebex.Helpers.LevelledReaderWriterLockSlim(3.0 + (double)nLockLevel, sTable + "Lock");
            m_sTableName = sTable;
            m_nRowCount = 0;
            m_ObsUID = obsUID;
            // MinValue marks that no batch update failure has been recorded yet for this table.
            m_LastLoggedBatchUpdateFailure = (PCInstrumentTime.MinValue);
            // No alarm is outstanding at construction, so GetStatus returns null until one of the
            // two alarm references is set.
            m_BatchUpdateInvalidDataAlarm = null;
            m_BoundsCheckAlarm = null;
            m_NewBoundsCheckError = false;

            // Only one buffer is kept, chosen by the runtime type of datatable, and a DataTable is
            // tested first. An object of neither type, or null, leaves both buffers null, which is
            // why Empty checks each one.
            if (null != (datatable as DataTable))
            {
                m_DataTableBuffer = datatable as DataTable;
                m_DataBuffer = null;
            }
            else if (null != (datatable as List<IDataItem>))
            {
                m_DataTableBuffer = null;
                m_DataBuffer = datatable as List<IDataItem>;
            }
        }


        #endregion


        #region Properties

        /// <summary>
        /// Coordinates access to the buffer (and flush) process.
        /// </summary>
        public Ixmebex.Helpers.LevelledReaderWriterLockSlim Lock
        {
            // There is only a getter, because the lock is created once in the constructor and
            // shared by every caller that reads, fills or flushes either buffer.
            get { return m_Lock; }
        }


        /// <summary>
        /// Gets and sets the table name..
        /// </summary>
        public string TableName
        {
            get { return m_sTableName; }
            set { m_sTableName = value; }
        }


        /// <summary>
        /// Gets and sets the ADO.NET DataTable backing buffer.
        /// </summary>
        /// <remarks>
        /// Access should be serialized via the Lock object.
        /// </remarks>
        public DataTable DataTableBuffer
        {
            get { return m_DataTableBuffer; }
            set { m_DataTableBuffer = value; }
        }


        /// <summary>
        /// Gets and sets the backing buffer.
        /// </summary>
        /// <remarks>
        /// Access should be serialized via the Lock object.
        /// </remarks>
        public List<IDataItem> DataBuffer
        {
            get { return m_DataBuffer; }
            set { m_DataBuffer = value; }
        }


        /// <summary>
        /// Gets and sets the count of rows in the backing DataTable or buffer.
        /// </summary>
        public int RowCount
        {
            // RowCount is not computed from the buffers. Callers keep it in step with the rows
            // they add, and Empty sets it back to zero.
            get { return m_nRowCount; }
            set { m_nRowCount = value; }
        }


        /// <summary>
        /// Gets and sets the count of consecutive batch update
        /// time out events.
        /// </summary>
        public short UpdateTimeOutCount
        {
            // This counter and ConnectionErrorCount count consecutive failures. Callers change
            // them, and Empty sets both back to zero.
            get { return m_nUpdateTimeOutCount; }
            set { m_nUpdateTimeOutCount = value; }
        }


        /// <summary>
        /// Count of consecutive connection retries.
        /// </summary>
        public short ConnectionErrorCount
        {
            get { return m_nConnectionErrorCount; }
            set { m_nConnectionErrorCount = value; }
        }

        /// <summary>
        /// Gets and sets the time of the last logged batch update failure.
        /// </summary>
        public PCInstrumentTime LastLoggedBatchUpdateFailure
        {
            get { return m_LastLoggedBatchUpdateFailure; }
            set { m_LastLoggedBatchUpdateFailure = value; }
        }


        /// <summary>
        /// Holds a reference to the alarm raised for a batch update invalid data error. Null means
        /// no such alarm is outstanding, and GetStatus relies on that.
        /// </summary>
        public Ixmebex.UID.DataObjectUID BatchUpdateInvalidDataAlarm
        {
            get { return m_BatchUpdateInvalidDataAlarm; }
            set { m_BatchUpdateInvalidDataAlarm = value; }
        }


        /// <summary>
        /// Holds a reference to the alarm raised by a bounds check. Null means no such alarm is
        /// outstanding, and GetStatus tests it the same way.
        /// </summary>
        public Ixmebex.UID.DataObjectUID BoundsCheckAlarm
        {
            get { return m_BoundsCheckAlarm; }
            set { m_BoundsCheckAlarm = value; }
        }


        /// <summary>
        /// This flag travels with the alarm fields through GetStatus and SetStatus, and Empty does
        /// not reset it.
        /// </summary>
        public bool NewBoundsCheckError
        {
            get { return m_NewBoundsCheckError; }
            set { m_NewBoundsCheckError = value; }
        }


        /// <summary>
        /// Gets and sets the UID of the Observation associated with the service
        /// logging.
        /// </summary>
        public DataObjectUID ObsUID
        {
            get { return m_ObsUID; }
            set { m_ObsUID = value; }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Empties the internal buffers and resets.
        /// </summary>
        public void Empty()
        {
            // Both buffers are checked because the constructor may have set either one, or
            // neither.
            if (null != DataTableBuffer)
            {
                DataTableBuffer.Clear();
            }

            if (null != DataBuffer)
            {
                DataBuffer.Clear();
            }

            // Only the row count and the two consecutive-error counters are reset. The alarm
            // references, the last failure time and NewBoundsCheckError stay as they are, so
            // outstanding alarms still appear in GetStatus.
            RowCount = 0;
            UpdateTimeOutCount = 0;
            ConnectionErrorCount = 0;
        }


        /// <summary>
        /// Returns a snapshot only when at least one alarm reference is set. A table with only
        /// NewBoundsCheckError true, or only a failure time recorded, yields null. For example,
        /// with BoundsCheckAlarm set and BatchUpdateInvalidDataAlarm null, the result carries the
        /// table name, both alarm fields (one of them null), the failure time and the flag.
        /// </summary>
        public ApplicationDataTableStatus GetStatus()
        {
            ApplicationDataTableStatus stat = null;

            if (null != (m_BatchUpdateInvalidDataAlarm)
                || null != (m_BoundsCheckAlarm))
            {
                stat = new ApplicationDataTableStatus();

                stat.TableName = m_sTableName;
                stat.BatchUpdateInvalidDataAlarm = m_BatchUpdateInvalidDataAlarm;
                stat.BoundsCheckAlarm = m_BoundsCheckAlarm;
                stat.LastLoggedBatchUpdateFailure = m_LastLoggedBatchUpdateFailure;
                stat.NewBoundsCheckError = m_NewBoundsCheckError;
            }

            // Return a valid ApplicationDataTableStatus object if we have
            // outstanding alarms, otherwise null.
            return stat;
        }


        /// <summary>
        /// Copies the four alarm-related fields from stat into this table and returns true only
        /// when stat is not null and its TableName equals this table's name under culture-sensitive
        /// string comparison. A null stat or a different name returns false and changes nothing.
        /// The table name and counters are never changed here.
        /// </summary>
        public bool SetStatus(ApplicationDataTableStatus stat)
        {
            bool bRet = false;

            try
            {
                // We only set the status if the table name associated with the
                // status is equal to this table.
                if (null != stat
                    && m_sTableName.CompareTo(stat.TableName) == 0)
                {
                    m_BatchUpdateInvalidDataAlarm = stat.BatchUpdateInvalidDataAlarm;
                    m_BoundsCheckAlarm = stat.BoundsCheckAlarm;
                    m_LastLoggedBatchUpdateFailure = stat.LastLoggedBatchUpdateFailure;
                    m_NewBoundsCheckError = stat.NewBoundsCheckError;

                    bRet = true;
                }
            }
            catch (Exception edgecase)
            {
                // Any exception, such as CompareTo being called on a null table name, is written
                // to the Windows event log and reported as false instead of being thrown to the
                // caller.
                WindowsEvent.Log(edgecase, "[LOG]:[WD] Unexpected exception thrown by ApplicationDataTable.SetStatus().",
                    51329);
                bRet = false;
            }

            return bRet;
        }
        #endregion


        #region Private data

        /// <summary>
        /// The name of the table.
        /// </summary>
        private string m_sTableName;

        /// <summary>
        /// The UID of the Observation with which logging was initialised.
        /// </summary>
        private DataObjectUID m_ObsUID;

        /// <summary>
        /// For software applications that use provider-specific ADO.NET classes
        /// for SQL Server.
        /// Represents an in-memory cache of data. 
        /// </summary>
        private DataTable m_DataTableBuffer;


        /// <summary>
        /// The backing buffer.
        /// </summary>
        private List<IDataItem> m_DataBuffer;


        /// <summary>
        /// The number of rows in the buffer.
        /// </summary>
        private int m_nRowCount;


        /// <summary>
        /// Count of contiguous update timeout errors.
        /// </summary>
        private short m_nUpdateTimeOutCount;


        /// <summary>
        /// Count of consecutive connection retries.
        /// </summary>
        private short m_nConnectionErrorCount;


        /// <summary>
        /// Lock to enforce exclusive access to the underlying data
        /// objects together with update support.
        /// </summary>
        private Ixmebex.Helpers.LevelledReaderWriterLockSlim m_Lock;


        /// <summary>
        /// Triggered in the event of a batch update invalid data error.
        /// </summary>
        private Ixmebex.UID.DataObjectUID m_BatchUpdateInvalidDataAlarm;


        /// <summary>
        /// Triggered on a positional index bounds check.
        /// </summary>
        private Ixmebex.UID.DataObjectUID m_BoundsCheckAlarm;


        /// <summary>
        /// Time of last logged batch update failure.
        /// </summary>
        private PCInstrumentTime m_LastLoggedBatchUpdateFailure;


        /// <summary>
        /// Indicates if a new bounds check error has been detected.
        /// </summary>
        private bool m_NewBoundsCheckError;


        #endregion
    }


    /// <summary>
    /// Aggregates information relating to the current status of
    /// an ApplicationDataTable. As of SCS006, this is a very small
    /// subset of the information held for each table, necessary to
    /// keep track of specific alarms that require resolution.
    /// </summary>
    public class ApplicationDataTableStatus
    {
        /// <summary>
        /// The table name associated with the ApplicationDataTableStatus.
        /// </summary>
        public string TableName;

        /// <summary>
        /// Triggered in the event of a batch update invalid data error.
        /// This is associated primarily with current standing data not 
        /// being available
        /// </summary>
        public UID.DataObjectUID BatchUpdateInvalidDataAlarm;


        /// <summary>
        /// Triggered on a positional index bounds check.
        /// </summary>
        public UID.DataObjectUID BoundsCheckAlarm;


        /// <summary>
        /// Time of last logged batch update failure. Used to 
        /// determine if batch update failures are accruing.
        /// </summary>
        public PCInstrumentTime LastLoggedBatchUpdateFailure;


        /// <summary>
        /// Indicates if a new bounds check error has been detected.
        /// </summary>
        public bool NewBoundsCheckError;
    }
}
