/*
 * An event booked on a transceiver's acoustic timeline: its identity, its start and end, and
 * whether it is a scheduled command (two scheduled commands may not share a timeline slot).
 */
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    public interface IAcousticEvent
    {
        DataObjectUID UID { get; }

        PCInstrumentTime Start { get; }

        PCInstrumentTime End { get; }

        bool IsScheduledCommand { get; }
    }
}
