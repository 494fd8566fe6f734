/*
 * Names a transceiver with a built-in gyro, which does not broadcast the usual property update
 * when its settings change.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class GyroTransceiverDeviceUID : TransceiverDeviceUID
    {
    }
}
