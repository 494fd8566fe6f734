/*
 * A riser-profiling scheduler status as it is fired to subscribers or read on request: the status
 * flags, the device being serviced and, for a change, the reason the scheduler gave for it.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    [Serializable]
    public class RPSStatusEventArgs : EventArgs
    {
        public RPSStatusEventArgs(RPSStatus status, DeviceUID device) : this(status, device, string.Empty)
        {
        }

        public RPSStatusEventArgs(RPSStatus status, DeviceUID device, string reason)
        {
            Status = status;
            Device = device;
            Reason = reason;
        }

        public RPSStatus Status { get; }

        public DeviceUID Device { get; }

        public string Reason { get; }
    }
}
