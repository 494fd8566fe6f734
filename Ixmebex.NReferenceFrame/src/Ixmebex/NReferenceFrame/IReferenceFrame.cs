/*
 * Declares the contracts through which the program reads and changes tracked reference frames,
 * their beacon and riser sensor state, and the device lists used for group interrogation.
 * IReferenceFrame is the base contract. It covers parent and child UIDs, offsets and orientation,
 * watch-circle and depth-threshold alarm settings, calibration state, XML save and load, and
 * change subscriptions with a per-subscriber notify-rate cap. IDeviceReferenceFrame extends it
 * with per-beacon sensor readings, monitoring flags and riser profiling values, many paired with a
 * getter for their last update time. IDeviceList groups IDeviceListDevice entries under one
 * reference frame UID, and GroupModeInterrogateData bundles one group's interrogation settings as
 * a value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Aquadopp;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.NLogger.Repository;
using Ixmebex.UID;
using Ixmebex.Tracking;
using Ixmebex.NTracker;
using Ixmebex.AlarmModel;
using Ixmebex.SystemManager;


namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Holds one group's interrogation settings as public fields; being a struct, it is copied on
    /// assignment and when passed by value, so changing a field on a copy leaves the original
    /// untouched.
    /// </summary>
    public struct GroupModeInterrogateData
    {
        public int GroupNumber;
        public bool IsTracked;
        public double UpdateRateSeconds;
        public Range_Power TransceiverRangePower;
        public int TransceiverRxGain;
        public VirtualBeaconDeviceUID VirtualBeaconUid;
        public Frequency_Band FrequencyBand;
    }

    public interface IDeviceList : IComparable
    {
        ReferenceFrameUID ReferenceFrameUID { get; set; }
        /// <summary>
        /// A SortedSet orders entries and drops duplicates by its comparer; with the default
        /// comparer that is each device's CompareTo, so two devices comparing as zero are held once
        /// and Add of the second returns false. The setter also lets callers replace the whole set.
        /// </summary>
        SortedSet<IDeviceListDevice> Devices { get; set; }
        bool EnabledForTracking { get; set; }
        bool Mobile { get; set; }
        /// <summary>
        /// Kept apart from the per-device UpdateRateSeconds, so a list carries both a list-level
        /// rate and one rate for each device.
        /// </summary>
        double VehicleUpdateRateSeconds { get; set; }
    }

    /// <summary>
    /// Its CompareTo decides where an entry sits in IDeviceList.Devices and whether the set treats
    /// it as a duplicate of another entry.
    /// </summary>
    public interface IDeviceListDevice  : IComparable
    {
        DeviceUID UID { get; set; }
        double UpdateRateSeconds { get; set; }
        bool IsCalibratingBeacon { get; set; }
    }

    /// <summary>
    /// Any caller holding this type can also use every IReferenceFrame member. Most values here are
    /// Get/Set method pairs rather than properties.
    /// </summary>
    public interface IDeviceReferenceFrame : IReferenceFrame
    {
        /// <summary>
        /// Write-only here: callers can set the status through this contract but cannot read it
        /// back from it.
        /// </summary>
        OperationalStatus OperationalStatus { set; }
        /// <summary>
        /// Eight ERA offsets follow, one for each mix of Blue or Yellow, Stack or Riser, and P or
        /// Q, each with its own getter and setter.
        /// </summary>
        double GetERABlueStackPOffset();
        void SetERABlueStackPOffset(double value);
        double GetERABlueStackQOffset();
        void SetERABlueStackQOffset(double value);
        double GetERABlueRiserPOffset();
        void SetERABlueRiserPOffset(double value);
        double GetERABlueRiserQOffset();
        void SetERABlueRiserQOffset(double value);
        double GetERAYellowStackPOffset();
        void SetERAYellowStackPOffset(double value);
        double GetERAYellowStackQOffset();
        void SetERAYellowStackQOffset(double value);
        double GetERAYellowRiserPOffset();
        void SetERAYellowRiserPOffset(double value);
        double GetERAYellowRiserQOffset();
        void SetERAYellowRiserQOffset(double value);
        /// <summary>
        /// These hold the latest observation object of each sensor kind, separate from the plain
        /// numeric readings exposed by the GetBeaconLastSensorReading methods.
        /// </summary>
        IDepthObs LastBeaconDepthObservation { get; set;}
        ITemperatureObs LastBeaconTemperatureObservation { get; set; }
        ISoundSpeedObs LastBeaconSoundSpeedObservation { get; set; }
        IPitchRollHeadingObs LastBeaconPitchRollHeadingObservation { get; set; }
        IPitchRollObs LastBeaconPitchRollObservation { get; set; }
        TransceiverVarieties TransceiverVariety { get; set; }
        string GetBeaconPrefix();
        void SetBeaconPrefix(string value);
        string GetAddressLabel();
        /// <summary>
        /// Callers choose the logged data item type and a count, and receive ILoggerDataItem
        /// entries as a List.
        /// </summary>
        List<ILoggerDataItem> GetBeaconSensorMonitoringTopNObservations(DataItemType dataItemType, int topN);
        double GetBeaconSensorMonitoringCalibratedDepth();
        void SetBeaconSensorMonitoringCalibratedDepth(double value);
        double GetBeaconSensorMonitoringCalibratedTilt();
        void SetBeaconSensorMonitoringCalibratedTilt(double value);
        double GetBeaconSensorMonitoringCalibratedTemperature();
        void SetBeaconSensorMonitoringCalibratedTemperature(double value);
        double GetBeaconSensorMonitoringCalibratedSoundSpeed();
        void SetBeaconSensorMonitoringCalibratedSoundSpeed(double value);
        /// <summary>
        /// The alarm-set flags have setters as well as getters, so they are state a caller can
        /// assign directly, not values the contract only reports.
        /// </summary>
        bool GetBeaconSensorMonitoringAngleAlarmSet();
        void SetBeaconSensorMonitoringAngleAlarmSet(bool value);
        bool GetBeaconSensorMonitoringDepthAlarmSet();
        void SetBeaconSensorMonitoringDepthAlarmSet(bool value);
        bool GetBeaconSensorMonitoringTemperatureAlarmSet();
        void SetBeaconSensorMonitoringTemperatureAlarmSet(bool value);
        bool GetBeaconSensorMonitoringSoundSpeedAlarmSet();
        void SetBeaconSensorMonitoringSoundSpeedAlarmSet(bool value);
        DifferentialTiltStatus GetBeaconSensorMonitoringTiltStatus();
        void SetBeaconSensorMonitoringTiltStatus(DifferentialTiltStatus value);
        DifferentialDepthStatus GetBeaconSensorMonitoringDepthStatus();
        void SetBeaconSensorMonitoringDepthStatus(DifferentialDepthStatus value);
        DifferentialTemperatureStatus GetBeaconSensorMonitoringTemperatureStatus();
        void SetBeaconSensorMonitoringTemperatureStatus(DifferentialTemperatureStatus value);
        DifferentialSoundSpeedStatus GetBeaconSensorMonitoringSoundSpeedStatus();
        void SetBeaconSensorMonitoringSoundSpeedStatus(DifferentialSoundSpeedStatus value);
        RiserProfilingNodeType GetRiserProfilingNodeType();
        void SetRiserProfilingNodeType(RiserProfilingNodeType value);
        double GetBeaconLastSensorReadingSoundSpeed();
        void SetBeaconLastSensorReadingSoundSpeed(double value);
        double GetBeaconLastSensorReadingHeading();
        void SetBeaconLastSensorReadingHeading(double value);
        double GetBeaconLastSensorReadingDepth();
        void SetBeaconLastSensorReadingDepth(double value);
        double GetBeaconLastSensorReadingTemperature();
        void SetBeaconLastSensorReadingTemperature(double value);
        double GetBeaconLastSensorReadingPitch();
        /// <summary>
        /// Pitch and roll are read one at a time but written only together through
        /// SetBeaconLastSensorReadingPitchRoll, and they share a single update-time getter.
        /// </summary>
        double GetBeaconLastSensorReadingRoll();
        void SetBeaconLastSensorReadingPitchRoll(double dPitch, double dRoll);
        /// <summary>
        /// All five values come back through out parameters, so each is assigned when the call
        /// returns. The setter takes the same five in the same order, so values read here can be
        /// passed straight back.
        /// </summary>
        void GetRiserProfilingWaterCurrent(out double vel, out double hdg, out double beta, out AquadoppResolver.Status status, out WaterCurrentSensorDataCollection currents);
        void SetRiserProfilingWaterCurrent(double vel, double hdg, double beta, AquadoppResolver.Status status, WaterCurrentSensorDataCollection currents);
        double GetRiserProfilingPitchOffset();
        void SetRiserProfilingPitchOffset(double value);
        double GetRiserProfilingRollOffset();
        void SetRiserProfilingRollOffset(double value);
        double GetRiserProfilingHeadingOffsetToRiser();
        void SetRiserProfilingHeadingOffsetToRiser(double value);
        /// <summary>
        /// Unlike the base contract's EnableManualDepth and DisableManualDepth, the riser manual
        /// depth and its enabled flag are set independently, so a value can be stored while
        /// disabled.
        /// </summary>
        double GetRiserProfilingManuaDepth();
        void SetRiserProfilingManuaDepth(double value);
        bool GetRiserProfilingManuaDepthEnabled();
        void SetRiserProfilingManuaDepthEnabled(bool value);
        bool GetRiserProfilingAngleAlarmSet();
        void SetRiserProfilingAngleAlarmSet(bool value);
        DifferentialTiltStatus GetRiserProfilingTiltStatus();
        void SetRiserProfilingTiltStatus(DifferentialTiltStatus value);
        /// <summary>
        /// The update times have getters only; this contract gives callers no way to set them.
        /// </summary>
        CommonTime GetRiserProfilingHeadingOffsetToRiserLastUpdateTime();
        CommonTime GetBeaconLastSensorReadingSoundSpeedUpdateTime();
        CommonTime GetBeaconLastSensorReadingPitchRollUpdateTime();
        CommonTime GetBeaconLastSensorReadingHeadingUpdateTime();
        CommonTime GetBeaconLastSensorReadingDepthUpdateTime();
        CommonTime GetBeaconLastSensorReadingTemperatureUpdateTime();
        CommonTime GetRiserProfilingWaterCurrentLastUpdateTime();
        MonitoringCollectionMethod GetMRAMSNodeCollectionMethod();
        void SetMRAMSNodeCollectionMethod(MonitoringCollectionMethod value);
        /// <summary>
        /// The timeout threshold is read-only here, while the collection interval can also be set.
        /// </summary>
        double GetMRAMSTimeOutThresholdSeconds();
        double GetMRAMSCollectionIntervalSeconds();
        void SetMRAMSCollectionIntervalSeconds(double value);
    }

    public interface IReferenceFrame
    {
        //Data
        ReferenceFrameData Data { get;}
        //Save
        void Save(ref XmlDocument doc, ref XmlElement e);
        //Load
        void Load(XmlElement e);
        /// <summary>
        /// Takes the same ref document and element pair as Save, so an implementation may replace
        /// either reference as well as write into it.
        /// </summary>
        void SaveRFTemplateData(ref XmlDocument doc, ref XmlElement e);
        //RFUID
        ReferenceFrameUID GetUID();
        bool GetIsOnTrackingBar();
        void SetIsOnTrackingBar(bool value);
        bool GetIsOnTextDisplay();
        void SetIsOnTextDisplay(bool value);
        /// <summary>
        /// Read-only here: whether a frame was auto-created as a nodal beacon cannot be changed
        /// through this contract.
        /// </summary>
        bool GetIsAutoCreatedNodalBeacon();
        bool GetIsArrayPlannerWaypoint();
        void SetIsArrayPlannerWaypoint(bool value);
        ReferenceFrameUID GetParentUID();
        /// <summary>
        /// The flag lets each caller decide whether offsets from the parent are reset along with
        /// the parent change.
        /// </summary>
        void SetParentUID(ReferenceFrameUID value, bool bResetOffsetsFromParent);
        /// <summary>
        /// Children come back as UIDs rather than frame objects, so reaching a child's data takes a
        /// separate lookup.
        /// </summary>
        List<ReferenceFrameUID> GetChildren();
        string GetName();
        void SetName(string value);
        long GetUICategory();
        void SetUICategory(long value);
        Color GetKeyColor();
        void SetKeyColor(Color value);
        bool GetCloak();
        void SetCloak(bool value);
        State GetState();
        void SetState(State value);
        bool TrackedByGPSOnly {get; }
        StateQualifier GetStateQualifier();
        void SetStateQualifier(StateQualifier value);
        BeaconCalibrationState GetBeaconCalibrationState();
        void SetBeaconCalibrationState(BeaconCalibrationState value);
        /// <summary>
        /// Same signature as SetBeaconCalibrationState. As its name states, it is the variant
        /// without the event, for changes that must not notify.
        /// </summary>
        void SetBeaconCalibrationState_WithoutEvent(BeaconCalibrationState value);
        /// <summary>
        /// Kept apart from GetUpdateRateSeconds and has no setter, so this value is produced by the
        /// implementation rather than assigned.
        /// </summary>
        double GetEffectiveUpdateRateSeconds();
        double GetUpdateRateSeconds();
        void SetUpdateRateSeconds(double value);
        bool GetConfigDataItem();
        void SetConfigDataItem(bool value);
        /// <summary>
        /// Pitch-roll and heading each have a selected device, which callers set, and a separate
        /// in-use device with no setter, so the two can differ. Depth has only the selected device.
        /// </summary>
        DeviceUID GetSelectedPitchRollDeviceUID();
        DeviceUID GetPitchRollDeviceUIDInUse();
        void SetSelectedPitchRollDeviceUID(DeviceUID value);
        DeviceUID GetSelectedHeadingDeviceUID();
        DeviceUID GetHeadingDeviceUIDInUse();
        void SetSelectedHeadingDeviceUID(DeviceUID value);
        DeviceUID GetSelectedDepthDeviceUID();
        void SetSelectedDepthDeviceUID(DeviceUID value);
        SizeF GetEditorDataSizeMetres();
        void SetEditorDataSizeMetres(SizeF value);
        PointF GetEditorDataCrpToShapeOrigin();
        void SetEditorDataCrpToShapeOrigin(PointF value);
        Color GetEditorDataColor();
        void SetEditorDataColor(Color value);
        string GetEditorDataShapeFileName();
        void SetEditorDataShapeFileName(string value);
        /// <summary>
        /// Takes the file name and raw bytes and returns a string, leaving the returned value's
        /// meaning to the implementation.
        /// </summary>
        string SaveShapeFile(string fileName, byte[] content);
        List<IFileDetails> GetAvailableShapeFileNames();
        string GetEditorDataShapeAsString();
        /// <summary>
        /// The alarm and the warning each have their own radius and enabled flag. AlarmSet,
        /// WarningSet and the monitored object's location have getters only, so callers can read
        /// them but not assign them.
        /// </summary>
        double GetWatchCircleAlarmRadius();
        void SetWatchCircleAlarmRadius(double value);
        bool GetWatchCircleAlarmEnabled();
        void SetWatchCircleAlarmEnabled(bool value);
        ReferenceFrameUID GetWatchCircleMonitoredObjectUID();
        void SetWatchCircleMonitoredObjectUID(ReferenceFrameUID value);
        WatchCircleTransition GetWatchCircleTransition();
        void SetWatchCircleTransition(WatchCircleTransition value);
        double GetWatchCircleHysteresis();
        void SetWatchCircleHysteresis(double value);
        WatchCircleMonitoredObjectLocation GetWatchCircleMonitoredObjectLocation();
        bool GetWatchCircleAlarmSet();
        bool GetWatchCircleWarningEnabled();
        void SetWatchCircleWarningEnabled(bool value);
        double GetWatchCircleWarningRadius();
        void SetWatchCircleWarningRadius(double value);
        bool GetWatchCircleWarningSet();
        /// <summary>
        /// Manual depth gets its value only when it is enabled, and DisableManualDepth takes no
        /// value. Nothing in the signatures ties GetManualDepth to the flag, so check
        /// IsManualDepthEnabled before relying on it. Manual heading follows the same pattern.
        /// </summary>
        double GetManualDepth();
        bool IsManualDepthEnabled();
        void EnableManualDepth(double value);
        void DisableManualDepth();
        double GetManualHeading();
        bool IsManualHeadingEnabled();
        void EnableManualHeading(double value);
        void DisableManualHeading();
        /// <summary>
        /// Mirrors the watch-circle settings: threshold, enable flag, monitored object, transition
        /// and hysteresis are settable, while the location and alarm-set state can only be read.
        /// </summary>
        double GetDepthThreshold();
        void SetDepthThreshold(double value);
        bool GetDepthThresholdAlarmEnabled();
        void SetDepthThresholdAlarmEnabled(bool value);
        ReferenceFrameUID GetDepthThresholdMonitoredObjectUID();
        void SetDepthThresholdMonitoredObjectUID(ReferenceFrameUID value);
        DepthThresholdTransition GetDepthThresholdTransition();
        void SetDepthThresholdTransition(DepthThresholdTransition value);
        double GetDepthThresholdHysteresis();
        void SetDepthThresholdHysteresis(double value);
        DepthThresholdMonitoredObjectLocation GetDepthThresholdMonitoredObjectLocation();
        bool GetDepthThresholdAlarmSet();
        /// <summary>
        /// Calling StartTracking() with no argument passes true for bIsOnTextDisplay. C# compiles
        /// that default into each caller, so changing it affects only code rebuilt against the new
        /// value.
        /// </summary>
        void StartTracking(bool bIsOnTextDisplay = true);
        void StopTracking();
        IPositionXYZ GetDistanceFromParent();
        /// <summary>
        /// Five overloads take plain coordinates, a position, or a position with a variance, a
        /// validity time, or both. Only the last two carry a PCInstrumentTime, the type of the
        /// read-only DistanceFromParentValidityTime.
        /// </summary>
        void SetDistanceFromParent(double x, double y, double z);
        void SetDistanceFromParent(IPositionXYZ position);
        void SetDistanceFromParent(IPositionXYZ position, IPositionXYZ variance);
        void SetDistanceFromParent(IPositionXYZ position, PCInstrumentTime distanceFromParentValidityTime);
        void SetDistanceFromParent(IPositionXYZ position, IPositionXYZ variance, PCInstrumentTime distanceFromParentValidityTime);
        IPositionXYZ GetDistanceFromCRP();
        void SetDistanceFromCRP(double x, double y, double z);
        IPositionXYZ GetDistanceFromGivenReferenceFrame(UID.ReferenceFrameUID rfuid);
        void SetDistanceFromGivenReferenceFrame(UID.ReferenceFrameUID rfuid, double x, double y, double z);
        /// <summary>
        /// Unlike SetDistanceFromGivenReferenceFrame, the chart variant takes only x and y, so no
        /// vertical component is passed.
        /// </summary>
        void SetDistanceFromGivenReferenceFrameFromChart(UID.ReferenceFrameUID rfuid, double x, double y);
        IPitchRollHeading GetOrientation();
        void SetOrientation(IPitchRollHeading value);
        void SetOrientation(double dPitch, double dRoll, double dHeading);
        /// <summary>
        /// Redeclaring ToString adds no new requirement, because every class already inherits a
        /// public ToString from System.Object, and that inherited method satisfies this member.
        /// </summary>
        string ToString();
        /// <summary>
        /// GetCloak returns the frame's own flag, while this method and the parent and ancestor
        /// checks bring in the hierarchy.
        /// </summary>
        bool GetCombinedCloak();
        bool IsParentCloaked();
        bool IsAnyAncestorCloaked();
        bool IsMobile();
        List<BeaconCalibrationState> GetValidBeaconCalibrationStates();
        /// <summary>
        /// CalibratingStates is a HashSet, which holds equal items once, so adding a state already
        /// present leaves its count unchanged.
        /// </summary>
        void CalibratingStateAdd(CalibratingState calState);
        void CalibratingStatesClear();
        IPositionXYZ GetVariance();
        bool NoHeadingAlarmRaised();
        /// <summary>
        /// Alarms are raised with a severity, a parameter list and untyped data, but cleared by ID
        /// alone.
        /// </summary>
        void RaiseAlarm(eTrackerAlarms AlarmID, eSeverity Severity, List<string> Params, object AlarmData);
        void ClearAlarm(eTrackerAlarms AlarmID);
        void RaiseEvent(int EventID, string Params);
        void RaiseNoHeadingAlarm();
        void ClearHeadingAlarms();
        void RaiseNoPitchRollAlarm();
        void ClearPitchRollAlarms();
        void RaiseInternalPitchRollAlarm();
        void RaiseAlternativePitchRollAlarm(DeviceUID AlternativeDevice, string sDeviceName, AssociationUID assocUID);
        void RaiseAlternativeHeadingAlarm(DeviceUID AlternativeDevice, string sDeviceName, AssociationUID assocUID);
        void RaiseComputedHeadingAlarm();
        void ClearMonitoringAlarms();
        /// <summary>
        /// Each Subscribe takes a maximum notify rate in milliseconds, while Unsubscribe takes only
        /// the delegate. Callers must therefore keep what they subscribed with in order to remove
        /// it.
        /// </summary>
        void SubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del);
        void SubscribeTo_ReferenceFrameParentChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_ReferenceFrameParentChanged(BaseSuperDelegate del);
        void SubscribeTo_PotentialProblemsWithSettings(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_PotentialProblemsWithSettings(BaseSuperDelegate del);
        HashSet<CalibratingState> CalibratingStates { get; set; }
        double HorizontalPositionSD { get; }
        double VerticalPositionSD { get; }
        string UTMZone { get; set; }
        double Convergence { get; set; }
        PCInstrumentTime DistanceFromParentValidityTime { get; }
        TransformationHomogeneous Transformation { get; }
        PCInstrumentTime LastRangeReceived { get; set; }
        void PerformDepthThresholdSubscription();
        /// <summary>
        /// Takes the concrete PitchRollHeading type, whereas SetOrientation takes the
        /// IPitchRollHeading interface.
        /// </summary>
        void SetGyroTransceiverOffset(PitchRollHeading offsets);

    }
}
