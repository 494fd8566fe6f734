/*
 * Common base for transmit and receive pulses: an observation identifier plus a channel that can
 * be reassigned.
 */
using Ixmebex.UID;

namespace Ixmebex.Acoustics.Interfaces
{
    public interface IAcousticPulse
    {
        ObservationUID PulseUID { get; }

        IChannel Channel { get; set; }
    }
}
