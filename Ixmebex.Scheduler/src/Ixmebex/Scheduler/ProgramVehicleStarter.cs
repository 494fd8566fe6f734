/*
 * Plans a cycle that interrogates only reference transponders, ordered by next interrogate time,
 * while a vehicle is unlocked. Unlike the base, targets need not be locked or due; only VLCT
 * devices still inside the VLCT gate are dropped. USBL is forced, range prediction is off and
 * direct ranges are skipped, and the base waits for earlier pulses to clear first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;

using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// Class supplies the programmer the should be run when in "starting mode".  
    /// That is to say, a vehicle isn't locked.
    /// </summary>
    public class ProgramVehicleStarter : ProgrammerBase
    {
        private ReferenceFrameUID m_oVehicleUID;

        public ProgramVehicleStarter(AcousticCycle pAcousticCycle,
                                             ISystemInterface pISystem,
                                             Registers pRegisters,
                                             FilterStatus oFilterStatus,
                                             ReferenceFrameUID oVehicleUID)
            : base(pAcousticCycle, pISystem, pRegisters, oFilterStatus)
        {
            // Assigned only after the base constructor has already built the cycle, so the
            // overrides called during that build run without it.
            m_oVehicleUID = oVehicleUID;
        }

        protected override void PrintPlannerTitle()
        {
        }

        protected override void AddDirectRanges()
        {
        }

        /// <summary>
        /// Called to find the reference transponders to interrogate
        /// </summary>
        protected override void FindTargets()
        {

            List<DeviceUID> lstSortedTrans = new List<DeviceUID>();

            //get just reference transponders
            lstSortedTrans = m_ISystem.GetReferenceTransponders(true);

            //get VLCT devices that are not ready yet and remove them from the list
            {
                // Blocked VLCT devices are collected first and removed afterwards with RemoveAll,
                // so the list is not changed while it is being enumerated.
                List<DeviceUID> lst = new List<DeviceUID>();
                foreach (DeviceUID oUID in lstSortedTrans)
                {
                    if (m_ISystem.GetInterrogateChannel(oUID) is VLCTChannel)
                    {
                        if (m_pRegisters.NextVlctInterrogateTime >= m_pAcousticCycle.CycleStartTime)
                        {
                            lst.Add(oUID);
                        }
                    }
                }

                // Remove the elements that match the predicate.
                int nFindIndex = lstSortedTrans.RemoveAll(z => lst.Contains(z));
            }



            //create a temporary list of transponders
            List<DeviceUID> lstTrans = new List<DeviceUID>();

            // lstTrans now refers to the same list object as lstSortedTrans.
            lstTrans = lstSortedTrans;

            List<DeviceUID> lstGoodTrans = new List<DeviceUID>();

            //sort the devices by their next interrogate time
            for (int nTrans = 0; nTrans < lstTrans.Count; nTrans++)
            {
                // Same stable insertion sort as the base: the strict less-than keeps equal due
                // times in input order.
                bool bAddedAt = false;
                int nIndex = 0;

                //find position in the current "good" list
                while (nIndex < lstGoodTrans.Count)
                {
                    if (m_pRegisters.GetNextInterrogateTime(lstTrans[nTrans]) < m_pRegisters.GetNextInterrogateTime(lstGoodTrans[nIndex]))
                    {
                        //insert it in
                        lstGoodTrans.Insert(nIndex, lstTrans[nTrans]);
                        bAddedAt = true;
                        break;
                    }

                    nIndex++;
                }

                if (!bAddedAt)
                {
                    //add it to the end of the list if not done so already...
                    lstGoodTrans.Add(lstTrans[nTrans]);
                }
            }

            // No same-channel widening or single-channel reduction happens here, but CreateCycle's
            // channel filters still run on this list.
            m_pCycleNodes.Transponders = lstGoodTrans;
        }

        protected override bool ForceUSBLMode()
        {
            return true;
        }

        protected override void SetCanPredictRange()
        {
            m_pNodeListBuilder.CanPredict = false;
        }

        protected override bool DoWaitForAcousticsToClear()
        {
            return true;
        }
    }
}
