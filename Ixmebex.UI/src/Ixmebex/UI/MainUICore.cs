/*
 * The back end as the main window reaches it. InitialiseMembers takes the system manager core
 * that the window created and keeps it with the components it built: the tracker (and through
 * it the reference frame, filter, observation, geodesy and event managers), the device provider,
 * scheduler, logger and remote control. The core registers under its own component UID.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.FilterMgr;
using Ixmebex.Geodesy;
using Ixmebex.NLogger;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.RemoteControl;
using Ixmebex.Scheduler;
using Ixmebex.SystemManager;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;

namespace Ixmebex.UI
{
    public class MainUICore
    {
        public SystemManagerCore SystemManagerCore { get; private set; }

        public ITrackerCore TrackerCore { get; private set; }

        public IDeviceProvider DeviceProviderCore { get; private set; }

        public IScheduler SchedulerCore { get; private set; }

        public ILoggerCore LoggerCore { get; private set; }

        public IRemoteControlCore RemoteControlCore { get; private set; }

        public IReferenceFrameManager ReferenceFrameManager { get; private set; }

        public IFilterManager FilterManager { get; private set; }

        public IObservationManager ObservationManager { get; private set; }

        public IGeodesyManager GeodesyManager { get; private set; }

        public IEventManager EventMgrInterface { get; private set; }

        public DataObjectUID ComponentUID { get; } = new DataObjectUID(typeof(MainUICore).ToString().GetHashCode());

        public void InitialiseMembers(ISystemManagerCore systemManagerCore)
        {
            SystemManagerCore = (SystemManagerCore)systemManagerCore;
            TrackerCore = SystemManagerCore.TrackerCore;
            DeviceProviderCore = SystemManagerCore.DeviceProviderCore;
            SchedulerCore = SystemManagerCore.SchedulerCore;
            LoggerCore = SystemManagerCore.LoggerCore;
            RemoteControlCore = SystemManagerCore.RemoteControlCore;

            ITracker tracker = TrackerCore.TrackerInterface;
            ReferenceFrameManager = tracker.ReferenceFrameManagerInterface;
            FilterManager = tracker.FilterManagerInterface;
            ObservationManager = tracker.ObservationManagerInterface;
            GeodesyManager = tracker.GeodesyManagerInterface;
            EventMgrInterface = tracker.EventMgrInterface;
        }

        public void Shutdown()
        {
            SystemManagerCore.Shutdown();
        }
    }
}
