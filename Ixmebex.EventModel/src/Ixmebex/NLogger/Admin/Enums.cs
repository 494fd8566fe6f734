/*
 * Enumerations shared by the admin contracts for logger status, log events, switch and
 * housekeeping methods, and disk threshold events. All are serializable so they can travel with
 * the event arguments.
 */
using System;
using System.Linq;

namespace Ixmebex.NLogger.Admin
{
    /// <summary>
    /// Enums determine how logger continually checks and how the logger acts if certain criteria are met, 
    /// disk space running to low, 
    /// current repository has become old,
    /// current log is too big etc.
    /// </summary>

    #region ENUMS

    [System.Serializable]
    public enum eLoggerStatus
    {
        /// <summary>
        /// First member, so it has value 0 and is the default of any unassigned eLoggerStatus
        /// field.
        /// </summary>
        LoggerUnknown,
        LoggerRunning,
        LoggerRunningReadOnly,
        LoggerStopped,
        LoggerStoppedCriticalDiskSpace
    }

    /// <summary>
    /// Internally, 
    /// eg via events raised from NLogConfigurator after switching log
    /// the same enum is used to determine what type of switch was done
    /// </summary>
    [System.Serializable]
    public enum eLogEvent
    {
        Create,                  // Instance of logger created
        Switch,                  // Switching repository
        NewCsv,                   // Case file done
    }

    /// <summary>
    /// Switch on Time or Size
    /// </summary>
    [System.Serializable]
    public enum  eAutoSwitchMethod
    {
        Time,
        Size,
        /// <summary>
        /// Day pairs with ILogMonitor.CheckLogFileDay, as Size and Time pair with the size and age
        /// checks.
        /// </summary>
        Day
    }

    /// <summary>
    /// Which kind of housekeeping will be done?
    /// </summary>
    [System.Serializable]
    public enum eHouseKeepingMethod
    {
        Lifespan,
        Number
    }

    /// <summary>
    /// Monitoring disk we don't want to run out of spave!
    /// </summary>
    [System.Serializable]
    public enum eMonitoredDiskEvent
    {
        /// <summary>
        /// Clear and Set come in pairs for each of the three IDiskSpaceMonitor thresholds, minimum,
        /// warning and critical. They are numbered 0 to 5, with each Clear just before its Set.
        /// </summary>
        MinimumThresholdClear,
        MinimumThresholdSet,
        WarningThresholdClear,
        WarningThresholdSet,
        CriticalThresholdClear,
        CriticalThresholdSet
    } 
    #endregion
}
