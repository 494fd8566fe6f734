/*
 * The transmit configuration one transceiver reported for one acoustic event: the pulses it sends,
 * and whether it transmits at all. The ranging hub merges these per event and stamps the
 * broadcast cycle on them; until stamped the cycle index is Int32.MinValue, the same value an
 * un-numbered broadcast go carries.
 */
using System.Collections.Generic;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.TransceiverInterface
{
    public class TransmitterAcousticInfo
    {
        public TransmitterAcousticInfo(DeviceUID transceiverUID, int nEventID, List<ITransmitPulse> transmitPulses, bool bTransmitter)
        {
            TransceiverUID = transceiverUID;
            EventID = nEventID;
            TransmitPulses = transmitPulses;
            Transmitter = bTransmitter;
        }

        public DeviceUID TransceiverUID { get; }

        public int EventID { get; }

        public List<ITransmitPulse> TransmitPulses { get; }

        public bool Transmitter { get; }

        public int CycleIndex { get; set; } = int.MinValue;
    }
}
