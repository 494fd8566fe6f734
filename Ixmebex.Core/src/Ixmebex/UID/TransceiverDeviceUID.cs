/*
 * Names a USBL transceiver device and its reference frame. Model-specific transceiver UIDs derive
 * from it.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class TransceiverDeviceUID : AcousticDeviceUID
    {
        public static string Name => "USBL";

        public TransceiverDeviceUID()
        {
        }

        public TransceiverDeviceUID(long nValue) : base(nValue)
        {
        }

        public TransceiverDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
