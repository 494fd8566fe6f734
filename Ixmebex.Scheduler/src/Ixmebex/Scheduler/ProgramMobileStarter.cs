/*
 * Plans a starting cycle around a single unlocked mobile transponder. It resets exhausted no-reply
 * counts, picks one due mobile, and forces USBL, turns off range prediction and waits for earlier
 * pulses to clear. The base class then builds the cycle around that one target.
 */
using System.Collections.Generic;
using A;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    public class ProgramMobileStarter : ProgrammerBase
    {
        public ProgramMobileStarter(AcousticCycle pAcousticCycle,
            ISystemInterface pISystem,
            Registers pRegisters,
            FilterStatus oFilterStatus)
            : base(pAcousticCycle, pISystem, pRegisters, oFilterStatus)
        {
        }

        protected override void PrintPlannerTitle()
        {
        }

        protected override void SetCanPredictRange()
        {
            m_pNodeListBuilder.CanPredict = false;
        }

        protected override bool DoWaitForAcousticsToClear()
        {
            return true;
        }

        protected override void FindTargets()
        {
            // The reset runs first, so the preference below normally finds a mobile under the
            // limit.
            ResetMobileNoReplyCounts();

            List<DeviceUID> lstMobiles = m_ISystem.GetMobileTransponders(true, true);

            List<DeviceUID> lstGoodMobiles = new List<DeviceUID>();

            foreach (DeviceUID oUID in lstMobiles)
            {
                // Unlike the base, only unlocked mobiles qualify here, with the same due-time and
                // VLCT gates.
                if (m_pFilterStatus.IsFilterLocked(oUID) == false)
                {
                    // If transponder is ready to be interrogated
                    if (m_pRegisters.GetNextInterrogateTime(oUID) <= m_pAcousticCycle.CycleStartTime)
                    {
                        //if transmitting on VLCT then make sure only one device is interrogated at a time
                        if (m_ISystem.GetInterrogateChannel(oUID) is VLCTChannel)
                        {
                            if (m_pRegisters.NextVlctInterrogateTime >= m_pAcousticCycle.CycleStartTime)
                            {
                                continue;
                            }
                        }
                        lstGoodMobiles.Add(oUID);
                    }
                }
            }

            //prefer mobiles that have not exceeded the no reply count
            List<DeviceUID> lstMobilesToUse = new List<DeviceUID>();

            foreach (DeviceUID oUID in lstGoodMobiles)
            {
                if (oUID != null)
                {
                    if (m_pRegisters.GetNoReplyCount(oUID) < m_nMaxNoReplyCount)
                    {
                        lstMobilesToUse.Add(oUID);
                    }
                }
            }

            // If every due mobile is at the no-reply limit, they are used anyway so a due mobile
            // can still be interrogated.
            if (lstMobilesToUse.Count == 0)
            {
                lstMobilesToUse = lstGoodMobiles;
            }

            if (lstMobilesToUse.Count > 0)
            {
                // Exactly one target is kept: the first in GetMobileTransponders order, not the
                // earliest due. No same-channel widening is applied. When nothing is due,
                // Transponders is left untouched.
                m_pCycleNodes.Transponders.Clear();
                m_pCycleNodes.Transponders.Add(lstMobilesToUse[0]);
            }
        }

        private void ResetMobileNoReplyCounts()
        {
            List<DeviceUID> lstMobiles = m_ISystem.GetMobileTransponders(true, true);

            // Starts true, so a list with no unlocked mobiles also counts as exhausted; the reset
            // loop then changes nothing.
            bool bAllBeaconsExhausted = true;

            foreach( DeviceUID oUID in lstMobiles )
            {
                if (m_pFilterStatus.IsFilterLocked(oUID) == false)
                {
                    if (m_pRegisters.GetNoReplyCount(oUID) < m_nMaxNoReplyCount)
                    {
                        bAllBeaconsExhausted = false;
                        break;
                    }
                }
            }

            // Example: two unlocked mobiles at counts 4 and 5 both reach m_nMaxNoReplyCount and go
            // back to 0; at counts 4 and 2 nothing changes. Locked mobiles are never reset.
            if (bAllBeaconsExhausted)
            {
                foreach (DeviceUID oUID in lstMobiles)
                {
                    if (m_pFilterStatus.IsFilterLocked(oUID) == false)
                    {
                        m_pRegisters.SetNoReplyCount(oUID, 0);
                    }
                }
            }
        }

        protected override bool ForceUSBLMode()
        {
            return true;
        }
    }
}
