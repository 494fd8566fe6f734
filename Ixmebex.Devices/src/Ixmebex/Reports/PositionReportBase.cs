/*
 * Queues incoming position updates and drains them on a dedicated output thread. For each one, the
 * thread stamps any missing validity times, sends a telegram when output is enabled and the
 * horizontal SD is within the limit, and records the position in the history. Two one-shot timers
 * run beside the thread: the repeat timer resends recent surface-vessel positions from the
 * history, and the watchdog timer sends a keep-alive once the interval passes without a rearm.
 * ReSynchTimers rearms both timers after every dequeued position and after every repeat. The
 * output thread and both timer callbacks take the position-history write lock, and every send also
 * takes the IO write lock. Rate and SD-limit alarms are raised and cleared on transitions, and
 * Suspend clears both.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Time;
using System.Collections.Concurrent;

namespace Ixmebex.Reports
{
    public abstract class PositionReportBase : ReportBase
    {
        /// <summary>
        /// Used as the due time each time the watchdog is rearmed, so a keep-alive goes out 6.3 s
        /// after the last rearm.
        /// </summary>
        private TimeSpan m_WatchdogInterval = TimeSpan.FromMilliseconds(6300.0);
        protected bool m_bReportsInvalidIfGpsEnabled = true;
        protected bool m_bReportsContainDataWhenInvalid;
        protected bool m_bAllowReportWrtReferencePoint;
        /// <summary>
        /// Because the queue is bounded, TryAdd fails immediately when 10 updates are waiting, and
        /// that failure is what drives the rate alarm.
        /// </summary>
        private BlockingCollection<ReportPosition> m_ReportPositionQueue = new BlockingCollection<ReportPosition>(new ConcurrentQueue<ReportPosition>(), 10); // 10 is the maximum number of items in the queue
        /// <summary>
        /// Set while a repeat callback is running, so an overlapping timer callback returns at once
        /// instead of waiting on the lock.
        /// </summary>
        private bool m_bRepeatActive;
        private System.Threading.Timer m_RepeatTimer;
        private System.Threading.Timer m_WatchdogTimer;
        private bool m_bOutputRateTooHighAlarmRaised;
        /// <summary>
        /// Counts successful enqueues since the last failed one; it decides when the rate alarm may
        /// clear.
        /// </summary>
        private int m_nGoodAddCount;
        private bool m_bWatchdogActive;

        protected PositionHistory m_PositionHistory;

        public PositionReportBase(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            m_PositionHistory = new PositionHistory(itp);
            ApplicationSerializer AppSettings = ApplicationSerializer.Open(false);
            // bool.TryParse writes false on a missing or unparsable setting, so such a setting
            // also overrides the true initialiser of the GPS flag.
            bool.TryParse(AppSettings.GetSettingsData("DeviceManager", "ReportsContainDataWhenInvalid"), out m_bReportsContainDataWhenInvalid);
            bool.TryParse(AppSettings.GetSettingsData("DeviceManager", "ReportsFlagAsInvalidIfGpsEnabled"), out m_bReportsInvalidIfGpsEnabled);
            bool.TryParse(AppSettings.GetSettingsData("DeviceManager", "ReportsAllowTelegramsWrtVehicleReferencePoints"), out m_bAllowReportWrtReferencePoint);

            TimerCallback RepTimerDelegate = new TimerCallback(RepeatTelegramDelegate);
            // Created disarmed; the first ReSynchTimers call schedules the first repeat.
            m_RepeatTimer = new System.Threading.Timer(RepTimerDelegate, null, Timeout.Infinite, Timeout.Infinite);

            TimerCallback WatTimerDelegate = new TimerCallback(WatchdogTelegramDelegate);
            // Starts periodic, but ReSynchTimers and the watchdog callback switch it to one-shot
            // by giving a period of -1.
            m_WatchdogTimer = new System.Threading.Timer(WatTimerDelegate, null, m_WatchdogInterval, m_WatchdogInterval);

            // The thread loops until m_bDeviceRunning goes false.
            SimpleThread.Start(OutputThread, System.Threading.ThreadPriority.Normal, true, "Report Output Thread");
        }

        /// <summary>
        /// Re-reads the setting so a change takes effect without rebuilding the report.
        /// </summary>
        public override void CheckTelegramsWrtVehicleReferencePointsFlag()
        {
            ApplicationSerializer AppSettings = ApplicationSerializer.Open(false);
            bool.TryParse(AppSettings.GetSettingsData("DeviceManager", "ReportsAllowTelegramsWrtVehicleReferencePoints"), out m_bAllowReportWrtReferencePoint);
        }

        public override bool IsSensorReport()
        {
            return false;
        }

        public override bool RequiresMRAMSUpdates()
        {
            return false;
        }

        /// <summary>
        /// Never blocks the caller: when the queue is full the update is dropped. Example: after a
        /// failed add the count resets to 0, and the alarm clears on the tenth successful add that
        /// follows.
        /// </summary>
        public override void NewUpdateHandler(ReportPosition oPosition)
        {
            if (m_ReportPositionQueue.TryAdd(oPosition))
            {
                m_nGoodAddCount++;

                // Allow a few good calls before clearing the alarm.
                if (m_nGoodAddCount >= 10 && m_bOutputRateTooHighAlarmRaised)
                {
                    PublishAlarm(DeviceAlarms.ReportRateTooHigh, DeviceAlarmState.Cleared);
                    m_bOutputRateTooHighAlarmRaised = false;
                }
            }
            else
            {
                m_nGoodAddCount = 0;

                if (!m_bOutputRateTooHighAlarmRaised)
                {
                    // We should push them through but we are getting an error - discard for now.
                    string ComputedDeviceDisplayName = GetComputedDeviceDisplayName();
                    List<string> AdditionalInformationList = new List<string> { ComputedDeviceDisplayName, ComputedDeviceDisplayName };
                    PublishAlarm(DeviceAlarms.ReportRateTooHigh, DeviceAlarmState.Asserted, AdditionalInformationList);

                    m_bOutputRateTooHighAlarmRaised = true;
                }
            }
        }

        /// <summary>
        /// The SD is scaled only while the telegram is built, so the caller keeps the unscaled SD.
        /// For example, with an SD of 0.5 and a factor of 2, the telegram carries 1.0 and
        /// OutputThread stores 0.5 in the history.
        /// </summary>
        private void SendPositionTelegram(ref ReportPosition oPosition)
        {
            var dUnscaledSD = oPosition.HorizontalPositionSD;
            oPosition.HorizontalPositionSD = oPosition.HorizontalPositionSD * m_ReportProperties.SDScaleFactor;
            byte[] buffer = BuildReportString(ref oPosition);
            oPosition.HorizontalPositionSD = dUnscaledSD;
            if (buffer != null && buffer.Length != 0)
            {
                // Serialises telegram writes with the watchdog's keep-alive writes.
                using (m_IOWriteLock.EnterWrite(33000))
                {
                    SendTelegram(buffer);
                }
            }

            // The position is marked as sent even when the builder returned no bytes.
            oPosition.MarkAsSent(PCInstrumentTime.Now);
        }

        public void OutputThread()
        {
            while (m_bDeviceRunning)
            {
                try
                {
                    ReportPosition oPos;

                    // The 1 s timeout makes the loop re-check m_bDeviceRunning and run
                    // CheckReportAlarmStatus at least once a second when no updates arrive.
                    if (m_ReportPositionQueue.TryTake(out oPos, 1000))
                    {
                        // Output enablement is evaluated at dequeue time, not when the update was
                        // queued.
                        oPos.OutputEnabled = IsOutputEnabled(oPos.VehicleUID);

                        // A position with no valid time is stamped with the dequeue time.
                        if (!(oPos.GetValidTime().IsValid))
                        {
                            oPos.SetValidTime(PCInstrumentTime.Now);
                        }

                        if (!(oPos.GetValidTimeLatLong().IsValid))
                        {
                            oPos.SetValidTimeLatLong(PCInstrumentTime.Now);
                        }

                        using (m_PositionHistoryLock.EnterWrite(33000))
                        {
                            if (oPos.OutputEnabled)
                            {
                                if (oPos.GetValidTime().IsValid)
                                {
                                    // The limit is checked against the unscaled SD, because
                                    // scaling happens only inside SendPositionTelegram.
                                    if (IsBelowErrorThreshold(oPos))
                                    {
                                        SendPositionTelegram(ref oPos);
                                    }
                                }
                            }

                            // Every dequeued position is stored, whether or not it was sent, so
                            // repeats and SD-limit checks see all updates.
                            m_PositionHistory.StorePosition(oPos);
                            if (oPos.VehicleUID is SurfaceVesselReferenceFrameUID)
                            {
                                // Only surface-vessel positions can change the SD-limit alarm.
                                ManageThresholdAlarms();
                            }

                            // Rearming on every dequeued position pushes the watchdog back, so
                            // keep-alives go out only after 6.3 s with no update.
                            ReSynchTimers();
                        }
                    }

                    CheckReportAlarmStatus();
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and the loop carries on with the next update.
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }

        private void RepeatTelegramDelegate(object stateInfo)
        {
            if (m_bRepeatActive)
                return;

            m_bRepeatActive = true;

            try
            {
                using (m_PositionHistoryLock.EnterWrite(33000))
                {
                    if (TimeProvider != null)
                    {
                        // The history chooses which positions are due for repeating, using the
                        // configured telegram count and the current time.
                        List<ReportPosition> RepeatList = m_PositionHistory.GetRepeatList(m_ReportProperties.TelegramCount, PCInstrumentTime.Now);

                        foreach (ReportPosition OPosition in RepeatList)
                        {
                            // Only surface-vessel positions are repeated; the others are skipped.
                            if (OPosition.VehicleUID is SurfaceVesselReferenceFrameUID)
                            {
                                ReportPosition oRepeatedPos = OPosition;
                                SendPositionTelegram(ref oRepeatedPos);
                            }
                        }
                        // Schedules the next repeat and pushes the watchdog back.
                        ReSynchTimers();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            finally
            {
                m_bRepeatActive = false;
            }
        }

        private bool IsBelowErrorThreshold(ReportPosition oPosition)
        {
            bool bOKToSend = true;

            if(oPosition.VehicleUID is SurfaceVesselReferenceFrameUID)
            {
                // A limit of zero or less disables the check. Example: with a limit of 2.0, an SD
                // of 2.5 is not sent, while an SD of 2.0 is sent.
                if (m_ReportProperties.TelegramOutputSDLimit_m > 0.0 && oPosition.HorizontalPositionSD > m_ReportProperties.TelegramOutputSDLimit_m)
                {
                    bOKToSend = false;
                }
            }

            return bOKToSend;
        }

        private void ManageThresholdAlarms()
        {
            // The decision comes from the stored history rather than from a single position. The
            // flag keeps publishing to one alarm per transition.
            if (m_PositionHistory.IsOutsideSDLimits(m_ReportProperties.TelegramOutputSDLimit_m))
            {
                // Violation
                if (!m_bAlarmRaised)
                {
                    PublishAlarm(DeviceAlarms.ReportSDExceeded, DeviceAlarmState.Asserted);
                    m_bAlarmRaised = true;
                }
            }
            else
            {
                // No violation
                if (m_bAlarmRaised)
                {
                    PublishAlarm(DeviceAlarms.ReportSDExceeded, DeviceAlarmState.Cleared);
                    m_bAlarmRaised = false;
                }
            }
        }

        private void ReSynchTimers()
        {
            TimeSpan TimeToNext = m_PositionHistory.GetTimeUntilNextRepeat(m_ReportProperties.TelegramCount, PCInstrumentTime.Now);

            // TimeSpan.MaxValue means nothing is pending, so the repeat timer is disarmed.
            if (TimeToNext == TimeSpan.MaxValue)
            {
                m_RepeatTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            else
            {
                // A period of -1 makes the repeat timer fire once; the next resync schedules it
                // again.
                m_RepeatTimer.Change(TimeToNext, TimeSpan.FromMilliseconds(-1));
            }

            // Pushes the keep-alive back a full interval from now.
            m_WatchdogTimer.Change(m_WatchdogInterval, TimeSpan.FromMilliseconds(-1));
        }

        /// <summary>
        /// Clears both alarms before suspending, so none stays asserted.
        /// </summary>
        public override void Suspend()
        {
            if (m_bAlarmRaised)
            {
                PublishAlarm(DeviceAlarms.ReportSDExceeded, DeviceAlarmState.Cleared);
                m_bAlarmRaised = false;
            }

            if (m_bOutputRateTooHighAlarmRaised)
            {
                PublishAlarm(DeviceAlarms.ReportRateTooHigh, DeviceAlarmState.Cleared);
                m_bOutputRateTooHighAlarmRaised = false;
            }

            base.Suspend();
        }

        protected abstract byte[] BuildReportString(ref ReportPosition oPosition);

        private void WatchdogTelegramDelegate(object stateInfo)
        {

            // Skips a tick that overlaps a callback still running.
            if (m_bWatchdogActive)
                return;

            m_bWatchdogActive = true;

            try
            {
                using (m_PositionHistoryLock.EnterWrite(33000))
                {
                    // The keep-alive is built while holding the history lock.
                    byte[] Message = BuildWatchdogString();

                    if (Message != null)
                    {
                        using (m_IOWriteLock.EnterWrite(33000))
                        {
                            SendTelegram(Message);
                        }

                        // The timer is rearmed only after a message has been sent. When the
                        // builder returns null, the one-shot timer stays idle until the next
                        // ReSynchTimers call.
                        m_WatchdogTimer.Change(m_WatchdogInterval, TimeSpan.FromMilliseconds(-1));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            finally
            {
                m_bWatchdogActive = false;
            }
        }
    }
}
