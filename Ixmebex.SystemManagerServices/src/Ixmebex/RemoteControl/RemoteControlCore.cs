/*
 * The remote control as a system component. The system manager creates it with the others and
 * hands it the tracker, device manager, scheduler, logger, job file manager, alarm and event
 * managers and time provider, and subscribes the remote control to them under its own component
 * UID; the remote control answers RCD requests from then on.
 */
using Ixmebex.AlarmModel;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.IBase;
using Ixmebex.NLogger;
using Ixmebex.NTracker;
using Ixmebex.Scheduler;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.RemoteControl
{
    public class RemoteControlCore : EverlastingMarshalByRefObject, IRemoteControlCore, InterfaceBase
    {
        private readonly RemoteControl m_RemoteControl = new RemoteControl();
        private readonly DataObjectUID m_CompUID = new DataObjectUID(typeof(RemoteControlCore).ToString().GetHashCode());

        public IRemoteControl RemoteControl
        {
            get { return m_RemoteControl; }
        }

        public void SetInterfaces(ITrackerCore trackerCore, IDeviceProvider deviceProvider, IScheduler scheduler, ILoggerCore loggerCore, IJobFileManager jobFileManager,
            IAlarmManager alarmManager, IEventManager eventManager, ITimeProvider timeProvider)
        {
            m_RemoteControl.Subscribe(m_CompUID, trackerCore, scheduler, deviceProvider, jobFileManager, eventManager, alarmManager, timeProvider, loggerCore);
        }
    }
}
