/*
 * Declares the shared contracts for a logger repository: enums for record retrieval, connection
 * role, log type, sort direction, storage kind and option flags, plus interfaces for a
 * repository's details, its statistics and its schema version. IRepositoryDetails is the hub: it
 * holds location, credentials, timestamps, size limits and status flags, and exposes an
 * IRepositoryStats and an IRepositoryVersion. Each of the three interfaces pairs Load from an
 * XmlElement with Save into one, and Save receives the XmlDocument so it can create new elements.
 * The eConnectionType setting selects which connection string ConnectionString reports, and
 * HasRepositoryOption tests RepositoryOptions flags.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Data.SQLite;
using System.Data.SqlClient;

using System.IO;

using Ixmebex.Helpers;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Defines which record types are retrieved.
    /// </summary>
    [Serializable]
    public enum eDataTypeRetrieval
    {
        /// <summary>
        /// All Record Types.
        /// </summary>
        All,
        /// <summary>
        /// Only Raw Acoustic & Non-Acoustic.
        /// </summary>
        Raw,
        /// <summary>
        /// Only Position Estimates.
        /// </summary>
        Estimates,
        /// <summary>
        /// Only the TopN most recent records.
        /// </summary>
        TopNRecords,
        /// <summary>
        /// Position estimates of one filter: the Casius export's name for Estimates.
        /// </summary>
        ByFilterUID = Estimates
    }

    /// <summary>
    /// Defines the Connection String role for validation.
    /// </summary>
    public enum eConnectionStringType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        eUnknown = -1,
        /// <summary>
        /// Trusted Role.
        /// </summary>
        eTrustedConnection = 0,
        /// <summary>
        /// User Role.
        /// </summary>
        eUserConnection = 1,
        /// <summary>
        /// System Administrator Role.
        /// </summary>
        eSysAdminConnection = 2
    }

    /// <summary>
    /// Enumeration of the type of known Logs.
    /// </summary>
    public enum eLogType
    {
        /// <summary>
        /// Used to external query and differentiate between any/all log types.
        /// </summary>
        eAllLogs = -1,
        /// <summary>
        /// This repository Type is a Data Log.
        /// </summary>
        eDataLog = 0,
        /// <summary>
        /// This repository Type is an Event Log.
        /// </summary>
        eEventLog = 1,
        /// <summary>
        /// This repository Type is a Calibration Event Log.
        /// </summary>
        eCalEventLog = 2
    }

    /// <summary>
    /// List of sort direction types
    /// </summary>
    [Serializable]
    public enum eDirection
    {
        /// <summary>
        /// Ascending sort
        /// </summary>
        Ascending,
        /// <summary>
        /// Descending sort
        /// </summary>
        Descending,
        /// <summary>
        /// No sort
        /// </summary>
        None,
        /// <summary>
        /// Nearest record after the start first, then before it
        /// </summary>
        AfterStartThenBefore
    }
    /// <summary>
    /// Enumeration of currently supported repository types.
    /// </summary>
    [Serializable]
    public enum eRepositoryType
    {
        /// <summary>
        /// Unknown Repository Type.
        /// </summary>
        [System.ComponentModel.Description("Unknown")]
        Unknown,
        /// <summary>
        /// MS SQL Server.
        /// </summary>
        [System.ComponentModel.Description("MS SQL Server")]
        SQLServer,
        /// <summary>
        /// CSV file system.
        /// </summary>
        [System.ComponentModel.Description("CSV")]
        Csv,
        /// <summary>
        /// SQLite
        /// </summary>
        [System.ComponentModel.Description("SQLite")]
        SQLite
    }
    /// <summary>
    /// Provides attaching details for a logger repository within the NLogger directory.
    /// </summary>
    public interface IRepositoryDetails
    {
        /// <summary>
        /// Settable like Name and Path, and the interface sets no format, length or empty-value
        /// rule for it. Any such rule belongs to the implementing class, so callers working only
        /// against this interface should not assume a non-null or non-empty value.
        /// </summary>
        string JobName { get; set; }
        /// <summary>
        /// The unqualified name of the repository
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// The directory path containing the repository
        /// </summary>
        string Path { get; set; }
        /// <summary>
        /// Get-only, unlike Name and Path, so callers cannot assign it through this interface and
        /// its value comes from the implementing class. Code that changes Name or Path should read
        /// it again rather than reuse an earlier result, because the interface does not say whether
        /// the value is stored or derived.
        /// </summary>
        string PathName { get; }

        /// <summary>
        /// The network name (or IP address as string) of the SQL server that hosts the repository.
        /// </summary>
        string Server { get; set; }

        /// <summary>
        /// SQL server System Administrator Password used for create.
        /// </summary>
        string SysAdminPwd { get; set; }
        /// <summary>
        /// SQL server user name, required for operations.
        /// </summary>
        string User { get; set; }
        /// <summary>
        /// SQL Server Password for the user declared above.
        /// </summary>
        string Password { get; set; }
        /// <summary>
        /// Time of creation for this repository, as local time will be converted to UTC for repository folder name.
        /// </summary>
        CommonTime DTCreated { get; set; }
        /// <summary>
        /// Time that the repository was attached for read/write.
        /// </summary>
        CommonTime DTOpened { get; set; }
        /// <summary>
        /// Time that the repository was closed for read/write.
        /// </summary>
        CommonTime DTClosed { get; set; }
        /// <summary>
        /// SHOULD BE UTC TIME -  Manual publish offline: 
        /// 0 -  Online, 28/05/2021 10:01:28 – Offline repository, 28/01/2021 10:58:01 – Ended deployment
        /// DTOffline = 0 when online.
        /// </summary>
        CommonTime DTOffline { get; set; }
        /// <summary>
        /// Size of the repository in memory, as reported by the repository itself.
        /// </summary>
        long Size { get; set; }
        /// <summary>
        /// Maximum Bloats of the repository in memory, at which point repository is deemed full.
        /// </summary>
        long MaxSize { get; set; }
        /// <summary>
        /// The current 'Index' of the repository.
        /// </summary>
        long Index { get; set; }
        /// <summary>
        /// Defines the type of repository, eg: DataLog or EventLog.
        /// </summary>
        eLogType LogType { get; set; }
        /// <summary>
        /// The type of repository connection, eg: MS SQL Server or CSV file system.
        /// </summary>
        eRepositoryType RepositoryType { get; set; }
        /// <summary>
        /// Control Flag - set true if the repository is connected/exists on the network.
        /// </summary>
        bool Online { get; set; }
        /// <summary>
        /// Control Flag - set true if the repository is attached for read.
        /// </summary>
        bool AttachedForRead { get; set; }
        /// <summary>
        /// The time that the last successful read was made from the Repository - used to optimise end of log polling.
        /// Note: Ignored if the underlying Reader is configured for 'Backwards Time'.
        /// </summary>
        CommonTime DTLastRead { get; set; }
        /// <summary>
        /// Contains any statistics pertaining to the repository.
        /// </summary>
        IRepositoryStats Statistics { get; set; }
        /// <summary>
        /// Contains any version information pertaining to the repository.
        /// </summary>
        IRepositoryVersion Version { get; set; }
        /// <summary>
        /// Defines the connection string type.
        /// </summary>
        eConnectionStringType eConnectionType { get; set; }
        /// <summary>
        /// The current ConnectionString, differs between eConnectionType
        /// </summary>
        string ConnectionString { get; }
        /// <summary>
        /// The trusted account ConnectionString for full privilege
        /// </summary>
        string TrustedConnectionString { get; }
        /// <summary>
        /// The User account ConnectionString for read, write and delete privilege
        /// </summary>
        string UserConnectionString { get; }
        /// <summary>
        /// The data required to create a full ConnectionString
        /// </summary>
        IConnectionDetails Connection { get; set; }
        /// <summary>
        /// The list of files that correspond to this repository
        /// </summary>
        List<string> RepositoryFiles { get; }
        /// <summary>
        /// Loads repository information from XML
        /// </summary>
        /// <param name="e">Source XML Element</param>
        void Load(XmlElement e);
        /// <summary>
        /// Saves repository eleemnt to supplised Xml element
        /// </summary>
        /// <param name="doc">An XmlDocument instance</param>
        /// <param name="e">The element to store import information</param>
        void Save(ref XmlDocument doc, ref XmlElement e);
        /// <summary>
        /// Check if SQL Option is enabled.
        /// </summary>
        /// <param name="option">the option to check</param>
        /// <returns>True if option is enabled</returns>
        bool HasRepositoryOption(RepositoryOptions option);
    }
    /// <summary>
    /// Defines a set of statistics per repository
    /// </summary>
    public interface IRepositoryStats
    {
        /// <summary>
        /// Number of Events stored.
        /// </summary>
        Int64 EventsCount { get; set; }
        /// <summary>
        /// Number of Alarms stored.
        /// </summary>
        Int64 AlarmsCount { get; set; }
        /// <summary>
        /// Number of Acoustic Observations stored.
        /// </summary>
        Int64 AcousticObsCount { get; set; }
        /// <summary>
        /// Number of NonAcoustic Observations stored.
        /// </summary>
        Int64 NonAcousticObsCount { get; set; }
        /// <summary>
        /// Number of Position Estimates stored.
        /// </summary>
        Int64 PositionEstimatesCount { get; set; }
        /// <summary>
        /// The number of 'Saves' of the Log file to disk. Logfiles can grow large, CSV Logger marshalls to disk at a configurable interval.
        /// 4 Stores per day by default.
        /// </summary>
        int JobSavesCount { get; set; }

        /// <summary>
        /// Per-record-type counters follow. Each is Int64 like the totals above, so a single type
        /// can pass about 2.1 billion records without overflow, whereas JobSavesCount is a plain
        /// int and wraps far sooner if it is incremented without limit.
        /// </summary>
        Int64 RangeCount { get; set; }
        Int64 BatteryCount { get; set; }
        Int64 LatLongCount { get; set; }
        Int64 AccelCount { get; set; }
        Int64 DepthCount { get; set; }
        Int64 DisplacementCount { get; set; }
        Int64 DXMatrixCount { get; set; }
        Int64 GPSLatLongCount { get; set; }
        Int64 GridPosCount { get; set; }
        Int64 HeadingCount { get; set; }
        /// <summary>
        /// LBLRangeCount and USBLRangeCount are separate properties beside the general RangeCount.
        /// The interface does not say whether a record counted in one is also counted in another,
        /// so do not assume these counters add up to AcousticObsCount, NonAcousticObsCount or any
        /// other total.
        /// </summary>
        Int64 LBLRangeCount { get; set; }
        Int64 MUSBLCount { get; set; }
        Int64 NavQualityCount { get; set; }
        Int64 PitchRollCount { get; set; }
        Int64 PitchRollHeadCount { get; set; }
        Int64 PressureCount { get; set; }
        Int64 SalinityCount { get; set; }
        Int64 SoundSpeedCount { get; set; }
        Int64 SpeedCount { get; set; }
        Int64 TempCount { get; set; }
        Int64 USBLRangeCount { get; set; }
        Int64 WaterCurrentCount { get; set; }
        Int64 VelocityCount { get; set; }
        Int64 USBLVectorObsCount { get; set; }
        /// <summary>
        /// This is the last per-type counter. A new counter survives a save and reload only if an
        /// implementation's Load reads it and its Save writes it, because the interface persists
        /// statistics through those two methods alone.
        /// </summary>
        Int64 USBLRangeObsExternalAttitudeCount { get; set; }


        /// <summary>
        /// Loads statistics from XML
        /// </summary>
        /// <param name="e">the node containing items</param>
        void Load(XmlElement e);
        /// <summary>
        /// Saves statics to supplied elemnet
        /// </summary>
        /// <param name="doc">an XML document to use if an item needs to be created</param>
        /// <param name="e">the item to store statistics info</param>
        void Save(ref XmlDocument doc, ref XmlElement e);
    }
    /// <summary>
    /// Defines a set of version data
    /// </summary>
    public interface IRepositoryVersion
    {
        /// <summary>
        /// The product used to store the data, normally 'NLogger'
        /// </summary>
        string SchemaProduct { get; set; }
        /// <summary>
        /// The schema version of the repository
        /// </summary>
        string SchemaVersion { get; set; }
        /// <summary>
        /// The schema's 'Issue' number'
        /// </summary>
        string SchemaIssue { get; set; }
        /// <summary>
        /// The schema creation date
        /// </summary>
        DateTime SchemaDate { get; set; }
        /// <summary>
        /// The time that the respository itself was created
        /// </summary>
        DateTime CreationDate { get; set; }
        /// <summary>
        /// The time that the schema last changed
        /// </summary>
        DateTime UpgradeDate { get; set; }

        /// <summary>
        /// Loads version data information from XML
        /// </summary>
        /// <param name="e">the node containing items</param>
        void Load(XmlElement e);
        /// <summary>
        /// Saves version data to supplied element
        /// </summary>
        /// <param name="doc">an XML document to use if an item needs to be created</param>
        /// <param name="e">the item to store version info</param>
        void Save(ref XmlDocument doc, ref XmlElement e);
    }
    /// <summary>
    /// SQL Database Options.
    /// </summary>
    [Flags]
    public enum SQLiteDatabaseOptions
    {
        /// <summary>
        /// Zero means no flag is set, so test for it with equality. A bitwise test such as (options
        /// &amp; fDefault) != 0 is always false, even when options equals fDefault, and
        /// HasFlag(fDefault) is always true for any value.
        /// </summary>
        fDefault = 0,
        /// <summary>
        /// Each member has its own bit, so the options combine with the | operator. For example,
        /// fCreateNew | fReadOnly gives 3, and HasFlag reports true for both parts of that value.
        /// </summary>
        fCreateNew = 1,
        /// <summary>
        /// Value 2 is the next power of two after fCreateNew. Any further member needs 4, 8 and so
        /// on; otherwise it would overlap existing bits, and HasFlag would report options that were
        /// never set.
        /// </summary>
        fReadOnly = 2
    }
    /// <summary>
    /// Repository Options
    /// If NOT using fSql, Use fXPath, otherwise StreamReader/XMLDocument.
    /// fStoreProcedures is only valid for the trusted connection owner.
    /// </summary>
    [Flags]
    public enum RepositoryOptions
    {
        None = 0,
        /// <summary>
        /// If set this repository uses sql.
        /// </summary>
        fSql = 1,
        /// <summary>
        /// If set this repository uses stored procedures.
        /// </summary>
        fStoredProcedures = 2,
        /// <summary>
        /// Query or Binary File.
        /// </summary>
        fXPath = 4
    }
}
