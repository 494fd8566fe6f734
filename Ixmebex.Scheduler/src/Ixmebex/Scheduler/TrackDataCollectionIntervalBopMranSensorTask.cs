/*
 * Drives periodic pitch and roll collection for one beacon. The base collector calls
 * MakeMeasurement on its schedule, which books an interrogation and a reply window on the shared
 * acoustic timeline, then runs SynchronousCommand on a background thread to wait for the sensor
 * data. If a collection finds its pitch/roll observation marked invalid, the next collection is
 * pulled forward by the configured wind-back seconds and a flag is set; the following collection
 * clears the flag and winds the last collection time back by the same amount. The interval is read
 * from the device's reference frame and refreshed when that frame reports a change, and alarms are
 * raised and cleared on that frame rather than on the beacon.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;
using Ixmebex.Scheduler;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Observations;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.AlarmModel;
using Ixmebex.SystemManager;
using Ixmebex.ApplicationSettings;

namespace Ixmebex.Scheduler
{
    internal class TrackDataCollectionIntervalBopMranSensorTask : SimpleCollector
    {
        private delegate void BackgroundDelegate(CommandInterrogation oEvent);

        /// <summary>
        /// Set only when the last collection found an invalid pitch/roll reading, so the next
        /// collection winds back instead of checking readings; read and written by
        /// SynchronousCommand on background threads.
        /// </summary>
        private bool m_bIsVerticalRedundancy = false;

        /// <summary>
        /// Seconds used both for the shortened reschedule and for the later wind-back; 25 applies
        /// only when no settings serializer is opened.
        /// </summary>
        int m_nNrSecondsThatCollectionIsWoundBackWhenVerticalSwitchedOff = 25;

        public TrackDataCollectionIntervalBopMranSensorTask(ISystemInterface iSystem, UID.DeviceUID uid, AcousticTimeline oAcousticTimeline)
            : base(iSystem, uid, oAcousticTimeline)
        {
            IReferenceFrameManager refframeMgr = m_ISystem.ReferenceFrameManager;

            if (refframeMgr != null)
            {
                // Subscribing here keeps m_NextInterval in step with interval edits made after
                // construction.
                refframeMgr.SubscribeTo_ReferenceFrameChanged(OnReferenceFrameChanged, 0);
            }

            ApplicationSerializer serializer = ApplicationSerializer.Open(false);

            if (serializer != null)
            {
                // Int32.Parse throws on a non-numeric setting, and that exception leaves the
                // constructor.
                m_nNrSecondsThatCollectionIsWoundBackWhenVerticalSwitchedOff = Int32.Parse(serializer.GetSettingsData(ApplicationSerializer.SCHEDULER, ApplicationSerializer.WINDBACKWHENVERTICALSWITCHEDOFF));
            }
        }

        void OnReferenceFrameChanged(object Sender, IList<EventArgs> oEventList)
        {
            foreach (EventArgs oEvent in oEventList)
            {
                try
                {
                    ReferenceFrameChangedEventArgs oEventArgs = oEvent as ReferenceFrameChangedEventArgs;

                    // Only events whose ModifiedField has the 0x8000 bit set and whose UID matches
                    // this task's device change the interval; all others are ignored.
                    if (oEventArgs != null && ((long)oEventArgs.ModifiedField & 0x8000L) != 0)
                    {
                        if (oEventArgs.UID == UID)
                        {
                            m_NextInterval = GetMranUpdateInterval(UID);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged per event, so one bad event does not stop the rest of the
                    // list being handled.
                    WindowsEvent.Log(ex);
                }
            }
        }

        public override bool MakeMeasurement()
        {
            // With no telemetry transceiver for the beacon nothing is scheduled, yet true is still
            // returned.
            UID.DeviceUID oBeaconAcousticTransceiver = m_ISystem.GetBeaconsTelemetryTransceiver(m_DeviceUID);

            if (oBeaconAcousticTransceiver != null)
            {
                CommandInterrogation oInterrogation = new CommandInterrogation(PCInstrumentTime.Now, TimeSpan.FromMilliseconds(500));

                // The reply window opens after the interrogation ends plus the reverb delay and
                // lasts one round trip at maximum range, e.g. 3000 m at 1500 m/s gives 3000 / 1500
                // * 2000 = 4000 ms.
                CommandReply oReply = new CommandReply(oInterrogation.End + m_ISystem.GetReverbDelay(), TimeSpan.FromMilliseconds((m_ISystem.GetMaxRange_m() / m_ISystem.GetAverageSoundSpeed_m_sec()) * (2 * 1000)));

                // Schedule an interrogation and reply but don't bother about command expiry as I have to wait for the reply to happen.
                if (m_AcousticTimeline.AddCompattCommand(oBeaconAcousticTransceiver, oInterrogation, oReply))
                {
                    BackgroundDelegate oDelegate = SynchronousCommand;
                    // SynchronousCommand runs on a thread-pool thread so the blocking wait for the
                    // reply does not hold the scheduler, and it starts only when the timeline
                    // accepted the command.
                    oDelegate.BeginInvoke(oInterrogation, ar => { try { oDelegate.EndInvoke(ar); } catch (Exception ex) { WindowsEvent.Log(ex); } }, null);
                }
            }

            return true;
        }

        private void SynchronousCommand(CommandInterrogation oEvent)
        {
            IBeacon oBeacon = m_ISystem.GetDevice(m_DeviceUID) as IBeacon;

            if (oBeacon != null)
            {
                List<IDataItem> oDataItemsList = null;
                // The previous state is captured and the flag cleared up front, so a failed or
                // ordinary collection always leaves it false.
                bool bWasVerticalRedundancy = m_bIsVerticalRedundancy;

                m_bIsVerticalRedundancy = false;

                // Blocks until the raw sensor data for the interrogation starting at oEvent.Start
                // arrives or the request fails.
                if (oBeacon.GetSensorMeasurementSynchronously(new List<SensorType>() { SensorType.STYPE_BOPMRAN_RAW }, oEvent.Start, false, out oDataItemsList) == true)
                {
                    TelemetryCollectionSuccess();

                    if (bWasVerticalRedundancy == false)
                    {
                        foreach (IDataItem oDataItem in oDataItemsList)
                        {
                            IPitchRollObs oPitchRollObs = oDataItem as IPitchRollObs;

                            if (oPitchRollObs != null)
                            {
                                if (!oPitchRollObs.PitchRollValid)
                                {
                                    //Pitch Roll Observation Invalid implies beacon VRU failure?
                                    // Computation of the next interval is based on the range and is therefore triggered by an observation being supplied to interested parties.
                                    // This consumes any delta to the next interval - so force the next to use the short and then recompute back again.
                                    ReScheduleNextMeasurement(TimeSpan.FromSeconds(m_nNrSecondsThatCollectionIsWoundBackWhenVerticalSwitchedOff));

                                    //Set the m_bIsVerticalRedundancy flag to distinguish this task from normal BOP MRAN task.
                                    m_bIsVerticalRedundancy = true;
                                    // Returning here leaves the flag set, so the next collection
                                    // takes the wind-back branch instead of rechecking.
                                    return;
                                }
                                else
                                {
                                    // Only the first pitch/roll observation in the list is
                                    // checked; a valid one ends the scan with the normal interval
                                    // untouched.
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        //The previous collection was rescheduled because of a vertical unit failure,
                        //so the Interval that determines when MakeMeasurement() is called next time 
                        //is wound back by m_nNrSecondsThatCollectionIsWoundBackWhenVerticalSwitchedOff
                        WindBackLastCollectionTime(TimeSpan.FromSeconds(m_nNrSecondsThatCollectionIsWoundBackWhenVerticalSwitchedOff));

                        return;
                    }
                }
                else
                {
                    // A failed request is reported as a telemetry failure and leaves the flag
                    // false.
                    TelemetryCollectionFailed();
                }
            }
        }

        protected override TimeSpan GetUpdateRate()
        {
            return GetMranUpdateInterval(m_DeviceUID);
        }

        private TimeSpan GetMranUpdateInterval(DeviceUID moDevice)
        {
            // TimeSpan.MinValue is returned when there is no reference frame manager or the
            // device's frame is not an IDeviceReferenceFrame.
            TimeSpan oTimeSpan = TimeSpan.MinValue;
            IReferenceFrameManager oReferenceFrameManager = m_ISystem.ReferenceFrameManager;

            if (oReferenceFrameManager != null)
            {
                IDeviceReferenceFrame oDeviceRframe = oReferenceFrameManager.GetReferenceFrame(moDevice) as IDeviceReferenceFrame;
                if (oDeviceRframe != null)
                {
                    oTimeSpan = TimeSpan.FromSeconds(oDeviceRframe.GetMRAMSCollectionIntervalSeconds());
                }
            }

            return oTimeSpan;
        }

        protected override void RaiseAlarm()
        {
            IReferenceFrameManager oIReferenceFrameManager = m_ISystem.ReferenceFrameManager;
            IReferenceFrame oReferenceFrame = oIReferenceFrameManager?.GetReferenceFrame(m_DeviceUID);

            // The alarm goes out only with BOP-to-LFJ monitoring enabled and a frame for the
            // device; the null-conditional makes a missing manager count as disabled.
            if (oIReferenceFrameManager?.GetBOPToLFJMonitoringEnabled() == true && oReferenceFrame != null)
            {
                string strBeaconName = m_ISystem.GetDeviceName(m_DeviceUID);

                // The beacon name fills both alarm arguments.
                List<string> oAlarmArgs = new List<string> { strBeaconName, strBeaconName };

                // Only when Redundancy.IsMaster is true is the alarm sent, so other instances stay
                // silent.
                if (Redundancy.IsMaster)
                {
                    // Use the references frame as the 'device' the alarm is from. The alarm itself is managed and senf from the Reference Frame.
                    oReferenceFrame.RaiseAlarm(eTrackerAlarms.UNABLE_TO_CORRECT_STABILITY_FOR_TRACKED_DEVICE, eSeverity.Warning, oAlarmArgs, null);
                }
            }
        }

        public override void ClearAlarm()
        {
            // Reference frame is the device that the alarm is raised (and cleared) from.
            IReferenceFrame oReferenceFrame = m_ISystem.ReferenceFrameManager?.GetReferenceFrame(m_DeviceUID);

            if (oReferenceFrame != null)
            {
                // Cleared on the same frame and alarm code that RaiseAlarm uses, so raise and
                // clear act on the same alarm.
                oReferenceFrame.ClearAlarm(eTrackerAlarms.UNABLE_TO_CORRECT_STABILITY_FOR_TRACKED_DEVICE);
            }
        }
    }
}
