/*
 * Lets callers push a list of changed-property event args through DeviceManagerCore's child
 * property update handler, with a null sender.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager;

namespace Ixmebex.DeviceInterfaces
{
    public static class DeviceManagerExtensions
    {
        public static void PublishChangedProperties(this DeviceManagerCore deviceManager,
            List<EventArgs> changedProperties)
        {
            deviceManager.ChildDevicePropertyUpdateHandler(null, changedProperties);
        }
    }
}
