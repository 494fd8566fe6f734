/*
 * Says that properties of one navigation controller changed: which controller and which fields.
 */
namespace Ixmebex.Communication
{
    using System;
    using Ixmebex.UID;

    public class NavControllerPropertyUpdateEventArgs : EventArgs
    {
        public NavControllerPropertyUpdateEventArgs(DeviceUID updatedDeviceUID, NavControllerPropertyField modifiedField)
        {
            UpdatedDeviceUID = updatedDeviceUID;
            ModifiedField = modifiedField;
        }

        public DeviceUID UpdatedDeviceUID { get; private set; }

        public NavControllerPropertyField ModifiedField { get; private set; }
    }
}
