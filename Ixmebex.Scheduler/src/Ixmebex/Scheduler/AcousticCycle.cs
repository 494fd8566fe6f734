/*
 * Runs one acoustic ranging cycle through the RangingState values, from Available back to
 * Available. Node lists are added under the node lock and turned into transmit and receive pulses
 * for each instrument, one instrument per device. Those pulses are programmed onto the
 * transceivers, and transceivers left without pulses of a kind are programmed as null. Once the
 * timeline accepts the cycle, every instrument is started and its timing is aligned to the
 * transmitter. Returned ranges complete matching node lists, and Complete turns the unmatched ones
 * into no-reply counts in the shared registers, which drive warnings, offline switching and
 * alarms. AddTxRxPulsesToDevices must run before StartRangingCycle, because it fills the
 * instrument list that StartRangingCycle starts and locks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Time;

namespace Ixmebex.Scheduler
{
    public class AcousticCycle
    {
        /// <summary>
        /// Planned is set only by SetStatusPlanned, Programmed only by AddTxRxPulsesToDevices and
        /// Active only by StartRangingCycle. Every failure path, Complete and Reset return the
        /// cycle to Available.
        /// </summary>
        public enum RangingState
        {
            Available,
            Planned,
            Programmed,
            Active
        }

        private ISystemInterface m_ISystem = null;
        private AcousticTimeline m_AcousticTimeline = null;
        /// <summary>
        /// Guards State: the getter takes the read side and SetStatusPlanned takes the write side
        /// around the private setter.
        /// </summary>
        private LevelledReaderWriterLockSlim m_RangeLock = new LevelledReaderWriterLockSlim(10.0, "RangeLock");
        /// <summary>
        /// Guards m_NodeList; most readers copy the list under the read side and work on the copy,
        /// so the lock is not held while node lists or devices are called.
        /// </summary>
        private LevelledReaderWriterLockSlim m_NodeLock = new LevelledReaderWriterLockSlim(1.0, "NodeLock");
        private RangingState m_State;
        /// <summary>
        /// Holds the node lists added for this cycle; null entries can be added, and most loops
        /// skip them.
        /// </summary>
        private List<NodeList> m_NodeList = new List<NodeList>();
        private DataObjectUID m_CycleUID;
        private PCInstrumentTime m_CycleStartTime = PCInstrumentTime.MinValue;
        private PCInstrumentTime m_CycleAbortTime = PCInstrumentTime.MinValue;
        private int m_EventNumber;
        private int m_CycleNumber;
        /// <summary>
        /// Rebuilt by AddTxRxPulsesToDevices through FindInstrument, and read later by
        /// StartRangingCycle and RecalculateCycleAbortTime, so it reflects the last programming
        /// pass.
        /// </summary>
        private List<AcousticInstrument> m_InstrumentList = new List<AcousticInstrument>();
        /// <summary>
        /// Supplied by the caller and never replaced here, so the no-reply counts and travel times
        /// kept in it are not cleared by Reset.
        /// </summary>
        private Registers m_Registers;
        private Stopwatch m_ElapsedTimer = new Stopwatch();
        /// <summary>
        /// Set during StartRangingCycle when an instrument that did nothing reported a late start;
        /// StartedLate exposes it.
        /// </summary>
        private bool m_bStartedLate;

        /// <summary>
        /// Calls Reset, so a new cycle starts Available with an empty node list and a fresh UID.
        /// </summary>
        public AcousticCycle(ISystemInterface pISystem, AcousticTimeline pAcousticTimeline, int nEventNumber, Registers pRegisters)
        {
            m_ISystem = pISystem;
            m_AcousticTimeline = pAcousticTimeline;
            m_EventNumber = nEventNumber;
            m_Registers = pRegisters;

            Reset();
        }

        /// <summary>
        /// Reads go through the range lock; the private setter takes no lock of its own.
        /// </summary>
        public RangingState State
        {
            get 
            {
                RangingState state;
                using (m_RangeLock.EnterRead())
                {
                    state = m_State;
                }
                return state;
            }
            private set 
            {
                m_State = value;
            }
        }
        
        public PCInstrumentTime CycleStartTime
        {
            get
            {
                return m_CycleStartTime;
            }
            // The shift is taken from the old start before the field is overwritten, so every node
            // list moves by the same amount; for example, moving the start from 10:00:00.000 to
            // 10:00:00.250 shifts each node list by +250 ms.
            set
            {
                TimeSpan ShiftTime = value - m_CycleStartTime;

                List<NodeList> nodeList = new List<NodeList>();
                using (m_NodeLock.EnterRead())
                {
                    nodeList.AddRange(m_NodeList);
                }

                foreach (NodeList nl in nodeList)
                {
                    nl.ShiftNodeList(ShiftTime);
                }

                m_CycleStartTime = value;
            }
        }

        public PCInstrumentTime CycleAbortTime
        {
            get 
            { 
                return m_CycleAbortTime; 
            }
        }

        public DataObjectUID CycleUID
        {
            set
            {
                m_CycleUID = value;
            }
            get
            {
                return m_CycleUID;
            }
        }

        public int ThreadNumber
        {
            set
            {
                m_CycleNumber = value;
            }
        }

        public int EventNumber
        {
            get
            {
                return m_EventNumber;
            }
        }

        /// <summary>
        /// Waits for the transmit window if time is synchronised, locks the device manager for the
        /// cycle's instruments, then hands the node list copy to the timeline. Only if the timeline
        /// accepts the cycle are the instruments started and timing corrected. The state ends
        /// Active only when at least one instrument did something; otherwise, including when
        /// locking or timeline acceptance fails, it ends Available.
        /// </summary>
        public void StartRangingCycle()
        {
            // This function is called when plan / program actions have been performed
            Stopwatch timer = new Stopwatch();
            timer.Reset();
            timer.Start();
            m_bStartedLate = false;
                
            try
            {
                // One converter snapshot is shared by the window wait, the timeline and every
                // instrument, so they all convert times the same way.
                ITimeConverter converter = m_ISystem.TimeProvider.GetTimeConverterSnapshot();

                // Without synchronised time the wait is skipped and the cycle proceeds straight to
                // locking.
                if (m_ISystem.IsTimeSynchronised)
                {
                    m_AcousticTimeline.WaitForNextTxWindow(converter);
                }

                //here we need to hold up the next planning  - lock for set up completion.
                if (m_ISystem.LockDeviceManager(true, m_InstrumentList))
                {
                    List<NodeList> nodeList = new List<NodeList>();
                    using (m_NodeLock.EnterRead())
                    {
                        nodeList.AddRange(m_NodeList);
                    }

                    // check to see if the acoustic timeline has added the cycle
                    if (m_AcousticTimeline.AddAcousticCycle(this, nodeList, m_CycleUID, converter))
                    {
                        //here we need to execute the after wait actions - point the transducers etc...
                        List<AcousticInstrumentCycle> lstExecutors = new
                        List<AcousticInstrumentCycle>();
                        foreach (AcousticInstrument instrument in
                        m_InstrumentList)
                        {
                            // Every instrument starts from the same cycle start time, event number
                            // and cycle number.
                            AcousticInstrumentCycle cycler = new
                            AcousticInstrumentCycle(m_ISystem, instrument,
                            m_CycleStartTime, m_EventNumber, m_CycleNumber,
                            (int)m_AcousticTimeline.TotalTxDelay.TotalMilliseconds);
                            lstExecutors.Add(cycler);
                            cycler.StartRanging(converter);
                        }

                        // cycle the tranceivers...
                        DeviceUID uTransmitter = GetTransmitTransciever();

                        // T 19 - 6/6/12 Look at each transceiver. If we have not corrected it and we have pulses in it then correct the timing.
                        bool bCorrectTime = false;

                        // check the results
                        foreach (AcousticInstrumentCycle cycler in
                        lstExecutors)
                        {
                            // Only instruments that did something mark the cycle for time
                            // correction. The transmitting transceiver's timer start becomes the
                            // cycle start, and through the setter every node list is shifted to
                            // match.
                            if (cycler.m_bDoneSomething)
                            {
                                bCorrectTime = true;
                                if (cycler.m_Instrument.InstrumentUID == uTransmitter)
                                {
                                    CycleStartTime =
                                    cycler.m_TimerStartTime;
                                }
                            }
                            else if (cycler.m_bStartedLate)
                            {
                                m_bStartedLate = true;
                            }
                        }

                        // Each instrument's correction is the cycle start minus its own timer
                        // start, and this also covers instruments that did nothing. For example, a
                        // cycle start of 12:00:00.100 and an instrument timer of 12:00:00.080 give
                        // +20 ms, while the transmitter itself gets 0.
                        if (bCorrectTime)
                        {
                            foreach (AcousticInstrumentCycle cycler in
                            lstExecutors)
                            {
                                cycler.m_Instrument.TTCorrection = CycleStartTime -
                                cycler.m_TimerStartTime;
                                m_ISystem.DebugWriteLine("Instrument " +
                                cycler.m_Instrument.InstrumentUID + " Time Correction " +
                                cycler.m_Instrument.TTCorrection.TotalMilliseconds.ToString());
                            }
                        }

                        // The abort time is recalculated only here, after the start time may have
                        // been moved to the transmitter's timer start.
                        if (bCorrectTime)
                        {
                            State = RangingState.Active;
                            RecalculateCycleAbortTime();
                        }
                        else
                        {
                            State = RangingState.Available;
                        }
                    }

                    else
                    {
                        State = RangingState.Available;
                    }
                }
                else
                {
                    State = RangingState.Available;
                }
            }
            finally
            {
                // Runs whether locking succeeded, failed or an exception escaped, so the device
                // manager is always asked to release these instruments.
                m_ISystem.LockDeviceManager(false, m_InstrumentList);
            }

            timer.Stop();
            // Logs how long the start took together with the cycle start converted to common time
            // of day.
            TimerTimeStamp("Start Ranging Cycle Took " +
            timer.ElapsedMilliseconds.ToString() + " " +
            m_ISystem.TimeProvider.ConvertToCommonTime(m_CycleStartTime).TimeOfDay.ToString());
        }

        public bool StartedLate
        {
            get
            {
                return m_bStartedLate;
            }
        }

        /// <summary>
        /// The abort time is the cycle start plus the latest receive window stop offset, taken in
        /// milliseconds across all instruments' receive pulses, plus 5 s. For example, a latest
        /// stop of 3200 gives start + 8.2 s. With no receive pulses, or only non-positive stops,
        /// the result is start + 5 s.
        /// </summary>
        private void RecalculateCycleAbortTime()
        {
            // this should be called after the cycle has been restarted in case the cycle start time has shifted
            double cycleEndOffset = 0;
            foreach (AcousticInstrument instrument in m_InstrumentList)
            {
                foreach (IReceivePulse rxPulse in
                instrument.RXPulseList)
                {
                    if (rxPulse.AcousticWindowStopTime >
                    cycleEndOffset)
                    {
                        cycleEndOffset =
                        rxPulse.AcousticWindowStopTime;
                    }
                }
            }
            // Add 5 seconds on  so we don't abort the cycle before everything has been worked out.
            m_CycleAbortTime = CycleStartTime +
            TimeSpan.FromMilliseconds(cycleEndOffset) +
            TimeSpan.FromSeconds(5);

        }

        /// <summary>
        /// Clears only the node list, state and UID; the instrument list and the registers are left
        /// as they are.
        /// </summary>
        public void Reset()
        {
            using (m_NodeLock.EnterWrite(33000))
            {
                m_NodeList.Clear();
            }

            State = RangingState.Available;
            m_CycleUID = new DataObjectUID();
        }

        /// <summary>
        /// True once any node list has been added, null entries included.
        /// </summary>
        public bool IsCycleValid()
        {
            bool bValid = false;
            if ((m_NodeList != null))
            {
                if (m_NodeList.Count > 0)
                {
                    bValid = true;
                }
            }
            return bValid;
        }

        public void SetStatusPlanned()
        {
            using (m_RangeLock.EnterWrite(33000))
            {
                State = RangingState.Planned;
            }
        }

        /// <summary>
        /// Rebuilds the per-instrument pulses and programs each instrument's transceiver. Every
        /// transceiver lacking receive pulses is then programmed as a null receiver, and every one
        /// lacking transmit pulses as a null transmitter. The null programmers take part in the
        /// result check too. The state becomes Programmed only when no programmer failed and at
        /// least one did something; a single failure leaves it Available.
        /// </summary>
        public void AddTxRxPulsesToDevices()
        {
            bool bProgrammingFailure = false;
            bool bDoneSomething = false;

            // Cleared first so instruments from an earlier cycle are not programmed again.
            m_InstrumentList.Clear();
            // sets the transmit and recieve pulse on devices in a method that all device types extend
            if ((m_NodeList != null))
            {
                OrganiseTxRxPulses();
                
                List<TransceiverProgrammer> lstExecutors = new List<TransceiverProgrammer>();

                foreach (AcousticInstrument instrument in m_InstrumentList)
                {
                    TransceiverProgrammer programmer = new TransceiverProgrammer(m_ISystem, instrument,
                        instrument.InstrumentUID, m_EventNumber, m_CycleNumber, ProgrammerStatus.ProgramTransceiver);
                    lstExecutors.Add(programmer);
                    programmer.ProgramTransceiver();
                }

                // These run after OrganiseTxRxPulses because they decide what is null by
                // inspecting the pulse lists it filled.
                AddNullTransceivers(lstExecutors);
                AddNullTransmitters(lstExecutors);

                // check the results
                foreach (TransceiverProgrammer programmer in lstExecutors)
                {
                    if (programmer.m_bDoneSomething)
                    {
                        bDoneSomething = true;
                    }
                    if (programmer.m_bProgrammingFailure)
                    {
                        bProgrammingFailure = true;
                    }
                }


            }

            if ((!(bProgrammingFailure) & bDoneSomething))
            {
                State = RangingState.Programmed;
            }
            else
            {
                State = RangingState.Available;
            }
        }

        /// <summary>
        /// Matches transceivers to instruments by UID value and programs a null receiver only where
        /// no instrument has receive pulses. For example, with transceivers A and B where only A
        /// has receive pulses, B alone gets a null receiver.
        /// </summary>
        private void AddNullTransceivers(List<TransceiverProgrammer> lstExecutors)
        {
            // add a null transceiver instrument for those transceivers interrogated as a transmitter
            foreach (DeviceUID transceiver in m_ISystem.GetTransceivers(true))
            {
                if (transceiver != null)
                {
                    bool bNull = true;
                    foreach (AcousticInstrument instrument in
                    m_InstrumentList)
                    {
                        if ((instrument.InstrumentUID != null))
                        {
                            if ((transceiver != null))
                            {
                                if (instrument.InstrumentUID.Value ==
                                transceiver.Value)
                                {
                                    if ((instrument.RXPulseList.Count > 0))
                                    {
                                        bNull = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (bNull)
                    {
                        TransceiverProgrammer executor = new
                        TransceiverProgrammer(m_ISystem, null, transceiver,
                        m_EventNumber, m_CycleNumber, ProgrammerStatus.NullReciever);
                        lstExecutors.Add(executor);
                        executor.NullReceiver();
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AddNullTransceivers, but tests transmit pulses and programs a null transmitter.
        /// </summary>
        private void AddNullTransmitters(List<TransceiverProgrammer> lstExecutors)
        {
            List<DeviceUID> transceiverDeviceList =
            m_ISystem.GetTransceivers(true);

            // add a null transmitter instrument for those transceivers not interrogated as a transmitter
            foreach (DeviceUID transceiver in transceiverDeviceList)
            {
                if (transceiver != null)
                {
                    bool bNull = true;

                    foreach (AcousticInstrument instrument in
                    m_InstrumentList)
                    {
                        if ((instrument.InstrumentUID != null))
                        {
                            if ((transceiver != null))
                            {
                                if (instrument.InstrumentUID.Value ==
                                transceiver.Value)
                                {
                                    if ((instrument.TXPulseList.Count > 0))
                                    {
                                        bNull = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (bNull)
                    {
                        TransceiverProgrammer executor = new
                        TransceiverProgrammer(m_ISystem, null, transceiver,
                        m_EventNumber, m_CycleNumber, ProgrammerStatus.NullTransmitter);
                        lstExecutors.Add(executor);
                        executor.NullTransmitter();
                    }
                }
            }
        } 

        /// <summary>
        /// A null collection is treated as the end of the replies and completes the cycle at once;
        /// an empty collection completes nothing. Each range observation is offered to the node
        /// lists in order and stops at the first that accepts it, so one observation completes at
        /// most one node list. Items that are not range observations are skipped.
        /// </summary>
        public void PassRangingReply(IReadOnlyCollection<IDataItem> Ranges)
        {
            if (Ranges == null)
            {
                m_ISystem.DebugWriteLine("Scheduler.PassRangingReply Empty collection passed in");
                Complete();
                return;
            }

            List<NodeList> nodeList = new List<NodeList>();
            using (m_NodeLock.EnterRead())
            {
                nodeList.AddRange(m_NodeList);
            }
            
            // loop around the observations
            foreach (IDataItem dataObs in Ranges)
            {
                if (dataObs == null)
                {
                    continue;
                }

                IRangeObs opRange = dataObs as IRangeObs;
                if (opRange == null)
                {
                    continue;
                }

                // give it try to the pulse list
                foreach(var nl in nodeList)
                {
                    if (nl == null)
                    {
                        continue;
                    }
                    if (nl.CompleteObservation(opRange, m_Registers))
                    {
                        // break out of this loop
                        break;
                    }
                }
            }

        }

        //Called after all the expected ranging replies are recieved, or the timeout expires
        public void Complete()
        {
            // Do some final calculations

            // check that the replies all acknowledge the packets sent
            CorrectForTurnMins();
            // Must follow CorrectForTurnMins, because the offline decision reads the total
            // no-reply counts that step has just raised or reset.
            UpdateTransponderStatus();

            //set the status flag
            State = RangingState.Available;

            // write some debug text
            m_ISystem.DebugWriteLine("Cycle Completed " + this.
            EventNumber.ToString() + " " +
            m_ISystem.TimeProvider.GetApproximateCommonTime().TimeOfDay.ToString());
            m_ISystem.DebugWriteLine("Completed Event Number " +
            EventNumber.ToString() + ".");
        }

        /// <summary>
        /// Restarts the elapsed timer from zero; GetTimerElapsedTime measures from this call.
        /// </summary>
        public void TimerReset()
        {
            m_ElapsedTimer.Reset();
            m_ElapsedTimer.Start();
        }

        public void TimerTimeStamp(String sText)
        {
        }

        /// <summary>
        /// Reports whole milliseconds only; the result is zero if TimerReset has never been called.
        /// </summary>
        public TimeSpan GetTimerElapsedTime()
        {
            return TimeSpan.FromMilliseconds(m_ElapsedTimer.ElapsedMilliseconds);
        }

        /// <summary>
        /// Returns the latest close time reported by any node list, or PCInstrumentTime.MinValue
        /// when there are no non-null node lists.
        /// </summary>
        public PCInstrumentTime GetLastReceiveWindowCloseTime()
        {
            //  go through all of the predicted tranmitter/receiver pairs and work out the time at which the pulse will have gone through all of the receive windows expected for it.

            PCInstrumentTime lastSlotClose = PCInstrumentTime.MinValue;

            List<NodeList> nodeList = new List<NodeList>();
            using (m_NodeLock.EnterRead())
            {
                nodeList.AddRange(m_NodeList);
            }
            
            foreach (NodeList node in nodeList)
            {
                if (node == null)
                {
                    continue;
                }

                PCInstrumentTime time = node.GetLastReceiveWindowCloseTime();

                if (time > lastSlotClose)
                {
                    lastSlotClose = time;
                }
            }
            return lastSlotClose;
        }

        /// <summary>
        /// Returns the instrument for the device, creating and listing one on first sight, so
        /// several node lists that share a device feed one instrument. A null UID returns null and
        /// creates nothing.
        /// </summary>
        private AcousticInstrument FindInstrument(DeviceUID uDevice)
        {
            AcousticInstrument instrument = null;
            if ((uDevice != null))
            {
                // Have we already seen a pulse for the transmitter?
                foreach (AcousticInstrument n in m_InstrumentList)
                {
                    if ((n.InstrumentUID == uDevice))
                    {
                        instrument = n;
                    }
                }

                // create a new instrument if not
                if (instrument == null)
                {
                    instrument = new AcousticInstrument(uDevice);
                    m_InstrumentList.Add(instrument);
                }
            }
            return instrument;
        }

        /// <summary>
        /// Returns the transmitter of the first node list that has one, or null when none does;
        /// with null, no instrument matches in StartRangingCycle and the cycle start is not moved.
        /// </summary>
        private DeviceUID GetTransmitTransciever()
        {
            DeviceUID uDCTx = null;

            List<NodeList> nodeList = new List<NodeList>();
            using (m_NodeLock.EnterRead())
            {
                nodeList.AddRange(m_NodeList);
            }

            foreach (NodeList nl in nodeList)
            {
                if (nl == null)
                {
                    continue;
                }
                if ((nl.TxNodeUID != null))
                {
                    uDCTx = nl.TxNodeUID;
                    break;
                }
            }
            return uDCTx;
        }

        /// <summary>
        /// For each node list, its transmit pulses go to the transmitting device's instrument and
        /// its receive pulses to the receiving device's instrument, with times relative to the
        /// current cycle start. The scratch lists are cleared before each use so pulses from one
        /// node list are not added to the next.
        /// </summary>
        private void OrganiseTxRxPulses()
        {
            List<ITransmitPulse> txPulseList = new List<ITransmitPulse>();
            List<IReceivePulse> rxPulseList = new List<IReceivePulse>();
            List<NodeList> nodeList = new List<NodeList>();
            using (m_NodeLock.EnterRead())
            {
                nodeList.AddRange(m_NodeList);
            }

            foreach (NodeList nl in nodeList)
            {
                if (nl == null)
                {
                    continue;
                }
                txPulseList.Clear();
                DeviceUID uTx = nl.GetDMTransmitPulses(txPulseList, CycleStartTime);
                AcousticInstrument instrument = FindInstrument(uTx);
                if (instrument != null)
                {
                    instrument.AddTxPulses(txPulseList);
                }
                rxPulseList.Clear();
                DeviceUID uRx = nl.GetDMReceivePulses( rxPulseList, CycleStartTime);
                instrument = FindInstrument(uRx);
                if ((instrument != null))
                {
                    instrument.AddRxPulses(rxPulseList);
                }
            }
        }

        /// <summary>
        /// First finds the earliest transmit pulse start, using MinValue to mean none found yet,
        /// then has each node list print relative to it.
        /// </summary>
        public void PrintDebug()
        {
            if ((m_NodeList != null))
            {
                PCInstrumentTime firstEmit = PCInstrumentTime.MinValue;

                List<NodeList> nodeList = new List<NodeList>();
                using (m_NodeLock.EnterRead())
                {
                    nodeList.AddRange(m_NodeList);
                }

                foreach (NodeList nl in nodeList)
                {
                    if (nl == null)
                    {
                        continue;
                    }
                    PCInstrumentTime start = nl.GetTransmitPulse().Start;
                    if (firstEmit == PCInstrumentTime.MinValue || start < firstEmit)
                    {
                        firstEmit = start;
                    }
                }

                using (m_NodeLock.EnterRead())
                {
                    foreach (NodeList nl in m_NodeList)
                    {
                        if (nl == null)
                        {
                            continue;
                        }
                        nl.PrintDebug(firstEmit);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the write side so copies made by readers never see a half-added list; null is
        /// accepted.
        /// </summary>
        public void AddNodeList(NodeList pNodeList)
        {
            using (m_NodeLock.EnterWrite(33000))
            {
                m_NodeList.Add(pNodeList);
            }
        }

        public void RunPulseOrganiser()
        {
            Stopwatch timer = new Stopwatch();
            timer.Reset();
            timer.Start();
            // The live list and its lock are passed together, so the organiser works on m_NodeList
            // itself rather than on a copy.
            PulseOrganiser.RunPulseOrganiser(m_NodeList, CycleStartTime, m_NodeLock, m_ISystem);
            timer.Stop();
            if (m_NodeList.Count > 0)
            {
                // Timing is logged only when there are node lists.
                TimerTimeStamp(" Pulse Organiser Took " + timer.ElapsedMilliseconds.ToString());
            }
        }

        /// <summary>
        /// Sums the receive pulse counts of node lists whose receiver is the given device.
        /// bAllPredicted turns false if any matching list reports an unpredicted count and stays
        /// true when none match. For example, matches with 2 and 3 pulses, one of them unpredicted,
        /// return 5 and false.
        /// </summary>
        public int CountRxPulses(DeviceUID oRxDeviceUID, out bool bAllPredicted)
        {
            int nCount = 0;
            bAllPredicted = true;

            List<NodeList> nodeList = new List<NodeList>();
            using (m_NodeLock.EnterRead())
            {
                nodeList.AddRange(m_NodeList);
            }

            foreach (NodeList nl in nodeList)
            {
                if (nl == null)
                {
                    continue;
                }
                if ((nl.RxNodeUID == oRxDeviceUID))
                {
                    bool predicted = false;
                    nCount += nl.GetReceivePulseCount(out predicted);
                    if (!(predicted))
                    {
                        bAllPredicted = false;
                    }
                }
            }
            return nCount;
        }

        /// <summary>
        /// Skipped entirely when there are no reference transponders, or when exactly one mobile or
        /// reference transponder exists. Otherwise, each device whose total no-reply count has
        /// reached a positive threshold is handled in one of two ways. A vehicle transponder takes
        /// its vehicle offline only when every transponder on that vehicle has reached the
        /// threshold. A mobile transponder goes offline by itself. Other devices are left online.
        /// For example, with a threshold of 3, a mobile transponder with a count of 3 is switched
        /// off and a warning alarm is raised.
        /// </summary>
        private void UpdateTransponderStatus()
        {
            // this routine registers the timeouts of a mobile transponder and raises alarms.
            int noReplylimit = m_ISystem.NoReplyOfflineThreshold;

            // ignore any attempt to recalculate(although there may be no filters with a reference transponder in most cases)
            List<DeviceUID> refTransponders = m_ISystem.GetReferenceTransponders(true);
            if (refTransponders.Count == 0)
            {
                return;
            }
            // ignore any attempt to recalculate (although there may be no filters with one tranponder in most cases)
            List<DeviceUID> deviceList = m_ISystem.GetMobileAndRefTransponders(true);
            if (deviceList.Count == 1)
            {
                return;
            }

            foreach (DeviceUID uDev in deviceList)
            {
                if (uDev == null)
                {
                    continue;
                }

                // A threshold of zero or less switches offline handling off, whatever the counts.
                if ((m_Registers.GetTotalNoReplyCount(uDev) >= noReplylimit) && (noReplylimit > 0))
                {
                    if (m_ISystem.IsVehicleTransponder(uDev) || m_ISystem.IsMobileTransponder(uDev))
                    {
                        string devName = m_ISystem.GetDeviceName(uDev);
                        List<string> alarmArgList = new List<string>();

                        if (m_ISystem.IsVehicleTransponder(uDev))
                        {
                            ReferenceFrameUID vehicleUID = m_ISystem.GetParentVehicleUID(uDev);
                            string offlineDevice;
                            // offlineDevice receives the comma-joined names of the vehicle's
                            // transponders, which become the alarm arguments.
                            if (CheckVehicleOffline(vehicleUID, out offlineDevice))
                            {
                                m_ISystem.TurnVehicleBeaconOffline(uDev);
                                string vehicleName = m_ISystem.GetVehicleName(vehicleUID);
                                alarmArgList.Add(vehicleName); //offline vehicle,Name
                                alarmArgList.Add(offlineDevice); //offline vehicle,transponder Name
                                alarmArgList.Add(offlineDevice); //offline vehicle,transponder Name
                                alarmArgList.Add(vehicleName);
                                DataObjectUID alarmUID = m_ISystem.RaiseAlarm(
                                    vehicleUID,
                                    null,
                                    null,
                                    AlarmModel.eSeverity.Warning,
                                    eSchedulerAlarms.VEHICLE_TAKEN_OFFLINE,
                                    alarmArgList);
                                // Each alarm UID is recorded in the registers against the vehicle
                                // or transponder it was raised for.
                                m_Registers.AddVehicleOfflineAlarm(vehicleUID, alarmUID);

                            }
                        }
                        else
                        {
                            m_ISystem.TurnBeaconOffline(uDev);
                            alarmArgList.Add(devName); //offline transponder name
                            alarmArgList.Add(devName);
                            DataObjectUID alarmUID = m_ISystem.RaiseAlarm(
                                uDev,
                                null,
                                null,
                                AlarmModel.eSeverity.Warning,
                                eSchedulerAlarms.BEACON_TAKEN_OFFLINE,
                                alarmArgList);
                            m_Registers.AddTransponderOfflineAlarm(uDev, alarmUID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method determines if a vehicle is offline, i.e. if all of the transponders associated with
        /// the vehicle have a no-reply count greater than the no-reply limit
        /// </summary>
        private bool CheckVehicleOffline(ReferenceFrameUID vehicleUID, out string offlineTransponder)
        {
            bool isOffline = true;
            string devString = string.Empty;

            // With no system interface, or a vehicle with no transponders, the method reports
            // offline with an empty name list. Names are collected only up to the first
            // transponder still under the limit, so the list is complete only when the result is
            // true.
            if (m_ISystem != null)
            {
                List<DeviceUID> tptdrList = m_ISystem.GetAllTranspondersOnVehicle(vehicleUID);
                int noReplylimit = m_ISystem.NoReplyOfflineThreshold;
                foreach (DeviceUID tDUID in tptdrList)
                {
                    if ((m_Registers.GetTotalNoReplyCount(tDUID) < noReplylimit) && (noReplylimit > 0))
                    {
                        isOffline = false;
                        break;
                    }
                    string devName = m_ISystem.GetDeviceName(tDUID);
                    if (devString.Length == 0)
                        devString += devName;
                    else
                        devString += ", " + devName;
                }
            }
            offlineTransponder = devString;
            return isOffline;
        }

        /// <summary>
        /// For each node list without a valid measurement, the responder's per-cycle and total
        /// no-reply counts are raised by one. This needs both transmitter and receiver UIDs, a
        /// responder that is not a transceiver, and, when transmitter and receiver differ, a node
        /// count of exactly 2. A valid measurement resets both counts to zero. When the total
        /// reaches exactly 5 or 10, a no-reply warning event is raised unless the responder is
        /// covert. For example, a total going from 4 to 5 raises an event with the arguments "5"
        /// and the device name.
        /// </summary>
        private void CorrectForTurnMins()
        {
            List<NodeList> nodeList = new List<NodeList>();
            using (m_NodeLock.EnterRead())
            {
                nodeList.AddRange(m_NodeList);
            }
            foreach (NodeList nl in nodeList)
            {
                if (nl == null)
                {
                    continue;
                }
                //write the transponder count information
                NodeList node = nl;
                if (!(node.MeasurementValid()))
                {
                    if (node.TxNodeUID != null)
                    {
                        if (node.RxNodeUID != null)
                        {
                            if (node.TxNodeUID.Value != node.RxNodeUID.Value)
                            {
                                if (node.NodeCount != 2)
                                {
                                    continue;
                                }
                            }
                            DeviceUID responder = node.ReplySourceNodeUID;
                            if ((responder != null) )
                            {
                                if ( m_ISystem.IsTransceiver(responder) == false )
                                {
                                    int count = m_Registers.GetNoReplyCount(node.ReplySourceNodeUID);
                                    count++;
                                    m_Registers.SetNoReplyCount(node.ReplySourceNodeUID, count);

                                    count = m_Registers.GetTotalNoReplyCount(node.ReplySourceNodeUID);
                                    count++;
                                    m_Registers.SetTotalNoReplyCount(node.ReplySourceNodeUID, count);


                                    //now create the alarm
                                    if ((count == 5) || (count == 10))
                                    {
                                        //following up from an issue when a transponder is offline during the xcheck window
                                        if (m_ISystem.GetCovertMode(responder))
                                        {
                                            //don't warn that it didn't reply because its covert!
                                            continue;
                                        }
                                        List<string> NoReplyArgs = new List<string>();
                                        string repCount = count.ToString();
                                        NoReplyArgs.Add(repCount);
                                        string deviceName = m_ISystem.GetDeviceName(responder);
                                        NoReplyArgs.Add(deviceName);
                                        m_ISystem.RaiseEvent(responder, null, null, SysIntEventsEnum.eNoReplyWarning, NoReplyArgs);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    m_Registers.SetNoReplyCount(node.ReplySourceNodeUID, 0);
                    m_Registers.SetTotalNoReplyCount(node.ReplySourceNodeUID, 0);
                }
            }
        }

        /// <summary>
        /// Replaces each node list's range prediction with the travel time stored in the registers
        /// for its reply source, where TimeSpan.MinValue means no time is stored. Node lists that
        /// have a time are still overridden when others do not, and the result is false if any
        /// lacked one. An empty list returns true.
        /// </summary>
        public bool OverrideRangePredictions()
        {
            //WHEN CALIBRATING WE NEED TO OVERRIDE THE MEASUREMENT PREDICTIONS BASED ON THE LAST POSITION SOLUTION
            bool bPredictionFound = true;

            List<NodeList> nodeList = new List<NodeList>();
            using (m_NodeLock.EnterRead())
            {
                nodeList.AddRange(m_NodeList);
            }
            foreach (NodeList nl in nodeList)
            {
                if (nl == null)
                {
                    continue;
                }
                NodeList node = nl;
                DeviceUID responder = node.ReplySourceNodeUID;
                TimeSpan oTime = m_Registers.GetTravelTime(responder);
                if ((oTime != TimeSpan.MinValue))
                {
                    node.OverrideRangePrediction(oTime);
                }
                else
                {
                    bPredictionFound = false;
                }
            }
            return bPredictionFound;
        }

        /// <summary>
        /// Appends rather than replaces, so the caller's list keeps its earlier entries and can
        /// gain duplicates or null reply sources.
        /// </summary>
        public void GetInterrogatedTransponders(List<DeviceUID> pTpdrs)
        {
            if ((m_NodeList != null))
            {
                using (m_NodeLock.EnterRead())
                {
                    foreach (NodeList nl in m_NodeList)
                    {
                        if (nl != null)
                        {
                            pTpdrs.Add(nl.ReplySourceNodeUID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the interrogation channel of the first node list whose transmitter UID value
        /// matches, or null when none matches; the read lock is held for the whole scan.
        /// </summary>
        public IChannel GetFirstTxPulse(DeviceUID oTxTcvr)
        {
            IChannel oCh = null;
            if ((m_NodeList != null))
            {
                using (m_NodeLock.EnterRead())
                {
                    foreach (NodeList nl in m_NodeList)
                    {
                        if (nl != null)
                        {
                            if ((nl.TxNodeUID.Value == (oTxTcvr.Value)))
                            {
                                oCh = nl.InterrogateChannel;
                                break;
                            }
                        }
                    }
                }
            } 
            return oCh;
        }

    }
}
