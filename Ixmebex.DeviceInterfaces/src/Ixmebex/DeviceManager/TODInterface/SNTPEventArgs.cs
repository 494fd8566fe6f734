/*
 * A property update from a time server (SNTP) device: the local clock's offset from the server in
 * milliseconds and when the reply that gave it was received.
 */
using System;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.TODInterface
{
    [Serializable]
    public class SNTPEventArgs : DevicePropertyUpdateEventArgs
    {
        public SNTPEventArgs(DeviceUID updatedDeviceUID, double offsetInMs, DateTime timeOfReception)
            : base(updatedDeviceUID)
        {
            OffsetInMs = offsetInMs;
            TimeOfReception = timeOfReception;
        }

        public double OffsetInMs { get; private set; }

        public DateTime TimeOfReception { get; private set; }
    }
}
