/*
 * The planner used when every transceiver is an HPT (6G) unit and the HPT locked planner is set.
 * Such transceivers fix each transponder from its own reply, so no starting cycles are needed:
 * every due mobile and reference transponder is a target, locked or not, earliest due first, with
 * the one-VLCT-device-at-a-time gate and the channel rules of the locked planner.
 */
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Acoustics;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    public class HPTProgram : ProgrammerBase
    {
        public HPTProgram(AcousticCycle pAcousticCycle, ISystemInterface pISystem, Registers pRegisters, FilterStatus oFilterStatus)
            : base(pAcousticCycle, pISystem, pRegisters, oFilterStatus)
        {
        }

        protected override void FindTargets()
        {
            List<DeviceUID> lstDue = new List<DeviceUID>();
            foreach (DeviceUID oUID in m_ISystem.GetMobileAndRefTransponders(true))
            {
                if (m_pRegisters.GetNextInterrogateTime(oUID) > m_pAcousticCycle.CycleStartTime)
                {
                    continue;
                }
                if (m_ISystem.GetInterrogateChannel(oUID) is VLCTChannel &&
                    m_pRegisters.NextVlctInterrogateTime >= m_pAcousticCycle.CycleStartTime)
                {
                    continue;
                }
                lstDue.Add(oUID);
            }

            // OrderBy is a stable sort, so equal due times keep the job's order.
            m_pCycleNodes.Transponders = lstDue.OrderBy(o => m_pRegisters.GetNextInterrogateTime(o)).ToList();

            AddTargetsOnSameInterrogationChannel();
            if (m_ISystem.ForceSingleInterrogate)
            {
                ReduceToSingleInterrogationChannel();
            }
        }
    }
}
