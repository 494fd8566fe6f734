/*
 * Chooses which programmer builds each cycle and owns the FilterStatus shared with every
 * programmer it creates. A programmer builds its cycle inside its constructor, so the cycle's
 * validity can be checked right after construction, and that result drives the bMobileStarting
 * flag. The class also reports the earliest due interrogation and whether pinging the stack is
 * allowed.
 */
using Ixmebex.Helpers;
using Ixmebex.Scheduler;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using A;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// Selects the programmer used to build each acoustic cycle.
    /// </summary>
    public class ProgramSelector
    {
        /// <summary>
        /// Alternates starting and locked cycles while mobiles are unlocked. It is set after a
        /// valid starting cycle and cleared after a valid locked one.
        /// </summary>
        bool bMobileStarting = false;
        
        ISystemInterface m_ISystem;
        Registers m_pRegisters;
        FilterStatus m_pFilterStatus;
        /// <summary>
        /// When false, RC and QC are never constructed.
        /// </summary>
        bool m_bAllowFastStart = true;

        /// <summary>
        /// Constuctor.  Loads planner dependencies.
        /// </summary>
        /// <param name="pISystem"></param>
        /// <param name="pRegisters"></param>
        public ProgramSelector(ISystemInterface pISystem, Registers pRegisters)    
        {
            m_ISystem            = pISystem;
            m_pRegisters         = pRegisters;
            // One FilterStatus is created here and passed to every programmer; FilterUpdate
            // refreshes it between cycles.
            m_pFilterStatus      = new FilterStatus(pISystem, pRegisters);
        }

        /// <summary>
        /// allows the fast start programmer to be used if currently selected and the known locations fit the determine tests
        /// </summary>
        public bool AllowFastStart
        {
            get
            {
                return m_bAllowFastStart;
            }
            set
            {
                m_bAllowFastStart = value;
            }
        }

        public void FilterUpdate()
        {
            m_pFilterStatus.Update();
        }

        /// <summary>
        /// Selects a programmer to build the next cycle.
        /// </summary>
        /// <returns></returns>
        public ProgrammerBase BuildAcousticCycle(AcousticCycle pAcousticCycle)
        {
            ProgrammerBase oProgrammer = null;

            // Precedence: the HPT flag first, then an unlocked vehicle, then any unlocked mobile,
            // and otherwise the locked programmer.
            ReferenceFrameUID oVehicleUID = m_pFilterStatus.GetUnLockedVehicleUID();
            
            if (m_ISystem.bHPTLockedPlanner)
            {
                oProgrammer = new HPTProgram(pAcousticCycle, m_ISystem, m_pRegisters, m_pFilterStatus);
            }
            else if (oVehicleUID != null && oVehicleUID != null)
            {
                // RC is chosen only when RC.I returns true and fast start is allowed; every other
                // case here uses ProgramVehicleStarter.
                if (RC.AreDevicesLocked(m_ISystem, m_pFilterStatus, m_pRegisters))
                {
                    if (AllowFastStart)
                    {
                        oProgrammer = new RC(pAcousticCycle, m_ISystem, m_pRegisters, m_pFilterStatus, oVehicleUID);
                    }
                    else
                    {
                        oProgrammer = new ProgramVehicleStarter(pAcousticCycle, m_ISystem, m_pRegisters, m_pFilterStatus, oVehicleUID);
                    }
                }
                else
                {
                    oProgrammer = new ProgramVehicleStarter(pAcousticCycle, m_ISystem, m_pRegisters, m_pFilterStatus, oVehicleUID);
                }
            }
            else if (!m_pFilterStatus.GetAllMobilesLocked())
            {
                if (!bMobileStarting)
                {
                    // QC.I is evaluated first, even when fast start is off.
                    if (QC.AreDevicesLocked(m_ISystem, m_pFilterStatus) && AllowFastStart)
                    {
                        oProgrammer = new QC(pAcousticCycle, m_ISystem, m_pRegisters, m_pFilterStatus);
                    }
                    else
                    {
                        oProgrammer = new ProgramMobileStarter(pAcousticCycle, m_ISystem, m_pRegisters, m_pFilterStatus);
                    }

                    // The flag is set only when the starting cycle came out valid, so an invalid
                    // one is tried again as a starting cycle next time.
                    if (pAcousticCycle.IsCycleValid())
                    {
                        bMobileStarting = true;
                    }
                }
                else
                {
                    oProgrammer = new ProgramLocked(pAcousticCycle, m_ISystem, m_pRegisters, m_pFilterStatus);

                    //change from starting to locked state when cycle was valid
                    if (pAcousticCycle.IsCycleValid())
                    {
                        bMobileStarting = false;
                    }


                    // With no reference beacons and no locked mobile, the flag is cleared even
                    // after an invalid locked cycle, so the next call returns to starting.
                    if (GetReferenceBeaconCount() == 0)
                    {
                        if (m_pFilterStatus.LockedMobileCount == 0)
                        {
                            bMobileStarting = false;
                        }
                    }
                }
            }
            else
            {
                oProgrammer = new ProgramLocked(pAcousticCycle, m_ISystem, m_pRegisters, m_pFilterStatus);
            }

            return oProgrammer;
        }

        public PCInstrumentTime GetTimeOfNextInterrogation()
        {
            // The result is capped at 10 s from now. Example: transponders due at now + 3 s and
            // now + 12 s give now + 3 s, and an overdue one gives its past time. Every transponder
            // in the list is checked, locked or not.
            PCInstrumentTime pTimeOfNextInterrogation = PCInstrumentTime.Now + TimeSpan.FromSeconds(10);

            // Only need to check reference beacons and whichever transponders are actually locked
            List<DeviceUID> lstTransponders = m_ISystem.GetMobileAndRefTransponders(true);

            //get the last interrogation time
            foreach (DeviceUID oTransUID in lstTransponders)
            {
                PCInstrumentTime NextInterrogateTime = m_pRegisters.GetNextInterrogateTime( oTransUID );

                //If we need to update it before the next interrogation then update the next interrogation time
                if (NextInterrogateTime < pTimeOfNextInterrogation)
                {
                    pTimeOfNextInterrogation = NextInterrogateTime;
                }
            }

            return pTimeOfNextInterrogation;
        }

        int GetReferenceBeaconCount()
        {
            // See if we need to perform reference beacon ranging - get reference beacon count
            return m_ISystem.GetReferenceTransponders(true).Count;
        }

        /// <summary>
        /// Checks to see if our circumstances are suitable for pinging the stack to check on our connection to it.  This can only happen
        /// when pinging the stack is allowed, all mobiles are locked and no vehicle is unlocked
        /// </summary>
        /// <returns></returns>
        public bool CanPingStack()
        {
            if (!m_ISystem.CanPingStack)
            {
                return false;
            }

            bool bCanPingStack = false;

            // Pinging is allowed only when the system permits it, every mobile is locked and no
            // vehicle is unlocked.
            if (m_pFilterStatus.GetAllMobilesLocked() == true)
            {
                if (m_pFilterStatus.GetUnLockedVehicleUID() == null)
                {
                    bCanPingStack = true;
                }
            }

            return bCanPingStack;
        }
    }
}
