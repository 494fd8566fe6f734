/*
 * Defines the numeric event codes used for disk monitors, log monitors, housekeeping and log
 * administration. All values lie in the 50000s, and the separate enums are numbered so that their
 * values do not overlap, except where two enums deliberately share one set.
 */
using System.Resources;

namespace Ixmebex.NLogger.Admin

{
    /// <summary>
    /// Start and stop outcomes for disk space monitors, 50000 to 50003.
    /// </summary>
    public enum DSMEventsEnum : int
    {
        eStartDiskMonitorSuccess		= 50000,
        eStartDiskMonitorFailed			= 50001,
        eStopDiskMonitorSuccess			= 50002,
        eStopDiskMonitorFailed			= 50003,

    }

    /// <summary>
    /// Same members and values as LogMonitorEventsEnum, so a code read from either enum names the
    /// same event.
    /// </summary>
    public enum EventLogMonitorEventsEnum : int
    {
        eStartedLogMonitor				= 50004,
        eFailedToStartLogMonitor		= 50005,
        eStoppedLogMonitor				= 50006,
        eFailedToStopLogMonitor			= 50007,
        eLogEnforcedMaxSizeCreate		= 50024,
        eLogEnforcedMaxSizeSwitch		= 50025,
    }

    /// <summary>
    /// Values are not contiguous, e.g. 50018 to 50021 then 50026; they fill numbers that the other
    /// enums here leave unused.
    /// </summary>
    public enum HouseKeepingEventsEnum : int
    {
        eCritHKSessStarted				= 50012,
        eCritHKSessFinished				= 50013,
        eAdhocHKSessStarted				= 50014,
        eAdhocHKSessFinished			= 50015,
        eWarnHKSessStarted				= 50016,
        eWarnHKSessFinished				= 50017,
        eManualHKReqMinThres			= 50018,
        eEnoughFreeDiskSpace			= 50019,
        eHKRequiredWarnThres			= 50020,
        eWarningThresCleared			= 50021,
        eHKDeletedLogFiles				= 50026,
        eHKDeletedNoFiles				= 50027,
        eChk4OrphanLogsStart			= 50039,
        eDetachedOrphanedLog			= 50040,
        eFailedDetachOrpLog				= 50041,
        eChk4OrphanLogsFinish			= 50042,
        eTimedHKSessStarted				= 50043,
        eTimedHKSessFinished			= 50044,
        eHKOfflinedLogFiles				= 50053,
        eHKDeOfflinedLogFiles			= 50059,
        eHKRequestJobSave				= 50063,
    }

    /// <summary>
    /// Mirrors EventLogMonitorEventsEnum member for member, so both log monitor types report the
    /// same codes.
    /// </summary>
    public enum LogMonitorEventsEnum : int
    {
        eStartedLogMonitor				= 50004,
        eFailedToStartLogMonitor		= 50005,
        eStoppedLogMonitor				= 50006,
        eFailedToStopLogMonitor			= 50007,
        eLogEnforcedMaxSizeCreate		= 50024,
        eLogEnforcedMaxSizeSwitch		= 50025,
    }

    /// <summary>
    /// Covers log creation, switching, deletion, offlining and job-save requests, plus logging
    /// stopped or restarted when critical disk space is set or cleared.
    /// </summary>
    public enum LoggerAdminEventsEnum : int
    {
        eCreatedLog						= 50008,
        eFailedToCreateLog				= 50009,
        eStartedUsingNewLog				= 50010,
        eFailedUsingNewLog				= 50011,
        eCompressedOldLog				= 50031,
        eNextLogNotFound				= 50035,
        eDeletedLog						= 50037,
        eFailedToDeleteLog				= 50038,
        eNoActiveDataLog				= 50045,
        eNoActiveEventLog				= 50046,
        eNoActiveCalEvtLog				= 50047,
        eOldSchemaVerUpdate				= 50048,
        eLogFileNotFoundCreateNew		= 50052,
        eOfflinedLog					= 50054,
        eFailedToOfflineLog				= 50055,
        eDetachedOfflinedLog			= 50057,
        eFailedDetachedToOfflineLog		= 50058,
        eJobSaveRequestPostCreateNewLog				= 50064,
        eJobSaveRequestPostSwitchNewLog				= 50065,
        eJobSaveRequestPostDeletingLog				= 50066,
        eJobSaveRequestPostOffliningLog				= 50067,
        eJobSaveRequestPostJobLoad					= 50068,
        eJobSaveRequestPostNewJobLoad				= 50069,
        eJobSaveRequestPostJobSaveAs				= 50070,
        eLoggingStoppedCriticalDiskSpaceSet			= 50071,
        eLoggingRestartedCriticalDiskSpaceCleared	= 50072,
        // CreateLog Threw (System) exception when attempting to create log, has critical disk space state been set?
        eCannotCreateLogCriticalDiskSpace	= 50073,
    }

   
}
