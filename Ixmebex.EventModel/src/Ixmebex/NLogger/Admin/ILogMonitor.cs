/*
 * Contract for a monitor that checks the live repository's size, age and day and decides when to
 * switch to a new one. AutoSwitchMethod selects the trigger, and scheduling comes from IMonitor.
 */
using System;
using Ixmebex.NLogger.Repository;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.NLogger.Admin
{
    /// <summary>
    /// Interface exported by Logger Admin Components to meet requirement of monitoring the age and size
    /// of live NLogger Repositories
    /// </summary>
    public interface ILogMonitor : IMonitor
    {
        void CheckLogFileSize();
        void CheckLogFileAge();
        void CheckLogFileDay();

        /// <summary>
        /// Called after switching repository to reset startage and startsize so 
        /// repository switching happens at precisely the right time
        /// </summary>
        void Reset();

        eAutoSwitchMethod AutoSwitchMethod { get; set; }
        long MaxSizeThreshold { get; set; }
        long EnforcedMaxSizeThreshold { get; set; }
        long AutoSwitchSize { get; set; }
        TimeSpan AutoSwitchPeriod { get; set; }
        IRepositoryDetails LogRepository {get;set;}
        /// <summary>
        /// LogType has no setter, unlike the other settings here, so callers cannot change which
        /// kind of log is watched.
        /// </summary>
        eLogType LogType { get; }
    }
}
