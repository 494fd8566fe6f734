/*
 * An event a device published: the device's UID, the event (as the event number the event manager
 * logs), its parameter strings, and the number of the command sequence it belongs to (-1 for
 * none), which the event manager turns into the event's association.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Collections.Generic;
    using Ixmebex.UID;

    [Serializable]
    public class DeviceEventEventArgs : EventArgs
    {
        public DeviceEventEventArgs(DeviceUID uid, DeviceEvents eventID, List<string> parameters, int commandSequenceState)
        {
            UID = uid;
            EventID = (int)eventID;
            Params = parameters;
            CommandSequenceState = commandSequenceState;
        }

        public DeviceUID UID { get; private set; }

        public int EventID { get; private set; }

        public List<string> Params { get; private set; }

        public int CommandSequenceState { get; private set; }
    }
}
