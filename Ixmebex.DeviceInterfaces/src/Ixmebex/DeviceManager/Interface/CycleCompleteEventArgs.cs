/*
 * Sent on a transceiver's observation stream when the ranging cycle of one event has finished
 * (all its replies are in or timed out); -1 when no event number applies.
 */
using System;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class CycleCompleteEventArgs : EventArgs
    {
        public CycleCompleteEventArgs(int eventId)
        {
            EventId = eventId;
        }

        public int EventId { get; private set; }
    }
}
