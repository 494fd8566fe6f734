/*
 * Builds one acoustic cycle plan as soon as a programmer is constructed. The constructor wires an
 * interrogator selector and a node list builder. CreateCycle then sets the start time and fills
 * m_pCycleNodes with the interrogator, the receivers and the due transponders. It prunes clashing
 * channels, chooses LBL or USBL per receiver, and has the node list builder and m_pAcousticCycle
 * turn the nodes into pulses. Only a valid cycle is sent to the devices, and only then are the
 * stored modes applied. After the interrogation, UpdateTargetsInterrogationTime writes next due
 * times into Registers, which later FindTargets calls compare against each new cycle start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.Scheduler;
using Ixmebex.UID;
using A;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// Base class for the programmers that build the plan for an acoustic cycle.
    /// </summary>
    public abstract class ProgrammerBase
    {
        /// <summary>
        /// No-reply limit used by ProgramMobileStarter with a strict less-than, so a mobile with a
        /// Registers no-reply count of 0 to 3 is preferred and one at 4 or more is passed over or
        /// reset.
        /// </summary>
        public const int m_nMaxNoReplyCount = 4;

        protected AcousticCycle m_pAcousticCycle;
        protected ISystemInterface m_ISystem;
        protected Registers m_pRegisters;
        protected InterrogatorSelector m_pFindInterrogator;
        protected NodeListBuilder m_pNodeListBuilder;
        /// <summary>
        /// Working set for one cycle (interrogator, receivers and target transponders), filled by
        /// the Find steps, pruned by the channel filters and handed to BuildNodeLists.
        /// </summary>
        protected CycleNodes m_pCycleNodes = new CycleNodes();
        protected FilterStatus m_pFilterStatus;
        protected DateTime m_oStartTime;
        /// <summary>
        /// Alarm UIDs held so that UpdateTransceiverAlarms clears each stored alarm once and then
        /// drops it.
        /// </summary>
        DataObjectUID m_oNoInterrogatorAlarmUID = null;
        DataObjectUID m_oNoReceiverAlarmUID = null;

        /// <summary>
        /// Constructor that loads the supplied dependencies
        /// </summary>
        /// <param name="pAcousticCycle"></param>
        /// <param name="pISystem"></param>
        /// <param name="pRegisters"></param>
        /// <param name="oFilterStatus"></param>
        protected ProgrammerBase(AcousticCycle pAcousticCycle, 
            ISystemInterface pISystem, 
            Registers pRegisters, 
            FilterStatus oFilterStatus)
        {
            // The same FilterStatus is shared with the node list builder below and decides which
            // transponders count as locked.
            m_pFilterStatus = oFilterStatus;

            // Assign the supplied links and dependencies
            m_pAcousticCycle = pAcousticCycle;
            m_ISystem = pISystem;
            m_pRegisters = pRegisters;

            m_pFindInterrogator = new InterrogatorSelector(m_ISystem, m_pRegisters);

            // Both helpers must exist before the cycle is built at the end of this constructor.
            // Because that build calls virtual steps, a derived override runs before the derived
            // constructor body and cannot rely on fields that body sets.
            m_pNodeListBuilder = new NodeListBuilder(m_ISystem, m_pFilterStatus);

            // Create the cycle
            CreateCycle();
        }

        /// <summary>
        /// Finds the interrogator
        /// </summary>
        protected virtual void FindInterrogator()
        {
            if (m_pFindInterrogator != null)
            {
                // The search result is stored even when null; UpdateTransceiverAlarms later treats
                // a null Interrogator as no interrogating transceiver.
                m_pCycleNodes.Interrogator = m_pFindInterrogator.Search();
            }
        }

        /// <summary>
        /// Finds any transceivers that are capable of receiving and that will be used in this cycle.
        /// </summary>
        protected void FindReceivingTcvrs()
        {
            //read all transceivers.
            m_pCycleNodes.Receivers.Clear();

            // Receivers was cleared above, so the set reflects only this call. Null entries are
            // skipped, and a transceiver is kept only when IsTcvrReceiver says it can receive.
            List<DeviceUID> lstTcvrsUID = m_ISystem.GetTransceivers(true);

            foreach (DeviceUID oTcvrUID in lstTcvrsUID)
            {
                if ( !(oTcvrUID == null) )
                {
                    if ( m_ISystem.IsTcvrReceiver( oTcvrUID ) )
                    {
                        //have found one, so add it to the set
                        m_pCycleNodes.Receivers.Add(oTcvrUID);
                    }
                }
            }
        }

        /// <summary>
        /// Called to find normal target transponders, i.e. all mobiles and ARB's
        /// </summary>
        protected virtual void FindTargets()
        {
            // The order of this list matters twice: it is the tie order for the sort below and the
            // order in which extra reference beacons are appended.
            List<DeviceUID> lstSortedTrans = m_ISystem.GetMobileAndRefTransponders(true);

            bool bNeedsRangeToRefBeacon = false;

            //create a temporary list of transponders
            List<DeviceUID> lstTrans = new List<DeviceUID>();

            foreach (DeviceUID oUID in lstSortedTrans)
            {
                // A transponder qualifies only when its filter is locked or it is a reference
                // beacon, so an unlocked mobile is never chosen by this method.
                if (m_pFilterStatus.IsFilterLocked(oUID) == false)
                {
                    //unlocked devices are only included if they are reference beacons
                    if( !m_ISystem.IsReferenceBeacon( oUID ) )
                    {
                        continue;
                    }
                }

                // If transponder is ready to be interrogated
                if (m_pRegisters.GetNextInterrogateTime(oUID) <= m_pAcousticCycle.CycleStartTime)
                {
                    //if transmitting on VLCT then make sure only one device is interrogated at a time
                    if (m_ISystem.GetInterrogateChannel(oUID) is VLCTChannel)
                    {
                        // While NextVlctInterrogateTime is at or after the cycle start, every VLCT
                        // device is skipped. Example: an interrogation at 10.000 s sets it to
                        // 11.000 s, so a cycle starting at 11.000 s skips the device and one
                        // starting at 11.001 s takes it.
                        if (m_pRegisters.NextVlctInterrogateTime >= m_pAcousticCycle.CycleStartTime)
                        {
                            continue;
                        }
                    }

                    lstTrans.Add(oUID);

                    // One due reference beacon is enough to pull in every reference beacon below,
                    // including those not yet due or held back by the VLCT gate.
                    if (m_ISystem.IsReferenceBeacon(oUID))
                    {
                        bNeedsRangeToRefBeacon = true;
                    }
                }
            }

            //if needs reference beacon, add all the reference beacons not already in the list
            if (bNeedsRangeToRefBeacon)
            {
                // Appended reference beacons follow list order here; the sort below then places
                // them by due time.
                foreach (DeviceUID oUID in lstSortedTrans)
                {
                    if (m_ISystem.IsReferenceBeacon(oUID) && !lstTrans.Contains(oUID))
                    {
                        lstTrans.Add(oUID);
                    }
                }
            }

            List<DeviceUID> lstGoodTrans = new List<DeviceUID>();

            //sort the devices by their next interrogate time
            for (int nTrans = 0; nTrans < lstTrans.Count; nTrans++)
            {
                // Insertion sort on GetNextInterrogateTime. The strict less-than inserts only
                // before a later entry, so equal times keep their input order. Example: due times
                // 5, 3, 5 become 3, then the first 5, then the second 5.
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

            // The earliest-due device is now first, and it is the one
            // ReduceToSingleInterrogationChannel and both channel filters in CreateCycle keep when
            // channels clash.
            m_pCycleNodes.Transponders = lstGoodTrans;

            //alter which devices will interrogate depending on selected channels used for each device
            AddTargetsOnSameInterrogationChannel();
            // Widening runs before the forced reduction, so devices it appends on other channels
            // are pruned too.
            if (m_ISystem.ForceSingleInterrogate)
            {
                ReduceToSingleInterrogationChannel();
            }
        }

        /// <summary>
        /// Adds any direct range pulses we think we can use to the plan.
        /// </summary>
        protected virtual void AddDirectRanges()
        {
            // CreateCycle calls this only after RunPulseOrganiser, so it works on the organised
            // plan.
            m_pNodeListBuilder.AddDirectRanges();
        }

        /// <summary>
        /// Stores for each receiving transceiver whether it will use LBL or USBL mode
        /// </summary>
        protected virtual void CalculateTcvrLBLModes()
        {
            // LBL is stored for a receiver only when the user wants it and ForceUSBLMode is false;
            // otherwise USBL is stored. This only records the choice; SelectTcvrLBLModes applies
            // it later, and only for a valid cycle.
            bool bForceUSBL = false;

            if (this.ForceUSBLMode())
            {
                bForceUSBL = true;
            }

            foreach (DeviceUID oUID in m_pCycleNodes.Receivers)
            {
                DeviceUID oTcvrUID = oUID;

                bool bAllowedWantsLBL = m_ISystem.GetUserWantingLBLMode( oTcvrUID );

                if ( !bForceUSBL && bAllowedWantsLBL )
                {
                    m_ISystem.StoreUsingLBLMode(oTcvrUID, true);
                }
                else
                {
                    m_ISystem.StoreUsingLBLMode(oTcvrUID, false);
                }
            }
        }

        /// <summary>
        /// Applies the modes stored by CalculateTcvrLBLModes to every receiver. CreateCycle calls
        /// this only once the cycle is valid, just before the pulses are sent.
        /// </summary>
        protected void SelectTcvrLBLModes()
        {
            foreach (DeviceUID oTcvrUID in m_pCycleNodes.Receivers)
            {
                m_ISystem.SetUsingLBLMode(oTcvrUID);
            }
        }

        protected virtual bool ForceUSBLMode()
        {
            bool bForceUSBL = false;

            // One or two targets force USBL. Zero targets does not force it here, since
            // CreateCycle stops before this point when there are none. Example: two reference
            // beacons force USBL; three with no mobile and no calibration leave the user's choice.
            if( m_pCycleNodes.TransponderCount < 3 && m_pCycleNodes.TransponderCount > 0)
            {
                //less than three and greater than zero targets
                bForceUSBL = true;
            }

            if (!bForceUSBL)
            {
                //reduce to USBL if one of our targets is a mobile
                foreach (DeviceUID oUID in m_pCycleNodes.Transponders)
                {
                    // A single mobile anywhere in the targets forces USBL. The loop carries on,
                    // but the result can no longer change.
                    if (m_ISystem.IsMobileTransponder( oUID ))
                    {
                        bForceUSBL = true;                       
                    }
                }
            }

            if (!bForceUSBL)
            {
                if (m_ISystem.IsArrayCalibrating())
                {
                    bForceUSBL = true;
                }
            }

            return bForceUSBL;
        }

        /// <summary>
        /// Updates the targets in the transponder list's interrogation times based on the specified last interrogation time.
        /// </summary>
        public void UpdateTargetsInterrogationTime(PCInstrumentTime oLastInterrogation)
        {
            // Due times are set only for the transponders m_pAcousticCycle reports as
            // interrogated, so this belongs after the cycle has run.
            List<DeviceUID> lstTargets = new List<DeviceUID>();

            // Gets the target transponders
            m_pAcousticCycle.GetInterrogatedTransponders(lstTargets);

            foreach (DeviceUID oUID in lstTargets)
            {
                DeviceUID oTransUID = oUID;

                // Calculate the next interrogate time
                PCInstrumentTime oNextInterrogateTime = oLastInterrogation + m_ISystem.GetTpdrsUpdateRate(oTransUID);

                // Store the next interrogate time
                m_pRegisters.SetNextInterrogateTime(oTransUID, oNextInterrogateTime);

                //if transmitting on VLCT then make sure only one device is interrogated at a time
                if( m_ISystem.GetInterrogateChannel(oTransUID) is VLCTChannel)
                {
                    // Any VLCT target moves the single shared VLCT gate to one second after this
                    // interrogation. This holds back all VLCT devices until then, not just this
                    // one.
                    m_pRegisters.NextVlctInterrogateTime = oLastInterrogation + TimeSpan.FromSeconds(1);
                }
            }
        }

        protected virtual void PrintPlannerTitle()
        {
        }

        protected virtual void SetCanPredictRange()
        {
            // Range prediction is on by default; the starter programmers turn it off.
            m_pNodeListBuilder.CanPredict = true;
        }

        /// <summary>
        /// Called before the cycle is created.  Returns whether to wait long enough for all existing acoustic pulses to clear.
        /// </summary>
        protected virtual bool DoWaitForAcousticsToClear()
        {
            return false;
        }

        /// <summary>
        /// Creates an acoustic cycle based on the specified cycle start time and the node selections made above.
        /// </summary>
        private void CreateCycle()
        {
            // Times only the AddTxRxPulsesToDevices call; the elapsed milliseconds are appended to
            // the timestamp that follows it.
            Stopwatch c = new Stopwatch();

            SetCanPredictRange();

            // The wait can sleep this thread for up to 14 s and comes before the start time is
            // taken. The 430 ms lead (300 + 130) is therefore measured from after any sleep. That
            // start time is what FindTargets compares due times against, so it has to be set
            // before the Find steps.
            if (DoWaitForAcousticsToClear())
            {
                WaitForAcousticsToClear();
            }

            // Clear any old pulses from the acoustic cycle
            m_pAcousticCycle.Reset();

            // Set the new acoustic cycle's start time to the current time plus a short delay plus the acoustic latency
            m_pAcousticCycle.CycleStartTime = SystemInterface.RoundToMillisecond(PCInstrumentTime.Now 
                + TimeSpan.FromMilliseconds(300) + TimeSpan.FromMilliseconds(130));

            // Find the interrogator
            FindInterrogator();

            // Find the receiving transceivers
            FindReceivingTcvrs();

            // Find the transponders that need to be interrogated
            FindTargets();

            //check at least one transponder, else we cannot continue
            if( m_pCycleNodes.Transponders.Count == 0)
            {
                // With no targets the method stops right after Reset. No alarm update, mode choice
                // or node building happens, and nothing is sent to the devices.
                return;
            }

            //remove transponders whose channels clash
            SortChannels_WayTwo();
            // Reply-channel duplicates are removed before interrogate-channel clashes. Both
            // filters keep the earliest entry in list order.
            SortChannels_WayOne();
            UpdateTransceiverAlarms();

            // This must follow the channel filters, because ForceUSBLMode counts and inspects the
            // targets that remain.
            CalculateTcvrLBLModes();

            // Builds node lists
            m_pNodeListBuilder.BuildNodeLists(m_pCycleNodes, m_pAcousticCycle);

            // Overrides any range predictions
            OverrideRangePredictions();

            //only write titles if cycle is valid
            if (m_pAcousticCycle.IsCycleValid())
            {
                // The title is printed only for a valid cycle.
                PrintPlannerTitle();
            }

            // Runs pulse organiser to obtain a cycle plan
            m_pAcousticCycle.RunPulseOrganiser();

            // Adds any direct range pulses we actually can use
            AddDirectRanges();

            // Adds the tranmitting and receiving pulses to the array and tcvrs
            if( m_pAcousticCycle.IsCycleValid() )
            {
                //print everything here
                m_pAcousticCycle.PrintDebug();

                //debug print end of cycle stage, before sending
                m_pAcousticCycle.TimerTimeStamp(AD.B(5227));


                m_ISystem.DebugWriteLine(m_pCycleNodes.GetTrace());


                // Each sent cycle takes the next number from a counter shared by all programmers.
                m_pAcousticCycle.ThreadNumber = CreateThreadNumber();
                SelectTcvrLBLModes();

                c.Reset(); c.Start();

                m_pAcousticCycle.AddTxRxPulsesToDevices();

                c.Stop();

                m_pAcousticCycle.TimerTimeStamp(AD.B(5262) + c.ElapsedMilliseconds.ToString());

                // The interrogator's use time is recorded only after the pulses have been handed
                // to the devices.
                m_pRegisters.SetDeviceInterrogationUseTick(m_pCycleNodes.Interrogator, PCInstrumentTime.Now);

                CheckSameReference();
            }
        }

        /// <summary>
        /// This forces targets that have the same interrogate channel as our main interrogator to join in the fun
        /// </summary>
        protected virtual void AddTargetsOnSameInterrogationChannel()
        {
            //read all mobile and reference transponders in
            List<DeviceUID> lstTrans = m_ISystem.GetMobileAndRefTransponders(true);

            // The bound is re-read on each pass, so devices appended below are visited as well.
            for( int i = 0; i < m_pCycleNodes.Transponders.Count; i++)
            {
                DeviceUID pDevice = m_pCycleNodes.Transponders[i];
                if( pDevice != null )
                {
                    IChannel pChannel = m_ISystem.GetInterrogateChannel(pDevice);
                    foreach ( DeviceUID pNextDevice in lstTrans)
                    {
                        IChannel pNextChannel = m_ISystem.GetInterrogateChannel(pNextDevice);
                        if (pNextChannel != null)
                        {
                            //Find matching interrogation channel
                            if ((Channel)pNextChannel == (Channel)pChannel)
                            {
                                // A same-channel device is added only if it is locked or a
                                // reference beacon, whether or not it is due. It goes to the end,
                                // outside the due-time order.
                                if( !(m_pFilterStatus.IsFilterLocked(pNextDevice) == true || m_ISystem.IsReferenceBeacon( pNextDevice ) == true))
                                {
                                    continue; //neither locked nor a reference beacon
                                }

                                bool bFound = false;
                                //check not in the list already
                                foreach (DeviceUID pDev2 in m_pCycleNodes.Transponders )
                                {
                                    // This check keeps each device in the target list at most
                                    // once.
                                    if (pDev2 == pNextDevice)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }

                                //insert into list
                                if(!bFound)
                                {
                                    m_pCycleNodes.Transponders.Add(pNextDevice);
                                }                                
                            }
                        }
                    }
                }
            }
        }

        protected void ReduceToSingleInterrogationChannel()
        {
            // The method acts only with two or more targets. The interrogate channel of the first,
            // earliest-due device is the one kept.
            IChannel pTarget = null;

            //use the interrogate channel of the device at the front of the list
            if (m_pCycleNodes.Transponders.Count > 1)
            {
                DeviceUID pDevice = m_pCycleNodes.Transponders[0];

                if (pDevice != null)
                {
                    pTarget = m_ISystem.GetInterrogateChannel(pDevice);
                }
            }

            if (pTarget != null)
            {
                //from the end of the list walk backwards to allow easy removal of items affected
                for (int i = m_pCycleNodes.Transponders.Count - 1; i >= 0; i--)
                {
                    // Walking backwards means RemoveAt only shifts entries already visited.
                    // Example: in A, B, C, removing B at index 1 still leaves A at index 0 to be
                    // checked.
                    DeviceUID pDevice = m_pCycleNodes.Transponders[i];

                    if (pDevice != null)
                    {

                        if ((Channel)m_ISystem.GetInterrogateChannel(pDevice) != (Channel)pTarget)
                        {
                            m_pCycleNodes.Transponders.RemoveAt(i);
                        }
                    }
                }
            }
        }

        static int m_nThreadID = 0;
        /// <summary>
        /// Returns 1 to 1023, then 0, then 1 again. Trace: 1023 + 1 = 1024, which is above 1023, so
        /// the counter becomes 0. The counter is static, so it continues across programmer
        /// instances.
        /// </summary>
        private static int CreateThreadNumber()
        {
            m_nThreadID += 1;
            if (m_nThreadID > 1023) 
            {
                m_nThreadID = 0;
            }

            return m_nThreadID;
        }

        private void WaitForAcousticsToClear()
        {
            // MinValue means no interrogation has been recorded, so there is nothing to wait for.
            PCInstrumentTime LastInterrogationTime = m_pRegisters.GetLastInterrogationTime();
            if (LastInterrogationTime != PCInstrumentTime.MinValue)
            {
                // Example: a maximum range of 1000 m gives 1000 × 2 × 1000 / 1485 ≈ 1347 ms, plus
                // 875 ms, so the wait ends about 2.22 s after the last interrogation.
                TimeSpan pTimeBeforeData = LastInterrogationTime + TimeSpan.FromMilliseconds(m_ISystem.GetMaxRange_m() * 2 * 1000.0 / 1485.0) + TimeSpan.FromMilliseconds(875) - PCInstrumentTime.Now;
                if (pTimeBeforeData.TotalMilliseconds > 1)
                {
                    // A remaining time of 1 ms or less is not slept. A remaining time of 14 s or
                    // more is not waited at all, and the cycle goes ahead at once.
                    if (pTimeBeforeData.TotalMilliseconds < 14000)
                    {
                        Thread.Sleep(pTimeBeforeData);
                    }
                }
            }
        }

        private List<PCInstrumentTime> m_lstResponseTimes = new List<PCInstrumentTime>();

        private void ResponseSpacing()
        {
            if (m_pCycleNodes.Transponders.Count > 0)
            {
                m_lstResponseTimes.Add(PCInstrumentTime.Now);
            }
        }

        private void PrintResponseSpacing()
        {
            String oDebug = "";
            PCInstrumentTime oLast = PCInstrumentTime.MinValue;
            foreach (PCInstrumentTime oTime in m_lstResponseTimes)
            {
                if (oLast != PCInstrumentTime.MinValue)
                {
                    TimeSpan oDiff = oTime - oLast;
                    oDebug += oDiff.TotalSeconds.ToString(AD.B(5331)) + AD.B(624);
                }
                oLast = oTime;
            }
            if (oDebug != "")
            {
                Console.WriteLine(AD.B(5336) + oDebug);
            }
        }

        protected virtual void OverrideRangePredictions()
        {
        }

        private void CheckSameReference()
        {
        }

        private void UpdateTransceiverAlarms()
        {
            DataObjectUID oInterrogatorAlarmUID = m_oNoInterrogatorAlarmUID;
            DataObjectUID oReceiverAlarmUID = m_oNoReceiverAlarmUID;

            if (m_pCycleNodes.Interrogator == null)
            {
                if (oInterrogatorAlarmUID == null && m_ISystem.ComponentUID != null)
                {
                    List<string> lstParams = new List<string>();
                    PhysicalObjectUID oComponentUID = new PhysicalObjectUID(m_ISystem.ComponentUID.Value);
                }
            }
            else if (oInterrogatorAlarmUID != null)
            {
                // Once an interrogator is found again, the stored alarm is cleared and its UID
                // dropped so it is cleared only once.
                m_ISystem.ClearAlarm(oInterrogatorAlarmUID, null, eSchedulerAlarms.NO_INTERROGATING_TCVR);
                m_oNoInterrogatorAlarmUID = null;
            }

            if (m_pCycleNodes.ReceiverCount == 0)
            {
                if (oReceiverAlarmUID == null && m_ISystem.ComponentUID != null)
                {
                    List<string> lstParams = new List<string>();
                    PhysicalObjectUID oComponentUID = new PhysicalObjectUID(m_ISystem.ComponentUID.Value);
                }
            }
            else if (oReceiverAlarmUID != null)
            {
                // The same once-only clearing applies to the receiver alarm when at least one
                // receiver is present.
                m_ISystem.ClearAlarm(oReceiverAlarmUID, null, eSchedulerAlarms.NO_RECEIVING_TCVR);
                m_oNoReceiverAlarmUID = null;
            }
        }

        private void SortChannels_WayOne()
        {
            //Way 1, removes transponders whose SST or OBC interrogate channel differs from the first one found

            List<DeviceUID> lstTrans = m_pCycleNodes.Transponders;
            // Only SST and OBC interrogate channels are compared, and other channel types are left
            // alone. The first such device fixes the ChannelEnumerate, and later ones with a
            // different value are removed. Example: SST 3, OBC 5, SST 3 loses the OBC 5 device.
            List<DeviceUID> lstTransToRemove = new List<DeviceUID>();

            //set an invalid ChannelEnumerate to show it is not set yet
            Ixmebex.Acoustics.Interfaces.ChannelEnumerate nSetChannelEnumerate = (Ixmebex.Acoustics.Interfaces.ChannelEnumerate)(-1);

            //for all beacons
            for (int nTrans = 0; nTrans < lstTrans.Count; nTrans++)
            {
                DeviceUID oUID = lstTrans[nTrans];

                IChannel oInterrogateChannel = m_ISystem.GetInterrogateChannel(oUID);

                if (oInterrogateChannel is SSTInterrogateChannel || oInterrogateChannel is OBCInterrogateChannel)
                {
                    if( (int)nSetChannelEnumerate == -1 )
                    {
                        //got channel for first device
                        nSetChannelEnumerate = oInterrogateChannel.ChannelEnum;
                        continue;
                    }//else different to first - not a matching one
                    else if (oInterrogateChannel.ChannelEnum != nSetChannelEnumerate )
                    {
                        //it is the wrong channel just remove it
                        lstTransToRemove.Add(oUID);
                    }
                }
            }

            //need to build list of stuff to remove first
            foreach ( DeviceUID oUID in lstTransToRemove )
            {
                // Removal comes after the scan because removing inside the index loop would skip
                // the entry after each removal. lstTrans is the same list object as
                // m_pCycleNodes.Transponders, so this edits the cycle's targets directly.
                //actually remove
                bool bRemoved = lstTrans.Remove(oUID);
            }
        }

        private void SortChannels_WayTwo()
        {
            List<DeviceUID> lstTrans = m_pCycleNodes.Transponders;
            List<DeviceUID> lstTransToRemove = new List<DeviceUID>();

            //Way 2, removes transponders whose reply channel is already used by another transponder

            HashSet<Ixmebex.Acoustics.Interfaces.ChannelEnumerate> oSeen = new HashSet<Ixmebex.Acoustics.Interfaces.ChannelEnumerate>();
            // Reply channels are tracked in two sets, one for the 16k band and one for all other
            // bands, so a ChannelEnumerate clashes only within its own group. Example: two devices
            // on the same value, one 16k and one not, both stay; two 16k devices on it lose the
            // later one.
            HashSet<Ixmebex.Acoustics.Interfaces.ChannelEnumerate> oSeen_2 = new HashSet<Ixmebex.Acoustics.Interfaces.ChannelEnumerate>();

            //for all beacons
            for (int nTrans = 0; nTrans < lstTrans.Count; nTrans++)
            {
                DeviceUID oUID = lstTrans[nTrans];

                //read the reply channel
                IChannel oReplyChannel = m_ISystem.GetReplyChannel(oUID);

                // A device with no reply channel is never removed by this filter.
                if (oReplyChannel != null)
                {
                    Ixmebex.Acoustics.Interfaces.ChannelEnumerate nChannelEnumerate = oReplyChannel.ChannelEnum;

                    if (oReplyChannel.Band != Ixmebex.Acoustics.Interfaces.Frequency_Band.LMF)
                    {
                        if (oSeen.Contains(nChannelEnumerate))
                        {
                            //reply channel already in use
                            lstTransToRemove.Add(oUID);
                        }
                        else
                        {
                            oSeen.Add(nChannelEnumerate);
                        }
                    }
                    else
                    {
                        if (oSeen_2.Contains(nChannelEnumerate))
                        {
                            //reply channel already in use
                            lstTransToRemove.Add(oUID);
                        }
                        else
                        {
                            oSeen_2.Add(nChannelEnumerate);
                        }
                    }
                }
            }

            //need to build list of stuff to remove first
            foreach (DeviceUID oUID2 in lstTransToRemove)
            {
                // This edits m_pCycleNodes.Transponders in place, leaving the first device on each
                // reply channel.
                //actually remove
                bool bRemoved = lstTrans.Remove(oUID2);
            }
        }
    }
}
