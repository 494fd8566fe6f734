/*
 * The outcome of a request a device carried out for a remote user (release, status read, settings
 * set, ...): the device's UID and properties copy as for any property update, plus which request
 * it was and whether it succeeded. The status reply may overrule the result afterwards.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class RemoteRequestEventArgs : DevicePropertyUpdateEventArgs
    {
        public RemoteRequestEventArgs(DeviceUID updatedDeviceUID, DeviceProperties updatedDeviceProperties, RemoteRequestType requestType, bool result)
            : base(updatedDeviceUID, updatedDeviceProperties)
        {
            RequestType = requestType;
            Result = result;
        }

        public RemoteRequestType RequestType { get; private set; }

        public bool Result { get; set; }
    }
}
