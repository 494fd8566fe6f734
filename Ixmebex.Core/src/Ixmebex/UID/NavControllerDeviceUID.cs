/*
 * Names the navigation controller, the unit that hosts the system's navigation sensor ports.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class NavControllerDeviceUID : DeviceUID
    {
        public static string Name => "NavController";
    }
}
