/*
 * Test of the dual-redundancy roles as the manager and the state machine name them: the
 * manager starts the machine in Uninitialised, and reads the machine's master and slave states as
 * LocalMaster and RemoteMaster (Become master is offered only in RemoteMaster).
 */
using Ixmebex.SystemManager;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class DualRedundantStateTests
    {
        [TestMethod]
        public void DualRedundancy_MachineStartedByTheManagerTakesTheRolesTheManagerReads()
        {
            // A peer that reports itself master makes this system slave; alone, it becomes master.
            Assert.AreEqual(DualRedundantState.RemoteMaster, DualRedundantStateMachineUtils.DetermineNextState(DualRedundantState.Uninitialised,
                SystemHealthCheckState.OK, 0, 1, DualRedundantState.LocalMaster, SystemHealthCheckState.OK, 0, 2, true, true, JobState.Loaded));
            Assert.AreEqual(DualRedundantState.LocalMaster, DualRedundantStateMachineUtils.DetermineNextState(DualRedundantState.Uninitialised,
                SystemHealthCheckState.OK, 0, 1, DualRedundantState.eDRState_Unknown, SystemHealthCheckState.Unknown, 0, 0, true, true, JobState.Loaded));
        }
    }
}
