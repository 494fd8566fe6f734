/*
 * Wraps one device node of the reference-frame tree. Its monitoring state lives in the shared Data
 * record inherited from ReferenceFrame, while naming, enabling and tracking calls go to the live
 * device object that the manager's device provider returns. Settings setters mostly write only on
 * change, then notify this frame's listeners, the manager or both, and some of them start
 * manager-wide re-checks; sensor-reading setters always write, timestamp and notify. Load reads
 * XML silently, restores the latest readings from the tracker's SQL records and re-evaluates the
 * protocol alarm, whereas Update routes the same attributes through the setters so events and
 * checks run. A device-property subscription taken in the constructors keeps the SMS-tracking
 * protocol alarm in step with property edits until Clear removes it.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Ixmebex.Aquadopp;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

using Ixmebex.AlarmModel;
using Ixmebex.NLogger.Repository;
using Ixmebex.NTracker;
using Ixmebex.Tracking;

namespace Ixmebex.NReferenceFrame
{


    /// <summary>
    /// A reference frame keyed by a device UID; beacon, transceiver, position and
    /// navigation-controller UIDs each take their own branches in the naming and cloaking code
    /// below.
    /// </summary>
    public class DeviceReferenceFrame : ReferenceFrame, IDeviceReferenceFrame, IReferenceFrame
    {

        public IDepthObs LastBeaconDepthObservation { get; set; }
        public ITemperatureObs LastBeaconTemperatureObservation { get; set; }
        public ISoundSpeedObs LastBeaconSoundSpeedObservation { get; set; }
        public IPitchRollObs LastBeaconPitchRollObservation { get; set; }
        public IPitchRollHeadingObs LastBeaconPitchRollHeadingObservation { get; set; }

        /// <summary>
        /// Starts as Unknown until the OperationalStatus setter is given another value; Save does
        /// not persist it, so every load starts again from Unknown.
        /// </summary>
        private OperationalStatus m_LastOperationalStatus = OperationalStatus.Unknown;

        /// <summary>
        /// Defaults to ESM, and Load falls back to ESM when the TransceiverVariety attribute is
        /// absent, so frames saved without it read back as ESM.
        /// </summary>
        private TransceiverVarieties m_transceiverVariety = TransceiverVarieties.ESM;



        /// <summary>
        /// Builds a frame with an empty name; whenever a device is found, GetName reads the name
        /// from that device rather than from Data.Name.
        /// </summary>
        public DeviceReferenceFrame(ReferenceFrameManager irfm, ReferenceFrameUID uid, ReferenceFrameUID parentUid)
            : base(irfm, string.Empty, uid, parentUid)
        {
            // The subscription is taken only when a manager and its device provider exist; Clear
            // must run to undo it, or the provider keeps calling this frame's handler.
            if (m_ReferenceFrameManager?.m_IDeviceProvider != null)
            {
                m_ReferenceFrameManager.m_IDeviceProvider.SubscribeTo_DevicePropertyChanged(DevicePropertyUpdateHandler, 0);
            }
        }

        /// <summary>
        /// Builds the frame from a saved XML element through the base constructor, then subscribes
        /// to device property changes in the same way as the other constructor.
        /// </summary>
        public DeviceReferenceFrame(ReferenceFrameManager irfm, XmlElement e)
            : base(irfm, e)
        {
            if (m_ReferenceFrameManager?.m_IDeviceProvider != null)
            {
                m_ReferenceFrameManager.m_IDeviceProvider.SubscribeTo_DevicePropertyChanged(DevicePropertyUpdateHandler, 0);
            }
        }
        #region Destructor

        /// <summary>
        /// Unsubscribes before base.Clear so that no property-change callback reaches this frame
        /// after it is torn down; the null checks mirror those in the constructors.
        /// </summary>
        public override void Clear()
        {
            if (m_ReferenceFrameManager?.m_IDeviceProvider != null)
            {
                m_ReferenceFrameManager.m_IDeviceProvider.UnSubscribeTo_DevicePropertyChanged(DevicePropertyUpdateHandler);
            }
            base.Clear();
        }
        #endregion Destructor

        #region BeaconReferenceFrameProperty
        /// <summary>
        /// Returns the beacon's address label, or an empty string when this frame is not a beacon,
        /// when there is no device provider, or when the provider has no beacon for this UID.
        /// </summary>
        public string GetAddressLabel()
        {
            var label = string.Empty;
            if (GetUID() is BeaconDeviceUID)
            {
                var dp = m_ReferenceFrameManager.GetDeviceProvider();
                if (dp != null)
                {
                    var bea = dp.GetDevice(this.Data.UID as DeviceUID) as IBeacon;
                    if (bea != null)
                    {
                        label = bea.GetAddressLabel();
                    }
                }
            }
            return label;
        }

        /// <summary>
        /// Beacons take the device's computed display name; every other device takes the name held
        /// by its device or navigation-controller object, and Data.Name is used when neither is
        /// found.
        /// </summary>
        public override string GetName()
        {
            if (GetUID() is BeaconDeviceUID)
            {
                return GetComputedDeviceDisplayName();
            }
            else
            {
                return GetDeviceName();
            }
        }

        /// <summary>
        /// Beacon names are computed from the device, so setting one is ignored; for other devices
        /// the name goes to the device object, not to Data.Name.
        /// </summary>
        public override void SetName(string value)
        {
            if (!(GetUID() is BeaconDeviceUID))
            {
                SetDeviceName(value);
            }
        }

        /// <summary>
        /// Hides or shows this device in the tree. Navigation controllers can never be cloaked, and
        /// a value equal to the current one does nothing. Hiding also removes this device from the
        /// top-level frame's pitch-roll or heading selection.
        /// </summary>
        public override void SetCloak(bool value)
        {
            if (!(this.Data.UID is NavControllerDeviceUID))
            {
                if (value != this.Data.Cloak)
                {
                    if ((value == false) && GetUID() is PositionDeviceUID)
                    {
                        if (m_ReferenceFrameManager.IsItPermissableToEnableGPS() == false)
                        {
                            var tcrfea = new ReferenceFrameChangedEventArgs(this.Data.UID, ReferenceFramePropertyField.Cloaked);
                            FireReferenceFrameChanged(tcrfea, fireFromMonitor: true);
                            return;
                        }
                    }

                    // Un-cloaking a transceiver is refused when the manager forbids it: a Cloaked
                    // event is fired so listeners re-read the unchanged value, and the method
                    // returns before Data.Cloak is touched.
                    if ((value == false) && GetUID() is TransceiverDeviceUID)
                    {
                        if (m_ReferenceFrameManager.IsItPermissableToEnableUSBLTransceiver(GetUID()) == false)
                        {
                            var tcrfea = new ReferenceFrameChangedEventArgs(this.Data.UID, ReferenceFramePropertyField.Cloaked);
                            FireReferenceFrameChanged(tcrfea, fireFromMonitor: true);
                            return;
                        }
                    }

                    // Data.Cloak is written before the top-level frame is looked up, so the value
                    // changes even when that frame is not found; in that case no events fire and
                    // the lists of available devices are not rebuilt.
                    this.Data.Cloak = value;
                    var topLevelUID = m_ReferenceFrameManager.GetTopLevelParent(GetUID());
                    var rf = m_ReferenceFrameManager.GetReferenceFrame(topLevelUID) as ReferenceFrame;
                    if (rf != null)
                    {
                        if (value)
                        {
                            // Clearing the selections before the lists are rebuilt keeps the
                            // top-level frame from using a hidden device as its pitch-roll or
                            // heading source.
                            if (rf.GetSelectedPitchRollDeviceUID() == GetUID())
                            {
                                rf.SetSelectedPitchRollDeviceUID(null);
                            }
                            if (rf.GetSelectedHeadingDeviceUID() == GetUID())
                            {
                                rf.SetSelectedHeadingDeviceUID(null);
                            }
                        }
                        // Runs on both hiding and showing, so a device that reappears becomes
                        // selectable again for pitch-roll, heading and depth.
                        m_ReferenceFrameManager.UpdateAvailablePitchRollHeadingDepthDevices(topLevelUID);

                        // Only transceivers affect the 5G/6G compatibility setup, so only a change
                        // to a transceiver's cloak reconfigures it.
                        if (m_Data.UID is TransceiverDeviceUID)
                        {
                            m_ReferenceFrameManager.ConfigureFor5G6GCompatibility();
                        }

                        // The same event object goes both to this frame's listeners and, through
                        // the manager, to the manager's listeners.
                        var e = new ReferenceFrameChangedEventArgs(GetUID(), ReferenceFramePropertyField.Cloaked);
                        FireReferenceFrameChanged(e, fireFromMonitor: true);
                        m_ReferenceFrameManager.OnReferenceFrameChanged(this, new List<EventArgs>() { e }, fireFromMonitor: true);
                    }
                }
            }
        }
        #endregion BeaconReferenceFrameProperty


        #region Base Station Properties
        /// <summary>
        /// For base stations the beacon prefix is the device name itself, so it shares its storage
        /// with GetName and SetName on non-beacon frames.
        /// </summary>
        public string GetBeaconPrefix()
        {
            return GetDeviceName();
        }
        public void SetBeaconPrefix(string value)
        {
            SetDeviceName(value);
        }
        #endregion Base Station Properties

        #region BeaconSensorMonitoringProperty
        /// <summary>
        /// Reads the newest topN records of the given item type for this frame from the tracker's
        /// SQL store. GetUID() is cast to PhysicalObjectUID, which throws InvalidCastException if
        /// the UID is of another type.
        /// </summary>
        public List<ILoggerDataItem> GetBeaconSensorMonitoringTopNObservations(DataItemType dataItemType, int topN)
        {
            return m_ReferenceFrameManager.Tracker.GetTopNSQLDatabaseRecords(dataItemType, (PhysicalObjectUID)GetUID(), topN);
        }

        public double GetBeaconSensorMonitoringCalibratedDepth()
        {
            return Data.BeaconSensorMonitoringCalibratedDepth;
        }
        /// <summary>
        /// Calibrated setters write only on change and announce MonitoringAlarms at manager level.
        /// The manager then re-checks the matching quantity across all sensor-monitoring frames;
        /// the check runs after the write, so it sees the new value.
        /// </summary>
        public void SetBeaconSensorMonitoringCalibratedDepth(double value)
        {
            if (value != Data.BeaconSensorMonitoringCalibratedDepth)
            {
                Data.BeaconSensorMonitoringCalibratedDepth = value;

                var e = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.MonitoringAlarms);
                m_ReferenceFrameManager.OnReferenceFrameManagerChanged(e);
                m_ReferenceFrameManager.CheckAllBSMDepths();
            }
        }
        public double GetBeaconSensorMonitoringCalibratedTilt()
        {
            return Data.BeaconSensorMonitoringCalibratedTilt;
        }
        /// <summary>
        /// Same pattern as the calibrated depth setter, but the manager re-check covers angles,
        /// which is how tilt calibration reaches the angle checks.
        /// </summary>
        public void SetBeaconSensorMonitoringCalibratedTilt(double value)
        {
            if (value != Data.BeaconSensorMonitoringCalibratedTilt)
            {
                Data.BeaconSensorMonitoringCalibratedTilt = value;

                var e = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.MonitoringAlarms);
                m_ReferenceFrameManager.OnReferenceFrameManagerChanged(e);
                m_ReferenceFrameManager.CheckAllBSMAngles();
            }
        }
        public double GetBeaconSensorMonitoringCalibratedTemperature()
        {
            return Data.BeaconSensorMonitoringCalibratedTemperature;
        }
        /// <summary>
        /// Same pattern as the calibrated depth setter, with the manager re-checking temperatures
        /// after the write.
        /// </summary>
        public void SetBeaconSensorMonitoringCalibratedTemperature(double value)
        {
            if (value != Data.BeaconSensorMonitoringCalibratedTemperature)
            {
                Data.BeaconSensorMonitoringCalibratedTemperature = value;

                var e = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.MonitoringAlarms);
                m_ReferenceFrameManager.OnReferenceFrameManagerChanged(e);
                m_ReferenceFrameManager.CheckAllBSMTemperatures();
            }
        }

        public double GetBeaconSensorMonitoringCalibratedSoundSpeed()
        {
            return Data.BeaconSensorMonitoringCalibratedSoundSpeed;
        }
        /// <summary>
        /// Same pattern as the calibrated depth setter, with the manager re-checking sound speeds
        /// after the write.
        /// </summary>
        public void SetBeaconSensorMonitoringCalibratedSoundSpeed(double value)
        {
            if (value != Data.BeaconSensorMonitoringCalibratedSoundSpeed)
            {
                Data.BeaconSensorMonitoringCalibratedSoundSpeed = value;

                var e = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.MonitoringAlarms);
                m_ReferenceFrameManager.OnReferenceFrameManagerChanged(e);
                m_ReferenceFrameManager.CheckAllBSMSoundSpeeds();
            }
        }
        public DifferentialTiltStatus GetBeaconSensorMonitoringTiltStatus()
        {
            return Data.BeaconSensorMonitoringTiltStatus;
        }
        /// <summary>
        /// Status setters notify only this frame's listeners with RefreshList so list views redraw;
        /// the manager is not told, and no re-check runs.
        /// </summary>
        public void SetBeaconSensorMonitoringTiltStatus(DifferentialTiltStatus value)
        {
            if (Data.BeaconSensorMonitoringTiltStatus != value)
            {
                Data.BeaconSensorMonitoringTiltStatus = value;

                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RefreshList);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }
        public DifferentialDepthStatus GetBeaconSensorMonitoringDepthStatus()
        {
            return Data.BeaconSensorMonitoringDepthStatus;
        }
        public void SetBeaconSensorMonitoringDepthStatus(DifferentialDepthStatus value)
        {
            if (Data.BeaconSensorMonitoringDepthStatus != value)
            {
                Data.BeaconSensorMonitoringDepthStatus = value;

                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RefreshList);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }
        public DifferentialTemperatureStatus GetBeaconSensorMonitoringTemperatureStatus()
        {
            return Data.BeaconSensorMonitoringTemperatureStatus;
        }
        public void SetBeaconSensorMonitoringTemperatureStatus(DifferentialTemperatureStatus value)
        {
            if (Data.BeaconSensorMonitoringTemperatureStatus != value)
            {
                Data.BeaconSensorMonitoringTemperatureStatus = value;

                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RefreshList);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }
        public DifferentialSoundSpeedStatus GetBeaconSensorMonitoringSoundSpeedStatus()
        {
            return Data.BeaconSensorMonitoringSoundSpeedStatus;
        }
        public void SetBeaconSensorMonitoringSoundSpeedStatus(DifferentialSoundSpeedStatus value)
        {
            if (Data.BeaconSensorMonitoringSoundSpeedStatus != value)
            {
                Data.BeaconSensorMonitoringSoundSpeedStatus = value;

                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RefreshList);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }
        public bool GetBeaconSensorMonitoringAngleAlarmSet()
        {
            return Data.BeaconSensorMonitoringAngleAlarmSet;
        }
        /// <summary>
        /// Alarm-enable flags notify the manager with MonitoringAlarms on change but, unlike the
        /// calibrated values, start no manager re-check.
        /// </summary>
        public void SetBeaconSensorMonitoringAngleAlarmSet(bool value)
        {
            if (Data.BeaconSensorMonitoringAngleAlarmSet != value)
            {
                Data.BeaconSensorMonitoringAngleAlarmSet = value;

                var e = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.MonitoringAlarms);
                m_ReferenceFrameManager.OnReferenceFrameManagerChanged(e);
            }
        }
        public bool GetBeaconSensorMonitoringDepthAlarmSet()
        {
            return Data.BeaconSensorMonitoringDepthAlarmSet;
        }
        public void SetBeaconSensorMonitoringDepthAlarmSet(bool value)
        {
            if (Data.BeaconSensorMonitoringDepthAlarmSet != value)
            {
                Data.BeaconSensorMonitoringDepthAlarmSet = value;

                var e = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.MonitoringAlarms);
                m_ReferenceFrameManager.OnReferenceFrameManagerChanged(e);
            }
        }
        public bool GetBeaconSensorMonitoringTemperatureAlarmSet()
        {
            return Data.BeaconSensorMonitoringTemperatureAlarmSet;
        }
        public void SetBeaconSensorMonitoringTemperatureAlarmSet(bool value)
        {
            if (Data.BeaconSensorMonitoringTemperatureAlarmSet != value)
            {
                Data.BeaconSensorMonitoringTemperatureAlarmSet = value;

                var e = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.MonitoringAlarms);
                m_ReferenceFrameManager.OnReferenceFrameManagerChanged(e);
            }
        }
        public bool GetBeaconSensorMonitoringSoundSpeedAlarmSet()
        {
            return Data.BeaconSensorMonitoringSoundSpeedAlarmSet;
        }
        public void SetBeaconSensorMonitoringSoundSpeedAlarmSet(bool value)
        {
            if (Data.BeaconSensorMonitoringSoundSpeedAlarmSet != value)
            {
                Data.BeaconSensorMonitoringSoundSpeedAlarmSet = value;

                var e = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.MonitoringAlarms);
                m_ReferenceFrameManager.OnReferenceFrameManagerChanged(e);
            }
        }
        public double GetBeaconLastSensorReadingSoundSpeed()
        {
            return Data.BeaconSensorMonitoringSoundSpeed;
        }
        /// <summary>
        /// Reading setters have no change check: every call stamps the approximate common time and
        /// fires with fireFromMonitor false, so a repeated identical reading still refreshes its
        /// timestamp. SaveLastObsTimes persists that timestamp, and Load uses it to fetch the
        /// matching SQL record.
        /// </summary>
        public void SetBeaconLastSensorReadingSoundSpeed(double value)
        {
            Data.BeaconSensorMonitoringSoundSpeed = value;
            Data.BeaconSensorMonitoringSoundSpeedLastUpdateTime = TimeProvider.GetApproximateCommonTime();

            var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.BSMSoundSpeed);
            FireReferenceFrameChanged(e, fireFromMonitor: false);
        }
        public double GetBeaconLastSensorReadingHeading()
        {
            return Data.BeaconSensorMonitoringHeading;
        }
        /// <summary>
        /// Heading has its own timestamp, separate from pitch-roll, even though a
        /// pitch-roll-heading record restored in LoadLastMonitoringObservations sets both.
        /// </summary>
        public void SetBeaconLastSensorReadingHeading(double value)
        {
            Data.BeaconSensorMonitoringHeading = value;
            Data.BeaconSensorMonitoringHeadingLastUpdateTime = TimeProvider.GetApproximateCommonTime();

            var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.BSMHeading);
            FireReferenceFrameChanged(e, fireFromMonitor: false);
        }
        /// <summary>
        /// Returns the time stamped by the sound-speed setter or restored by Load; SaveLastObsTimes
        /// writes it out as ticks.
        /// </summary>
        public CommonTime GetBeaconLastSensorReadingSoundSpeedUpdateTime()
        {
            return Data.BeaconSensorMonitoringSoundSpeedLastUpdateTime;
        }
        public CommonTime GetBeaconLastSensorReadingHeadingUpdateTime()
        {
            return Data.BeaconSensorMonitoringHeadingLastUpdateTime;
        }

        #endregion BeaconSensorMonitoringProperty


        #region BeaconMonitoringProperty
        public RiserProfilingNodeType GetRiserProfilingNodeType()
        {
            return Data.RiserProfilingNodeType;
        }
        /// <summary>
        /// After notifying listeners, the manager re-runs CheckBOPToLFJ for this UID and
        /// CheckGyroCompattsHaveBSMEnabled, so a type change can alter results kept for other
        /// frames as well.
        /// </summary>
        public void SetRiserProfilingNodeType(RiserProfilingNodeType value)
        {
            if (Data.RiserProfilingNodeType != value)
            {
                Data.RiserProfilingNodeType = value;

                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RiserProfilingNodeType);
                FireReferenceFrameChanged(e, fireFromMonitor: true);

                m_ReferenceFrameManager.CheckBOPToLFJ(Data.UID);
                m_ReferenceFrameManager.CheckGyroCompattsHaveBSMEnabled();
            }
        }
        public double GetBeaconLastSensorReadingDepth()
        {
            return Data.RiserProfilingDepth;
        }
        /// <summary>
        /// Depth readings use the riser-profiling fields, the same ones that
        /// LoadLastMonitoringObservations fills from the SQL store.
        /// </summary>
        public void SetBeaconLastSensorReadingDepth(double value)
        {
            Data.RiserProfilingDepth = value;
            Data.RiserProfilingDepthLastUpdateTime = TimeProvider.GetApproximateCommonTime();

            var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RiserProfilingDepth);
            FireReferenceFrameChanged(e, fireFromMonitor: false);
        }
        public double GetBeaconLastSensorReadingTemperature()
        {
            return Data.RiserProfilingTemperature;
        }
        public void SetBeaconLastSensorReadingTemperature(double value)
        {
            Data.RiserProfilingTemperature = value;
            Data.RiserProfilingTemperatureLastUpdateTime = TimeProvider.GetApproximateCommonTime();

            var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RiserProfilingTemperature);
            FireReferenceFrameChanged(e, fireFromMonitor: false);
        }

        /// <summary>
        /// Copies out the resolved current, its status and the raw readings; the raw collection is
        /// returned through Clone rather than as the stored reference.
        /// </summary>
        public void GetRiserProfilingWaterCurrent(out double vel, out double hdg, out double beta, out AquadoppResolver.Status status, out WaterCurrentSensorDataCollection currents)
        {
            vel = Data.RiserProfilingWaterCurrentVelocity;
            hdg = Data.RiserProfilingWaterCurrentHeading;
            beta = Data.RiserProfilingWaterCurrentBeta;
            status = Data.RiserProfilingWaterCurrentStatus;
            currents = Data.RiserProfilingWaterCurrentRawData.Clone();
        }

        /// <summary>
        /// Keeps the caller's collection reference as given, together with the resolved values, and
        /// always stamps a new update time and notifies with fireFromMonitor true, whether or not
        /// anything changed.
        /// </summary>
        public void SetRiserProfilingWaterCurrent(double vel, double hdg, double beta, AquadoppResolver.Status status, WaterCurrentSensorDataCollection currents)
        {
            Data.RiserProfilingWaterCurrentVelocity = vel;
            Data.RiserProfilingWaterCurrentHeading = hdg;
            Data.RiserProfilingWaterCurrentBeta = beta;
            Data.RiserProfilingWaterCurrentRawData = currents;
            Data.RiserProfilingWaterCurrentStatus = status;
            Data.RiserProfilingWaterCurrentLastUpdateTime = TimeProvider.GetApproximateCommonTime();
            var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RiserProfilingWaterCurrent);
            FireReferenceFrameChanged(e, fireFromMonitor: true);
        }

        public double GetRiserProfilingPitchOffset()
        {
            return Data.RiserProfilingPitchOffset;
        }
        /// <summary>
        /// Pitch and roll offsets are written only on change and share the RiserProfilingPRHOffset
        /// event field; each change makes the manager re-check the BOP-to-LFJ relation for this
        /// UID.
        /// </summary>
        public void SetRiserProfilingPitchOffset(double value)
        {
            if (Data.RiserProfilingPitchOffset != value)
            {
                Data.RiserProfilingPitchOffset = value;

                ReferenceFrameChangedEventArgs e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RiserProfilingPRHOffset);
                FireReferenceFrameChanged(e, fireFromMonitor: true);

                m_ReferenceFrameManager.CheckBOPToLFJ(Data.UID);
            }
        }
        public double GetRiserProfilingRollOffset()
        {
            return Data.RiserProfilingRollOffset;
        }
        public void SetRiserProfilingRollOffset(double value)
        {
            if (Data.RiserProfilingRollOffset != value)
            {
                Data.RiserProfilingRollOffset = value;

                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RiserProfilingPRHOffset);
                FireReferenceFrameChanged(e, fireFromMonitor: true);

                m_ReferenceFrameManager.CheckBOPToLFJ(Data.UID);
            }
        }
        public double GetRiserProfilingHeadingOffsetToRiser()
        {
            return Data.RiserProfilingHeadingOffsetToRiser;
        }
        /// <summary>
        /// No change check here: every call stamps a fresh update time, fires and re-runs the
        /// BOP-to-LFJ check, including calls from UpdateMonitoring with an unchanged value.
        /// LoadLastMonitoringObservations uses this offset when it resolves water current from beam
        /// data.
        /// </summary>
        public void SetRiserProfilingHeadingOffsetToRiser(double value)
        {
            Data.RiserProfilingHeadingOffsetToRiser = value;
            Data.RiserProfilingHeadingOffsetToRiserLastUpdateTime = TimeProvider.GetApproximateCommonTime();

            var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RiserProfilingHeadingOffsetToRiser);
            FireReferenceFrameChanged(e, fireFromMonitor: true);

            m_ReferenceFrameManager.CheckBOPToLFJ(Data.UID);
        }
        public double GetRiserProfilingManuaDepth()
        {
            return Data.RiserProfilingManuaDepth;
        }
        /// <summary>
        /// The manual depth value and its enable flag share the RiserProfilingManualDepth event
        /// field and fire on every call, changed or not.
        /// </summary>
        public void SetRiserProfilingManuaDepth(double value)
        {
            Data.RiserProfilingManuaDepth = value;

            var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RiserProfilingManualDepth);
            FireReferenceFrameChanged(e, fireFromMonitor: true);
        }
        public bool GetRiserProfilingManuaDepthEnabled()
        {
            return Data.RiserProfilingManuaDepthEnabled;
        }
        public void SetRiserProfilingManuaDepthEnabled(bool value)
        {
            Data.RiserProfilingManuaDepthEnabled = value;

            var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RiserProfilingManualDepth);
            FireReferenceFrameChanged(e, fireFromMonitor: true);
        }
        public DifferentialTiltStatus GetRiserProfilingTiltStatus()
        {
            return Data.RiserProfilingTiltStatus;
        }
        /// <summary>
        /// Like the sensor-monitoring status setters, this notifies only this frame with
        /// RefreshList.
        /// </summary>
        public void SetRiserProfilingTiltStatus(DifferentialTiltStatus value)
        {
            if (Data.RiserProfilingTiltStatus != value)
            {
                Data.RiserProfilingTiltStatus = value;

                ReferenceFrameChangedEventArgs e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RefreshList);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }
        public bool GetRiserProfilingAngleAlarmSet()
        {
            return Data.RiserProfilingAngleAlarmSet;
        }
        /// <summary>
        /// Notifies the manager with MonitoringAlarms on change, in the same way as the
        /// sensor-monitoring alarm flags.
        /// </summary>
        public void SetRiserProfilingAngleAlarmSet(bool value)
        {
            if (Data.RiserProfilingAngleAlarmSet != value)
            {
                Data.RiserProfilingAngleAlarmSet = value;

                var e = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.MonitoringAlarms);
                m_ReferenceFrameManager.OnReferenceFrameManagerChanged(e);
            }
        }
        public double GetBeaconLastSensorReadingPitch()
        {
            return Data.RiserProfilingPitch;
        }

        /// <summary>
        /// Pitch and roll are set together and share one timestamp; LoadLastObsTimes restores that
        /// single timestamp from both the Pitch and Roll elements.
        /// </summary>
        public void SetBeaconLastSensorReadingPitchRoll(double dPitch, double dRoll)
        {
            Data.RiserProfilingPitch = dPitch;
            Data.RiserProfilingRoll = dRoll;
            Data.RiserProfilingPitchRollLastUpdateTime = TimeProvider.GetApproximateCommonTime();

            var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RiserProfilingPitchRoll);
            FireReferenceFrameChanged(e, fireFromMonitor: false);

            m_ReferenceFrameManager.CheckBOPToLFJ(Data.UID);
        }

        public double GetBeaconLastSensorReadingRoll()
        {
            return Data.RiserProfilingRoll;
        }
        public CommonTime GetRiserProfilingHeadingOffsetToRiserLastUpdateTime()
        {
            return Data.RiserProfilingHeadingOffsetToRiserLastUpdateTime;
        }
        public CommonTime GetBeaconLastSensorReadingPitchRollUpdateTime()
        {
            return Data.RiserProfilingPitchRollLastUpdateTime;
        }
        public CommonTime GetBeaconLastSensorReadingTemperatureUpdateTime()
        {
            return Data.RiserProfilingTemperatureLastUpdateTime;
        }
        public CommonTime GetBeaconLastSensorReadingDepthUpdateTime()
        {
            return Data.RiserProfilingDepthLastUpdateTime;
        }
        public CommonTime GetRiserProfilingWaterCurrentLastUpdateTime()
        {
            return Data.RiserProfilingWaterCurrentLastUpdateTime;
        }
        #endregion BeaconMonitoringProperty

        #region MRAMS
        /// <summary>
        /// Derives the collection method from the device's DataReplyType: only RollAndPitch (angles
        /// in every ranging reply) maps to Scheduled, and every other reply type maps to Opportunistic.
        /// When there is no device or no beacon properties, the Opportunistic default is returned.
        /// </summary>
        public MonitoringCollectionMethod GetMRAMSNodeCollectionMethod()
        {
            var collectionMethod = MonitoringCollectionMethod.Opportunistic;
            var dev = m_ReferenceFrameManager.GetDevice(GetUID() as DeviceUID);
            if (dev != null)
            {
                var prop = dev.GetPropertiesCopy() as BeaconProperties;
                if (prop != null)
                {
                    CompattDataReplyType hdrCompatType = prop.DataReplyType;
                    if (hdrCompatType != CompattDataReplyType.RollAndPitch)
                    {
                        collectionMethod = MonitoringCollectionMethod.Opportunistic;
                    }
                    else
                    {
                        collectionMethod = MonitoringCollectionMethod.Scheduled;
                    }
                }
            }
            return collectionMethod;
        }
        
        /// <summary>
        /// Writes the reverse mapping into the device's default beacon properties and pushes them
        /// through the property controller: Opportunistic becomes DisablePPReplies and Scheduled
        /// becomes RollAndPitch, so GetMRAMSNodeCollectionMethod reads back the same method. Any
        /// other value leaves DataReplyType as it was but still pushes the properties.
        /// </summary>
        public void SetMRAMSNodeCollectionMethod(MonitoringCollectionMethod value)
        {
            var dev = m_ReferenceFrameManager.GetDevice(GetUID() as DeviceUID);
            if (dev != null)
            {
                var prop = dev.GetDefaultProperties<BeaconProperties>();
                if (prop != null)
                {
                    if (value == MonitoringCollectionMethod.Opportunistic)
                    {
                        prop.DataReplyType = CompattDataReplyType.DisablePPReplies;
                    }
                    else if (value == MonitoringCollectionMethod.Scheduled)
                    {
                        prop.DataReplyType = CompattDataReplyType.RollAndPitch;
                    }
                    m_ReferenceFrameManager.GetDeviceProvider().
                        GetPropertyController().UpdateDeviceProperties<BeaconProperties>(new List<BeaconProperties>() { prop });
                }
            }

            // Both events fire even when no device was found and nothing was written, and they
            // reuse the RiserProfilingNodeType field.
            var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RiserProfilingNodeType);
            FireReferenceFrameChanged(e, fireFromMonitor: true);
            m_ReferenceFrameManager.OnReferenceFrameChanged(this, new List<EventArgs>() { e }, fireFromMonitor: true);
        }
        /// <summary>
        /// Timeout in seconds for this node, built on the collection method. Example: Opportunistic
        /// with a 5 s collection interval gives 5 + 30 = 35 s; Scheduled with a 10 s update rate
        /// gives 2 × 10 + 8 = 28 s. Any other method returns 0.
        /// </summary>
        public double GetMRAMSTimeOutThresholdSeconds()
        {
            double val = 0;
            MonitoringCollectionMethod coll = GetMRAMSNodeCollectionMethod();
            if (coll == MonitoringCollectionMethod.Opportunistic)
            {
                val = GetMRAMSCollectionIntervalSeconds() + 30;
            }
            else if (coll == MonitoringCollectionMethod.Scheduled)
            {
                val = 2 * GetUpdateRateSeconds() + 8;
            }
            return val;
        }

        public double GetMRAMSCollectionIntervalSeconds()
        {
            return Data.MRAMSCollectionIntervalSeconds;
        }
       
        /// <summary>
        /// Changing the interval reuses the RiserProfilingNodeType event field, so node-type
        /// listeners also see interval changes; it is announced to this frame's listeners and to
        /// the manager.
        /// </summary>
        public void SetMRAMSCollectionIntervalSeconds(double value)
        {
            if (Data.MRAMSCollectionIntervalSeconds != value)
            {
                Data.MRAMSCollectionIntervalSeconds = value;

                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.RiserProfilingNodeType);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
                m_ReferenceFrameManager.OnReferenceFrameChanged(this, new List<EventArgs>() { e }, fireFromMonitor: true);
            }
        }
        #endregion

        /// <summary>
        /// Plain accessor over m_transceiverVariety; a change fires no event and reaches disk only
        /// through Save.
        /// </summary>
        public TransceiverVarieties TransceiverVariety { get { return m_transceiverVariety; } set { m_transceiverVariety = value; } }

        #region  bass class overides

        /// <summary>
        /// Order matters: base.Load fills Data, LoadMonitoring reads the node type, offsets and
        /// last-observation times, and LoadLastMonitoringObservations needs those times and the
        /// heading offset to query SQL and resolve water current. The alarm check runs afterwards
        /// so it sees the loaded state. Values are written directly, so no change events fire.
        /// </summary>
        public override void Load(XmlElement e)
        {
            base.Load(e);
            LoadMonitoring(e);
            LoadERAMonitoring(e);
            LoadLastMonitoringObservations();
            UpdateSmsTrackingProtocolVersionAlarms();

            m_transceiverVariety = XMLHelper.LoadEnumAttribute<TransceiverVarieties>(e, "TransceiverVariety", TransceiverVarieties.ESM);

        }

        /// <summary>
        /// Writes the base attributes first, then the monitoring attributes plus a LastObsTimes
        /// child, then the ERA offsets and the transceiver variety; Load reads the same names back.
        /// </summary>
        public override void Save(ref XmlDocument doc, ref XmlElement e)
        {
            base.Save(ref doc, ref e);
            SaveMonitoring(ref doc, ref e);
            SaveERAMonitoring(ref doc, ref e);

            XMLHelper.SaveEnumAttribute(ref doc, ref e, "TransceiverVariety", m_transceiverVariety);

        }
        /// <summary>
        /// Unlike Load, this routes values through the setters so change events and manager checks
        /// fire; calibrated values, last-observation times and the transceiver variety are left
        /// untouched.
        /// </summary>
        public override void Update(XmlElement e)
        {
            base.Update(e);
            UpdateMonitoring(e);
            UpdateERAMonitoring(e);
        }
        /// <summary>
        /// Not persisted; the setter notifies the manager directly, and only when the value
        /// actually changes.
        /// </summary>
        public OperationalStatus OperationalStatus
        {
            get { return m_LastOperationalStatus; }
            set
            {
                if (m_LastOperationalStatus != value)
                {
                    m_LastOperationalStatus = value;
                    m_ReferenceFrameManager.OnReferenceFrameChanged(this, new List<EventArgs>() { new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.OperationalStatus) }, fireFromMonitor: true);
                }
            }
        }

        /// <summary>
        /// Navigation controllers are looked up apart from other devices; when neither a provider
        /// nor a device is found, the call does nothing.
        /// </summary>
        private void SetDeviceName(string value)
        {
            var dp = m_ReferenceFrameManager.GetDeviceProvider();
            if (dp != null)
            {
                if (this.Data.UID is NavControllerDeviceUID)
                {
                    var nav = dp.GetNavigationController(this.Data.UID as DeviceUID) as INavigationController;
                    if (nav != null)
                    {
                        nav.SetName(value);
                    }
                }
                else
                {
                    var dev = dp.GetDevice(this.Data.UID as DeviceUID) as IDevice;
                    if (dev != null)
                    {
                        dev.SetName(value);
                    }
                }
            }
        }


        /// <summary>
        /// Starts from Data.Name and replaces it with the live device's or navigation controller's
        /// name when one is found.
        /// </summary>
        private String GetDeviceName()
        {
            string name = this.Data.Name;
            var dp = m_ReferenceFrameManager.GetDeviceProvider();
            if (dp != null)
            {
                if (this.Data.UID is NavControllerDeviceUID)
                {
                    var nav = dp.GetNavigationController(this.Data.UID as DeviceUID) as INavigationController;
                    if (nav != null)
                    {
                        name = nav.Name;
                    }
                }
                else
                {
                    var dev = dp.GetDevice(this.Data.UID as DeviceUID) as IDevice;
                    if (dev != null)
                    {
                        name = dev.Name;
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// Enables only beacons, and only when they are disabled; frames whose UID resolves to a
        /// non-beacon device, or to none, are left alone.
        /// </summary>
        protected override void Enable()
        {
            var dp = m_ReferenceFrameManager.GetDeviceProvider();
            if (dp != null)
            {
                var bea = dp.GetDevice(this.Data.UID as DeviceUID) as IBeacon;
                if (bea != null)
                {
                    if (bea.IsEnabled == false)
                    {
                        bea.Enable(true);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the beacon's bad-range count before setting IsTracked on its current settings,
        /// then re-evaluates the SMS-tracking protocol alarm, since that alarm depends on tracking
        /// state.
        /// </summary>
        protected override void SetBeaconTrackedProperty(bool bIsTracked)
        {
            var dp = m_ReferenceFrameManager.GetDeviceProvider();
            if (dp != null)
            {
                var bea = dp.GetDevice(this.Data.UID as DeviceUID) as IBeacon;
                if (bea != null)
                {
                    bea.NanoTranponderBadRangeCountInPpm = 0;
                    bea.GetCurrentSettings().IsTracked = bIsTracked;
                    UpdateSmsTrackingProtocolVersionAlarms();
                }
            }
        }
        /// <summary>
        /// Falls back to Data.Name when there is no provider or device.
        /// </summary>
        private string GetComputedDeviceDisplayName()
        {
            string name = this.Data.Name;
            var dp = m_ReferenceFrameManager.GetDeviceProvider();
            if (dp != null)
            {
                var dev = dp.GetDevice(this.Data.UID as DeviceUID) as IDevice;

                if (dev != null)
                {
                    name = dev.GetComputedDeviceDisplayName();
                }
            }
            return name;
        }
        #endregion

        /// <summary>
        /// Restores the last readings from the tracker's SQL records after an XML load. Nothing
        /// happens for the NotInit node type, which is also the default when the attribute is
        /// missing. Each query runs only when its saved timestamp is not CommonTime.MinValue, and
        /// it passes that time and this frame's UID.
        /// </summary>
        private void LoadLastMonitoringObservations()
        {
            try
            {
                if (GetRiserProfilingNodeType() != RiserProfilingNodeType.NotInit)
                {
                    IDepthObs tmpDepth = null;
                    IPitchRollObs tmpPitchRoll = null;
                    ITemperatureObs tmpTemperature = null;
                    IWaterCurrentObs tmpWaterCurrent = null;
                    ISoundSpeedObs tmpSoundSpeed = null;
                    IPitchRollHeadingObs tmpPitchRollHeading = null;

                    if (Data.RiserProfilingDepthLastUpdateTime != CommonTime.MinValue)
                    {
                        tmpDepth = m_ReferenceFrameManager.Tracker.GetLastSQLDatabaseRecord(DataItemType.DepthObs, Data.RiserProfilingDepthLastUpdateTime, (PhysicalObjectUID)GetUID()) as IDepthObs;
                    }

                    if (Data.RiserProfilingPitchRollLastUpdateTime != CommonTime.MinValue)
                    {
                        tmpPitchRoll = m_ReferenceFrameManager.Tracker.GetLastSQLDatabaseRecord(DataItemType.PitchRollObs, Data.RiserProfilingPitchRollLastUpdateTime, (PhysicalObjectUID)GetUID()) as IPitchRollObs;
                    }

                    if (Data.RiserProfilingTemperatureLastUpdateTime != CommonTime.MinValue)
                    {
                        tmpTemperature = m_ReferenceFrameManager.Tracker.GetLastSQLDatabaseRecord(DataItemType.TemperatureObs, Data.RiserProfilingTemperatureLastUpdateTime, (PhysicalObjectUID)GetUID()) as ITemperatureObs;
                    }
                    if (Data.RiserProfilingWaterCurrentLastUpdateTime != CommonTime.MinValue)
                    {
                        tmpWaterCurrent = m_ReferenceFrameManager.Tracker.GetLastSQLDatabaseRecord(DataItemType.WaterCurrentObs, Data.RiserProfilingWaterCurrentLastUpdateTime, (PhysicalObjectUID)GetUID()) as IWaterCurrentObs;
                    }
                    if (Data.BeaconSensorMonitoringSoundSpeedLastUpdateTime != CommonTime.MinValue)
                    {
                        tmpSoundSpeed = m_ReferenceFrameManager.Tracker.GetLastSQLDatabaseRecord(DataItemType.SoundSpeedObs, Data.BeaconSensorMonitoringSoundSpeedLastUpdateTime, (PhysicalObjectUID)GetUID()) as ISoundSpeedObs;
                    }

                    if (Data.BeaconSensorMonitoringHeadingLastUpdateTime != CommonTime.MinValue)
                    {
                        tmpPitchRollHeading = m_ReferenceFrameManager.Tracker.GetLastSQLDatabaseRecord(DataItemType.PitchRollHeadingObs, Data.BeaconSensorMonitoringHeadingLastUpdateTime, (PhysicalObjectUID)GetUID()) as IPitchRollHeadingObs;
                    }

                    // Each value and its timestamp are replaced from the record, so the time in
                    // memory becomes the record's own TimeStamp converted to common time.
                    if (tmpDepth != null)
                    {
                        Data.RiserProfilingDepth = tmpDepth.Depth;
                        Data.RiserProfilingDepthLastUpdateTime = TimeProvider.ConvertToCommonTime(tmpDepth.TimeStamp);
                    }
                    // A pitch-roll-heading record wins over a plain pitch-roll record, and its
                    // time is used both for the heading and for the pitch-roll timestamp.
                    if (tmpPitchRollHeading != null)
                    {
                        Data.BeaconSensorMonitoringHeading = tmpPitchRollHeading.Heading;
                        Data.BeaconSensorMonitoringHeadingLastUpdateTime = TimeProvider.ConvertToCommonTime(tmpPitchRollHeading.TimeStamp);

                        Data.RiserProfilingPitch = tmpPitchRollHeading.Pitch;
                        Data.RiserProfilingRoll = tmpPitchRollHeading.Roll;
                        Data.RiserProfilingPitchRollLastUpdateTime = TimeProvider.ConvertToCommonTime(tmpPitchRollHeading.TimeStamp);
                    }
                    else if (tmpPitchRoll != null)
                    {
                        Data.RiserProfilingPitch = tmpPitchRoll.Pitch;
                        Data.RiserProfilingRoll = tmpPitchRoll.Roll;
                        Data.RiserProfilingPitchRollLastUpdateTime = TimeProvider.ConvertToCommonTime(tmpPitchRoll.TimeStamp);
                    }
                    if (tmpTemperature != null)
                    {
                        Data.RiserProfilingTemperature = tmpTemperature.Temperature;
                        Data.RiserProfilingTemperatureLastUpdateTime = TimeProvider.ConvertToCommonTime(tmpTemperature.TimeStamp);
                    }
                    // Only the raw beam data and its time are taken from the record; the resolved
                    // values are computed again below.
                    if (tmpWaterCurrent != null)
                    {
                        Data.RiserProfilingWaterCurrentRawData = tmpWaterCurrent.WaterCurrentSensorDataCollection;
                        Data.RiserProfilingWaterCurrentLastUpdateTime = TimeProvider.ConvertToCommonTime(tmpWaterCurrent.TimeStamp);
                    }
                    if (tmpSoundSpeed != null)
                    {
                        Data.BeaconSensorMonitoringSoundSpeed = tmpSoundSpeed.Speed;
                        Data.BeaconSensorMonitoringSoundSpeedLastUpdateTime = TimeProvider.ConvertToCommonTime(tmpSoundSpeed.TimeStamp);
                    }

                    // Without a water-current record, the status becomes int.MinValue cast to the
                    // status enum and all three resolved values become NaN, replacing what was
                    // stored before.
                    AquadoppResolver.Status status = AquadoppResolver.Status.Unknown;
                    double velX = double.NaN, velY = double.NaN, velZ = double.NaN;
                    if ((tmpWaterCurrent != null) && (Data != null))
                    {
                        // Resolves the current from raw beam data, using the heading offset that
                        // LoadMonitoring read just before.
                        status = AquadoppResolver.CalculateWaterCurrentFromBeamData(tmpWaterCurrent.WaterCurrentSensorDataCollection, Data.RiserProfilingHeadingOffsetToRiser, out velX, out velY, out velZ);
                    }
                    Data.RiserProfilingWaterCurrentStatus = status;
                    Data.RiserProfilingWaterCurrentVelocity = velX;
                    Data.RiserProfilingWaterCurrentHeading = velY;
                    Data.RiserProfilingWaterCurrentBeta = velZ;
                }
            }
            catch (Exception e) 
            {
                // Any failure is logged with the frame name and the remaining steps are skipped;
                // values written before the failure stay in Data.
                WindowsEvent.Log(e, "DeviceReferenceFrame: Loading last record from SQL failed for : " + GetName());
            }
        }

        /// <summary>
        /// Missing attributes fall back to the defaults given, for example a collection interval of
        /// 5.0 s and the NotInit node type.
        /// </summary>
        private void LoadMonitoring(XmlElement e)
        {
            Data.RiserProfilingNodeType = XMLHelper.LoadEnumAttribute<RiserProfilingNodeType>(e, "RiserProfilingNodeType", RiserProfilingNodeType.NotInit);
            // Unknown, NotBSM and SingleSensor all set the deployment-defined UI category; other
            // node types keep the category that base.Load set.
            if (Data.RiserProfilingNodeType == RiserProfilingNodeType.Unknown || Data.RiserProfilingNodeType == RiserProfilingNodeType.NotBSM)
            {
                Data.UICategory = ReferenceFrameData.UICategoryDefinedByDeployment;
            }
            else if (Data.RiserProfilingNodeType == RiserProfilingNodeType.SingleSensor)
            {
                Data.UICategory = ReferenceFrameData.UICategoryDefinedByDeployment;
            }

            Data.RiserProfilingPitchOffset = XMLHelper.LoadAttribute(e, "RiserProfilingPitchOffset", 0.0);
            Data.RiserProfilingRollOffset = XMLHelper.LoadAttribute(e, "RiserProfilingRollOffset", 0.0);
            Data.RiserProfilingHeadingOffsetToRiser = XMLHelper.LoadAttribute(e, "RiserProfilingHeadingOffsetToRiser", 0.0);

            Data.RiserProfilingManuaDepth = XMLHelper.LoadAttribute(e, "RiserProfilingManuaDepth", 0.0);
            Data.RiserProfilingManuaDepthEnabled = XMLHelper.LoadAttribute(e, "RiserProfilingManuaDepthEnabled", false);
            Data.MRAMSCollectionIntervalSeconds = XMLHelper.LoadAttribute(e, "MRAMSCollectionIntervalSeconds", 5.0);

            Data.BeaconSensorMonitoringCalibratedDepth = XMLHelper.LoadAttribute(e, "BeaconSensorMonitoringCalibratedDepth", 0.0);
            Data.BeaconSensorMonitoringCalibratedTilt = XMLHelper.LoadAttribute(e, "BeaconSensorMonitoringCalibratedTilt", 0.0);
            Data.BeaconSensorMonitoringCalibratedTemperature = XMLHelper.LoadAttribute(e, "BeaconSensorMonitoringCalibratedTemperature", 0.0);
            Data.BeaconSensorMonitoringCalibratedSoundSpeed = XMLHelper.LoadAttribute(e, "BeaconSensorMonitoringCalibratedSoundSpeed", 0.0);

            // Only children named LastObsTimes are read. The foreach casts every child to
            // XmlElement, so this element must hold only element children.
            foreach (XmlElement node in e.ChildNodes)
            {
                if (node.Name == "LastObsTimes")
                {
                    LoadLastObsTimes(node);
                }
            }
        }

        /// <summary>
        /// Calibrated values are saved here but read back only by LoadMonitoring; UpdateMonitoring
        /// does not apply them.
        /// </summary>
        private void SaveMonitoring(ref XmlDocument doc, ref XmlElement e)
        {
            XMLHelper.SaveEnumAttribute<RiserProfilingNodeType>(ref doc, ref e, "RiserProfilingNodeType", Data.RiserProfilingNodeType);
            XMLHelper.SaveAttribute(ref doc, ref e, "BeaconSensorMonitoringCalibratedDepth", Data.BeaconSensorMonitoringCalibratedDepth);
            XMLHelper.SaveAttribute(ref doc, ref e, "BeaconSensorMonitoringCalibratedTilt", Data.BeaconSensorMonitoringCalibratedTilt);
            XMLHelper.SaveAttribute(ref doc, ref e, "BeaconSensorMonitoringCalibratedTemperature", Data.BeaconSensorMonitoringCalibratedTemperature);

            XMLHelper.SaveAttribute(ref doc, ref e, "BeaconSensorMonitoringCalibratedSoundSpeed", Data.BeaconSensorMonitoringCalibratedSoundSpeed);
            XMLHelper.SaveAttribute(ref doc, ref e, "RiserProfilingPitchOffset", Data.RiserProfilingPitchOffset);
            XMLHelper.SaveAttribute(ref doc, ref e, "RiserProfilingRollOffset", Data.RiserProfilingRollOffset);
            XMLHelper.SaveAttribute(ref doc, ref e, "RiserProfilingHeadingOffsetToRiser", Data.RiserProfilingHeadingOffsetToRiser);

            XMLHelper.SaveAttribute(ref doc, ref e, "RiserProfilingManuaDepth", Data.RiserProfilingManuaDepth);
            XMLHelper.SaveAttribute(ref doc, ref e, "RiserProfilingManuaDepthEnabled", Data.RiserProfilingManuaDepthEnabled);
            XMLHelper.SaveAttribute(ref doc, ref e, "MRAMSCollectionIntervalSeconds", Data.MRAMSCollectionIntervalSeconds);

            // A new LastObsTimes child is appended on every call, holding one child element per
            // observed quantity.
            XmlElement node = doc.CreateElement("LastObsTimes");
            e.AppendChild(node);
            SaveLastObsTimes(ref doc, ref node);
        }
        /// <summary>
        /// Each value goes through its setter in this order; a missing attribute resets that value
        /// to its default instead of leaving it unchanged.
        /// </summary>
        private void UpdateMonitoring(XmlElement e)
        {
            RiserProfilingNodeType type = XMLHelper.LoadEnumAttribute<RiserProfilingNodeType>(e, "RiserProfilingNodeType", RiserProfilingNodeType.NotInit);
            SetRiserProfilingNodeType(type);

            double pitchOffset = XMLHelper.LoadAttribute(e, "RiserProfilingPitchOffset", 0.0);
            SetRiserProfilingPitchOffset(pitchOffset);

            double rollOffset = XMLHelper.LoadAttribute(e, "RiserProfilingRollOffset", 0.0);
            SetRiserProfilingRollOffset(rollOffset);

            double headingOffset = XMLHelper.LoadAttribute(e, "RiserProfilingHeadingOffsetToRiser", 0.0);
            SetRiserProfilingHeadingOffsetToRiser(headingOffset);

            double manualDepth = XMLHelper.LoadAttribute(e, "RiserProfilingManuaDepth", 0.0);
            SetRiserProfilingManuaDepth(manualDepth);

            bool manualDepthEnabled = XMLHelper.LoadAttribute(e, "RiserProfilingManuaDepthEnabled", false);
            SetRiserProfilingManuaDepthEnabled(manualDepthEnabled);

            double MRAMSCollectionIntervalSeconds = XMLHelper.LoadAttribute(e, "MRAMSCollectionIntervalSeconds", 5.0);
            SetMRAMSCollectionIntervalSeconds(MRAMSCollectionIntervalSeconds);
        }

        /// <summary>
        /// Each child is parsed in its own try block so one bad value does not stop the rest; a
        /// missing LastUpdateTime attribute reads as 0 ticks. Pitch and Roll both feed the single
        /// pitch-roll time, so whichever comes later in the document wins.
        /// </summary>
        private void LoadLastObsTimes(XmlElement e)
        {
            foreach (XmlElement node in e.ChildNodes)
            {
                if (node.Name == "Depth")
                {
                    try
                    {
                        // CommonTime is built from ticks, the same unit that SaveLastObsTimes
                        // writes.
                        Data.RiserProfilingDepthLastUpdateTime = new CommonTime(XMLHelper.LoadAttribute(node, "LastUpdateTime", 0L));
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc, "");
                    }
                }
                if (node.Name == "Pitch")
                {
                    try
                    {
                        Data.RiserProfilingPitchRollLastUpdateTime = new CommonTime(XMLHelper.LoadAttribute(node, "LastUpdateTime", 0L));
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc, "");
                    }
                }
                if (node.Name == "Roll")
                {
                    try
                    {
                        Data.RiserProfilingPitchRollLastUpdateTime = new CommonTime(XMLHelper.LoadAttribute(node, "LastUpdateTime", 0L));
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc, "");
                    }
                }
                if (node.Name == "Heading")
                {
                    try
                    {
                        Data.BeaconSensorMonitoringHeadingLastUpdateTime = new CommonTime(XMLHelper.LoadAttribute(node, "LastUpdateTime", 0L));
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc, "");
                    }
                }
                if (node.Name == "Temperature")
                {
                    try
                    {
                        Data.RiserProfilingTemperatureLastUpdateTime = new CommonTime(XMLHelper.LoadAttribute(node, "LastUpdateTime", 0L));
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc, "");
                    }
                }
                if (node.Name == "SoundSpeed")
                {
                    try
                    {
                        Data.BeaconSensorMonitoringSoundSpeedLastUpdateTime = new CommonTime(XMLHelper.LoadAttribute(node, "LastUpdateTime", 0L));
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc, "");
                    }
                }
                if (node.Name == "WaterCurrent")
                {
                    try
                    {
                        Data.RiserProfilingWaterCurrentLastUpdateTime = new CommonTime(XMLHelper.LoadAttribute(node, "LastUpdateTime", 0L));
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc, "");
                    }
                }
            }
        }
        /// <summary>
        /// Writes each timestamp as its Ticks value in string form, under a child element named for
        /// the quantity; LoadLastObsTimes parses those ticks back with a default of 0.
        /// </summary>
        private void SaveLastObsTimes(ref XmlDocument doc, ref XmlElement e)
        {
            XmlElement node = doc.CreateElement("Depth");
            e.AppendChild(node);

            XMLHelper.SaveAttribute(ref doc, ref node, "LastUpdateTime", GetBeaconLastSensorReadingDepthUpdateTime().Ticks.ToString());



            // Pitch and Roll both store the shared pitch-roll time, so either element restores it
            // and the two always agree.
            node = doc.CreateElement("Pitch");
            e.AppendChild(node);
            XMLHelper.SaveAttribute(ref doc, ref node, "LastUpdateTime", GetBeaconLastSensorReadingPitchRollUpdateTime().Ticks.ToString());

            node = doc.CreateElement("Roll");
            e.AppendChild(node);
            XMLHelper.SaveAttribute(ref doc, ref node, "LastUpdateTime", GetBeaconLastSensorReadingPitchRollUpdateTime().Ticks.ToString());




            node = doc.CreateElement("Heading");
            e.AppendChild(node);
            XMLHelper.SaveAttribute(ref doc, ref node, "LastUpdateTime", GetBeaconLastSensorReadingHeadingUpdateTime().Ticks.ToString());


            node = doc.CreateElement("Temperature");
            e.AppendChild(node);
            XMLHelper.SaveAttribute(ref doc, ref node, "LastUpdateTime", GetBeaconLastSensorReadingTemperatureUpdateTime().Ticks.ToString());


            node = doc.CreateElement("SoundSpeed");
            e.AppendChild(node);
            XMLHelper.SaveAttribute(ref doc, ref node, "LastUpdateTime", GetBeaconLastSensorReadingSoundSpeedUpdateTime().Ticks.ToString());



            node = doc.CreateElement("WaterCurrent");
            e.AppendChild(node);
            XMLHelper.SaveAttribute(ref doc, ref node, "LastUpdateTime", GetRiserProfilingWaterCurrentLastUpdateTime().Ticks.ToString());
        }



        #region ERA monitoring
        public double GetERABlueStackPOffset()
        {
            return Data.ERABlueStackPOffset;
        }
        /// <summary>
        /// ERA offsets all follow one pattern: write only on change and notify this frame's
        /// listeners with ERAMonitoringOffsets; the manager is not notified directly.
        /// </summary>
        public void SetERABlueStackPOffset(double value)
        {
            if (Data.ERABlueStackPOffset != value)
            {
                Data.ERABlueStackPOffset = value;
                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ERAMonitoringOffsets);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }

        public double GetERABlueStackQOffset()
        {
            return Data.ERABlueStackQOffset;
        }
        public void SetERABlueStackQOffset(double value)
        {
            if (Data.ERABlueStackQOffset != value)
            {
                Data.ERABlueStackQOffset = value;
                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ERAMonitoringOffsets);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }

        public double GetERABlueRiserPOffset()
        {
            return Data.ERABlueRiserPOffset;
        }
        public void SetERABlueRiserPOffset(double value)
        {
            if (Data.ERABlueRiserPOffset != value)
            {
                Data.ERABlueRiserPOffset = value;
                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ERAMonitoringOffsets);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }


        public double GetERABlueRiserQOffset()
        {
            return Data.ERABlueRiserQOffset;
        }
        public void SetERABlueRiserQOffset(double value)
        {
            if (Data.ERABlueRiserQOffset != value)
            {
                Data.ERABlueRiserQOffset = value;
                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ERAMonitoringOffsets);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }

        public double GetERAYellowStackPOffset()
        {
            return Data.ERAYellowStackPOffset;
        }
        public void SetERAYellowStackPOffset(double value)
        {
            if (Data.ERAYellowStackPOffset != value)
            {
                Data.ERAYellowStackPOffset = value;
                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ERAMonitoringOffsets);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }

        public double GetERAYellowStackQOffset()
        {
            return Data.ERAYellowStackQOffset;
        }
        public void SetERAYellowStackQOffset(double value)
        {
            if (Data.ERAYellowStackQOffset != value)
            {
                Data.ERAYellowStackQOffset = value;
                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ERAMonitoringOffsets);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }

        public double GetERAYellowRiserPOffset()
        {
            return Data.ERAYellowRiserPOffset;
        }
        public void SetERAYellowRiserPOffset(double value)
        {
            if (Data.ERAYellowRiserPOffset != value)
            {
                Data.ERAYellowRiserPOffset = value;
                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ERAMonitoringOffsets);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }


        public double GetERAYellowRiserQOffset()
        {
            return Data.ERAYellowRiserQOffset;
        }
        public void SetERAYellowRiserQOffset(double value)
        {
            if (Data.ERAYellowRiserQOffset != value)
            {
                Data.ERAYellowRiserQOffset = value;
                var e = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ERAMonitoringOffsets);
                FireReferenceFrameChanged(e, fireFromMonitor: true);
            }
        }


        /// <summary>
        /// Reads all eight ERA offsets with a default of 0.0; unlike the other attribute loads in
        /// this class, these pass ignoreMissing: false.
        /// </summary>
        private void LoadERAMonitoring(XmlElement e)
        {
            Data.ERABlueStackPOffset = XMLHelper.LoadAttribute(e, "ERABlueStackPOffset", 0.0, logEventIfNotPresent: true);
            Data.ERABlueStackQOffset = XMLHelper.LoadAttribute(e, "ERABlueStackQOffset", 0.0, logEventIfNotPresent: true);
            Data.ERABlueRiserPOffset = XMLHelper.LoadAttribute(e, "ERABlueRiserPOffset", 0.0, logEventIfNotPresent: true);
            Data.ERABlueRiserQOffset = XMLHelper.LoadAttribute(e, "ERABlueRiserQOffset", 0.0, logEventIfNotPresent: true);
            Data.ERAYellowStackPOffset = XMLHelper.LoadAttribute(e, "ERAYellowStackPOffset", 0.0, logEventIfNotPresent: true);
            Data.ERAYellowStackQOffset = XMLHelper.LoadAttribute(e, "ERAYellowStackQOffset", 0.0, logEventIfNotPresent: true);
            Data.ERAYellowRiserPOffset = XMLHelper.LoadAttribute(e, "ERAYellowRiserPOffset", 0.0, logEventIfNotPresent: true);
            Data.ERAYellowRiserQOffset = XMLHelper.LoadAttribute(e, "ERAYellowRiserQOffset", 0.0, logEventIfNotPresent: true);
        }

        /// <summary>
        /// Writes the eight offsets under the same attribute names that LoadERAMonitoring and
        /// UpdateERAMonitoring read.
        /// </summary>
        private void SaveERAMonitoring(ref XmlDocument doc, ref XmlElement e)
        {
            XMLHelper.SaveAttribute(ref doc, ref e, "ERABlueStackPOffset", Data.ERABlueStackPOffset);
            XMLHelper.SaveAttribute(ref doc, ref e, "ERABlueStackQOffset", Data.ERABlueStackQOffset);
            XMLHelper.SaveAttribute(ref doc, ref e, "ERABlueRiserPOffset", Data.ERABlueRiserPOffset);
            XMLHelper.SaveAttribute(ref doc, ref e, "ERABlueRiserQOffset", Data.ERABlueRiserQOffset);
            XMLHelper.SaveAttribute(ref doc, ref e, "ERAYellowStackPOffset", Data.ERAYellowStackPOffset);
            XMLHelper.SaveAttribute(ref doc, ref e, "ERAYellowStackQOffset", Data.ERAYellowStackQOffset);
            XMLHelper.SaveAttribute(ref doc, ref e, "ERAYellowRiserPOffset", Data.ERAYellowRiserPOffset);
            XMLHelper.SaveAttribute(ref doc, ref e, "ERAYellowRiserQOffset", Data.ERAYellowRiserQOffset);
        }
        /// <summary>
        /// Each offset goes through its setter, so only offsets whose values differ fire an
        /// ERAMonitoringOffsets event; a missing attribute resets that offset to 0.0.
        /// </summary>
        private void UpdateERAMonitoring(XmlElement e)
        {
            double value;
            value = XMLHelper.LoadAttribute(e, "ERABlueStackPOffset", 0.0);
            SetERABlueStackPOffset(value);
            value = XMLHelper.LoadAttribute(e, "ERABlueStackQOffset", 0.0);
            SetERABlueStackQOffset(value);
            value = XMLHelper.LoadAttribute(e, "ERABlueRiserPOffset", 0.0);
            SetERABlueRiserPOffset(value);
            value = XMLHelper.LoadAttribute(e, "ERABlueRiserQOffset", 0.0);
            SetERABlueRiserQOffset(value);
            value = XMLHelper.LoadAttribute(e, "ERAYellowStackPOffset", 0.0);
            SetERAYellowStackPOffset(value);
            value = XMLHelper.LoadAttribute(e, "ERAYellowStackQOffset", 0.0);
            SetERAYellowStackQOffset(value);
            value = XMLHelper.LoadAttribute(e, "ERAYellowRiserPOffset", 0.0);
            SetERAYellowRiserPOffset(value);
            value = XMLHelper.LoadAttribute(e, "ERAYellowRiserQOffset", 0.0);
            SetERAYellowRiserQOffset(value);
        }
        #endregion ERA monitoring


        #region Delegate Handler

        /// <summary>
        /// Reacts only to property updates for this frame's UID that carry BeaconProperties with
        /// SmsTrackingEnabled or ProtocolVersion marked as modified. The existing properties are
        /// fetched as a copy from the live device, so the updated value of one field can be judged
        /// against the stored value of the other.
        /// </summary>
        private void DevicePropertyUpdateHandler(object o, IList<EventArgs> eaList)
        {
            foreach (var ea in eaList)
            {
                var dpuea = ea as DevicePropertyUpdateEventArgs;
                if ((dpuea != null) && dpuea.UpdatedDeviceUID == Data.UID)
                {
                    var bPUpd = dpuea.UpdatedDeviceProperties as BeaconProperties;
                    if (bPUpd != null)
                    {
                        var dev = m_ReferenceFrameManager.GetDeviceProvider()?.GetDevice(Data.UID as DeviceUID) as IDevice;
                        var bPExis = dev?.GetPropertiesCopy() as BeaconProperties;
                        if ((bPExis != null) && bPUpd.ArePropertiesModified(BeaconPropertyModified.SmsTrackingEnabled, BeaconPropertyModified.ProtocolVersion))
                        {
                            UpdateSmsTrackingProtocolVersionAlarms(bPUpd, bPExis);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Judges a property edit: enabling SMS tracking is checked against the existing protocol
        /// version, and a protocol change is checked against the existing SMS setting. A version
        /// below 2 while Data.State is Tracked raises a warning; otherwise the alarm is cleared.
        /// Example: turning SMS on for a tracked beacon with existing version "1.5" raises it, and
        /// changing the version to "2.1" with SMS on clears it.
        /// </summary>
        private void UpdateSmsTrackingProtocolVersionAlarms(BeaconProperties updatedProperties, BeaconProperties existingProperties)
        {
            bool raise = false;
            if (updatedProperties != null)
            {
                double version;
                if (updatedProperties.ArePropertiesModified(BeaconPropertyModified.SmsTrackingEnabled))
                {
                    if (updatedProperties.SmsTrackingEnabled)
                    {
                        // TryParse overwrites this starting value; when the version string does
                        // not parse, neither branch runs and the alarm stays as it was.
                        version = double.MaxValue;
                        if ((existingProperties != null) && double.TryParse(existingProperties.ProtocolVersion, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out version))
                        {
                            if ((version < 2) && (this.Data.State == State.Tracked))
                            {
                                raise = true;
                            }
                            else
                            {
                                ClearAlarm(eTrackerAlarms.BeaconIncompatoableProtocolVersionForSmsTrackingAlarm);
                            }
                        }
                    }
                    else
                    {
                        // Turning SMS tracking off always clears the alarm, whatever the version.
                        ClearAlarm(eTrackerAlarms.BeaconIncompatoableProtocolVersionForSmsTrackingAlarm);
                    }
                }
                // Applies only when SMS tracking is already enabled on the device; a version
                // change with SMS off leaves the alarm alone.
                if ((updatedProperties.ArePropertiesModified(BeaconPropertyModified.ProtocolVersion)) && (existingProperties != null) && existingProperties.SmsTrackingEnabled)
                {
                    if (double.TryParse(updatedProperties.ProtocolVersion, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out version))
                    {
                        if ((version < 2) && (this.Data.State == State.Tracked))
                        {
                            raise = true;
                        }
                        else
                        {
                            ClearAlarm(eTrackerAlarms.BeaconIncompatoableProtocolVersionForSmsTrackingAlarm);
                        }
                    }
                }
            }
            // The raise comes after all clears, so once either check asks to raise, a clear from
            // the other check does not cancel it. The alarm arguments are the existing address
            // label twice, then the existing protocol version.
            if (raise)
            {
                List<String> args = new List<string>();
                args.Add(existingProperties.Address.Label);
                args.Add(existingProperties.Address.Label);
                args.Add(existingProperties.ProtocolVersion);
                RaiseAlarm(eTrackerAlarms.BeaconIncompatoableProtocolVersionForSmsTrackingAlarm, eSeverity.Warning, args, null);
            }
        }

        /// <summary>
        /// Re-evaluates everything from the device's current properties; it is used after Load and
        /// after tracking changes. Untracked beacons have the alarm cleared. Tracked beacons with
        /// SMS on raise it for versions below 2 and clear it otherwise, including unparsable
        /// versions. Tracked beacons with SMS off leave it unchanged, and frames without beacon
        /// properties are skipped.
        /// </summary>
        private void UpdateSmsTrackingProtocolVersionAlarms()
        {
            var dev = m_ReferenceFrameManager.GetDeviceProvider()?.GetDevice(Data.UID as DeviceUID) as IDevice;
            var bPExis = dev?.GetPropertiesCopy() as BeaconProperties;
            if (bPExis != null)
            {
                if (this.Data.State == State.Tracked)
                {
                    if (bPExis.SmsTrackingEnabled)
                    {
                        double version;
                        if (double.TryParse(bPExis.ProtocolVersion, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out version))
                        {
                            if (version < 2)
                            {
                                List<String> args = new List<string>();
                                args.Add(bPExis.Address.Label);
                                args.Add(bPExis.Address.Label);
                                args.Add(bPExis.ProtocolVersion);
                                RaiseAlarm(eTrackerAlarms.BeaconIncompatoableProtocolVersionForSmsTrackingAlarm, eSeverity.Warning, args, null);
                            }
                            else
                            {
                                ClearAlarm(eTrackerAlarms.BeaconIncompatoableProtocolVersionForSmsTrackingAlarm);
                            }
                        }
                        else
                        {
                            ClearAlarm(eTrackerAlarms.BeaconIncompatoableProtocolVersionForSmsTrackingAlarm);
                        }
                    }
                }
                else
                {
                    ClearAlarm(eTrackerAlarms.BeaconIncompatoableProtocolVersionForSmsTrackingAlarm);
                }
            }
        }
        #endregion Delegate Handler
    }
}
