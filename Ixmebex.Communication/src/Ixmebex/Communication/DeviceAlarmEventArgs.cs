/*
 * An alarm a device published: the device's UID, which alarm, whether it is raised or cleared, and
 * the parameter strings for the alarm text (the first is the device's display name).
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Collections.Generic;
    using Ixmebex.UID;

    [Serializable]
    public class DeviceAlarmEventArgs : EventArgs
    {
        public DeviceAlarmEventArgs(DeviceUID uid, DeviceAlarms alarmType, DeviceAlarmState alarmState, List<string> parameters)
        {
            UID = uid;
            AlarmType = alarmType;
            AlarmState = alarmState;
            Params = parameters;
        }

        public DeviceUID UID { get; private set; }

        public DeviceAlarms AlarmType { get; private set; }

        public DeviceAlarmState AlarmState { get; private set; }

        public List<string> Params { get; private set; }
    }
}
