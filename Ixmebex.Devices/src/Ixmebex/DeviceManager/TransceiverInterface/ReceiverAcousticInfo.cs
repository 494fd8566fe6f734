/*
 * The receive configuration one transceiver reported for one acoustic event: the pulses (channel,
 * gate and thresholds) it listens for. The ranging hub keeps one per transceiver and event and
 * stamps the broadcast cycle on it; until stamped the cycle index is Int32.MinValue.
 */
using System.Collections.Generic;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.TransceiverInterface
{
    public class ReceiverAcousticInfo
    {
        public ReceiverAcousticInfo(DeviceUID transceiverUID, int nEventID, List<IReceivePulse> receivePulses)
        {
            TransceiverUID = transceiverUID;
            EventID = nEventID;
            ReceivePulses = receivePulses;
        }

        public DeviceUID TransceiverUID { get; }

        public int EventID { get; }

        public List<IReceivePulse> ReceivePulses { get; }

        public int CycleIndex { get; set; } = int.MinValue;
    }
}
