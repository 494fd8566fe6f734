/*
 * The scheduler's one-way command path to a transceiver: a command text is queued for the
 * transceiver with the given UID and goes out on the scheduler's next acoustic slot, waiting at
 * most the given number of milliseconds for the reply. Used by the manual command window and the
 * remote control.
 */
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    public interface ITcvrCommand
    {
        bool SendCommand(DeviceUID TransceiverUID, string sCommand, int nMaxCommandWait);
    }
}
