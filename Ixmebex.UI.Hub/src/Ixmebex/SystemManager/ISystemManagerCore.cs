/*
 * The system manager core as the screens, the subscription hub and the system manager's own
 * services reach it: the job file manager, the details of the job in use, the one alarm manager
 * and one event manager of the running system (each handed out through the interface the caller
 * needs), the time provider, the live tracker, device manager, scheduler and dual-redundancy
 * manager, the list of system components, the job's UI settings, and the calls the main window
 * makes at start-up and while running (last job, resource monitor, security key, patches).
 */
using System.Collections.Generic;
using Ixmebex.AlarmModel;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.IBase;
using Ixmebex.NTracker;
using Ixmebex.Scheduler;
using Ixmebex.Time;

namespace Ixmebex.SystemManager
{
    public interface ISystemManagerCore
    {
        IJobFileManager GetJobFileManager();

        IJobFileDetails GetJobDetails();

        IEventUI GetEventManagerUI();

        IAlarmManager GetAlarmManager();

        IAlarmManagerClientUI GetAlarmManagerUI();

        IAlarmManagerHistory GetAlarmManagerHistory();

        ITimeProvider TimeProvider { get; }

        IDeviceProvider DeviceProviderCore { get; }

        IDeviceProvider GetDeviceManager();

        ITrackerCore TrackerCore { get; }

        IScheduler SchedulerCore { get; }

        /// <summary>
        /// The system components, the system manager first.
        /// </summary>
        List<InterfaceBase> GetServers();

        void CheckAttachedSecurityKey();

        void SubscribeTo_AuthenticationChanged(BaseSuperDelegate del);

        void SubscribeTo_DongleActivationRequest(BaseSuperDelegate del);

        IEventManager GetEventManager();

        IDualRedundantManager GetDualRedundantManager();

        /// <summary>
        /// The open job's UI settings element, saved with the system manager's part of the job.
        /// </summary>
        string JobSpecificUISettingsXMLString { get; set; }

        void LoadLastJob();

        void StartResourceMonitorSystem();

        void OnTimeChanged();

        void RequestDongleUpdate();

        void SetDongleActivation(bool bActivate);

        string GetPatchesFilePath();

        string GetMajoritySoftwareVersion();
    }
}
