/*
 * Names a deployment machine device, paired with a GPS position device.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class DeploymentMachineDeviceUID : DeviceUID
    {
        public static string Name => "DeploymentMachine";

        public DeploymentMachineDeviceUID()
        {
        }

        public DeploymentMachineDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
