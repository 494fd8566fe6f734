/*
 * Drives non-telemetry acoustic ranging: each RunAcoustics call resets cycles if asked, expires
 * timed-out cycles, starts at most one free cycle built by the ProgramSelector, and returns the
 * time the scheduler should next be called. Seven AcousticCycle objects are created once and share
 * one Registers instance with the ProgramSelector. Only the first m_nCycleCount of them are used:
 * 1, or 7 when ping stacking is both possible and enabled. Device subscriptions feed
 * NotifyReplyReceived, which routes range observations to the cycle with the matching event number
 * and completes cycles on completion events. Device changes clear offline alarms, and the
 * ping-stacking and fast-start flags are saved to and loaded from XML attributes.
 */
using System;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using System.Xml;
using Ixmebex.Environmental;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// Ranging Scheduler.
    /// </summary>
    [Serializable]
    public class RangingScheduler : Task
    {
        #region Private Data Members

        /// <summary>
        ///  Generates the acoustic resources for NRT and hydrodetect
        /// </summary>
        private ProgramSelector m_ProgramSelector;

        /// <summary>
        /// Maximum number of interrogation multiplexing cycles.
        /// </summary>
        private const int MaxCycleCount = 7;

        /// <summary>
        /// Is sked enabled
        /// </summary>
        private bool m_bEnabled;

        /// <summary>
        /// Should the resources be reset?
        /// </summary>
        private bool m_bReset;

        /// <summary>
        /// Basic acoustic settings for all NRT
        /// </summary>
        private Registers m_Registers = new Registers();

        /// <summary>
        /// Ranging cycles
        /// </summary>
        private List<AcousticCycle> m_AcousticCycles = new List<AcousticCycle>();

        /// <summary>
        ///  How many multiplexing cycles is required.
        /// </summary>
        private int m_nCycleCount = 1;

        /// <summary>
        /// Time of last possible cycle count check.
        /// </summary>
        private PCInstrumentTime m_oLastCycleCountCheck = PCInstrumentTime.MinValue;

        /// <summary>
        ///  Time of last enable/disable change.
        /// </summary>
        private PCInstrumentTime m_LastStateChange = PCInstrumentTime.MinValue;

        /// <summary>
        /// Is ping stacking allowed?
        /// </summary>
        private bool m_bEnablePingStacking = true;

        /// <summary>
        /// Simulator
        /// </summary>
        private Simulator m_Simulator;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RangingScheduler"/> class.
        /// </summary>
        /// <param name="pISystem">The p isystem.</param>
        /// <param name="pAcousticTimeline">The p acoustic timeline.</param>
        /// <param name="pNSHMonitor">The p NSH monitor.</param>
        public RangingScheduler(ISystemInterface pISystem, AcousticTimeline pAcousticTimeline, NSHMonitor pNSHMonitor)
            : base(pISystem, pAcousticTimeline, pNSHMonitor)
        {
            // The ProgramSelector and every AcousticCycle get the same Registers instance, so
            // travel times, interrogation times and alarms written by one are seen by the others.
            // It must exist before CalculateCycleCount runs below, because that method asks it
            // whether ping stacking is possible.
            this.m_ProgramSelector = new ProgramSelector(pISystem, this.m_Registers);
            // All seven cycles are created up front and kept for the object's lifetime; changing
            // the cycle count only changes how many of them the other methods iterate over.
            for (int i = 0; i < MaxCycleCount; i++)
            {
                // Cycles are numbered from 1, so the cycle at index i reports number i + 1, the
                // same number used in the timeout event.
                this.m_AcousticCycles.Add(new AcousticCycle(this.m_ISystem, this.m_AcousticTimeline, i + 1, this.m_Registers));
            }

            // Used only when the system reports Simulate while ranging is enabled; RunAcoustics
            // then takes its next call time from the simulator instead of the ProgramSelector.
            m_Simulator = new Simulator(m_ISystem);

            // validate the number of ranging cycles
            CalculateCycleCount();
        }
        #endregion

        /// <summary>
        /// Sets the Enabled status of the class.
        /// </summary>
        public bool Enabled
        {
            set
            {
                this.m_bEnabled = value;
                // The change time feeds the rate limit in
                // IsHPTLockedPlannerAndDoesntHoldSwitchLock, which slows each pass for 1.5 s after
                // ranging is switched on or off.
                m_LastStateChange = PCInstrumentTime.Now;
            }
        }

        #region Clear Offline Alarm

        /// <summary>
        /// Flushes the cache and clears all offline alarm.
        /// </summary>
        public void FlushRangeCache()
        {
            // The current transponder list decides which stored travel times and no-reply totals
            // survive.
            List<DeviceUID> deviceUIDs = this.m_ISystem.GetMobileAndRefTransponders(true);

            // Invalidates the travel times of the transponders no longer present, or of all
            // transponders when there are no transceivers.  This allows comms to restart
            // once a link has been restored.

            if (this.m_ISystem.GetTransceivers(true).Count == 0)
            {
                // An empty list matches no stored key, so every stored travel time is set to
                // TimeSpan.MinValue, which GetTravelTime also returns when no time is known.
                m_Registers.ResetTravelTimes(new List<DeviceUID>());
            }
            else
            {
                // Only transponders missing from the current list lose their travel time; present
                // ones keep theirs.
                m_Registers.ResetTravelTimes(deviceUIDs);
            }

            // Totals for absent transponders are removed outright, whatever the transceiver count,
            // so a later lookup of them returns 0.
            this.m_Registers.ResetTotalNoReplyCount(deviceUIDs);
        }

        /// <summary>
        /// Goes through all the transponders and clears there alarms.
        /// </summary>
        public void ClearTpdrOfflineAlarms()
        {
            //
            // Goes through all transponders and just clears the alarm in the system
            //
            foreach (DeviceUID tpdrUID in this.m_ISystem.GetMobileAndRefTransponders(true))
            {
                if (tpdrUID != null)
                {
                    // GetTransponderOfflineAlarm removes the entry while returning it, so after
                    // this loop only alarms for transponders outside this list remain in the
                    // registers.
                    DataObjectUID tpdrOfflineAlarmUID = this.m_Registers.GetTransponderOfflineAlarm(tpdrUID);
                    if (tpdrOfflineAlarmUID != null)
                    {
                        this.m_ISystem.ClearAlarm(tpdrOfflineAlarmUID, null, eSchedulerAlarms.BEACON_TAKEN_OFFLINE);
                    }
                }
            }

            //
            //  This removes all transponders whose offline alarms have not been cleared.
            //
            List<DeviceUID> allTpdrUIDs = this.m_ISystem.GetMobileAndRefTransponders(false);
            // This is the live dictionary held by Registers, so the TryRemove below deletes
            // entries there too; ConcurrentDictionary allows removal while it is being enumerated.
            var tpdrOfflineAlarms = this.m_Registers.GetTransponderOfflineAlarms();

            foreach (KeyValuePair<DeviceUID, DataObjectUID> kvTpdrOfflineAlarm in tpdrOfflineAlarms)
            {
                // Keys still present belong to transponders not in the unfiltered list, so their
                // alarm is cleared and the entry dropped.
                if (!allTpdrUIDs.Contains(kvTpdrOfflineAlarm.Key))
                {
                    this.m_ISystem.ClearAlarm(kvTpdrOfflineAlarm.Value, null, eSchedulerAlarms.BEACON_TAKEN_OFFLINE);

                    var v = tpdrOfflineAlarms.TryRemove(kvTpdrOfflineAlarm.Key, out var _);
                }
            }
        }

        /// <summary>
        /// Goes through all the vehicles and clears the alarms.
        /// </summary>
        public void ClearVehicleOfflineAlarms()
        {
            //
            // This just clears all the vehicles whose alarms have not been cleared.
            //
            foreach (ReferenceFrameUID vehicleUID in this.m_ISystem.GetAllVehicles(true))
            {
                if (vehicleUID != null)
                {
                    // As with transponders, the lookup removes the stored alarm, so each present
                    // vehicle's alarm is cleared at most once.
                    DataObjectUID vehicleOfflineAlarmUID = this.m_Registers.GetVehicleOfflineAlarm(vehicleUID);
                    if (vehicleOfflineAlarmUID != null)
                    {
                        this.m_ISystem.ClearAlarm(vehicleOfflineAlarmUID, null, eSchedulerAlarms.VEHICLE_TAKEN_OFFLINE);
                    }
                }
            }

            //
            // This remove all vehicles who are no longer present.
            //
            var allVehicles = this.m_ISystem.GetAllVehicles(false);
            // Live registers dictionary; entries removed below disappear from Registers as well.
            var vehicleOfflineAlarms = this.m_Registers.GetVehicleOfflineAlarms();
            foreach (KeyValuePair<ReferenceFrameUID, DataObjectUID> kvVehicleOfflineAlarm in vehicleOfflineAlarms)
            {
                // Vehicles left here are not in the unfiltered vehicle list, so their alarm is
                // cleared and the entry removed.
                if (!allVehicles.Contains(kvVehicleOfflineAlarm.Key))
                {
                    this.m_ISystem.ClearAlarm(kvVehicleOfflineAlarm.Value, null, eSchedulerAlarms.VEHICLE_TAKEN_OFFLINE);

                    var v = vehicleOfflineAlarms.TryRemove(kvVehicleOfflineAlarm.Key, out var _);
                }
            }
        }
        #endregion

        #region  Overrides of TaskBase

        /// <summary>
        /// Sets the class to be reinitialised.
        /// </summary>
        public override void Reset()
        {
            // Only sets a flag; the in-use cycles are reset at the start of the next RunAcoustics
            // call made in non-telemetry mode.
            m_bReset = true;
        }

        /// <summary>
        /// Called at regular intervals to run the ranging process.
        /// </summary>
        public override PCInstrumentTime RunAcoustics()
        {
            // always attempt a comms check off ping
            PCInstrumentTime oNextOperation = PCInstrumentTime.Now + TimeSpan.FromMilliseconds(250);

            // do nothing when not in NTM mode
            if (m_ISystem.GetInterrogationMode() != InterrogationMode.NonTelemetry)
            {
                // Returning here also skips the pending reset and the device-change alarm clearing
                // below, so both wait until the mode is non-telemetry again.
                return oNextOperation;
            }

            // Might have been a change in settings, so reset the ranging cycles
            if (this.m_bReset)
            {
                // Only cycles currently in use are reset; cycles beyond m_nCycleCount are reset
                // instead when CalculateCycleCount brings them into use.
                for (int i = 0; i < this.m_nCycleCount; i++)
                {
                    var voAcousticCycle = this.m_AcousticCycles[i];
                    if (voAcousticCycle != null)
                    {
                        voAcousticCycle.Reset();
                    }
                }

                // Cleared after the loop so each Reset call causes exactly one reset of the
                // cycles.
                this.m_bReset = false;
            }

            // The Enabled must be set to start or stop ranging operations
            if (this.m_bEnabled)
            {
                // still run sim mode to keep replies updating
                if (true == m_ISystem.Simulate)
                {
                    if (null != m_Simulator)
                    {
                        // In simulation the ProgramSelector path is skipped entirely and the
                        // simulator's returned time becomes the next call time.
                        oNextOperation = m_Simulator.Simulate();
                    }
                }
                else if (!IsHPTLockedPlannerAndDoesntHoldSwitchLock()) // for HPT LP.
                {
                    // Updates the list for those devices who don't have any use tick recorded
                    this.m_ProgramSelector.FilterUpdate();

                    // Check that we have the correct number of interrrogations
                    this.CalculateCycleCount();

                    // Gets the ranging cycles runnable.
                    this.HandleRangingCycles();

                    // Starts a new ranging cycle if required.
                    this.StartNextCycle();

                    // Get next timeslot
                    oNextOperation = this.m_ProgramSelector.GetTimeOfNextInterrogation();

                    // The next interrogation time is moved earlier by this delay so the scheduler
                    // runs before the transmission leaves; a slot at T with a 40 ms delay gives a
                    // call at T minus 40 ms.
                    TimeSpan hydroDetectTxDelay = m_AcousticTimeline.TotalTxDelay;

                    // Make sure the scheduler gets run in time before the transmission.
                    if (oNextOperation != PCInstrumentTime.MinValue)
                    {
                        // MinValue is skipped so the sentinel passes through unchanged; if the
                        // subtraction throws, the unshifted time is kept.
                        try
                        {
                            oNextOperation = oNextOperation - hydroDetectTxDelay;
                        }
                        catch (Exception _)
                        {
                        }
                    }

                    //  No transceivers, just check every 500ms for device changes.
                    TTxReturnNoTxDevices(ref oNextOperation);
                    // new scheduler, we repeatedly come back to ensure we don't miss new NSH/qINS/pUSBL
                    // and just update the next op time to the end of the receive if we're still waiting.
                    if (AreAllCyclesInUse())
                    {
                        // With no free cycle nothing can start, so the call is timed to the
                        // earliest receive-window close among active cycles; this replaces both
                        // the interrogation time and the 500 ms no-transceiver time.
                        oNextOperation = GetOffTimeOfAllActiveCycles();
                    }
                }
            }

            // Runs whether or not ranging is enabled, as long as the mode check above passed.
            if (GetHaveDevicesChanged())
            {
                ClearTpdrOfflineAlarms();
                ClearVehicleOfflineAlarms();
            }

            // When ranging is disabled this is still 250 ms from now, so the scheduler keeps
            // polling for device changes.
            return oNextOperation;
        }

        /// <summary>
        /// Overrides any computed time with 500 ms from now whenever there are no transceivers.
        /// </summary>
        private void TTxReturnNoTxDevices(ref PCInstrumentTime oNextOperation)
        {
            if (m_ISystem.GetTransceivers(true).Count == 0)
            {
                oNextOperation = PCInstrumentTime.Now + TimeSpan.FromMilliseconds(500);
            }
        }

        /// <summary>
        /// Rate limits the scheduler for a short time after the enabled state has changed,
        /// unless the HPT locked planner is in use.
        /// </summary>
        /// <returns>Always <c>false</c>.</returns>
        private bool IsHPTLockedPlannerAndDoesntHoldSwitchLock()
        {
            bool isLocked = false;

            // With the HPT locked planner no throttling is applied.
            if (!m_ISystem.bHPTLockedPlanner)
            {
                // rate limit shortly after a state change
                TimeSpan elapsedTime = PCInstrumentTime.Now - m_LastStateChange;
                // Throttling happens only while 0 < elapsed < 1.5 s since Enabled was last set;
                // 0.4 s after a change each call sleeps 100 ms, while an unset MinValue change
                // time gives a huge elapsed span and no sleep.
                if (elapsedTime < TimeSpan.FromSeconds(1.5))
                {
                    if (elapsedTime > TimeSpan.Zero)
                    {
                        System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(100));
                    }
                }
            }

            // Because the result is fixed, the caller's ranging branch runs after the sleep rather
            // than being skipped.
            return isLocked;
        }

        /// <summary>
        /// Expires the ranging cycles if they have timed out?
        /// </summary>
        private void HandleRangingCycles()
        {
            // Runs before StartNextCycle in RunAcoustics, so a cycle reset here for timing out has
            // already been reset when free cycles are sought.
            for (int i = 0; i < m_nCycleCount; i++)
            {
                var voAcousticCycle = m_AcousticCycles[i];
                if (voAcousticCycle != null)
                {
                    if (voAcousticCycle.State == AcousticCycle.RangingState.Active)
                    {
                        // Only Active cycles time out; a Programmed or Free cycle is never expired
                        // here.
                        if (PCInstrumentTime.Now > voAcousticCycle.CycleAbortTime)
                        {
                            voAcousticCycle.Reset();

                            // The event carries the 1-based cycle number formatted invariantly, so
                            // index 2 is reported as "3".
                            m_ISystem.RaiseEvent(null, null, null, SysIntEventsEnum.eSchAbortedAcouCycle, new List<string> { (i + 1).ToString(CultureInfo.InvariantCulture) });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes the range reply data to the relevant ranging cycle.
        /// </summary>
        /// <param name="nEventID">The ranging event number of the reply.</param>
        /// <param name="Ranges">The range resources containing replies.</param>
        public void PassRangingReply(int nEventID, IReadOnlyCollection<IDataItem> Ranges)
        {
            // Only cycles in use are searched. A reply goes to every in-use Active cycle whose
            // EventNumber matches, and is dropped silently when none does.
            for (int i = 0; i < m_nCycleCount; i++)
            {
                var voAcousticCycle = m_AcousticCycles[i];
                if (voAcousticCycle != null &&
                    voAcousticCycle.EventNumber == nEventID)
                {
                    if (voAcousticCycle.State == AcousticCycle.RangingState.Active)
                    {
                        voAcousticCycle.PassRangingReply(Ranges);
                    }
                }
            }
        }

        /// <summary>
        /// Looks to see whether there are any free ranging cycles that can be programmed.
        /// </summary>
        private void StartNextCycle()
        {
            // At most one cycle starts per call: the first free one in index order, and only when
            // enough time has passed since the last start.
            for (int i = 0; i < m_nCycleCount; i++)
            {
                var pAcousticCycle = m_AcousticCycles[i];

                // Find a free ranging cycle
                if (pAcousticCycle != null &&
                    pAcousticCycle.State == AcousticCycle.RangingState.Available)
                {
                    // Is it OK to do it now, in terms of dead time and guard time?
                    if (!IsTooSoonToStart())
                    {
                        // BuildAcousticCycle is expected to move the cycle to Programmed; when it
                        // does not, the loop stops and no other free cycle is tried until the next
                        // call.
                        ProgrammerBase pProgrammer = this.m_ProgramSelector.BuildAcousticCycle(pAcousticCycle);
                        if (pAcousticCycle.State != AcousticCycle.RangingState.Programmed)
                        {
                            break;
                        }

                        pAcousticCycle.StartRangingCycle();

                        if (pAcousticCycle.StartedLate)
                        {
                            RegisterLateInstrumentStart();
                        }

                        // When was the last interrogation?
                        this.m_Registers.SetLastInterrogationTime(pAcousticCycle.CycleStartTime);

                        // The start time just stored as the last interrogation time, which
                        // IsTooSoonToStart measures from, is also stamped on the programmer's
                        // targets.
                        pProgrammer.UpdateTargetsInterrogationTime(pAcousticCycle.CycleStartTime);

                        // Returning here keeps the one-start-per-call rule even when later cycles
                        // are free.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether it is too soon after the last interrogation to start a ranging cycle.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the minimum time between interrogations has not yet passed; otherwise, <c>false</c>.
        /// </returns>
        private bool IsTooSoonToStart()
        {
            bool voTooSoon = false;

            PCInstrumentTime voTime = this.m_Registers.GetLastInterrogationTime();
            // MinValue means no cycle has started yet, so the first start is never held back.
            if (voTime > PCInstrumentTime.MinValue)
            {
                // needs to be a tx delay (to get to the head) on the front of each interrogation
                if (PCInstrumentTime.Now - voTime < MinimumTimeBetweenInterrogations(true) - m_AcousticTimeline.TotalTxDelay)
                {
                    // With a largest turnaround of 200 ms plus 300 ms blocking, the minimum is 500
                    // ms; less a 50 ms transmit delay the required gap is 450 ms, so a start 400
                    // ms after the last is too soon and one 460 ms after is allowed.
                    voTooSoon = true;
                }
            }

            return voTooSoon;
        }

        /// <summary>
        /// Calculates the minimum time between interrogations. There must be a gap at least as long as the maximum turn around time
        /// for transponders involved in the ping between interrogations.
        /// </summary>
        /// <param name="includeBlockingPeriod">whether to add the blocking period of the transponder with the longest turn around time</param>
        /// <returns>Minimum time between the end of one interrogation and the start of any other</returns>
        private TimeSpan MinimumTimeBetweenInterrogations(bool includeBlockingPeriod)
        {
            // Only the single transponder with the largest turnaround time counts; ties keep the
            // first one found because the comparison is strict.
            TimeSpan oMax = TimeSpan.FromMilliseconds(0);

            List<DeviceUID> listUIDs = this.m_ISystem.GetMobileAndRefTransponders(true);

            DeviceUID oMaxDevice = null;
            foreach (DeviceUID uid in listUIDs)
            {
                TimeSpan tat = this.m_ISystem.GetTat(uid);
                if (tat > oMax)
                {
                    oMax = tat;
                    oMaxDevice = uid;
                }
            }

            if (includeBlockingPeriod)
            {
                // With no transponders, or all turnaround times zero, no device is chosen, no
                // blocking period is added and the result is zero.
                if (oMaxDevice != null)
                {
                    oMax = oMax + this.m_ISystem.GetBlockingPeriod(oMaxDevice);
                }
            }

            return oMax;
        }

        /// <summary>
        /// Determines whether none of the ranging cycles in use is free.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if no cycle is free; otherwise, <c>false</c>.
        /// </returns>
        private bool AreAllCyclesInUse()
        {
            // A null cycle counts as in use, so only a non-null Free cycle makes this false.
            for (int i = 0; i < m_nCycleCount; i++)
            {
                var voAcousticCycle = m_AcousticCycles[i];
                if (voAcousticCycle != null &&
                    voAcousticCycle.State == AcousticCycle.RangingState.Available)
                {
                    return false;
                }
            }
            return true;
        }

        private PCInstrumentTime GetOffTimeOfAllActiveCycles()
        {
            // Starts one second ahead, so with no active cycles, or only later close times, the
            // result is capped at one second from now.
            PCInstrumentTime soonest = PCInstrumentTime.Now + TimeSpan.FromSeconds(1);

            for (int i = 0; i < m_nCycleCount; i++)
            {
                var voAcousticCycle = m_AcousticCycles[i];
                if (voAcousticCycle != null && voAcousticCycle.State == AcousticCycle.RangingState.Active)
                {
                    PCInstrumentTime closeTime = voAcousticCycle.GetLastReceiveWindowCloseTime();
                    if (closeTime < soonest)
                    {
                        soonest = closeTime;
                    }
                }
            }

            // A close time under 100 ms away, or already past, becomes 50 ms from now; close times
            // at now+300 ms and now+80 ms pick 80 ms, which is then replaced by now+50 ms.
            if (soonest - PCInstrumentTime.Now < TimeSpan.FromMilliseconds(100))
            {
                soonest = PCInstrumentTime.Now + TimeSpan.FromMilliseconds(50);
            }

            return soonest;
        }

        #endregion

        #region IJob and IDeviceSubscriber Interface Implementation

        /// <summary>
        /// Notifies the device added.
        /// </summary>
        /// <param name="pDevice">The p device.</param>
        public override void NotifyDeviceAdded(IDevice pDevice)
        {
            if (pDevice != null)
            {
                var voDeviceUID = pDevice.UID;
                // Subscription is attempted only when AddToListOfSubscribedDevices returns true
                // for this UID.
                if (AddToListOfSubscribedDevices(voDeviceUID))
                {
                    if (!pDevice.SubscribeTo_DeviceObservations(NotifyReplyReceived, 0))
                    {
                        // A failed subscription takes the UID back off the list, so the list holds
                        // only devices whose observations actually reach NotifyReplyReceived.
                        RemoveFromListOfSubscribedDevices(voDeviceUID);
                    }
                }
            }
        }

        /// <summary>
        /// Notifies the device removed.
        /// </summary>
        /// <param name="instanceUID">The device to be removed.</param>
        public override void NotifyDeviceRemoved(DeviceUID instanceUID)
        {
            // The lookup also removes the alarm entry from Registers; RemoveDevice below then
            // drops the device's remaining per-device records.
            DataObjectUID tpdrOfflineAlarmUID = this.m_Registers.GetTransponderOfflineAlarm(instanceUID);
            if (tpdrOfflineAlarmUID != null)
            {
                this.m_ISystem.ClearAlarm(tpdrOfflineAlarmUID, null, eSchedulerAlarms.BEACON_TAKEN_OFFLINE);
            }

            // The same UID is checked among vehicle alarms too, so removing a device clears either
            // kind of offline alarm held for it.
            DataObjectUID vehicleOfflineAlarmUID = this.m_Registers.GetVehicleOfflineAlarm(instanceUID);
            if (vehicleOfflineAlarmUID != null)
            {
                this.m_ISystem.ClearAlarm(vehicleOfflineAlarmUID, null, eSchedulerAlarms.VEHICLE_TAKEN_OFFLINE);
            }

            RemoveFromListOfSubscribedDevices(instanceUID);
            m_Registers.RemoveDevice(instanceUID);
        }

        /// <summary>
        /// Called by a transceiver when a reply has been received in response to an interrogation.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eaList">The ea list.</param>
        public void NotifyReplyReceived(object sender, IList<EventArgs> eaList)
        {
            // Two passes over the list: all range replies are passed on first and cycle
            // completions are handled afterwards, so replies in the same batch reach their cycle
            // before it is completed.
            foreach (EventArgs eArgs in eaList)
            {
                // Each item has its own try, so a failure is logged and the remaining items are
                // still processed.
                try
                {
                    var dataArg = eArgs as DeviceObservationEventArgs;

                    m_ISystem.DebugWriteLine("Range Scheduler ObservationReply()");

                    if (dataArg == null)
                    {
                        continue;
                    }

                    if (dataArg.DeviceObservations.Count <= 0)
                    {
                        continue;
                    }

                    // Only the first observation's type is checked; the whole collection is then
                    // handed on as range replies.
                    if (!(dataArg.DeviceObservations.First() is IRangeObs))
                    {
                        continue;
                    } 

                    if (TryGetEventId(dataArg.DeviceObservations, out var eventId))
                    {
                        PassRangingReply(eventId, dataArg.DeviceObservations);
                    }
                    else
                    {
                        var message = "Range slot done but don't know which range event it is for";
                    
                        this.m_ISystem.RaiseEvent(new EventModel.Event(null, null, null, eEventType.acoustic, message, false));
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 31013);
                }
                finally
                {
                    m_ISystem.DebugWriteLine("Range Scheduler ObservationReply() complete");
                }
            }

            foreach (EventArgs eArgs in eaList)
            {
                try
                {
                    if (eArgs is CycleCompleteEventArgs cArgs)
                    {
                        // Unlike reply routing, this searches all seven cycles rather than only
                        // those in use, and completes every Active cycle with the matching event
                        // number.
                        foreach (AcousticCycle ac in m_AcousticCycles)
                        {
                            if (ac != null && ac.EventNumber == cArgs.EventId && ac.State == AcousticCycle.RangingState.Active)
                            {
                                ac.Complete();
                            }
                        }

                    }                    
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 31013);
                }
                finally
                {
                    m_ISystem.DebugWriteLine("Range Scheduler ObservationReply() complete");
                }
            }
        }

        /// <summary>
        /// The event ID comes from the first observation only, so every observation in the
        /// collection is treated as belonging to that event; an empty collection, a null first item
        /// or a non-range first item gives false and 0.
        /// </summary>
        private bool TryGetEventId(IReadOnlyCollection<IDataItem> data, out int eventId)
        {
            var eventIdIsSet = false;
            eventId = 0;

            if (data.Count <= 0)
            {
                return eventIdIsSet;
            }

            var firstObs = data.First();
            if (firstObs is null)
            {
                return eventIdIsSet;
            }

            if (!(firstObs is IRangeObs rangeObs))
            {
                return eventIdIsSet;
            }

            eventId = rangeObs.EventID;
            eventIdIsSet = true;

            return eventIdIsSet;
        }
        #endregion

        #region IJobPersistence Interface Implementation

        /// <summary>
        /// Saves to XML.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="root">The root.</param>
        public override void SaveToXML(ref XmlDocument doc, ref XmlElement root)
        {
            // bool.ToString writes "True" or "False", which bool.TryParse in LoadFromXML reads
            // back.
            XmlAttribute xa = doc.CreateAttribute("PingStacking");
            xa.Value = this.m_bEnablePingStacking.ToString();
            xa = root.Attributes.Append(xa);

            XmlAttribute xaOldFast = doc.CreateAttribute("AllowFastStart");
            xaOldFast.Value = this.m_ProgramSelector.AllowFastStart.ToString();
            xaOldFast = root.Attributes.Append(xaOldFast);
        }

        /// <summary>
        /// Loads from XML.
        /// </summary>
        /// <param name="doc">The doc.</param>
        public override void LoadFromXML(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            // Ping stacking defaults to on when the attribute is missing or does not parse.
            this.m_bEnablePingStacking = true;
            bool bStacking = true;

            XmlAttribute xa = root.Attributes["PingStacking"];
            if (xa != null)
            {
                if (bool.TryParse(xa.Value.ToString(), out bStacking))
                {
                    // The new value takes effect at the next CalculateCycleCount call in
                    // RunAcoustics, which may then grow or shrink the cycle count.
                    this.m_bEnablePingStacking = bStacking;
                }
            }

            // AllowFastStart keeps its current value when the attribute is missing or does not
            // parse; bStacking is reused only as a parse buffer.
            xa = root.Attributes["AllowFastStart"];
            if (xa != null)
            {
                if (bool.TryParse(xa.Value.ToString(), out bStacking))
                {
                    this.m_ProgramSelector.AllowFastStart = bStacking;
                }
            }
        }

        #endregion




        /// <summary>
        /// Sets the usable cycle count to 7 when the ProgramSelector reports ping stacking possible
        /// and it is enabled, otherwise 1. It is called from the constructor and on every ranging
        /// pass.
        /// </summary>
        private void CalculateCycleCount()
        {
            this.m_oLastCycleCountCheck = PCInstrumentTime.Now;

            // determine max number of cycles can use
            int nNoOfCycles = 1;

            // nothing in the system to allow for more than 1, hence force it now.
            if (this.m_ProgramSelector.CanPingStack() && m_bEnablePingStacking)
            {
                nNoOfCycles = MaxCycleCount;
            }

            // Growing, for example from 1 to 7, resets the cycles at indexes 1 to 6 before they
            // are used, so none carries state from earlier use.
            if (nNoOfCycles > m_nCycleCount)
            {
                for (int i = m_nCycleCount; i < nNoOfCycles; i++)
                {
                    var voAcousticCycle = m_AcousticCycles[i];
                    if (voAcousticCycle != null)
                    {
                        voAcousticCycle.Reset();
                    }
                }
            }
            else if (nNoOfCycles < m_nCycleCount)
            {
                // Shrinking blocks for a while before the count drops to 1. Afterwards cycles
                // beyond index 0 are no longer timed out, fed replies or started, though the
                // completion pass in NotifyReplyReceived still reaches them.
                SwitchFromPingStackToNon();
            }

            // map the resources into ranging cycles
            this.m_nCycleCount = nNoOfCycles;
        }

        private void SwitchFromPingStackToNon()
        {
            TimeSpan tsPreventingPingOverlap;
            // The wait is the maximum range in metres doubled and divided by 1.485, read as
            // milliseconds, plus 875 ms; 1485 m gives 2000 ms + 875 ms = 2875 ms, during which the
            // calling thread is blocked.
            tsPreventingPingOverlap = TimeSpan.FromMilliseconds(m_ISystem.GetMaxRange_m() * 2 / 1.485) + TimeSpan.FromMilliseconds(875);
            if (tsPreventingPingOverlap.TotalMilliseconds > 1)
            {
                Thread.Sleep(tsPreventingPingOverlap);
            }
        }
    }
}
