/*
 * Contract for administering a logger. It covers starting and stopping logging and the monitors,
 * reporting status, and listing, creating, switching, offlining, detaching and deleting
 * repositories. It also runs housekeeping on request and lets callers subscribe to save requests,
 * active-log stats and housekeeping completion. The settings mirror the three monitors: SettingLM
 * values share types with ILogMonitor's period, switch method, sizes and switch period, SettingDSM
 * values with IDiskSpaceMonitor's thresholds, and SettingHK values with IHouseKeeping's period,
 * method, counts and lifespans. SettingHKLogNum and SettingHKLogNumOffline are int while
 * IHouseKeeping's counts are short, so a value above 32767 cannot be passed across without
 * conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.NLogger.Repository;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.NLogger.Admin
{
    /// <summary>
    /// Interface exported by the Logger Administrator
    /// </summary>
    public interface ILoggerAdmin
    {
        /// <summary>
        /// When instantiated,
        /// Server Property will hold IP address of Computer currently running
        /// </summary>
        string Server {get;}

        /// <summary>
        /// RepositoryType has a setter, so the kind of store the admin works with can change after
        /// construction.
        /// </summary>
        eRepositoryType RepositoryType { get; set; }
        /// <summary>
        /// Gives a yes or no for each option under the current repository type, so callers can test
        /// support before calling an operation that depends on it.
        /// </summary>
        bool DataRepositorySupports(RepositoryOptions option);

        //==================================================================================
        // LOG MANAGEMENT
        //==================================================================================
        bool        StartLogging();
        /// <summary>
        /// Logging and monitoring are started and stopped by separate calls. A caller that wants
        /// both halted must call StopLogging and StopMonitors.
        /// </summary>
        bool        StopLogging();

        /// <summary>
        /// Starts or stops the monitors as one group, independently of logging. Each monitor's own
        /// interval comes from the matching check-period setting below.
        /// </summary>
        bool        StartMonitors();
        bool        StopMonitors();

        /// <summary>
        /// Determines status of logger and returns:
        /// eLoggerStatus, Running, Stopped, StoppedCriticalDiskSpace , Unknown
        /// 
        /// Updates property in GUI via Web service
        /// </summary>
        eLoggerStatus GetLoggerStatus();

        /// <summary>
        /// Get details about repositories
        /// if repository type was left as eRepositoryTypes.Undefined, details from all
        /// repositories returned, Database and File
        /// 
        /// 1 or both collections may be returned empty if that storage type is no
        /// available on the system
        /// </summary>
        List<IRepositoryDetails> GetRepositoryDetails(eLogType eType);

        /// <summary>
        /// Use current query settings in logger to find it's Active repository
        /// create new repository of the right sort, change query settings in logger to
        /// be settings for new active repository
        /// </summary>
        void CreateNewRepository();

        // Do repository switch
        /// <summary>
        /// Switch from current active repository to another repository
        /// 1)Stop Loggers
        /// 2) Change Current Active Logger
        /// 3) Restart logger
        /// switch setting is a continuation of the current log numbering scheme.
        /// </summary>
        bool SwitchToNewRepository();

        /// <summary>
        /// Uses current query settings in logger to find it's Active Repository
        /// Creates a new repository of the right sort and updates query settings in logger 
        /// to be settings for new active repository
        /// Stops logger, Configures database,
        /// runs default data insert statement in new database
        /// Changes logger query to point to new database, and restarts logger
        /// </summary>
        bool CreateAndSwitchToNewRepository();

        // Manage Repository available in logger
        /// <summary>
        /// Takes Repository offline so it remains available in the logger 
        /// but is not writable
        /// 
        /// Disk file      - file removed from available repositories
        /// Database       - Database Taken offline
        /// </summary>
        bool OfflineRepository(IRepositoryDetails iRepositoryDetails);

        /// <summary>
        /// Detaches the repository from the logger 
        /// </summary>
        bool DetachOfflineRepository(IRepositoryDetails iRepositoryDetails);

        /// <summary>
        /// Either deletes the file from the local drive, 
        /// or overwrites the database table with blank data (does not drop table)
        /// </summary>
        bool DeleteRepository(IRepositoryDetails iRepositoryDetails);

        /// <summary>
        /// Will ask logger to perform a housekeeping session
        /// </summary>
        bool AdhocHouseKeepingSession();


        /// <summary>
        /// GUI's can subscribe to request that the logger records the GUI's settings information
        /// </summary>
        /// <param name="JobSaveRequestDelegate">
        /// Basic Delegate</param>
        void SubscribeToJobUpdateRequest(BaseSuperDelegate JobSaveRequestDelegate);
        /// <summary>
        /// Takes the delegate to remove and pairs with SubscribeToJobUpdateRequest. IHouseKeeping
        /// offers a save-request subscription but no way to remove it.
        /// </summary>
        void UnSubscribeToJobUpdateRequest(BaseSuperDelegate JobSaveRequestDelegate);

        /// <summary>
        /// GUI's can subscribe to the Logger's active log stats delegate, 
        /// logger will periodically en-queue stats if it has questions to answer
        /// </summary>
        void SubscribeToActiveLogStatsRequest(BaseSuperDelegate ActiveLogStatsDelegate);
        /// <summary>
        /// Counterpart to SubscribeToActiveLogStatsRequest, given the delegate to remove.
        /// </summary>
        void UnSubscribeToActiveLogStatsRequest(BaseSuperDelegate ActiveLogStatsDelegate);

        /// <summary>
        /// Returns archive structure.
        /// </summary>
        IArchive GetArchive();

        /// <summary>
        /// Subscription for completion of the adhoc sessions that AdhocHouseKeepingSession
        /// requests. It uses the same BaseSuperDelegate type as the other subscriptions.
        /// </summary>
        void SubscribeTo_AdhocHouseKeepingSessionComplete(BaseSuperDelegate AdhocHKdel);
        /// <summary>
        /// Counterpart that removes a completion subscriber.
        /// </summary>
        void UnSubscribeTo_AdhocHouseKeepingSessionComplete(BaseSuperDelegate AdhocHKdel);

        //==================================================================================
        // SETTING / GETTING 
        //==================================================================================
        /// <summary>
        /// We may want GUI to monitor more than one computers loggers at
        /// the same time.
        /// </summary>
        string SettingServerName {get;set;}

        /// <summary>
        /// How often we want to check the status of the logger
        /// 
        /// Presumably as the logger Log Monitor 
        /// may automatically swith a log, 
        /// the guy may want to check
        /// </summary>
        TimeSpan SettingLMCheckPeriod { get; set; }

        /// <summary>
        /// Why we are switching repositories? 
        /// </summary>
        eAutoSwitchMethod SettingLMMethod { get; set; }

        /// <summary>
        /// We started logging
        /// </summary>
        TimeSpan SettingLMPeriod { get; set; }

        /// <summary>
        /// Switch by making case files
        /// </summary>
        long SettingLMSize { get; set; }               // bytes

        /// <summary>
        /// 50Mb - Last CSF inserted before logger switches to new repository
        /// Do not let logger exceed this! 
        /// </summary>
        long SettingLMMaxSize { get; set; }              // bytes

        /// <summary>
        /// Enforced Max - Will invoke a switch if max file size is exceeded
        /// in default o/p format 1 , came to 5Mb for sod and filled 40 10k files out
        /// </summary>
        long SettingLMEnforcedMax { get; set; }        // bytes

        // DiskSpace Monitor
        /// <summary>
        /// How often we want to check low disk space using a disk space monitor :-)
        /// </summary>
        TimeSpan SettingDSMCheckPeriod { get; set; }

        /// <summary>
        /// 50mb - disk space at which monitor checks sent to logger
        /// </summary>
        long SettingDSMMinThreshold { get; set; }

        /// <summary>
        /// 10mb - disk space at which housekeeping checks sent to logger are done
        /// </summary>
        long SettingDSMWarnThreshold { get; set; }

        /// <summary>
        /// 5mb - disk space at which disk space critically low, loggers are informed they need
        /// to stop logging. Your housekeeging, I would still recommend having a burst key
        /// if CSF sizes are approaching this in the live environment
        /// </summary>
        long SettingDSMCritThreshold { get; set; }

        // HouseKeeping
        /// <summary>
        /// How regularly the houskeeping routine is done
        /// </summary>
        TimeSpan SettingHKCheckPeriod { get; set; }

        // HK Method by Number
        /// <summary>
        /// Ignored unless using method of HousekeppingLogsMethod.Number
        /// will ensure only this number of repositories are left offline
        /// </summary>
        int SettingHKLogNum { get; set; }

        /// <summary>
        /// Ignored unless using method of HousekeppingLogsMethod.Number
        /// will ensure only this number of detached repositories are left offline
        /// </summary>
        int SettingHKLogNumOffline { get; set; }

        //HK Method by Lifespan
        /// <summary>
        /// which method of housekeeping do we want to do
        /// By Lifespan or Number?
        /// </summary>
        eHouseKeepingMethod SettingHKMethod { get; set; }

        /// <summary>
        /// Applies only when SettingHKMethod is Lifespan and matches
        /// IHouseKeeping.HouseKeepingLogsLifespan: repositories this old or older are deleted.
        /// Under the Number method the count settings apply instead.
        /// </summary>
        TimeSpan SettingHKLifespan { get; set; }
        /// <summary>
        /// Detached counterpart of HouseKeepingLogsOfflineLifespan. With 1.00:00:00, a detached
        /// repository one day old or older qualifies.
        /// </summary>
        TimeSpan SettingHKLifespanOffline { get; set; }

        // GUI stuff
        string JobName { get; set; }
    }
}
