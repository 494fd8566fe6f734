/*
 * Schedules one positioning cycle's acoustic interrogations. Node lists are filtered by reply
 * source, grouped by transmit channel into PulseCycle objects, and given start times that keep
 * transmit pulses and expected replies apart. Those times are then written back to the pulses as
 * absolute start times. RunPulseOrganiser is the single entry point and always runs the steps in
 * this order: filter, group (which also reports beacons whose replies arrive too close together),
 * place or fit each cycle, shift all starts to a common origin, then apply the transmit gate. A
 * cycle that cannot be placed is removed from the caller's node lists and flagged as discarded,
 * and every later step skips it. When all node lists are predicted, start times are fitted inside
 * allowed intervals held by RxPulsesInWindow, which begin unbounded and only ever have forbidden
 * ranges cut out of them.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.Scheduler.PulseWindows;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Linq;



namespace Ixmebex.Scheduler
{
    /// <summary>
    /// The Pulse Organiser class.
    /// This class takes ordered lists of pulses(one list per lodge), which may be clashing. It then runs algorithms on
    /// these clashing pulses, leaving the Transmit and Receive signals for each pulse clash free.
    /// All times in this class are relative to this cycle's start time - i.e. they are all equal to the command passed 
    /// to the decoder to start tx this cycle. 
    /// This class reorganises the nodelists to be clash free unless there is some reason why they need to clash.
    /// Ie. import nodelists where clashes are possible but not probable.
    /// After this class has run on a list of nodelists, the list will be clash free, and the nodelists will have the
    /// correct start times for transmit and receive signals.
    /// </summary>
    public static class PulseOrganiser
    {
        /// <summary>
        /// Shared by every helper in this class and replaced on each RunPulseOrganiser call, so the
        /// helpers rely on that call having set it first; they are only invoked from inside it.
        /// </summary>
        private static ISystemInterface ISystem;

        /// <summary>
        /// Returns a list of all the USBL transceiver UIDs involved in a nodelist.
        /// </summary>
        /// <param name="NodeLists"></param>
        /// <returns>A list of all the USBL transceiver UIDs involved in a nodelist.</returns>
        static List<DeviceUID> GetUSBLUIDs(List<NodeList> NodeLists, LevelledReaderWriterLockSlim NodeListsLock)
        {
            // Works on a copy of NodeLists taken under the read lock, so the lock is held for the
            // copy only and not during the ISystem calls. Each USBL-transceiver receiving node
            // appears once, in order of first appearance; an empty list is returned when none
            // qualify.
            List<DeviceUID> USBLUIDs = new List<DeviceUID>();

            List<NodeList> lstNodeLists = new List<NodeList>();
            using (NodeListsLock.EnterRead())
            {
                lstNodeLists.AddRange(NodeLists);
            }

            foreach (NodeList nl in lstNodeLists)
            {
                if (ISystem.IsUSBLTransceiver(nl.RxNodeUID))
                {
                    if (!USBLUIDs.Contains(nl.RxNodeUID))
                    {
                        USBLUIDs.Add(nl.RxNodeUID);
                    }
                }
            }
            return USBLUIDs;
        }

        /// <summary>
        /// Returns whether all node lists are predicted. If this is the case, we need a special algorithm to rate all the possible combinations of
        /// predicted TTs and see which is best, so that we don't just get a list of all predications that have the same predicted TT.
        /// </summary>
        /// <param name="NodeLists"></param>
        /// <returns></returns>
        static bool IsAllNodeListsPredicted(List<NodeList> NodeLists, LevelledReaderWriterLockSlim NodeListsLock)
        {
            // Starts false so that a null or empty collection counts as not all predicted; it
            // becomes true only when at least one node list exists and the scan finds none with
            // Predicted false.
            bool AllNodeListsPredicted = false;

            if (NodeLists != null)
            {
                if (NodeLists.Count > 0)
                {
                    AllNodeListsPredicted = true;

                    using (NodeListsLock.EnterRead())
                    {
                        foreach (NodeList NL in NodeLists)
                        {
                            if (!NL.Predicted)
                            {
                                AllNodeListsPredicted = false;
                                // One non-predicted node list settles the answer, so the scan
                                // stops.
                                break;
                            }
                        }
                    }
                }
            }

            return AllNodeListsPredicted;
        }

        /// <summary>
        /// Examines a list of NodeLists, computing TxPulse and RxPulse times as necessary to produce clash free lists.
        /// NB, the list of Nodelists on return are NOT a complete set at the top of the heirachy. IE. in RanageRadial case,
        /// there may also be Sequential commands sent out before these commands.  We're only concerned with numerical analysis here.
        /// </summary>
        /// <param name="NodeLists"></param>
        public static void RunPulseOrganiser(List<NodeList> NodeLists, PCInstrumentTime oCycleStartTime, LevelledReaderWriterLockSlim NodeListsLock, ISystemInterface ISystem)
        {
            // Must come before every helper call below, since they all read this static field.
            PulseOrganiser.ISystem = ISystem;

            if (NodeLists == null)
            {
                return;
            }

            // Only the first node list's reply source is read here, and it alone decides which
            // filter runs below.
            DeviceUID ReplySourceNodeUID = null;

            using (NodeListsLock.EnterRead())
            {
                if (NodeLists.Count > 0)
                {
                    ReplySourceNodeUID = NodeLists[0].ReplySourceNodeUID;
                }
            }

            if (ReplySourceNodeUID != null)
            {
                // IsPPMBeacon returns false only for a PPM beacon whose replies are not fully
                // predicted. When it returns true, each node list is checked by its own reply
                // source and dropped if that check fails; when it returns false, every node list
                // from any other reply source is removed and only this source's lists remain.
                if (IsPPMBeacon(ReplySourceNodeUID))
                {
                    KeepAllPPMNodeLists(NodeLists, NodeListsLock);
                }
                else
                {
                    RemovePPMNodeLists(ReplySourceNodeUID, NodeLists, NodeListsLock);
                }

                // Filtering can empty the collection, in which case nothing is scheduled.
                if (NodeLists.Count > 0)
                {
                    //Get all the Tx beacons involved in this (level of nested instructions). 
                    List<DeviceUID> TxRxBeaconsUIDs = GetUSBLUIDs(NodeLists, NodeListsLock);

                    //Make a list of all the Tx and Rx pulses involved in this level of nested instructions.
                    //First we construct a list of all the uniquely-defined pulses.
                    List<PulseCycle> Cycles = GetCyclesFromNodeLists(NodeLists, NodeListsLock);

                    // With one cycle or none, no start times are computed and AddTxGate is not
                    // run, so the pulses' Start values are left as they were.
                    if (Cycles.Count > 1)
                    {
                        //If we're running an algorithm for prediction calc, all the node lists are to the same target, and they're all predicted with different TTs
                        if (!IsAllNodeListsPredicted(NodeLists, NodeListsLock))
                        {
                            //We have time orders. We now run the clash organisation algorithm.
                            //First, order the pulses.
                            //We sort the highest priority for transponders at the top, followed by any transmit-only pulses at the bottom.
                            //This leaves range prediction deadlines as late as possible in the cycle, while waiting for transmit only beacon interrogate
                            //pulses
                            List<PulseCycle> SortedPulses = Cycles.OrderBy(t => t, new CycleComparer()).ToList();
                            // The comparer puts cycles with a transmit pulse first, then cycles
                            // holding any unpredicted node list, then cycles whose earliest
                            // receive start is latest. The first sorted cycle starts at zero, and
                            // its earliest receive start (FinalRxPulseTime returns the smallest
                            // StartTimeRelative) becomes the deadline by which later transmissions
                            // must finish.
                            SortedPulses[0].StartTime = TimeSpan.Zero;
                            TimeSpan CyclePulseEndTime = SortedPulses[0].FinalRxPulseTime();

                            // Tracks the last cycle that was kept, so a discarded cycle never
                            // pushes later start times back.
                            int PreviousPulseIndex = 0;
                            for (int i = 1; i < SortedPulses.Count; i++)
                            {
                                // Each cycle starts one transmit gap after the previous kept
                                // cycle's pulse ends. Example: previous start 0 ms, pulse 4 ms,
                                // gap 50 ms gives 54 ms.
                                TimeSpan UCStartTime = SortedPulses[PreviousPulseIndex].StartTime + SortedPulses[PreviousPulseIndex].VanLengdrenPulseLength + ISystem.GetTxGap();

                                // A cycle whose pulse length is zero waits one receive window
                                // more.
                                if (SortedPulses[i].VanLengdrenPulseLength == TimeSpan.Zero)
                                {
                                    UCStartTime += ISystem.GetRxWindow();
                                }

                                // For two HPR400 channels, the gap is widened when the previous
                                // channel's first or second frequency equals the next channel's
                                // first frequency.
                                HPR400InterrogateChannel CurrentChannel1 = SortedPulses[PreviousPulseIndex].Channel as HPR400InterrogateChannel;
                                if (CurrentChannel1 != null)
                                {
                                    HPR400InterrogateChannel CurrentChannel2 = SortedPulses[i].Channel as HPR400InterrogateChannel;
                                    if (CurrentChannel2 != null)
                                    {
                                        if (CurrentChannel1.FrequencyHz[1] == CurrentChannel2.FrequencyHz[0] || CurrentChannel1.FrequencyHz[0] == CurrentChannel2.FrequencyHz[0])
                                        {
                                            // Replaces the transmit gap with a fixed 250 ms. With
                                            // the figures above, 54 + 250 − 50 = 254 ms, which is
                                            // 250 ms after the previous pulse ends.
                                            UCStartTime += TimeSpan.FromMilliseconds(250) - ISystem.GetTxGap();
                                        }
                                    }
                                }

                                // A cycle is kept if its pulse length is zero or its pulse ends
                                // strictly before the current deadline, so no transmission
                                // overlaps a reply of an earlier kept cycle. Example: deadline 800
                                // ms, start 54 ms, pulse 4 ms ending at 58 ms is kept.
                                if (SortedPulses[i].VanLengdrenPulseLength == TimeSpan.Zero || UCStartTime + SortedPulses[i].VanLengdrenPulseLength < CyclePulseEndTime)
                                {
                                    SortedPulses[i].StartTime = UCStartTime;
                                    PreviousPulseIndex = i;

                                    // The deadline only ever moves earlier. If this cycle's
                                    // earliest receive start lands at 54 + 600 = 654 ms, later
                                    // pulses must end before 654 ms instead of 800 ms.
                                    if (SortedPulses[i].StartTime + SortedPulses[i].FinalRxPulseTime() < CyclePulseEndTime)
                                    {
                                        CyclePulseEndTime = SortedPulses[i].StartTime + SortedPulses[i].FinalRxPulseTime();
                                    }
                                }
                                else //discard this cycle - it does not fit. Don't alarm, cos this will be expected behaviour.
                                {
                                    // Removing the cycle deletes its node lists from the caller's
                                    // collection and sets the discarded flag that every later pass
                                    // checks.
                                    using (NodeListsLock.EnterWrite(33000))
                                    {
                                        SortedPulses[i].Remove(NodeLists);
                                    }
                                }
                            }
                        }
                        else //This means all NodeLists are Predicted - IE. non-targeted Ranging, so use special algorithm.
                        {
                            // Cycles are fitted in grouping order, not sorted. Cycle 0 keeps its
                            // default start of zero and anchors the others, and each later cycle
                            // is fitted only against the kept cycles before it.
                            for (int i = 1; i < Cycles.Count; i++)//start  at 1, skipping the first cycle. 
                            {
                                // One set of allowed start intervals per USBL receiver. If there
                                // are no USBL receivers, the list stays empty, the intersection
                                // has no interval and every cycle after the first is removed.
                                List<RxPulsesInWindow> Combinations = new List<RxPulsesInWindow>();
                                foreach (DeviceUID beaconUID in TxRxBeaconsUIDs)
                                {
                                    RxPulsesInWindow Combination = NarrowPulseComboTime(i, beaconUID, Cycles);
                                    Combinations.Add(Combination);
                                }

                                //We have now worked out what the freedom of movement is for this cycle, so run though all the combinatios to see if any are valid.
                                if (!CheckCombinations(i, Combinations, Cycles))
                                {
                                    // A cycle with no start that satisfies every receiver is
                                    // removed from the node lists and marked discarded.
                                    using (NodeListsLock.EnterWrite(33000))
                                    {
                                        Cycles[i].Remove(NodeLists);
                                    }
                                }
                            }
                        }

                        // Runs after either branch has finished. It shifts every kept start by the
                        // same amount, so the spacing found above is preserved.
                        UpdateUCsWithMinStartTime(Cycles);

                        // Comes last because it turns the final relative start times into absolute
                        // pulse start times.
                        UpdateTxGate(oCycleStartTime, Cycles);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an instance of RxPulsesInWindow that defines the window(s) in which cycle beaconUID can TT without clashing with any other beacon UID.
        /// </summary>
        /// <param name="IntervogateCycleIndex"></param>
        /// <param name="TruncatedBeaconUID"></param>
        /// <param name="Cycles"></param>
        /// <returns></returns>
        static RxPulsesInWindow NarrowPulseComboTime(int IntervogateCycleIndex, DeviceUID TruncatedBeaconUID, List<PulseCycle> Cycles)
        {
            RxPulsesInWindow CombinationRxPulses = new RxPulsesInWindow();

            // PerformCleanUp sets the one starting interval; every step below only removes ranges
            // from it, so the result can only shrink.
            PerformCleanUp(CombinationRxPulses, IntervogateCycleIndex, TruncatedBeaconUID, Cycles);

            //keep clear of the Van Lengdren Tx pulses of the earlier cycles
            TimeSpan TxGap = ISystem.GetTxGap();
            // Forbids starts at which this cycle's pulse, plus one transmit gap on each side,
            // would overlap an earlier kept pulse. Example: earlier start 54 ms, both pulses 4 ms,
            // gap 50 ms removes 0 to 108 ms.
            for (int i = 0; i < IntervogateCycleIndex; i++)
            {
                if (!Cycles[i].Discarded)
                {
                    if (Cycles[i].VanLengdrenPulseLength != TimeSpan.Zero)
                    {
                        CombinationRxPulses.AddPulseWindow(Cycles[i].StartTime - Cycles[IntervogateCycleIndex].VanLengdrenPulseLength - TxGap,
                                                            Cycles[i].StartTime + Cycles[i].VanLengdrenPulseLength + TxGap);
                    }
                }
            }

            // Only this beacon's receive pulses are compared, and only against earlier kept
            // cycles, because later cycles have no start time yet.
            foreach (RxPulse rx1 in Cycles[IntervogateCycleIndex].ReceivePulses)
            {
                if (rx1.InstrumentUID == TruncatedBeaconUID)
                {
                    for (int i = 0; i < IntervogateCycleIndex; i++)
                    {
                        if (!Cycles[i].Discarded)
                        {
                            foreach (RxPulse rx2 in Cycles[i].ReceivePulses)
                            {
                                if (rx2.InstrumentUID == TruncatedBeaconUID)
                                {
                                    //We need to prevent further Rx pulses cycles from this beacon from falling within +/- rx1's two-way travel time (duration) from the 
                                    //time of rx2
                                    //(PredictedTT's are nominal travel times from a centre point of the target's motion envelope, not absolute. Since we have 
                                    //no knowledge
                                    //in which cycle the target will be furthest towards, nearest to, or anywhere between these extremes, hence the need for
                                    //these guardbands!)
                                    TimeSpan Start_1 = Cycles[i].StartTime + rx2.PredictedTT - rx1.PredictedTT - rx1.Duration;
                                    // Forbids starts that would put this reply within its own
                                    // duration of an earlier reply from the same beacon. Example:
                                    // earlier cycle at 0 ms with TT 900 ms, this TT 850 ms and
                                    // duration 20 ms removes starts from 30 to 70 ms.
                                    TimeSpan End_1 = Cycles[i].StartTime + rx2.PredictedTT - rx1.PredictedTT + rx1.Duration;

                                    CombinationRxPulses.AddPulseWindow(Start_1, End_1);
                                }
                            }
                        }
                    }
                }
            }

            // The intervals are in ascending order; an empty result means no start avoids every
            // clash for this beacon.
            return CombinationRxPulses;
        }

        /// <summary>
        /// Given a set of Cycles, work out the Minimum start times for transmission (critical to MD performance).
        /// </summary>
        /// <param name="Cycles"></param>
        /// <returns></returns>
        static void UpdateUCsWithMinStartTime(List<PulseCycle> Cycles)
        {
            // Responders are ranked by their start time, other transmitters by start minus the
            // minimum transmit delay, and the smallest value is moved to zero. Example: starts 0
            // and 54 ms, no responders, delay 20 ms give −20 and 34, so 20 ms is added and the
            // starts become 20 and 74 ms.
            TimeSpan MinStartTime = TimeSpan.MaxValue;
            DeviceUID MinUID = null;

            TimeSpan MinTxDelay = ISystem.GetMinimumTxDelay();

            for (int i = 0; i < Cycles.Count; i++)
            {
                if (!Cycles[i].Discarded)
                {
                    TimeSpan StartTime;
                    DeviceUID UID = Cycles[i].TxUID;
                    // Only non-responders get the delay allowance, so after the shift a
                    // non-responder starts no earlier than the minimum transmit delay.
                    if (ISystem.IsResponder(UID))
                    {
                        StartTime = Cycles[i].StartTime;
                    }
                    else
                    {
                        StartTime = Cycles[i].StartTime - MinTxDelay;
                    }

                    if (StartTime < MinStartTime)
                    {
                        MinStartTime = StartTime;
                        MinUID = Cycles[i].TxUID;
                    }
                }
            }

            // MinUID stays null only when every cycle is discarded; skipping the shift then avoids
            // subtracting MaxValue.
            if (MinUID != null)
            {
                for (int i = 0; i < Cycles.Count; i++)
                {
                    if (!Cycles[i].Discarded)
                    {
                        Cycles[i].StartTime -= MinStartTime;
                    }
                }
            }
        }

        /// <summary>
        /// When this method executes, every cycle in Cycles has clash-free Tx/Rx start times. We might want to add a certain amount of delay at the start
        /// of each cycle, called the Tx Gate, to prevent the ship from moving too much relative to the transponder during the Tx and Rx phases
        /// of the cycle.  This method computes this Tx gate, and reorganises the relative start times so that the Instructions never start before the Tx gate.
        /// Start times for the cycles remain clash-free.
        /// </summary>
        /// <param name="oCycleStartTime"></param>
        /// <param name="Cycles"></param>
        static void UpdateTxGate(PCInstrumentTime oCycleStartTime, List<PulseCycle> Cycles)
        {
            // The gate is the latest start among kept cycles that transmit, and zero when none do;
            // with the starts above it is 74 ms.
            TimeSpan TxGate = TimeSpan.Zero;

            foreach(PulseCycle cycle in Cycles)
            {
                if (!cycle.Discarded)
                {
                    if(cycle.VanLengdrenPulseLength != TimeSpan.Zero)
                    {
                        if(cycle.StartTime > TxGate)
                        {
                            TxGate = cycle.StartTime;
                        }
                    }
                }
            }

            foreach (PulseCycle cycle in Cycles)
            {
                if (!cycle.Discarded)
                {
                    // Every kept cycle receives the same gate, but it only affects replies that
                    // have no predicted travel time.
                    cycle.AddTxGate(oCycleStartTime, TxGate, ISystem.GetReverbDelay());
                }
            }
        }

        /// <summary>
        /// Sets CombinationRxPulses to the single interval of start times for cycle
        /// IntervogateCycleIndex that respects reverberation limits around earlier kept cycles,
        /// judged by replies from TruncatedBeaconUID. When no earlier kept cycle, or the current
        /// cycle, has a reply from that beacon, the interval stays unbounded.
        /// </summary>
        static void PerformCleanUp(RxPulsesInWindow CombinationRxPulses, int IntervogateCycleIndex, DeviceUID TruncatedBeaconUID, List<PulseCycle> Cycles)
        {
            TimeSpan MinStart = TimeSpan.MaxValue;
            TimeSpan VLPulseDelay = TimeSpan.FromMilliseconds(0);

            TimeSpan MinVLStart = TimeSpan.MaxValue;

            CombinationRxPulses.SetPulseWindow(TimeSpan.MinValue, TimeSpan.MaxValue);

            for (int i = 0; i < IntervogateCycleIndex; i++)
            {
                if (!Cycles[i].Discarded)
                {
                    RxPulse MinStartRxPulse = Cycles[i].MinTT(TruncatedBeaconUID);
                    if (MinStartRxPulse != null)
                    {
                        // Leading edge of the beacon's shortest reply in cycle i: start plus
                        // travel time minus half the duration. The smallest edge over all earlier
                        // cycles is kept.
                        TimeSpan ActualPulseRxTimeVector = MinStartRxPulse.PredictedTT - TimeSpan.FromMilliseconds(MinStartRxPulse.Duration.TotalMilliseconds / 2) + Cycles[i].StartTime;
                        if (ActualPulseRxTimeVector < MinStart)
                        {
                            MinStart = ActualPulseRxTimeVector;
                        }
                    }
                    // Tracks the earliest-starting earlier cycle that transmits, and its pulse
                    // length; with none, VLPulseDelay stays zero and no lower bound is applied.
                    if (Cycles[i].StartTime < MinVLStart)
                    {
                        if (Cycles[i].VanLengdrenPulseLength != TimeSpan.Zero)
                        {
                            MinVLStart = Cycles[i].StartTime;
                            VLPulseDelay = Cycles[i].VanLengdrenPulseLength;
                        }
                    }
                }
            }

            RxPulse MinRxPulse = Cycles[IntervogateCycleIndex].MinTT(TruncatedBeaconUID);
            if (MinStart != TimeSpan.MaxValue && MinRxPulse != null)
            {
                TimeSpan VLEnd = TimeSpan.MinValue;
                if (VLPulseDelay != TimeSpan.Zero)
                {
                    // Lower bound: the earliest start at which this cycle's shortest reply begins
                    // no sooner than the first earlier pulse ends plus reverberation. Example:
                    // pulse at 0 ms, 4 ms long, reverberation 100 ms, reply TT 850 ms lasting 20
                    // ms gives 0 + 4 + 100 + 10 − 850 = −736 ms.
                    VLEnd = MinVLStart + VLPulseDelay + ISystem.GetReverbDelay() + TimeSpan.FromMilliseconds(MinRxPulse.Duration.TotalMilliseconds / 2) - MinRxPulse.PredictedTT;
                }

                TimeSpan NormalEnd = TimeSpan.MaxValue;
                if (Cycles[IntervogateCycleIndex].VanLengdrenPulseLength != TimeSpan.Zero)
                {
                    // Upper bound: this cycle's pulse plus reverberation must end before the
                    // earliest reply edge found above. Example: edge 890 ms, pulse 4 ms,
                    // reverberation 100 ms gives 786 ms. A cycle with a zero-length pulse gets no
                    // upper bound.
                    NormalEnd = MinStart - Cycles[IntervogateCycleIndex].VanLengdrenPulseLength - ISystem.GetReverbDelay();
                }

                // Replaces the unbounded interval; the two bounds are stored exactly as computed.
                CombinationRxPulses.SetPulseWindow(VLEnd, NormalEnd);
            }
        }

        /// <summary>
        /// Given that all Tx pulses for the Cycles are considered clashfree, see if nothing of any note is happening during the Tx or Rx pulses.
        /// </summary>
        /// <param name="IntervogateCycleIndex"></param>
        /// <param name="Combinations"></param>
        /// <param name="Cycles"></param>
        /// <returns></returns>
        private static bool CheckCombinations(int IntervogateCycleIndex, List<RxPulsesInWindow> Combinations, List<PulseCycle> Cycles)
        {
            bool ValidCombination = false;

            // Any beacon with no allowed interval makes the cycle impossible, so it is rejected
            // without intersecting.
            bool WeFound = true;
            foreach (RxPulsesInWindow Combination in Combinations)
            {
                if (Combination.HasAtLeastOneWindow == false)
                {
                    //Indicating that this NodeList need not be considered (thereby clashing with all the others). throw it away.
                    WeFound = false;
                    break;
                }
            }

            if (WeFound == true)
            {
                // Always returns an object; it has no interval only when Combinations contains no
                // non-null entry.
                RxPulsesInWindow IntersectedCombination = IntersectCombinations(Combinations);

                if (IntersectedCombination != null)
                {
                    // The proposed start lines this cycle's first receive pulse up with cycle 0's
                    // shortest travel time. Set keeps it if allowed, or else moves it to the
                    // nearest allowed edge. Example: cycle 0 at 0 ms with shortest TT 900 ms and a
                    // first TT here of 850 ms proposes 50 ms; with 30 to 70 ms forbidden, both
                    // edges are 20 ms away and 70 ms is chosen.
                    if (Cycles[IntervogateCycleIndex].ReceivePulses.Count > 0)
                    {
                        //line up the first Rx pulse of this cycle with the earliest predicted reply of the first cycle.
                        TimeSpan ProposedStartTime = Cycles[0].MinTTRelative() + Cycles[0].StartTime - Cycles[IntervogateCycleIndex].ReceivePulses[0].PredictedTT;
                        TimeSpan NewStartTime = TimeSpan.FromMilliseconds(0);
                        // Set fails only when the intersection holds no interval; the cycle then
                        // keeps its old start and the caller removes it.
                        if (IntersectedCombination.Set(ProposedStartTime, ref NewStartTime))
                        {
                            Cycles[IntervogateCycleIndex].StartTime = NewStartTime;
                            ValidCombination = true;
                        }
                    }
                }
            }

            return ValidCombination;
        }

        /// <summary>
        /// IntersectCombinations of various TxUIDs' Combinations of RxPulses
        /// </summary>
        /// <param name="Combinations"></param>
        /// <returns></returns>
        static RxPulsesInWindow IntersectCombinations(List<RxPulsesInWindow> Combinations)
        {
            // Begins with no interval, so if every entry is null the result allows nothing.
            RxPulsesInWindow IntersectedCombination = new RxPulsesInWindow();
            bool Initialised = false;

            foreach (RxPulsesInWindow Combination in Combinations)
            {
                if (Combination != null)
                {
                    if (!Initialised)
                    {
                        Initialised = true;
                        // The full interval is set only once a non-null entry appears.
                        IntersectedCombination.SetPulseWindow(TimeSpan.MinValue, TimeSpan.MaxValue);
                    }

                    // This call removes from IntersectedCombination every range outside
                    // Combination's intervals: before its first interval, after its last, and
                    // between neighbours. What remains is the common part. Example: [0, 100]
                    // followed by [50, 200] leaves [50, 100].
                    Combination.AddPulseWindow(IntersectedCombination);
                }
            }

            return IntersectedCombination;
        }

        /// <summary>
        /// Given a list of NodeLists, package them into Cycle structures for numerical processing.
        /// </summary>
        /// <param name="NodeLists"></param>
        /// <returns></returns>
        static List<PulseCycle> GetCyclesFromNodeLists(List<NodeList> NodeLists, LevelledReaderWriterLockSlim NodeListsLock)
        {
            // Groups node lists by transmit channel. Each channel seen for the first time becomes
            // one PulseCycle holding every node list on that channel, so all pulses on a channel
            // are scheduled together. The work runs on a snapshot taken under the read lock.
            List<PulseCycle> Cycles = new List<PulseCycle>();
            List<NodeList> lstNodeLists = new List<NodeList>();

            // Reply sources found too close together, keyed by channel and collected for one alarm
            // update at the end.
            Dictionary<IChannel, HashSet<DeviceUID>> ClashingBeaconIds = new Dictionary<IChannel, HashSet<DeviceUID>>();


            using (NodeListsLock.EnterRead())
            {
                lstNodeLists.AddRange(NodeLists);
            }


            foreach (NodeList nodeList in lstNodeLists)
            {
                TxPulse transmitPulse = nodeList.GetTransmitPulse();

                bool GotOneAlready = false;
                foreach (PulseCycle Cycle in Cycles)
                {
                    // Channels are compared after casting to Channel, so the == operator used is
                    // the one Channel defines.
                    if ((Channel)Cycle.Channel == (Channel)transmitPulse.Channel)
                    {
                        GotOneAlready = true;
                        break;
                    }
                }

                if (!GotOneAlready)
                {
                    List<TxPulse> TransmitPulses = new List<TxPulse>();
                    List<RxPulse> ReceivePulses = new List<RxPulse>();
                    List<NodeList> SeenNodeListAlreadys = new List<NodeList>();
                    HashSet<DeviceUID> ClashingBeacons = new HashSet<DeviceUID>();

                    // Becomes the cycle's Prognosticate value, which CycleComparer uses as its
                    // second sort key.
                    Boolean AllNLPredicted = true;//Used to detect if all contained NodeLists are predicted, and hence, a special algorithm is required.

                    foreach (NodeList TempNodeList in lstNodeLists)
                    {
                        //Check for the same tx and rx beacons!
                        if ((Channel)TempNodeList.GetTransmitPulse().Channel == (Channel)nodeList.GetTransmitPulse().Channel)
                        {
                            List<RxPulse> TempRxPulses = TempNodeList.GetReceivePulses();

                            // Only pairs of predicted node lists with the same receiver are
                            // compared. Each list is checked against those already gathered in
                            // this group, so each pair is tested once and no list is compared with
                            // itself.
                            if (TempNodeList.Predicted)
                            {
                                foreach (NodeList prevSeenNodeLists in SeenNodeListAlreadys)
                                {
                                    if (TempNodeList.RxNodeUID == prevSeenNodeLists.RxNodeUID)
                                    {
                                        if (prevSeenNodeLists.Predicted)
                                        {
                                            foreach (RxPulse PreviousRxPulse in prevSeenNodeLists.GetReceivePulses())
                                            {
                                                foreach (RxPulse NewRxPulse in TempRxPulses)
                                                {
                                                    double ToleranceIncrease = 0;
                                                    IChannel ActiveChannel = TempNodeList.GetTransmitPulse().Channel;
                                                    // When a proximity alarm is already active for these
                                                    // two reply sources, the threshold grows by a fifth.
                                                    // An active alarm therefore needs a wider separation
                                                    // to clear than it took to raise. Example: limit 50
                                                    // ms, replies 55 ms apart raise no new alarm but
                                                    // keep an active one.
                                                    if (ISystem.CISAlarmActive(ActiveChannel, TempNodeList.ReplySourceNodeUID, prevSeenNodeLists.ReplySourceNodeUID))
                                                    {
                                                        ToleranceIncrease = ISystem.LimitForAlarmForCISReplyProximityMs * 0.2;
                                                    }

                                                    // Compares the absolute difference of predicted
                                                    // travel times. Example: 900 and 940 ms differ by 40
                                                    // ms, under a 50 ms limit, so both reply sources are
                                                    // recorded; the HashSet ignores repeats.
                                                    if (Math.Abs((PreviousRxPulse.PredictedTT - NewRxPulse.PredictedTT).TotalMilliseconds) < (ISystem.LimitForAlarmForCISReplyProximityMs + ToleranceIncrease))
                                                    {
                                                        bool alreadyinList = ClashingBeacons.Add(TempNodeList.ReplySourceNodeUID);
                                                        bool alreadyinList2 = ClashingBeacons.Add(prevSeenNodeLists.ReplySourceNodeUID);
                                                        //UpdateClashingBeaconsAlarms --> Add both beacons if required.
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Every node list on the channel contributes its pulses to the cycle,
                            // whether predicted or not.
                            TransmitPulses.Add(TempNodeList.GetTransmitPulse());
                            ReceivePulses.AddRange(TempNodeList.GetReceivePulses());


                            if (TempNodeList.Predicted == false)
                            {
                                AllNLPredicted = false;
                            }

                            SeenNodeListAlreadys.Add(TempNodeList);
                        }
                    }

                    // Every channel gets an entry, even with no clashes, so the alarm update sees
                    // each channel scheduled in this pass.
                    ClashingBeaconIds.Add(TransmitPulses[0].Channel, ClashingBeacons);

                    // The cycle's pulse length is taken from the transmit pulse of the group's
                    // first node list.
                    PulseCycle TxRxCycle = new PulseCycle(TransmitPulses, ReceivePulses, transmitPulse.Channel, transmitPulse.Duration, ISystem, AllNLPredicted);
                    Cycles.Add(TxRxCycle);
                }
            }

            // Called once per pass, after all channels are grouped.
            ISystem.UpdateClashingBeaconsAlarms(ClashingBeaconIds);

            return Cycles;
        }

        /// <summary>
        /// Given a beacon UID, determine whether that beacon is an PPM beacon.
        /// </summary>
        /// <param name="ReplySourceNodeUID"></param>
        /// <returns>True if the beacon is a valid ppm beacon, false otherwise.</returns>
        static bool IsPPMBeacon(DeviceUID ReplySourceNodeUID)
        {
            // Returns false only for a PPM beacon whose predicted reply count differs from its
            // channel count, or that has a zero predicted time. Any other source gives true,
            // including a PPM beacon with no channels.
            bool IsValidNodeList = true;

            if (ISystem.IsPPMBeacon(ReplySourceNodeUID))
            {
                // so far so good but, is the PPM reply predicted?
                List<IChannel> ppmChannels = ISystem.GetPPMChannels(ReplySourceNodeUID);

                if (ppmChannels.Count > 0)
                {
                    // we have reply channels
                    // are the ppm replies predicted yet?
                    List<TimeSpan> ppmPredictedReplyTimes = ISystem.PredictPPMReplies(ReplySourceNodeUID);

                    if (ppmPredictedReplyTimes.Count == ppmChannels.Count)
                    {
                        foreach (TimeSpan timeSpan in ppmPredictedReplyTimes)
                        {
                            // A zero predicted time is treated as no prediction yet.
                            if (timeSpan == TimeSpan.Zero)
                            {
                                // no - keep the node list for next time
                                IsValidNodeList = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        IsValidNodeList = false;
                        ISystem.DebugWriteLine("IsPPMBeacon: ppmChannels.Count != ppmPredictedReplyTimes.Count; prediction failed?");
                    }
                }
            }

            return IsValidNodeList;
        }

        /// <summary>
        /// Remove every nodelist from a PPM beacon whose replies are not yet predicted (and don't bother predicting on it at the moment)
        ///
        /// PPM stands for Position Per Mode so each beacon maintains a series of positions
        /// for each mode in which it might transmit.  This means we need only predict a position
        /// for each beacon in its transmitting mode rather than for every mode as we would do
        /// for an RF beacon.  This can mean that we can only predict on one (or a few) of the
        /// N ppm channels.
        ///
        /// NODELIST ISSUE:
        ///
        /// We must ensure that we have NODELISTs at each stage of prediction up to the desired
        /// one so we are in danger of either selecting each every one of the PPM channels then
        /// dropping any PPM channel from the nodelist that is not able to be predicted, or of
        /// creating a system whereby it is obvious whether we have failed to create a full
        /// nodelist because this is an incremental prediction or because we simply cannot (yet)
        /// predict on this target using this mode.
        /// </summary>
        /// <param name="NodeLists"></param>
        /// <returns></returns>
        static void KeepAllPPMNodeLists(List<NodeList> NodeLists, LevelledReaderWriterLockSlim NodeListsLock)
        {
            // Checks a snapshot without holding the lock, then removes each failing node list from
            // the shared collection by reference under the write lock.
            List<NodeList> lstNodeLists = new List<NodeList>();
            using (NodeListsLock.EnterRead())
            {
                lstNodeLists.AddRange(NodeLists);
            }

            // walk the list backwards as disccarding them is a remove
            for (int i = lstNodeLists.Count - 1; i >= 0; i--)
            {
                if (!IsPPMBeacon(lstNodeLists[i].ReplySourceNodeUID))
                {
                    using (NodeListsLock.EnterWrite(33000))
                    {
                        NodeLists.Remove(lstNodeLists[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Remove every nodelist whose reply source is not the given node
        /// </summary>
        /// <param name="ReplySourceNodeUID"></param>
        /// <returns></returns>
        static void RemovePPMNodeLists(DeviceUID ReplySourceNodeUID, List<NodeList> NodeLists, LevelledReaderWriterLockSlim NodeListsLock)
        {
            // The whole filter runs under one write lock; walking backward keeps RemoveAt from
            // shifting entries that have not been checked yet.
            using (NodeListsLock.EnterWrite(33000))
            {
                // walk the list backwards as disccarding them is a remove
                for (int i = NodeLists.Count - 1; i >= 0; i--)
                {
                    if (NodeLists[i].ReplySourceNodeUID != ReplySourceNodeUID)
                    {
                        NodeLists.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Puts cycles with a Van Lengdren pulse first, then cycles that are not all predicted, then the latest first Rx pulse time first.
        /// </summary>
        private class CycleComparer : IComparer<PulseCycle>
        {
            /// <summary>
            /// A negative result puts a first. Cycles with a nonzero pulse length come before
            /// zero-length ones, then cycles that are not all predicted come before all-predicted
            /// ones, then the larger FinalRxPulseTime comes first. Example: transmitting,
            /// unpredicted cycles with earliest receive starts of 600 and 800 ms sort the 800 ms
            /// cycle first, so it sets the initial deadline.
            /// </summary>
            public int Compare(PulseCycle a, PulseCycle b)
            {
                int iResult = 0;
                if ((a.VanLengdrenPulseLength == TimeSpan.Zero) != (b.VanLengdrenPulseLength == TimeSpan.Zero))
                {
                    if (a.VanLengdrenPulseLength == TimeSpan.Zero)
                    {
                        iResult = 1;
                    }
                    else
                    {
                        iResult = -1;
                    }
                }
                else if (a.GetPrognosticate != b.GetPrognosticate)
                {
                    if (a.GetPrognosticate == false)
                    {
                        iResult = -1;
                    }
                    else
                    {
                        iResult = 1;
                    }
                }
                else
                {
                    iResult = -TimeSpan.Compare(a.FinalRxPulseTime(), b.FinalRxPulseTime());
                }
                return iResult;
            }
        }
    }

    /// <summary>
    /// One transmit channel's pulses for this cycle. It holds the pulse lists it was given, a start
    /// time relative to the cycle start, the pulse length, whether all its node lists are
    /// predicted, and whether it has been discarded. The organiser writes StartTime and AddTxGate
    /// reads it.
    /// </summary>
    internal class PulseCycle
    {
        public List<RxPulse> ReceivePulses = new List<RxPulse>();
        public List<TxPulse> Pulses = new List<TxPulse>();
        private TimeSpan mStartTime = TimeSpan.FromMilliseconds(0);
        /// <summary>
        /// Always overwritten by the constructor.
        /// </summary>
        private TimeSpan VanLengdrenPulseDuration = TimeSpan.FromMilliseconds(4);
        private IChannel mChannel;

        private ISystemInterface ISystem;

        private bool mbDiscarded = false;
        /// <summary>
        /// True when every node list grouped into the cycle is predicted.
        /// </summary>
        private bool Prognosticate = true;

        public PulseCycle(List<TxPulse> Pulses, List<RxPulse> ReceivePulses, IChannel Channel, TimeSpan VLDuration, ISystemInterface ISystem, Boolean pAllPredicted)
        {
            // The lists are stored as given, not copied.
            this.ReceivePulses = ReceivePulses;
            this.Pulses = Pulses;
            mbDiscarded = false;
            this.mChannel = Channel;
            this.VanLengdrenPulseDuration = VLDuration;
            this.ISystem = ISystem;
            this.Prognosticate = pAllPredicted;
        }

        /// <summary>
        /// Removes every node list whose transmit pulse UID matches one of this cycle's pulses,
        /// walking backward so RemoveAt does not skip entries, then marks the cycle discarded.
        /// Nothing clears the flag again.
        /// </summary>
        public void Remove(List<NodeList> NodeLists)
        { 
            foreach (TxPulse tx in Pulses)
            {
                for (int i = NodeLists.Count - 1; i >= 0; i--)
                {
                    if (NodeLists[i].GetTransmitPulse().UID == tx.UID)
                    {
                        NodeLists.RemoveAt(i);
                    }
                }
            }

            mbDiscarded = true;
        }

        public bool Discarded
        {
            get { return mbDiscarded; }
        }

        public bool GetPrognosticate
        {
            get { return Prognosticate; }
            set { Prognosticate = value; }
        }

        public TimeSpan StartTime
        {
            get { return mStartTime; }
            set { mStartTime = value; }
        }

        /// <summary>
        /// A zero length is treated throughout as having no transmit pulse to fit: such cycles sort
        /// last, skip the deadline test and set no reverberation bounds.
        /// </summary>
        public TimeSpan VanLengdrenPulseLength
        {
            get { return VanLengdrenPulseDuration; }
        }

        /// <summary>
        /// The first pulse's instrument, or null when there are no pulses.
        /// </summary>
        public DeviceUID TxUID
        {
            get
            {
                DeviceUID UID = null;
                if (Pulses != null)
                {
                    if (Pulses.Count > 0)
                    {
                        UID = Pulses[0].InstrumentUID;
                    }
                }
                return UID;
            }
        }

        /// <summary>
        /// Writes absolute start times, rounded to the millisecond. Transmit pulses start at the
        /// cycle start plus this offset, predicted replies open one receive window before expected
        /// arrival, and unpredicted replies open after the gate plus the first pulse's duration and
        /// reverberation. Example: offset 20 ms, TT 900 ms, window 30 ms opens at 890 ms; gate 74
        /// ms, pulse 4 ms, reverberation 100 ms opens at 178 ms. The StartTime parameter hides the
        /// property, hence this.StartTime.
        /// </summary>
        public void AddTxGate(PCInstrumentTime StartTime, TimeSpan RelativeTime, TimeSpan FinalReverberationTime)
        {
            PCInstrumentTime Offset = StartTime + this.StartTime;

            foreach (TxPulse tx in this.Pulses)
            {
                tx.Start = SystemInterface.RoundToMillisecond(Offset);
            }

            foreach (RxPulse rx in this.ReceivePulses)
            {
                if (rx.PredictedTT > TimeSpan.Zero)
                {
                    rx.Start = SystemInterface.RoundToMillisecond(Offset + rx.PredictedTT - ISystem.GetRxWindow());
                }
                else
                {
                    // Needs Pulses[0]; every cycle built from node lists has at least one transmit
                    // pulse.
                    rx.Start = SystemInterface.RoundToMillisecond(StartTime + RelativeTime + this.Pulses[0].Duration + FinalReverberationTime);
                }
            }
        }

        public IChannel Channel
        {
            get { return mChannel; }
        }

        /// <summary>
        /// All times relative to cycle start time.
        /// </summary>
        /// <returns></returns>
        public TimeSpan MinTTRelative()
        {
            // The shortest predicted travel time in the cycle, or zero if it has no receive
            // pulses.
            TimeSpan MinTTRelativePCTime = TimeSpan.FromMilliseconds(0);

            RxPulse MinRxPulse = GetPulseWithMinTT();

            if (MinRxPulse != null)
            {
                MinTTRelativePCTime = MinRxPulse.PredictedTT;
            }

            return MinTTRelativePCTime;
        }

        RxPulse GetPulseWithMinTT()
        {
            RxPulse MinPulse = null;

            foreach (RxPulse Pulse in ReceivePulses)
            {
                // Ties keep the first pulse found.
                if (MinPulse == null || Pulse.PredictedTT < MinPulse.PredictedTT)
                {
                    MinPulse = Pulse;
                }
            }

            return MinPulse;
        }

        /// <summary>
        /// All times relative to cycle start time.
        /// </summary>
        /// <returns></returns>
        public TimeSpan FinalRxPulseTime()
        {
            // Returns the smallest StartTimeRelative among the receive pulses, or zero if there
            // are none; the organiser uses it as the earliest receive time for its deadline and
            // sort key.
            TimeSpan FinalRxPulseTime = TimeSpan.FromMilliseconds(0);

            RxPulse FinalRxPulse = null;

            foreach (RxPulse Pulse in ReceivePulses)
            {
                if (FinalRxPulse == null || Pulse.StartTimeRelative < FinalRxPulse.StartTimeRelative)
                {
                    FinalRxPulse = Pulse;
                    FinalRxPulseTime = Pulse.StartTimeRelative;
                }
            }

            return FinalRxPulseTime;
        }

        /// <summary>
        /// Given a beaconUID we're looking for, find the pulse from that beaconUID with the smallest predicted TT (return it, or null if none). 
        /// </summary>
        /// <param name="beaconUID"></param>
        /// <returns></returns>
        public RxPulse MinTT(DeviceUID beaconUID)
        {
            // Returns null when the beacon has no pulse in this cycle; ties keep the first pulse
            // found.
            RxPulse MinPulse = null;

            foreach (RxPulse Pulse in ReceivePulses)
            {
                if (Pulse.InstrumentUID == beaconUID)
                {
                    if (MinPulse == null || Pulse.PredictedTT < MinPulse.PredictedTT)
                    {
                        MinPulse = Pulse;
                    }
                }
            }

            return MinPulse;
        }
    }
}

namespace Ixmebex.Scheduler.PulseWindows
{
    /// <summary>
    /// A closed interval whose ends are both inclusive in isWithinWindow. If the bounds are set in
    /// reverse, no time lies within it.
    /// </summary>
    internal class RxPulseWindow
    {
        private TimeSpan min = TimeSpan.FromMilliseconds(0);
        private TimeSpan max = TimeSpan.FromMilliseconds(0);


        public RxPulseWindow(TimeSpan min, TimeSpan max)
        {
            this.min = min;
            this.max = max;
        }

        public bool isWithinWindow(TimeSpan time)
        {
            bool within = false;

            if (time >= min)
            {
                if (time <= max)
                {
                    within = true;
                }
            }

            return within;
        }

        public TimeSpan Min
        {
            get { return min; }
            set { min = value; }
        }
        public TimeSpan Max
        {
            get { return max; }
            set { max = value; }
        }

        public override string ToString()
        {
            return "[" + FormatTimeSpanToSimple(this.min) + ", " + FormatTimeSpanToSimple(max) + "]";
        }

        /// <summary>
        /// Shows only the seconds component with two fraction digits, adding a minus sign because
        /// the custom format omits the sign; minutes and larger units are not shown. Example: 1 min
        /// 5.25 s appears as "05.25".
        /// </summary>
        private static string FormatTimeSpanToSimple(TimeSpan ts)
        {
            string result = "";

            if (ts < TimeSpan.Zero)
            {
                result += "-";
            }

            result += ts.ToString(@"ss\.ff");

            return result;
        }
    }

    /// <summary>
    /// An ordered set of allowed intervals. SetPulseWindow resets it to one interval, the
    /// AddPulseWindow overloads cut ranges out, and Set picks a time inside it. The intervals stay
    /// in ascending order, which the gap logic in both overloads and in Set depends on.
    /// </summary>
    internal class RxPulsesInWindow
    {
        List<RxPulseWindow> windowpairs = new List<RxPulseWindow>();

        public RxPulsesInWindow()
        {
        }

        /// <summary>
        /// Uses TimeSpan's default format, unlike RxPulseWindow.ToString.
        /// </summary>
        public override string ToString()
        {
            string str = "";
            foreach (RxPulseWindow rpw in windowpairs)
            {
                str += "[" + rpw.Min.ToString() + ", " + rpw.Max.ToString() + "], ";
            }
            return str;
        }
        /// <summary>
        /// False once every interval has been cut away.
        /// </summary>
        public bool HasAtLeastOneWindow
        {
            get
            {
                bool AtLeastOne = false;

                if (windowpairs.Count > 0)
                {
                    AtLeastOne = true;
                }

                return AtLeastOne;
            }
        }

        /// <summary>
        /// To start of as clear!
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void SetPulseWindow(TimeSpan min, TimeSpan max)
        {
            // Discards any earlier intervals before adding the new one.
            windowpairs.Clear();
            RxPulseWindow window = new RxPulseWindow(min, max);
            windowpairs.Add(window);
        }

        /// <summary>
        /// Removes from combination everything outside this instance's intervals and leaves this
        /// instance unchanged. With no intervals here nothing is removed, so an empty set imposes
        /// no constraint through this call.
        /// </summary>
        public void AddPulseWindow(RxPulsesInWindow combination)
        {
            if (windowpairs.Count >= 1)
            {
                combination.AddPulseWindow(TimeSpan.MinValue, windowpairs[0].Min);
                combination.AddPulseWindow(windowpairs[windowpairs.Count - 1].Max, TimeSpan.MaxValue);

                if (windowpairs.Count >= 2)
                {
                    for (int i = 0; i < windowpairs.Count - 1; i++)
                    {
                        combination.AddPulseWindow(windowpairs[i].Max, windowpairs[i + 1].Min);
                    }
                }
            }
        }

        /// <summary>
        /// AddPulseWindow is used to add a new valid RxTT window range to the internal collection,
        /// (which because of the way this routine processes the given parameters, represents one or more windows where the intersection of all
        /// the Rx signals will not lie inside any RxWindow for UID BeaconUID. We need to make sure any cycles that put Rx pulses in 
        /// these windows are pushed outside of their tolerance!.
        /// When complete, this collection has no knowledge or what beacon UID these values were retrieved from.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void AddPulseWindow(TimeSpan min, TimeSpan max)
        {
            //check to see if our new window has come before or after our existing set of windows...
            if (windowpairs.Count > 0)
            {
                // Removes the range [min, max] from the allowed intervals. Nothing changes when
                // there are no intervals, when the range is reversed or empty, or when it lies
                // wholly before the first interval or after the last.
                if (max > min)//check for reversed windows...
                {
                    if (max >= windowpairs[0].Min)
                    {
                        if (min <= windowpairs[windowpairs.Count - 1].Max)
                        {
                            //we have an overlap! this new window overlaps an existing window somehow.
                            //we need to completely overwrite an existing window if its completely within an existing one,
                            //and then adjust the existing window values to reflect any partial overwrite the new window creates at either end.

                            //This needs to be written so that a new window added at the beginning, then new window added at the end, and then a window that splits the old one in two, 
                            //working backwards up the list doesn't screw up.
                            for (int i = windowpairs.Count - 1; i >= 0; i--)
                            {
                                // An interval that lies inside the range is deleted. Walking
                                // backward keeps indices valid when a split inserts at i + 1 or a
                                // removal deletes at i.
                                if ((min <= windowpairs[i].Min) && (max >= windowpairs[i].Max))
                                {
                                    //complete overwrite
                                    windowpairs.RemoveAt(i);
                                }
                                else
                                {
                                    //this is a really complex one... you may have overlaps that starts in the middle of an existing window and finishes in another
                                    //in the next window right up the list.
                                    if (windowpairs[i].isWithinWindow(min))
                                    {
                                        // A range strictly inside one interval splits it in two:
                                        // the lower part ends at min and the upper part starts at
                                        // max, and any part of zero length is dropped. Example:
                                        // [0, 200] minus [30, 70] leaves [0, 30] and [70, 200].
                                        // Because bounds are closed, the cut edges themselves stay
                                        // allowed.
                                        if (windowpairs[i].isWithinWindow(max))
                                        {
                                            //split it down the middle...
                                            RxPulseWindow window = new RxPulseWindow(windowpairs[i].Min, windowpairs[i].Max);
                                            windowpairs.Insert(i + 1, window);

                                            windowpairs[i].Max = min;
                                            windowpairs[i + 1].Min = max;

                                            if (windowpairs[i + 1].Min == windowpairs[i + 1].Max)
                                            {
                                                windowpairs.RemoveAt(i + 1);
                                            }

                                            if (windowpairs[i].Min == windowpairs[i].Max)
                                            {
                                                windowpairs.RemoveAt(i);
                                            }
                                        }
                                        else
                                        {
                                            //replace Max!
                                            windowpairs[i].Max = min;
                                        }
                                    }
                                    else
                                    {
                                        if (windowpairs[i].isWithinWindow(max))
                                        {
                                            //replace Min!
                                            windowpairs[i].Min = max;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns true and sets corrected to secondEnvelop if it lies in an interval, or otherwise
        /// to the nearest interval edge; a time before the first interval or after the last snaps
        /// to that end. Returns false, leaving corrected unchanged, when there are no intervals.
        /// </summary>
        public bool Set(TimeSpan secondEnvelop, ref TimeSpan corrected)
        {
            bool set = false;
            if (windowpairs.Count > 0)
            {
                // could it be there now?
                foreach (RxPulseWindow window in windowpairs)
                {
                    if (window.isWithinWindow(secondEnvelop))
                    {
                        corrected = secondEnvelop;
                        set = true;
                        break;
                    }
                }

                // if not, find the nearest position
                if (set == false)
                {
                    if (secondEnvelop < windowpairs[0].Min)
                    {
                        corrected = windowpairs[0].Min;
                        set = true;
                    }
                    else if (secondEnvelop > windowpairs[windowpairs.Count - 1].Max)
                    {
                        corrected = windowpairs[windowpairs.Count - 1].Max;
                        set = true;
                    }
                    else
                    {
                        // find the gap holding the time and take its nearest edge
                        if (windowpairs.Count > 1)
                        {
                            for (int i = 0; i < windowpairs.Count - 1; i++)
                            {
                                if ((secondEnvelop > windowpairs[i].Max) && (secondEnvelop < windowpairs[i + 1].Min))
                                {
                                    // Ties go to the later interval's Min. Example: gap from 30 to
                                    // 70 ms with a time of 50 ms gives 70 ms.
                                    if (secondEnvelop - windowpairs[i].Max < windowpairs[i + 1].Min - secondEnvelop)
                                    {
                                        corrected = windowpairs[i].Max;
                                        set = true;
                                    }
                                    else
                                    {
                                        corrected = windowpairs[i + 1].Min;
                                        set = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            throw new Exception("List of one but not within the single.");
                        }
                    }
                }
            }
            return set;
        }
    }
}
