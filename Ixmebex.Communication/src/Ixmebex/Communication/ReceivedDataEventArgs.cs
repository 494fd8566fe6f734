/*
 * Carries one received packet to reception subscribers, with the UID of the device that passed it
 * on when it did not come straight from a port.
 */
namespace Ixmebex.Communication
{
    using System;
    using Ixmebex.UID;

    [Serializable]
    public class ReceivedDataEventArgs : EventArgs
    {
        public ReceivedDataEventArgs(DataPacket dataPacket)
        {
            DataPkt = dataPacket;
        }

        public ReceivedDataEventArgs(DataPacket dataPacket, DeviceUID originatorUID)
        {
            DataPkt = dataPacket;
            OriginatorUID = originatorUID;
        }

        public DataPacket DataPkt { get; private set; }

        public DeviceUID OriginatorUID { get; private set; }
    }
}
