/*
 * Says that the device with this UID has finished its initialisation sequence.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class InitialisationCompleteEventArgs : EventArgs
    {
        public InitialisationCompleteEventArgs(DeviceUID uid)
        {
            UID = uid;
        }

        public DeviceUID UID { get; private set; }
    }
}
