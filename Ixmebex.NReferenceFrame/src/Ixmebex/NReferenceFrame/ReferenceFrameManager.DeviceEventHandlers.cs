/*
 * Keeps the reference frames of beacons, transceivers, vehicles and INS units in step with device
 * events. The three device handlers first collect per-frame change flags. They then rerun the band
 * checks in a fixed order: first the 5G/6G check, which cloaks or uncloaks beacons by address band
 * and raises or clears the wideband 2 alarm, then the transceiver band check, which cloaks
 * transceivers on a band other than the one in use. Next they refresh the selectable pitch/roll,
 * heading and depth devices and auto-select any empty choice; on property changes they also
 * rebuild the INS beacon positions and lever arms. The state kept between calls includes
 * m_frequencyBandInUse, which persists across passes, and m_MRAMSReports, which the property and
 * removal handlers fill and empty.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.AlarmModel;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.FilterMgr;
using Ixmebex.Geodesy;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.INS.Interface;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.Tracking;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Main functional class for Reference Frame Manager
    /// </summary>
    public partial class ReferenceFrameManager : IArchive, IReferenceFrameManager
    {
        #region Implementation

        /// <summary>
        /// Applies convergence to observation position x, and y
        /// </summary>
        /// <param name="rfuid">Reference Frame UID of position</param>
        /// <param name="position">XYZ position Object to store new position within</param>
        public bool ApplyConvergence(ReferenceFrameUID rfuid, ref IPositionXYZ position)
        {

            // Positions already in the world frame are never rotated. Other frames get the
            // convergence rotation, and only while the observation manager's heading mode is
            // eConverge.
            ReferenceFrameUID wfuid = WorldReferenceFrameUID.WorldUID;

            // The interface is fetched on every call, so the heading mode and convergence angle
            // used are the ones current at the moment of the call.
            IObservationManager obsmgrInterface = m_Tracker.ObservationManagerInterface;

            //can't apply convergence if we can't access it
            if (obsmgrInterface == null)
            {
                // False means only that the observation manager was unavailable; the position is
                // then left exactly as passed in.
                return false;
            }

            if(rfuid != wfuid && obsmgrInterface.HeadingMode == HeadingType.Grid)
            {
                //apply convergence to x and y
                
                double x = position.X;
                double y = position.Y;

                // RotatePosition works on the two coordinates by reference, so X and Y are copied
                // into locals and written back afterwards; Z is never changed here.
                RotatePosition(ref x, ref y, obsmgrInterface.Convergence);

                position.X = x;
                position.Y = y;

            }

            // True is returned whether or not a rotation was applied, for example for a
            // world-frame position or while the heading mode is something other than eConverge.
            return true;
        }

        /// <summary>
        /// Reverses DisableAllHPR300BeaconsForTracking. The HPR300 coexistence alarm is cleared
        /// first, then every beacon frame whose channel type is an HPR300 reply or interrogate
        /// channel is uncloaked. Beacons on other channel types keep whatever cloak state they
        /// already had.
        /// </summary>
        private void EnableAllHPR300BeaconsForTracking()
        {
            // Clear our alarm
            ClearAlarm( m_Wideband2AlarmUID, eTrackerAlarms.eALARM_HPR300_COEXISTENCE_FIX) ;

            foreach (ReferenceFrameUID rfUID in GetReferenceFramesByType(typeof(BeaconDeviceUID)))
            {
                IDevice device = GetDevice(rfUID as DeviceUID);

                if (device != null)
                {
                    BeaconProperties beaconProps = (device.GetPropertiesCopy() as BeaconProperties);

                    if (beaconProps != null && beaconProps.Address.ChannelInformation != null)
                    {

                        // Both HPR300 channel types count. A beacon with no channel information is
                        // skipped and left as it was.
                        if (beaconProps.Address.ChannelInformation.ChannelType == typeof(HPR300ReplyChannel) ||
                            beaconProps.Address.ChannelInformation.ChannelType  == typeof(HPR300InterrogateChannel))
                        {
                            IReferenceFrame hpr = GetReferenceFrame(rfUID);

                            if (hpr != null)
                            {
                                hpr.SetCloak(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cloaks every beacon frame on an HPR300 reply or interrogate channel, the opposite of the
        /// method above. It raises no alarm itself. Beacons whose address or channel information is
        /// missing are left unchanged.
        /// </summary>
        private void DisableAllHPR300BeaconsForTracking(List<string> sAlarmStrs)
        {
            foreach (ReferenceFrameUID rfUID in GetReferenceFramesByType(typeof(BeaconDeviceUID)))
            {
                IDevice device = GetDevice(rfUID as DeviceUID);

                if (device != null)
                {
                    BeaconProperties beaconProps = (device.GetPropertiesCopy() as BeaconProperties);

                    if (beaconProps != null && beaconProps.Address != null && beaconProps.Address.ChannelInformation != null)
                    {
                        IReferenceFrame hpr = GetReferenceFrame(rfUID);

                        if (beaconProps.Address.ChannelInformation.ChannelType == typeof(HPR300ReplyChannel) ||
                            beaconProps.Address.ChannelInformation.ChannelType == typeof(HPR300InterrogateChannel))
                        {
                            if (hpr != null)
                            {
                                hpr.SetCloak(true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when at least one uncloaked non-6G transceiver is present, and gives every beacon
        /// frame a cloak state. 6G beacons (properties implementing IType4Properties) with an
        /// address above 1700 are cloaked and raise the wideband 2 coexistence alarm. 6G beacons at
        /// or below 1700, and all non-6G beacons, are uncloaked.
        /// </summary>
        private void DisableAll6GBeaconsForTracking(List<string> sAlarmStrs)
        {
            // Upper bound of the low band: a 6G beacon at address 1700 stays tracked, while one at
            // 1701 counts as high band and is cloaked.
            int nLowBand6GAddress = 1700;
            // Set only when a high-band beacon frame was actually cloaked. It decides whether the
            // alarm is cleared after the loop.
            bool breachDetected = false;
            foreach (ReferenceFrameUID rfUID in GetReferenceFramesByType(typeof(BeaconDeviceUID)))
            {
                IDevice device = GetDevice(rfUID as DeviceUID);

                if (device != null)
                {
                    DeviceProperties deviceProperties = device.GetPropertiesCopy();

                    if (deviceProperties is IType4Properties) //6G device
                    {
                        BeaconProperties beaconProps = (deviceProperties as BeaconProperties);

                        if (beaconProps != null && beaconProps.Address.Value > nLowBand6GAddress) //high band = alarm
                        {
                            // Raised once per high-band beacon under the same alarm UID, with the
                            // caller's transceiver names as parameters. A beacon whose frame is
                            // missing still raises the alarm but does not count as a breach.
                            RaiseAlarm( m_Wideband2AlarmUID,
                                        eTrackerAlarms.eALARM_WIDEBAND2_CO_EXISTENCE_FIX,
                                        eSeverity.Error,
                                        sAlarmStrs);
                            IReferenceFrame highBand6GBeacon = GetReferenceFrame(rfUID);

                            if (highBand6GBeacon != null)
                            {
                                breachDetected = true;
                                highBand6GBeacon.SetCloak(true);
                            }
                        }
                        else
                        {
                            IReferenceFrame lowBand6GBeacon = GetReferenceFrame(rfUID);

                            if (lowBand6GBeacon != null)
                            {
                                lowBand6GBeacon.SetCloak(false);
                            }
                        }
                    }
                    else  //non-6G device, i.e. LR3/2/1  
                    {
                        // Non-6G beacons are always uncloaked here, so they stay tracked alongside
                        // the non-6G transceivers.
                        IReferenceFrame lr3refFrame = GetReferenceFrame(rfUID);

                        if (lr3refFrame != null)
                        {
                            lr3refFrame.SetCloak(false);
                        }
                    }
                }
            }

            // If no high-band beacon was cloaked, for example because every 6G beacon sits at 1700
            // or below, the alarm is cleared so it does not linger from an earlier pass.
            if (!breachDetected)
            {
                ClearAlarm(m_Wideband2AlarmUID, eTrackerAlarms.eALARM_WIDEBAND2_CO_EXISTENCE_FIX);
            }
        }

        /// <summary>
        /// Used when no uncloaked non-6G transceiver exists. The wideband 2 coexistence alarm is
        /// cleared, and every beacon frame that is a DeviceReferenceFrame with a live device is
        /// uncloaked, whatever its band.
        /// </summary>
        private void EnableAllBeaconsForTracking()
        {
            ClearAlarm( m_Wideband2AlarmUID, eTrackerAlarms.eALARM_WIDEBAND2_CO_EXISTENCE_FIX) ;

            foreach (ReferenceFrameUID rfUID in GetReferenceFramesByType(typeof(BeaconDeviceUID)))
            {
                IDevice device = GetDevice(rfUID as DeviceUID);

                if (device != null)
                {
                    if (GetReferenceFrame(rfUID) is DeviceReferenceFrame lr3refFrame)
                    {
                        lr3refFrame.SetCloak(false);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps all active transceivers on one frequency band. The first uncloaked transceiver
        /// seen while m_frequencyBandInUse is FREQUENCY_BAND_NONE fixes the band, so the outcome
        /// depends on the order GetReferenceFramesByType returns. Example: transceiver A is on band
        /// X and B on band Y, with no band set. X is taken from A, A goes to the uncloak list, and
        /// B is cloaked and gets a conflict alarm.
        /// </summary>
        internal void ConfigureForFrequencyCompatibility()
        {
            List<ReferenceFrameUID> referenceFramesForTransceivers = GetReferenceFramesByType(typeof(TransceiverDeviceUID));

            List<IReferenceFrame> setToCloak = new List<IReferenceFrame>();

            List<IReferenceFrame> setToUnCloak = new List<IReferenceFrame>();

            foreach (ReferenceFrameUID rfUID in referenceFramesForTransceivers)
            {
                IReferenceFrame rfToTest = GetReferenceFrame(rfUID);

                // Transceivers that are already cloaked are skipped, so this method only ever
                // cloaks. A skipped frame has its alarm cleared only in the reset branch further
                // down.
                if (!rfToTest.GetCloak())
                {
                    ITransceiver device = m_IDeviceProvider.GetDevice(rfUID as DeviceUID) as ITransceiver;

                    if (device != null)
                    {
                        //have we seen a new band yet? Need to evaluate
                        if (m_frequencyBandInUse == Frequency_Band.Unknown)
                        {
                            m_frequencyBandInUse = device.GetCurrentSettings().FrequencyBand;
                        }

                        // A device reporting FREQUENCY_BAND_NONE never conflicts. It lands in the
                        // uncloak list, which only clears its alarm.
                        if (m_frequencyBandInUse != device.GetCurrentSettings().FrequencyBand && device.GetCurrentSettings().FrequencyBand != Frequency_Band.Unknown)
                        {
                            // The frame is cloaked immediately, so later 5G/6G passes, which look
                            // only at uncloaked transceivers, no longer count it.
                            rfToTest.SetCloak(true);

                            setToCloak.Add(rfToTest);
                        }
                        else
                        {
                            setToUnCloak.Add(rfToTest);

                        }
                    }
                }
            }

            //got anything to set?
            if (setToCloak.Count > 0)
            {
                foreach (IReferenceFrame rfToCloak in setToCloak)
                {
                    ITransceiver cloakedDevice = m_IDeviceProvider.GetDevice(rfToCloak.GetUID() as DeviceUID) as ITransceiver;

                    if (cloakedDevice != null)
                    {
                        // One minor alarm per cloaked transceiver, keyed by its own UID. The six
                        // parameters repeat, twice over, the frame name, its band and the band in
                        // use.
                        RaiseAlarm( rfToCloak.GetUID(),
                                    eTrackerAlarms.eALARM_FREQUENCY_BAND_CONFLICT,
                                    eSeverity.Warning,
                                    new List<String> { rfToCloak.GetName(), cloakedDevice.GetCurrentSettings().FrequencyBand.ToString(), m_frequencyBandInUse.ToString(), rfToCloak.GetName(), cloakedDevice.GetCurrentSettings().FrequencyBand.ToString(), m_frequencyBandInUse.ToString() });
                    }
                }

            }

            //got anything to set?
            if (setToUnCloak.Count > 0)
            {

                foreach (IReferenceFrame rfToUnCloak in setToUnCloak)
                {
                    // Alarms are cleared per frame UID, so each transceiver's conflict alarm
                    // clears independently of the others.
                    ClearAlarm(rfToUnCloak.GetUID(), eTrackerAlarms.eALARM_FREQUENCY_BAND_CONFLICT);
                }
            }

            // Both lists empty means no uncloaked transceiver with a device was found. All
            // transceiver conflict alarms are then cleared, and the band in use goes back to
            // FREQUENCY_BAND_NONE so the next transceiver seen can set a new band. With no
            // transceiver frames at all, the loop body never runs and the band keeps its value.
            if (setToUnCloak.Count <= 0 && setToCloak.Count <= 0)
            {
                //not seen and trasceivers for nxn, reset the frequency band
                foreach (ReferenceFrameUID rfUID in referenceFramesForTransceivers)
                {
                    IReferenceFrame rfToTest = GetReferenceFrame(rfUID);

                    ClearAlarm(rfToTest.GetUID(), eTrackerAlarms.eALARM_FREQUENCY_BAND_CONFLICT);

                    m_frequencyBandInUse = Frequency_Band.Unknown;
                }
            }
        }

        /// <summary>
        /// Chooses between the two beacon policies. If any uncloaked transceiver has properties
        /// that do not implement IType4Properties, DisableAll6GBeaconsForTracking runs; otherwise
        /// every beacon is uncloaked. The handlers call this before
        /// ConfigureForFrequencyCompatibility, so it sees the transceiver cloak states left by the
        /// previous pass.
        /// </summary>
        internal void ConfigureFor5G6GCompatibility()
        {
            bool b6GLogicTriggered = false;

            List<IDevice> deviceList = m_IDeviceProvider.GetDeviceList();

            // Alarm parameters: each qualifying transceiver name is added twice, so two such
            // transceivers give four entries.
            List<string> hrpStrList = new List<string>();

            if (deviceList != null)
            {
                foreach (IDevice device in deviceList)
                {
                    if (device is ITransceiver)
                    {
                        // Transceivers without a frame or without properties are ignored and
                        // cannot trigger the 6G logic.
                        IReferenceFrame rfToTest = GetReferenceFrame(device.UID);

                        DeviceProperties deviceProps = device.GetPropertiesCopy();

                        if (rfToTest != null && deviceProps != null)
                        {
                            if (!(deviceProps is IType4Properties) && !rfToTest.GetCloak())  //all ITransceiver that are not 6G
                            {
                                hrpStrList.Add(device.Name);
                                hrpStrList.Add(device.Name);
                                b6GLogicTriggered = true;
                            }
                        }
                    }
                }

            }

            if (b6GLogicTriggered)
            {
                DisableAll6GBeaconsForTracking(hrpStrList);
            }
            else
            {
                EnableAllBeaconsForTracking();
            }
        }

        /// <summary>
        /// Forwards MRAMS data to every report in m_MRAMSReports. DevicePropertiesChangedHandler
        /// adds only reports that ask for MRAMS updates, and DeviceInstanceRemovedHandler removes
        /// them.
        /// </summary>
        private void SendMRAMSReportData(ReportMRAMSUpdate MRAMSData)
        {
            foreach (IReport report in m_MRAMSReports.Values)
            {
                report.MRAMSUpdateHandler(MRAMSData);
            }
        }

        /// <summary>
        /// Handles Device property updates notifications from Device Providers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        public void DevicePropertiesChangedHandler(object sender, IList<EventArgs> eaList)
        {

            // Per-batch accumulators. Change events are collected one per event, while the boolean
            // flags gather over the whole batch and drive the follow-up work after the loop.
            var evargsList = new List<EventArgs>();

            bool transceiverUpdated = false;
            bool PRHDUpdated = false;
            bool updatedINS = false;
            bool updatedDepths = false;
            // Shared by the whole batch. Once any event clears it, the single
            // FireReferenceFrameChanged call at the end goes out as not visible.
            bool refFrameIsVisible = true; // By default if a ref frame updates we will be redrawing observations

            foreach (EventArgs ea in eaList)
            {
                // Each event is handled in its own try block, so an exception is logged and the
                // next event still runs.
                try
                {
                    //Should only get taken by Reference Frame Manager
                    DevicePropertyUpdateEventArgs devEA = ea as DevicePropertyUpdateEventArgs;

                    // Bit flags naming what changed on this frame. An event becomes a
                    // ReferenceFrameChangedEventArgs only if at least one flag is set.
                    ReferenceFramePropertyField refFrameModField = 0;

                    DeviceProperties updatedDProps = devEA.UpdatedDeviceProperties;

                    if (updatedDProps == null)
                    {
                        // Returning here ends the whole handler, not just this event. Later events
                        // in the batch, and the compatibility, selection and firing steps below,
                        // are not run.
                        return;
                    }

                    // Any transceiver update in the batch makes both band checks run once after
                    // the loop.
                    if (devEA != null && devEA.UpdatedDeviceUID is TransceiverDeviceUID)
                    {
                        transceiverUpdated = true;
                    }

                    BeaconProperties BeaconProps = updatedDProps as BeaconProperties;

                    //All elements of the receiver architecture have a beacon device
                    //that represents a reference frame.
                    DeviceUID devUID = devEA.UpdatedDeviceUID;
                    // Device UIDs double as reference frame UIDs. The result is null when the
                    // device UID is not a ReferenceFrameUID, and that null disables the name,
                    // enabled and depth branches below.
                    ReferenceFrameUID referenceFramUID = devUID as ReferenceFrameUID;

                    //any reports?
                    if (devUID is ReportDeviceUID)
                    {
                        IReport report = GetDevice(devUID) as IReport;
                        // A report is registered only when it requires MRAMS updates. The entry is
                        // stored by UID, so repeated updates replace it rather than adding
                        // duplicates.
                        if (report != null && report.RequiresMRAMSUpdates())
                        {
                            m_MRAMSReports[devUID] = report;
                        }
                    }


                    //modify an existing frame if it if exists
                    IReferenceFrame refFrame = GetReferenceFrame(referenceFramUID);

                    //null check, some times we recieve an update prior to a device being fully initalised
                    if (refFrame == null)
                    {
                        // Unlike the null properties check, this skips only the current event and
                        // the rest of the batch still runs.
                        continue;
                    }


                    //Name has been modified
                    if (updatedDProps.ArePropertiesModified(DevicePropertyModified.DeviceName, BeaconPropertyModified.Address) && referenceFramUID != null)
                    {
                        // The frame data's display name and beacon prefix are refreshed from the
                        // frame, then flagged as a name change.
                        refFrame.Data.Name = refFrame.GetName();
                        refFrame.Data.BeaconPrefix = (refFrame as DeviceReferenceFrame).GetBeaconPrefix();
                        refFrameModField |= ReferenceFramePropertyField.eNAME;
                    }


                    //Enable Reference Frames
                    if (updatedDProps.ArePropertiesModified(BeaconPropertyModified.Enabled))
                    {

                        BeaconProperties beaconProps = updatedDProps as BeaconProperties;

                        if (beaconProps != null)
                        {
                            if (!beaconProps.Enabled)
                            {
                                // Disabling a tracking beacon stops tracking only on
                                // dual-redundant products, and only while this unit's redundancy
                                // state is eMY_STATE. In every other case tracking is not stopped
                                // here.
                                if (refFrame.GetState() == State.Tracking)
                                {
                                    // Check if we need to STOP tracking
                                    if (ProductSettings.SupportsDualRedundancy())
                                    {
                                        // We don't want to stop tracking if the other COMPUU is tracking
                                        // we know that the transponder is currently tracking for us, since its active,
                                        // so we check if the other COMPUU is also active and tracking.
                                        if (SystemManager.Redundancy.State == DualRedundantState.eMY_STATE)
                                        {
                                            refFrame.StopTracking();
                                        }
                                    }
                                }
                            }
                        }

                        // The enabled flag is set whether the beacon was enabled or disabled. It
                        // also causes FireDeviceListChangedEvent to run once after the loop.
                        if (referenceFramUID != null)
                        {
                            refFrameModField |= ReferenceFramePropertyField.eENABLED;
                            updatedDepths = true;
                        }
                    }


                    //Hardware Address
                    if (BeaconProps != null && updatedDProps.ArePropertiesModified(BeaconPropertyModified.Address) && referenceFramUID != null)
                    {
                        // Address changes, and fixed-channel changes below, are published under
                        // eNAME.
                        refFrameModField |= ReferenceFramePropertyField.eNAME;
                    }

                    // Fixed Channel
                    if (BeaconProps != null && updatedDProps.ArePropertiesModified(BeaconPropertyModified.ChannelInformation) && referenceFramUID != null)
                    {
                        refFrameModField |= ReferenceFramePropertyField.eNAME;
                    }


                    //Data Replytype no longer a depth type
                    if (BeaconProps != null && updatedDProps.ArePropertiesModified(BeaconPropertyModified.DataReplyType) 
                        && !updatedDProps.ArePropertiesModified(DevicePropertyModified.All) 
                        && referenceFramUID != null
                        && BeaconProps.DataReplyType != CompattDataReplyType.EnableTS9Depth
                        && BeaconProps.DataReplyType != CompattDataReplyType.EnablePulsePositionDepth)
                    {
                        //deselect it as depth device of its own frame
                        if (refFrame.GetSelectedDepthDeviceUID() == devUID)
                        {
                            refFrame.SetSelectedDepthDeviceUID(null);
                        }

                        //and of its top level parent
                        ReferenceFrameUID topLevelUID = GetTopLevelParent(referenceFramUID);
                        IReferenceFrame topLevelFrame = GetReferenceFrame(topLevelUID);

                        if (topLevelFrame != null && topLevelFrame.GetSelectedDepthDeviceUID() == devUID)
                        {
                            topLevelFrame.SetSelectedDepthDeviceUID(null);
                        }
                    }


                    //Update the frame's device observables
                    if (updatedDProps.ArePropertiesModified(DevicePropertyModified.Observables))
                    {
                        // Rebuilds this device's observable list, which UpdateINSParameters and
                        // the selection lists read. The change is published as eOBSERVABLES
                        // without asking for a redraw.
                        UpdateDeviceObservables(updatedDProps.DeviceUID);
                        refFrameModField |= ReferenceFramePropertyField.eOBSERVABLES;
                        refFrameIsVisible = false; // We don't need to redraw anything because of this change it will just redist the tracking
                    }

                    // A change to anything besides acoustic link status counts as a possible
                    // pitch/roll/heading/depth change. The INS parameters are resent only when the
                    // changed frame is not itself an INS, so a property change on an INS alone
                    // does not resend them.
                    if (!updatedDProps.AreOnlyThesePropertiesModified(BeaconPropertyModified.AcousticLinkStatus))
                    {
                        PRHDUpdated = true;

                        if (!(referenceFramUID is INSDeviceUID))
                        {
                            updatedINS = true;
                        }
                    }

                    // A change to exactly the two fields, link status and telemetry wait override,
                    // is a status-only update, so no redraw is requested.
                    if (updatedDProps.ArePropertiesModified(BeaconPropertyModified.AcousticLinkStatus) &&
                        updatedDProps.ArePropertiesModified(TransceiverPropertyModified.TelemetryWaitOverride) &&
                        updatedDProps.GetPropertiesModifiedCount() == 2)
                    {
                        refFrameIsVisible = false;
                    }

                    //prepare our args if necessary
                    if (refFrameModField !=  0) //something changed
                    {
                        ReferenceFrameChangedEventArgs refFrameChangedArgs = new ReferenceFrameChangedEventArgs(refFrame.GetUID(), refFrameModField);
                        evargsList.Add(refFrameChangedArgs);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
            // 6G IMPLEMENTATION VIA MATRIX
            if (transceiverUpdated)
            {
                // The 5G/6G check runs before the frequency band check, so it reads transceiver
                // cloak states before the band check may change them.
                ConfigureFor5G6GCompatibility();
                ConfigureForFrequencyCompatibility();
            }

            if (PRHDUpdated)
            {
                // Refreshes the available devices on all vehicle and beacon frames, then fills any
                // selection that is still empty, before the INS parameters are rebuilt from them.
                UpdateAvailablePitchRollHeadingDepthDevices();

                if (updatedINS) //lets update the INS paramaters since pRHD and beacons have been changed
                {
                    UpdateINSParameters();
                }
            }

            if (updatedDepths)
            {
                FireDeviceListChangedEvent();
            }

            //something has changed that could effect devices, lets check for nodes that need updating
            CheckGyroCompattsHaveBSMEnabled();

            //finish this loop by firing events off
            FireReferenceFrameChanged(evargsList, refFrameIsVisible); //effect kinematics as well

            //also let the Job UID tree know
            Invoke_Tracker_JobUIDTree_ReferenceFrameChanged(evargsList);
        }

        /// <summary>
        /// This function updates the Available (Selectable) devices to be selected for pitch/roll, debth and heading
        /// such that the the auto selection will use these device depending on situation.
        /// </summary>
        /// <param name="rfuid">UID of reference frame</param>
        public void UpdateAvailablePitchRollHeadingDepthDevices(ReferenceFrameUID rfuid)
        {
            // The available lists are refreshed only for concrete ReferenceFrame objects. The
            // auto-select calls then fill only selections that are still empty, so an existing
            // choice is kept.
            if (GetReferenceFrame(rfuid) is ReferenceFrame rfObj)
            {
                rfObj.UpdateAvailablePitchRollHeadingDevices();
                rfObj.UpdateAvailableDepthDevices();
            }

            // Pitch/roll and heading are chosen before depth. Both auto-select methods do nothing
            // when the frame is not a ReferenceFrame.
            AutoSelectPitchRollHeadingDevices(rfuid);
            AutoSelectDepthDevices(rfuid);
        }

        /// <summary>
        /// Vehicle frames are processed before beacon frames, each through the single-frame
        /// overload above.
        /// </summary>
        public void UpdateAvailablePitchRollHeadingDepthDevices()
        {
            //each vehicle frame
            foreach (ReferenceFrameUID rfuid in GetReferenceFramesByType(typeof(VehicleReferenceFrameUID)))
            {
                UpdateAvailablePitchRollHeadingDepthDevices(rfuid);
            }

            //each beacon frame
            foreach (ReferenceFrameUID rfuid in GetReferenceFramesByType(typeof(BeaconDeviceUID)))
            {
                UpdateAvailablePitchRollHeadingDepthDevices(rfuid);
            }
        }

        /// <summary>
        /// Handles news device creation warnings notifications from Device Providers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        public void DeviceInstanceReadyHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // Unlike the property handler, only the device's observables are refreshed for
                    // each event here.
                    DeviceInstanceReadyEventArgs devEA = ea as DeviceInstanceReadyEventArgs;

                    if (devEA == null)
                    {
                        // An event of another type ends the handler, skipping the compatibility
                        // and selection steps below for this batch.
                        return;
                    }

                    UpdateDeviceObservables(devEA.InstanceUID);
                }
                catch (Exception ex)
                {
                    // Logged with its own event ID, 41034, and then the loop continues with the
                    // next event.
                    WindowsEvent.Log(ex, "", 41034);
                }

            }

            // Once the new devices' observables are in place, the band checks, selection refresh
            // and gyro BSM check run once for the batch, in the same order as in the property
            // handler.
            ConfigureFor5G6GCompatibility();
            ConfigureForFrequencyCompatibility();
            UpdateAvailablePitchRollHeadingDepthDevices();
            CheckGyroCompattsHaveBSMEnabled();
        }

        /// <summary>
        /// Handles removed device notifications from Device Providers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        public void DeviceInstanceRemovedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceInstanceRemovedEventArgs devEA = ea as DeviceInstanceRemovedEventArgs;

                    // Only removed reports need bookkeeping here. Dropping them from
                    // m_MRAMSReports stops SendMRAMSReportData from reaching them.
                    if (devEA.UID is ReportDeviceUID)
                    {
                        m_MRAMSReports.Remove(devEA.UID);
                    }

                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41093);
                }

            }

            // Band checks and selections are recomputed so that removed transceivers or sensors no
            // longer count.
            ConfigureFor5G6GCompatibility();
            ConfigureForFrequencyCompatibility();
            UpdateAvailablePitchRollHeadingDepthDevices();
        }

        /// <summary>
        /// Gets Beacons observables
        /// </summary>
        /// <returns> enumerable of beacons observables</returns>
        public IEnumerable<LodestarBeacon> GetLodestarBeacons()
        {
            // One default property object is used as a container, and its LodestarBeacons
            // collection is what gets returned.
            var props = DeviceInterfaces.PropertyFactory.CreateDefaultProperties<Ixmebex.INS.Interface.LodestarProperties>(null);

            //get common parameters
            ReferenceFrameUID wfUID = WorldReferenceFrameUID.WorldUID;

            IGeodesyManager gmgrInterface = m_Tracker.GeodesyManagerInterface;

            //update each of the beacon positions
            foreach (DeviceUID devUID in m_ObservablesDictionary.Keys)
            {
                // The beacons are cleared and refilled once per observables key, so the result is
                // the beacon set from the last pass. With no keys, no beacon is added at all.
                props.ClearLodestarBeacons();

                foreach (ReferenceFrameUID rfuid in GetReferenceFramesByType(typeof(BeaconDeviceUID)))
                {
                    AddLodestarBeacon(props, rfuid, wfUID, gmgrInterface);
                }
                
            }
            return props.LodestarBeacons; 
        }

        /// <summary>
        /// Updates the INS properties with lodestar update information from the device manager
        /// </summary>
        public void UpdateINSParameters()
        {
            // Without a tracker there is no geodesy manager, so nothing is built or sent.
            if (m_Tracker == null)
            {
                return;
            }

            // Built once, for the first INS device UID in m_ObservablesDictionary. Any later INS
            // key reuses this object.
            LodestarProperties props = null;

            //get common parameters
            ReferenceFrameUID wfUID = WorldReferenceFrameUID.WorldUID;

            IGeodesyManager gmgrInterface = m_Tracker.GeodesyManagerInterface;

            //update each of the ins instances and their beacon positions
            foreach (DeviceUID devUID in m_ObservablesDictionary.Keys)
            {
                if (devUID is INSDeviceUID)
                {
                    if (props == null)
                    {
                        props = DeviceInterfaces.PropertyFactory.CreateDefaultProperties<Ixmebex.INS.Interface.LodestarProperties>(devUID);

                        props.ClearLodestarBeacons();

                        //add the beacons
                        foreach (ReferenceFrameUID rfuid in GetReferenceFramesByType(typeof(BeaconDeviceUID)))
                        {
                            AddLodestarBeacon(props, rfuid, wfUID, gmgrInterface);
                        }


                        //now lets add in the lever arms
                        props.ClearLodestarLeverArms();

                        //assume one INS for now
                        List<ReferenceFrameUID> inslist = GetReferenceFramesByType(typeof(INSDeviceUID));

                        // Lever arms are measured against the first INS frame only. With no INS
                        // frame, or with no top-level parent below, the method returns before
                        // anything reaches the device manager.
                        if (inslist.Count < 1)
                        {
                            return;
                        }

                        // first up, get the top level parent this is the 'lodestar' position in our world being x and y
                        ReferenceFrameUID lodestarVehicleRef = GetTopLevelParent(inslist[0] as INSDeviceUID);

                        if (lodestarVehicleRef == null)
                        {
                            return;
                        }

                        //setup the local filter for translation
                        bool localTranslation = true;
                        // Filter settings start with translation on and all thresholds and
                        // rotations unset (NaN). AddLodestarLeverArm takes them by reference and
                        // may change them.
                        double localTranslationThreshold = Double.NaN;

                        //setup the rotation filters
                        double localRotation = Double.NaN;
                        double localRotationThreshold = Double.NaN;
                        double remoteTranslationThreshold = Double.NaN;
                        double remoteRotationThreshold = Double.NaN;
                        double remoteRotation = Double.NaN;

                        //cut to te chase add the INS LodestarLeverArm
                        AddLodestarLeverArm(props, devUID, lodestarVehicleRef, LeverArmType.Lodestar, ref localTranslation, ref localTranslationThreshold, ref localRotation, ref localRotationThreshold, ref remoteTranslationThreshold, ref remoteRotationThreshold, ref remoteRotation);

                        //all other devices and how they relate to the lodestar vehicle
                        //each unique device seen
                        foreach (var uidObsTypesPair in m_ObservablesDictionary)
                        {
                            //setup the local filter for translation
                            localTranslation = true;
                            // Reset for each device, so settings written for one device do not
                            // carry over to the next. Within one device they do carry from one
                            // observable type to the next.
                            localTranslationThreshold = Double.NaN;

                            //setup the rotation filters
                            localRotation = Double.NaN;
                            localRotationThreshold = Double.NaN;
                            remoteTranslationThreshold = Double.NaN; 
                            remoteRotationThreshold = Double.NaN;
                            remoteRotation = Double.NaN;


                            // Every device with observables, including the INS and the beacons, is
                            // placed relative to the vehicle at the top of the INS frame's tree.
                            DeviceUID deviceUID = uidObsTypesPair.Key;
                            //each observable
                            foreach (System.Type observableType in uidObsTypesPair.Value)
                            {
                                //Grid positions and Lat long positions
                                if (observableType.IsSubclassOf(typeof(IGridPositionObs)) || 
                                    observableType.GetInterface(typeof(IGridPositionObs).Name) != null || 
                                    observableType == typeof(IGridPositionObs))
                                {
                                    // The three tests together match the interface itself or any
                                    // type implementing it by name. Grid and lat/long positions
                                    // share one else-if chain, so a type offering both adds only
                                    // one position lever arm.
                                    AddLodestarLeverArm(props, deviceUID, lodestarVehicleRef, LeverArmType.Position3D, ref localTranslation, ref localTranslationThreshold, ref localRotation, ref localRotationThreshold, ref remoteTranslationThreshold, ref remoteRotationThreshold, ref remoteRotation);
                                }
                                else if (observableType.IsSubclassOf(typeof(ILatLongObs)) ||
                                    observableType.GetInterface(typeof(ILatLongObs).Name) != null ||
                                    observableType == typeof(ILatLongObs))
                                {
                                    AddLodestarLeverArm(props, deviceUID, lodestarVehicleRef, LeverArmType.Position3D, ref localTranslation, ref localTranslationThreshold, ref localRotation, ref localRotationThreshold, ref remoteTranslationThreshold, ref remoteRotationThreshold, ref remoteRotation);
                                }

                                //Depth observables
                                if (observableType.IsSubclassOf(typeof(IDepthObs)) ||
                                    observableType.GetInterface(typeof(IDepthObs).Name) != null ||
                                    observableType == typeof(IDepthObs))
                                {
                                    // The depth and range tests are independent of the position
                                    // chain, so a single observable type may add several lever
                                    // arms.
                                    AddLodestarLeverArm(props, deviceUID, lodestarVehicleRef, LeverArmType.Depth, ref localTranslation, ref localTranslationThreshold, ref localRotation, ref localRotationThreshold, ref remoteTranslationThreshold, ref remoteRotationThreshold, ref remoteRotation);
                                }

                                //Range observables
                                if (observableType.IsSubclassOf(typeof(IRangeObs)) ||
                                    observableType.GetInterface(typeof(IRangeObs).Name) != null ||
                                    observableType == typeof(IRangeObs))
                                {
                                    //Is it the special case Range Observable (USBL)
                                    if (observableType.IsSubclassOf(typeof(IUSBLRangeObs)) ||
                                        observableType.GetInterface(typeof(IUSBLRangeObs).Name) != null ||
                                        observableType == typeof(IUSBLRangeObs))
                                    {
                                        // USBL range observables give LTYPE_RANGE; any other range
                                        // observable is recorded as LTYPE_RANGE_RATE.
                                        AddLodestarLeverArm(props, deviceUID, lodestarVehicleRef, LeverArmType.USBLRange, ref localTranslation, ref localTranslationThreshold, ref localRotation, ref localRotationThreshold, ref remoteTranslationThreshold, ref remoteRotationThreshold, ref remoteRotation);
                                    }
                                    else
                                    {
                                        AddLodestarLeverArm(props, deviceUID, lodestarVehicleRef, LeverArmType.Range, ref localTranslation, ref localTranslationThreshold, ref localRotation, ref localRotationThreshold, ref remoteTranslationThreshold, ref remoteRotationThreshold, ref remoteRotation);
                                    }
                                }
                            }
                        }
                    }
                    //update device manager
                    if (m_IDeviceProvider != null && props.ModifiedPropertiesCopy.Count > 0)
                    {
                        // Sent only when some property is flagged as modified; a missing property
                        // controller skips the update. This runs once per INS key, so with two INS
                        // devices the same object is offered twice.
                        List<DeviceProperties> propsList = new List<DeviceProperties>() { props };

                        m_IDeviceProvider.GetPropertyController()?.UpdateDeviceProperties(propsList);
                    }
                }
            }
        }

        public void NavigationControllerPropertiesChangedHandler(object sender, IList<EventArgs> eaList)
        {
            // The list lives outside the loop and is fired once, after every event has been
            // handled.
            var evargsList = new List<EventArgs>();

            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // Only navigation controller name changes are handled; other modified fields
                    // are ignored.
                    NavControllerPropertyUpdateEventArgs nvEA = ea as NavControllerPropertyUpdateEventArgs;
                    
                    if(nvEA != null)
                    {
                        //get the navigation controller UID
                        ReferenceFrameUID navUID = nvEA.UpdatedDeviceUID;

                        if((nvEA.ModifiedField & NavControllerPropertyField.Id) != 0)
                        {
                            IReferenceFrame refFrame = GetReferenceFrame(navUID);
                            if(refFrame != null)
                            {
                                // The frame data name is refreshed only if the frame exists, but
                                // the name-change event is queued either way.
                                refFrame.Data.Name = refFrame.GetName();
                            }

                            ReferenceFrameChangedEventArgs refFrameChangedArgs = new ReferenceFrameChangedEventArgs(navUID, ReferenceFramePropertyField.eNAME);
                            evargsList.Add(refFrameChangedArgs);
                        }
                    }


                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            //finish this loop by firing events off
            FireReferenceFrameChanged(evargsList, true); //effect kinematics as well

            //also let the Job UID tree know
            Invoke_Tracker_JobUIDTree_ReferenceFrameChanged(evargsList);
        }

        #endregion

        #region HelperMethods

        /// <summary>
        /// Internal helper to obtain the IDeviceProvider interface
        /// </summary>
        /// <returns></returns>
        internal IDeviceProvider GetDeviceProvider()
        {
            return m_IDeviceProvider;
        }

        /// <summary>
        /// Internal helper to get a filter manager handle
        /// </summary>
        /// <returns></returns>
        internal IFilterManager GetFilterManagerInterface()
        {
            // Null when no tracker is attached, so callers must check the result.
            IFilterManager manager = null;

            if (m_Tracker != null)
            {
                manager = m_Tracker.FilterManagerInterface;
            }

            return manager;
        }

        internal void AutoSelectDepthDevices(ReferenceFrameUID rfuid)
        {

            // Only an empty depth selection is filled, so an already chosen device is never
            // replaced here.
            ReferenceFrame obj = GetReferenceFrame(rfuid) as ReferenceFrame;

            if (obj != null && obj.GetSelectedDepthDeviceUID() == null)
            {
                // Candidates are the devices GetUncloakedDeviceUIDs returns for IDepthObs on this
                // frame, taken in the order returned.
                List<DeviceUID> depthSelectableDeviceUIDs = GetUncloakedDeviceUIDs(rfuid, typeof(IDepthObs));

                //try for first non-beacon frame
                bool selected = false;

                // The first pass takes the first device that is not a beacon.
                foreach (DeviceUID devUID in depthSelectableDeviceUIDs)
                {
                    if (!(devUID is BeaconDeviceUID))
                    {
                        obj.SetSelectedDepthDeviceUID(devUID);
                        selected = true;
                        break;
                    }
                }

                //first non-beacon if none found then second stage - check all are unselected
                if (!selected)
                {
                    // The second pass takes the first beacon in a depth reply mode (EnableTS9Depth
                    // or EnablePulsePositionDepth). Example: [beacon B1 in another mode, beacon B2
                    // in EnablePulsePositionDepth] selects B2, while
                    // [B2, sensor S] selects S in the first pass. If neither pass matches, the
                    // selection stays null.
                    foreach (DeviceUID devUID in depthSelectableDeviceUIDs)
                    {
                        //is the reference frame unselected?
                        if (devUID is BeaconDeviceUID)
                        {
                            IReferenceFrame refFrame = GetReferenceFrame(devUID);

                            IDevice device = GetDevice(devUID);

                            if (refFrame != null && device != null)
                            {
                                // device unselected? lets see what we can make of it
                                BeaconProperties props = device.GetPropertiesCopy() as BeaconProperties;
                                if (props != null)
                                {
                                    //is it a transponder in Datareply mode = automatic depth device
                                    if (props.DataReplyType == CompattDataReplyType.EnableTS9Depth || props.DataReplyType == CompattDataReplyType.EnablePulsePositionDepth)
                                    {
                                        obj.SetSelectedDepthDeviceUID(devUID);
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }

            }
        }



        /// <summary>
        /// This function is re-entrant and can be called in the case of a UI selected device to lock in
        /// the current frame as the pitch, roll and heading device. The function selects the first available observable
        /// frame after the frame the user selects if there are no other available selections it selects the first ins frame
        /// In cases where the ins frame is not the first device returned we need to do a resort such that we report Global, Vehicle
        /// Nav and Beacons first before we report the INS's.
        /// </summary>
        /// <param name="rfuid"></param>
        internal void AutoSelectPitchRollHeadingDevices(ReferenceFrameUID rfuid)
        {
            // Pitch/roll and heading are filled independently, each only when empty, with the
            // first device GetUncloakedDeviceUIDs returns for that observable. An empty candidate
            // list leaves the selection null.
            ReferenceFrame obj = GetReferenceFrame(rfuid) as ReferenceFrame;

            //Pitch Roll
            if (obj != null && obj.GetSelectedPitchRollDeviceUID() == null)
            {
                List<DeviceUID> pitchRollSelectableDeviceUIDs = GetUncloakedDeviceUIDs(rfuid, typeof(IPitchRollObs));

                if (pitchRollSelectableDeviceUIDs.Count > 0)
                {
                    obj.SetSelectedPitchRollDeviceUID(pitchRollSelectableDeviceUIDs[0]);
                }

            }

            //Heading
            if (obj != null && obj.GetSelectedHeadingDeviceUID() == null)
            {
                List<DeviceUID> headingSelectableDeviceUIDs = GetUncloakedDeviceUIDs(rfuid, typeof(IHeadingObs));

                if (headingSelectableDeviceUIDs.Count > 0)
                {
                    obj.SetSelectedHeadingDeviceUID(headingSelectableDeviceUIDs[0]);
                }

            }

        }

        internal LevelledReaderWriterLockSlim NMathRWLock
        {
            get
            {
                return m_NMathRWLock;
            }
        }

        /// <summary>
        /// Raises an alarm
        /// </summary>
        /// <param name="SourceUID">UID of the source that is the source of the alarm</param>
        /// <param name="alarmTypeID">The type ID of the alarm being raised</param>
        /// <param name="severity">Severity of the Alarm</param>
        /// <param name="Params">TrackerAlarm.xml parameter for alarm</param>
        internal void RaiseAlarm(PhysicalObjectUID SourceUID, eTrackerAlarms alarmTypeID, eSeverity severity, List<String> Params)
        {
            // Without a tracker the alarm is dropped with no error.
            if (m_Tracker != null)
            {
                m_Tracker.RaiseAlarm(SourceUID, alarmTypeID, severity, Params);
            }
        }

        #endregion
    }
}
