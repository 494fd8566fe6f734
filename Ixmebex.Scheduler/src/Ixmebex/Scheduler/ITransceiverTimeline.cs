/*
 * One transceiver's acoustic timeline as the acoustic timeline hands it out: the transceiver it
 * belongs to and the events booked on it, in start order.
 */
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    public interface ITransceiverTimeline
    {
        DeviceUID UID { get; }

        List<IAcousticEvent> AcousticEvents { get; }
    }
}
