/*
 * The remote control as the system manager and the main window reach it: it is subscribed to the
 * running system's components and detached from them, and tells whether a job is loaded.
 */
using Ixmebex.AlarmModel;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.NTracker;
using Ixmebex.Scheduler;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.RemoteControl
{
    public interface IRemoteControl
    {
        bool IsJobLoaded { get; }

        void Subscribe(DataObjectUID componentUIDForEvents, ITrackerCore trackerCore, IScheduler schedulerCore, IDeviceProvider deviceManagerCore, Ixmebex.SystemManager.IJobFileManager iJFM, IEventManager iEventManager,
            IAlarmManager iAlarmManager, ITimeProvider timeProvider, Ixmebex.NLogger.ILoggerCore iLog);

        void UnSubscribe();
    }
}
