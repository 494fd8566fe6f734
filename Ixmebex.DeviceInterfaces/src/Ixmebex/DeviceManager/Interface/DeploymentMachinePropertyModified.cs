/*
 * The markers DeploymentMachineProperties passes to SetModifiedProperties when its initialised
 * flag or its input or output word is written.
 */
using System;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class DeploymentMachinePropertyModified : DevicePropertyModified
    {
        protected DeploymentMachinePropertyModified(string propertyUid)
            : base(propertyUid)
        {
        }

        public static readonly DeploymentMachinePropertyModified Initialised = new DeploymentMachinePropertyModified("Initialised");
        public static readonly DeploymentMachinePropertyModified Inputs = new DeploymentMachinePropertyModified("Inputs");
        public static readonly DeploymentMachinePropertyModified Outputs = new DeploymentMachinePropertyModified("Outputs");
    }
}
