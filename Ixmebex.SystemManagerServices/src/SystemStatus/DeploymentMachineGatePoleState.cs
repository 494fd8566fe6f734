/*
 * The gate and pole state of a deployment machine as the status output reports it (its STAT
 * field): undefined until the inputs are read, then pole down, gate open or gate closed.
 */
namespace SystemStatus
{
    internal enum DeploymentMachineGatePoleState : short
    {
        DeploymentMachineStateUndefined = 0,
        DeploymentMachinePoleDown = 1,
        DeploymentMachineGateOpen = 2,
        DeploymentMachineGateClosed = 3
    }
}
