/*
 * Defines the contract for a manager that owns the job's tree of reference frames and the devices
 * attached to them, together with the flag and mode enums its notifications and settings use.
 * Callers create, reparent and delete frames through it, query frames and devices, read and write
 * job-wide monitoring and group-interrogate settings, and ask for transforms between any two
 * frames. Change notifications come through paired SubscribeTo_/UnSubscribeTo_ methods that take a
 * BaseSuperDelegate and, on subscribe, a maximum notify rate in milliseconds. The PropertyField
 * enums are bit masks, so one notification can report several changed fields at once.
 */
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using System;
using System.ComponentModel;
using System.Drawing;
using Ixmebex.SystemManager;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Security;

namespace Ixmebex.NReferenceFrame
{
    public interface IReferenceFrameManager
    {
        /// <summary>
        /// JobUIDTree is read-only on this contract, so ReBuildJobUIDTree is the member a caller
        /// uses to have it rebuilt; GetJobUIDTreeWithObservables returns a BaseUIDTree separately
        /// from that property.
        /// </summary>
        void ReBuildJobUIDTree();
        BaseUIDTree GetJobUIDTreeWithObservables();
        Type InitialSurfaceVesselType { get; set; }
        BaseUIDTree JobUIDTree { get; }
        ReferenceFrameManagerData RFMData { get; }

        void SetSuspendAcousticTracking(bool bSuspended);

        /// <summary>
        /// UI categories are keyed by a long id. Name, shared-range-gate, add and remove changes
        /// have matching UICategory* bits in ReferenceFrameManagerPropertyField.
        /// </summary>
        string GetUICategoryName(long nUICategory);
        void SetUICategoryName(long nUICategory, string sName);
        void AddUICategory(long nUICategory, string sName);
        void RemoveUICategory(long nUICategory);
        bool GetUICategorySharedRangeGate(long nUICategory);
        void SetUICategorySharedRangeGate(long nUICategory, bool bChecked);
        /// <summary>
        /// GetAllUICategories returns every id, while the two UserDefined members narrow to
        /// user-defined ids only; the count is an int although the ids are long.
        /// </summary>
        IEnumerable<long> GetAllUICategories();
        IEnumerable<long> GetAllUserDefinedUICategories();
        int GetNumberOfUserDefinedUICategories();

        /// <summary>
        /// Returns the verdict as a bool and passes the message back through sError; because the
        /// parameter is ref, not out, the caller must assign the string before the call.
        /// </summary>
        bool CanAddDeviceToVehicle(ReferenceFrameUID refFrameUid, Type deviceType, ref string sError);
        List<ReferenceFrameUID> CreateWayPoints(ReferenceFrameUID parentUID, List<WayPointInfo> wayPointInfoList);
        /// <summary>
        /// Every argument after bSkipTelemetry is optional: High power, gain 0, null channels,
        /// turnaround -1 ms, category long.MaxValue, and shown on tracking bar and text display. C#
        /// copies these defaults into each call site at compile time, so changing one here does not
        /// affect callers until they are rebuilt.
        /// </summary>
        List<ReferenceFrameUID> CreateBeacons(DM_BeaconSetupInformation dmBSI, bool bSkipTelemetry, Range_Power defaultTcvrPower = Range_Power.High, int defaultTcvrGain = 0, bool bRemoteControlDefinesPowerAndGain = false, IChannel specifiedInterrogateChannel = null, IChannel specifiedReplyChannel = null, double dSpecifiedTurnAroundTimeMS = -1d, long nUICategory = long.MaxValue, bool bOnTrackingBar = true, bool bOnTextDisplay = true, bool bAutoCreatedNodalBeacon = false);
        ReferenceFrameUID Create(ReferenceFrameUID parentUID, Type refFrameType);
        /// <summary>
        /// The global:: prefix is needed because, inside Ixmebex.NReferenceFrame, a bare
        /// DeviceManager would resolve to Ixmebex.DeviceManager before the top-level DeviceManager
        /// namespace.
        /// </summary>
        ReferenceFrameUID Create(ReferenceFrameUID parentUID, Type refFrameType, global::DeviceManager.Interface.CreateNewDeviceInformation cndi);
        /// <summary>
        /// beaconPrefix defaults to "D" when the caller passes nothing.
        /// </summary>
        List<ReferenceFrameUID> CreateDiscoveredBeacons(List<DiscoveredBeacon> discoveredBeaconInfo, string beaconPrefix = "D");
        /// <summary>
        /// The leading bool, by its name, asks the manager to update the job UID tree as part of
        /// the move; with false, ReBuildJobUIDTree is the member left for refreshing the tree.
        /// </summary>
        void SetParent(bool bPleaseUpdateJobUIDTreeForMe, ReferenceFrameUID uid, ReferenceFrameUID newParentUID);
        /// <summary>
        /// Moves a batch of beacons under one destination in a single call and returns a single
        /// ReferenceFrameUID rather than one per beacon.
        /// </summary>
        ReferenceFrameUID SetParentForBeacons(bool bPleaseUpdateJobUIDTreeForMe, List<BeaconDeviceUID> beacons, ReferenceFrameUID destination);

        /// <summary>
        /// Backdrop state is a file name plus a PointF offset. Changes to them have the Backdrop
        /// and BackdropOffset bits in ReferenceFrameManagerPropertyField.
        /// </summary>
        string SaveBackdropFile(string fileName, string content);
        string GetEditorDataBackdropFileName();
        void SetEditorDataBackdropFileName(string fileName);
        PointF GetEditorDataBackdropOffset();
        void SetEditorDataBackdropOffset(PointF offset);
        List<IFileDetails> GetAvailableBackdropFileNames();
        string GetEditorDataBackdropAsString();
        /// <summary>
        /// Overload that takes an explicit local file name instead of using the name held by the
        /// editor data.
        /// </summary>
        string GetEditorDataBackdropAsString(string localFileName);

        /// <summary>
        /// Three removal paths: DeleteRecursive takes one root uid, Delete takes a batch, and
        /// DisableAndDeleteBeacons is the batch form named for beacons.
        /// </summary>
        void DeleteRecursive(ReferenceFrameUID uid);
        void Delete(IEnumerable<ReferenceFrameUID> uids);
        void DisableAndDeleteBeacons(IEnumerable<ReferenceFrameUID> uids);

        /// <summary>
        /// The bool decides whether the BOP and LFJ beacons appear in the depth-ordered lists; the
        /// name-ordered lists take no such switch.
        /// </summary>
        List<IReferenceFrame> GetDepthOrderedRiserBeacons(bool bIncludeBOPandLFJ);
        List<IReferenceFrame> GetDepthOrderedBeacons(bool bIncludeBOPandLFJ);
        List<IReferenceFrame> GetNameOrderedBeacons();
        List<IReferenceFrame> GetNameOrderedReferenceFrames();

        /// <summary>
        /// Beacon sensor monitoring has a master enable, four delta thresholds (depth, angle,
        /// temperature, sound speed) and a separate enable for each delta. A threshold value and
        /// its enable are set independently.
        /// </summary>
        bool GetBeaconSensorMonitoringEnabled();
        void SetBeaconSensorMonitoringEnabled(bool value);
        double GetBeaconSensorMonitoringDeltaDepth();
        void SetBeaconSensorMonitoringDeltaDepth(double value);
        double GetBeaconSensorMonitoringDeltaAngle();
        void SetBeaconSensorMonitoringDeltaAngle(double value);
        double GetBeaconSensorMonitoringDeltaTemperature();
        void SetBeaconSensorMonitoringDeltaTemperature(double value);
        double GetBeaconSensorMonitoringDeltaSoundSpeed();
        void SetBeaconSensorMonitoringDeltaSoundSpeed(double value);
        bool GetBeaconSensorMonitoringDeltaAngleEnabled();
        void SetBeaconSensorMonitoringDeltaAngleEnabled(bool value);
        bool GetBeaconSensorMonitoringDeltaDepthEnabled();
        void SetBeaconSensorMonitoringDeltaDepthEnabled(bool value);
        bool GetBeaconSensorMonitoringDeltaTemperatureEnabled();
        void SetBeaconSensorMonitoringDeltaTemperatureEnabled(bool value);
        bool GetBeaconSensorMonitoringDeltaSoundSpeedEnabled();
        void SetBeaconSensorMonitoringDeltaSoundSpeedEnabled(bool value);

        /// <summary>
        /// Takes the RiserProfilingMode enum, whose Off value is -1, not 0.
        /// </summary>
        RiserProfilingMode GetRiserProfilingMode();
        void SetRiserProfilingMode(RiserProfilingMode value);
        double GetRiserProfilingAutomaticRepeatPeriodSeconds();
        void SetRiserProfilingAutomaticRepeatPeriodSeconds(double value);
        double GetRiserProfilingSeparationIntervalSeconds();
        void SetRiserProfilingSeparationIntervalSeconds(double value);
        int GetRiserProfilingMaxRetries();
        void SetRiserProfilingMaxRetries(int value);
        bool GetRiserProfilingFastCollectionMode();
        void SetRiserProfilingFastCollectionMode(bool value);
        /// <summary>
        /// The sample count is a byte, so callers can set at most 255 samples.
        /// </summary>
        byte GetRiserProfilingADOPAveragingSamples();
        void SetRiserProfilingADOPAveragingSamples(byte value);
        /// <summary>
        /// The _mm_s suffix in these names gives the unit, millimetres per second, for the
        /// standard-deviation limit and the maximum beam velocity difference.
        /// </summary>
        double GetRiserProfilingADOP_SDLimit_mm_s();
        void SetRiserProfilingADOP_SDLimit_mm_s(double value);
        double GetRiserProfilingADOP_MaxBeamVelocityDiff_mm_s();
        void SetRiserProfilingADOP_MaxBeamVelocityDiff_mm_s(double value);
        double GetRiserProfilingThresholdAngle();
        void SetRiserProfilingThresholdAngle(double value);
        bool GetRiserProfilingThresholdEnabled();
        void SetRiserProfilingThresholdEnabled(bool value);

        /// <summary>
        /// BOP-to-LFJ monitoring keeps two parallel threshold sets, warning and critical. Each set
        /// has an angle, an enable, an alarm-set flag and a DifferentialTiltStatus, alongside the
        /// shared differential tilt and azimuth values.
        /// </summary>
        bool GetBOPToLFJMonitoringEnabled();
        void SetBOPToLFJMonitoringEnabled(bool value);
        double GetBOPToLFJWarningThresholdAngle();
        void SetBOPToLFJWarningThresholdAngle(double value);
        bool GetBOPToLFJWarningThresholdEnabled();
        void SetBOPToLFJWarningThresholdEnabled(bool value);
        bool GetBOPToLFJWarningAlarmSet();
        void SetBOPToLFJWarningAlarmSet(bool value);
        double GetBOPToLFJCriticalThresholdAngle();
        void SetBOPToLFJCriticalThresholdAngle(double value);
        bool GetBOPToLFJCriticalThresholdEnabled();
        void SetBOPToLFJCriticalThresholdEnabled(bool value);
        bool GetBOPToLFJCriticalAlarmSet();
        void SetBOPToLFJCriticalAlarmSet(bool value);
        double GetBOPToLFJDifferentialTilt();
        void SetBOPToLFJDifferentialTilt(double value);
        double GetAbsoluteBOPToLFJAzimuth();
        void SetAbsoluteBOPToLFJAzimuth(double value);
        DifferentialTiltStatus GetBOPToLFJWarningDifferentialTiltStatus();
        void SetBOPToLFJWarningDifferentialTiltStatus(DifferentialTiltStatus value);
        /// <summary>
        /// The getter is spelled Critcal and the setter Critical; each must be called by its own
        /// spelling.
        /// </summary>
        DifferentialTiltStatus GetBOPToLFJCritcalDifferentialTiltStatus();
        void SetBOPToLFJCriticalDifferentialTiltStatus(DifferentialTiltStatus value);
        /// <summary>
        /// The BOP and LFJ beacons are assigned by BeaconDeviceUID but read back as
        /// IDeviceReferenceFrame.
        /// </summary>
        IDeviceReferenceFrame GetBOPBeacon();
        void SetBOPBeacon(BeaconDeviceUID uid);
        IDeviceReferenceFrame GetLFJBeacon();
        void SetLFJBeacon(BeaconDeviceUID uid);
        double GetPhysicalBOPHeading();
        void SetPhysicalBOPHeading(double value);
        double GetPhysicalRiserToBOPHeadingOffset();
        void SetPhysicalRiserToBOPHeadingOffset(double value);

        /// <summary>
        /// sReason is optional and defaults to an empty string; bLogSavedJob has no default and
        /// must always be given.
        /// </summary>
        void FireJobSave(bool bLogSavedJob, string sReason = "");
        void ProcessMonitoringObservations(IReadOnlyCollection<IDataItem> observations);

        /// <summary>
        /// Four overloads add, in steps, a validity time and horizontal and vertical position SDs.
        /// C# makes every out argument assigned even when the method returns false, so the returned
        /// bool is the only success signal the signature gives.
        /// </summary>
        bool GetTransformation(ReferenceFrameUID FromRefFrame, ReferenceFrameUID ToRefFrame, out TransformationHomogeneous transformation);
        bool GetTransformation(ReferenceFrameUID FromRefFrame, ReferenceFrameUID ToRefFrame, out double dHorizontalPositionSD, out double dVerticalPositionSD);
        bool GetTransformation(ReferenceFrameUID FromRefFrame, ReferenceFrameUID ToRefFrame, out TransformationHomogeneous transformation, out PCInstrumentTime validityTime);
        bool GetTransformation(ReferenceFrameUID FromRefFrame, ReferenceFrameUID ToRefFrame, out TransformationHomogeneous transformation, out PCInstrumentTime validityTime, out double dHorizontalPositionSD, out double dVerticalPositionSD);

        LevelledReaderWriterLockSlim ParentChildLock { get; }
        /// <summary>
        /// IsTimeSynchronized and TimeSyncWindowSeconds are both settable from outside the manager.
        /// </summary>
        bool IsTimeSynchronized { get; set; }
        double TimeSyncWindowSeconds { get; set; }

        /// <summary>
        /// Most queries come in a plain and an Uncloaked form, so a caller that must hide cloaked
        /// frames or devices has to choose the Uncloaked variant explicitly.
        /// </summary>
        List<ReferenceFrameUID> GetTopLevelReferenceFrames();
        List<ReferenceFrameUID> GetUncloakedTopLevelReferenceFrames();
        List<ReferenceFrameUID> GetAllReferenceFrames();
        List<ReferenceFrameUID> GetAllUncloakedReferenceFrames();
        List<ReferenceFrameUID> GetReferenceFramesByType(Type type);
        List<ReferenceFrameUID> GetAvailableNonVehicleBeaconParents(ReferenceFrameUID rfuid);
        bool IsSystemTrackingAcoustically();
        bool IsItPermissableToEnableGPS();
        bool IsItPermissableToEnableUSBLTransceiver(ReferenceFrameUID transceiverUID);
        IReferenceFrame GetReferenceFrame(ReferenceFrameUID uid);
        List<DeviceUID> GetUncloakedDeviceUIDs(ReferenceFrameUID UID);
        /// <summary>
        /// Device queries narrow in steps: all devices, devices under one frame, then devices under
        /// a frame filtered by an observation Type. Working and Uncloaked variants filter that set
        /// further.
        /// </summary>
        List<DeviceUID> GetWorkingDeviceUIDs(ReferenceFrameUID UID, Type ObsType);
        List<DeviceUID> GetWorkingAndUncloakedDeviceUIDs(ReferenceFrameUID UID, Type ObsType);
        List<DeviceUID> GetUncloakedDeviceUIDs(ReferenceFrameUID UID, Type ObsType);
        List<DeviceUID> GetDeviceUIDs(ReferenceFrameUID UID, Type ObsType);
        List<DeviceUID> GetDeviceUIDs(ReferenceFrameUID UID);
        List<DeviceUID> GetDeviceUIDs();
        List<DeviceUID> GetUncloakedDeviceUIDs();
        List<ReferenceFrameUID> GetUncloakedSubReferenceFrames(ReferenceFrameUID UID);
        List<ReferenceFrameUID> GetSubReferenceFrames(ReferenceFrameUID UID);
        void SetUTMZoneAndConvergence(string m_sUTMZone, double m_dConvergence);
        bool WorldHasChildren();
        string GetReferenceFrameName(ReferenceFrameUID uid);
        ReferenceFrameUID GetTopLevelParent(ReferenceFrameUID uid);
        ReferenceFrameUID GetTopMostReferenceFrameFromDevice(DeviceUID DeviceUID);
        List<VehicleReferenceFrameUID> GetAllINSParentVehicles();
        bool CanSetBeaconToCalibrating(BeaconDeviceUID uid, bool bWorldPositionable);
        /// <summary>
        /// Both checks return a bool and pass back, through the out argument, the world or array
        /// frame the test was made against.
        /// </summary>
        bool IsPositionableInWorldFrame(ReferenceFrameUID rfuid, out ReferenceFrameUID rfUIDWorld);
        bool IsPositionableInArrayFrame(ReferenceFrameUID rfuid, out ReferenceFrameUID rfUIDArray);
        /// <summary>
        /// Takes a list of frame sets and returns ordered lists, so set order is fixed only on the
        /// way out.
        /// </summary>
        List<List<ReferenceFrameUID>> FilterFramesOfReferenceForUI(List<HashSet<ReferenceFrameUID>> allFramesOfReference);
        /// <summary>
        /// The result is keyed by top-level parent frame, with one ReferenceBeaconCounter per key.
        /// </summary>
        Dictionary<ReferenceFrameUID, ReferenceBeaconCounter> CountReferenceBeaconsPerTopParent();
        IArchive GetArchive();
        IDevice GetDevice(DeviceUID UID);
        double GetMinRange_m(IRangeObs range);

        /// <summary>
        /// Each subscription kind has a matching unsubscribe that takes the same delegate.
        /// nMaxNotifyRateMs appears only on subscribe.
        /// </summary>
        void SubscribeTo_ReferenceFrameAvailability(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_ReferenceFrameAvailability(BaseSuperDelegate del);
        void SubscribeTo_JobUIDTreeChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_JobUIDTreeChanged(BaseSuperDelegate del);
        void SubscribeTo_ReferenceFrameBulkAdded(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_ReferenceFrameBulkAdded(BaseSuperDelegate del);
        void SubscribeTo_ReferenceFrameAdded(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_ReferenceFrameAdded(BaseSuperDelegate del);
        void SubscribeTo_ReferenceFrameDeleted(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_ReferenceFrameDeleted(BaseSuperDelegate del);
        void SubscribeTo_PotentialProblemsWithSettings(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_PotentialProblemsWithSettings(BaseSuperDelegate del);
        void SubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del);
        /// <summary>
        /// Type-filtered overload of the ReferenceFrameChanged subscription; its unsubscribe also
        /// takes the Type, so it must be passed again when removing the delegate.
        /// </summary>
        void SubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, Type type);
        void UnSubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del, Type type);
        void SubscribeTo_ReferenceFrameParentChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_ReferenceFrameParentChanged(BaseSuperDelegate del);
        void SubscribeTo_DeviceListChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_DeviceListChanged(BaseSuperDelegate del);
        void SubscribeTo_ReferenceFrameManagerChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);
        void UnSubscribeTo_ReferenceFrameManagerChanged(BaseSuperDelegate del);

        /// <summary>
        /// The corrected roll and pitch come back through out arguments rather than a return value.
        /// </summary>
        void GetRotatedAndCorrectedPitchRoll(IDeviceReferenceFrame iDRF, out double dRollQCorrected, out double dPitchPCorrected);
        double CalculateTilt(IDeviceReferenceFrame iDRF);
        bool AddDefaultDevicesToJob(eDeNovoProductType eType);

        /// <summary>
        /// Group-interrogate settings are keyed by an int group number. Their changes have the bits
        /// in ReferenceFrameManagerGroupInterrogatePropertyField.
        /// </summary>
        void SetGroupInterrogateTrackingState(int groupNumber, bool isTracked);
        bool GetGroupInterrogateTrackingState(int groupNumber);
        void SetGroupInterrogateUpdateRateSeconds(int groupNumber, double dUpdateRateSeconds);
        /// <summary>
        /// Name is singular ("Second") although the matching setter is
        /// SetGroupInterrogateUpdateRateSeconds.
        /// </summary>
        double GetGroupInterrogateUpdateRateSecond(int groupNumber);
        void SetGroupInterrogateTransceiverRangePower(int groupNumber, Range_Power sRangingPower);
        Range_Power GetGroupInterrogateTransceiverRangePower(int groupNumber);
        void SetGroupInterrogateTransceiverRxGain(int groupNumber, int sGain);
        int GetGroupInterrogateTransceiverRxGain(int groupNumber);
        /// <summary>
        /// GetGroupInterrogates returns virtual beacon device ids, whereas GetAllGroupInterrogates
        /// returns the int group numbers.
        /// </summary>
        IList<VirtualBeaconDeviceUID> GetGroupInterrogates();
        /// <summary>
        /// The return type is a nullable value type, so callers must check HasValue before reading
        /// the data.
        /// </summary>
        GroupModeInterrogateData? GetGroupModeInterrogateData(DeviceUID deviceUID);
        IList<int> GetAllGroupInterrogates();
        ReferenceFrameUID CreateArray();
    }

    /// <summary>
    /// Backed by ulong because bits from IsOnTrackingBar (2^32 = 4294967296) upward do not fit in
    /// 32 bits. Every member is a single power of two, so fields combine with |; for example Name |
    /// Orientation = 1 | 8 = 9.
    /// </summary>
    [Flags]
    public enum ReferenceFramePropertyField : ulong
    {
        None = 0,
        Name = 1,
        DistanceFromParent = 2,
        Spare1 = 4,
        Orientation = 8,
        TrackingState = 16,
        StateQualifier = 32,
        BeaconCalibrationState = 64,
        ConfigDataItem = 128,
        EditorData = 256,
        OperationalStatus = 512,
        Cloak = 1024,
        UpdateRate = 2048,
        Variance = 4096,
        PitchRollHeadingSelection = 8192,
        WatchCircle = 16384,

        // Monitoring fields
        MonitoringConfig = 32768,
        RiserProfilingPitchRoll = 65536,
        RiserProfilingDepth = 131072,
        RiserProfilingHeadingOffsetToRiser = 262144,
        RiserProfilingTemperature = 524288,
        RiserProfilingWaterCurrent = 1048576,
        RiserProfilingPitchRollOffset = 2097152,
        Observables = 4194304,
        RiserProfilingManuaDepth = 8388608,
        RiserProfilingPitchRollTiltStatus = 16777216,
        SensorUpdateRate = 33554432,
        ManualDepth = 67108864,
        ManualHeading = 134217728,
        BeaconSensorMonitoringSoundSpeed = 268435456,
        KeyColor = 536870912,
        BeaconSensorMonitoringHeading = 1073741824,
        IsOnTrackingBar = 4294967296,
        IsOnTextDisplay = 8589934592,
        IsArrayPlannerWaypoint = 17179869184,
        DepthSelection = 34359738368,
        UICategory = 68719476736,
        ERAOffset = 137438953472,
        /// <summary>
        /// DepthThreshold is 2^39; 2^38 (274877906944) is not assigned to any member.
        /// </summary>
        DepthThreshold = 549755813888,
        /// <summary>
        /// All is built by hand. It omits RiserProfilingHeadingOffsetToRiser,
        /// RiserProfilingPitchRollOffset and RiserProfilingManuaDepth, so a new flag is part of All
        /// only if added to this list.
        /// </summary>
        RefreshList = 1099511627776,
        ChildReferenceFrameUIDs = 2199023255552,
        DISPLAY = 4398046511104,
        TEXT_GROUP = 8796093022208,
        TEXT_DISPLAY = 17592186044416,
        POINT = 35184372088832,
        WATCH_TRIGGERED_CIRCLE = 70368744177664,
        WATCH_ENTER_TRIGGERED_CIRCLE = 140737488355328,
        WATCH_EXIT_TRIGGERED_CIRCLE = 281474976710656,
        WATCH_CIRCLE_MODE = 562949953421312,
        WATCH_CIRCLE_CENTER = 1125899906842624,
        // Other names the callers use for the fields above
        eNAME = Name,
        eENABLED = TrackingState,
        IsActive = TrackingState,
        Cloaked = Cloak,
        UpdateRateSeconds = UpdateRate,
        AvailableAndSelectedAttitudeDevices = PitchRollHeadingSelection,
        AvailableAndSelectedDepthDevices = DepthSelection,
        RiserProfilingNodeType = MonitoringConfig,
        RiserProfilingPRHOffset = RiserProfilingPitchRollOffset,
        eOBSERVABLES = Observables,
        RiserProfilingManualDepth = RiserProfilingManuaDepth,
        BSMSoundSpeed = BeaconSensorMonitoringSoundSpeed,
        BSMHeading = BeaconSensorMonitoringHeading,
        ERAMonitoringOffsets = ERAOffset,
        All = Name | DistanceFromParent | Spare1 | Orientation | TrackingState | StateQualifier | BeaconCalibrationState | ConfigDataItem | EditorData | OperationalStatus | Cloak | UpdateRate | Variance | PitchRollHeadingSelection | WatchCircle |
              // Monitoring fields
              MonitoringConfig | RiserProfilingPitchRoll | RiserProfilingDepth | RiserProfilingTemperature | RiserProfilingWaterCurrent | Observables |
              RiserProfilingPitchRollTiltStatus | SensorUpdateRate | ManualDepth | ManualHeading | BeaconSensorMonitoringSoundSpeed | KeyColor | BeaconSensorMonitoringHeading | IsOnTrackingBar | IsOnTextDisplay | IsArrayPlannerWaypoint |
              DepthSelection | UICategory | ERAOffset | DepthThreshold,
        Any = All
    }

    /// <summary>
    /// ReferenceFrameManager fields for OnChanged() notifications
    /// </summary>
    [Flags]
    public enum ReferenceFrameManagerPropertyField : uint
    {
        None = 0,
        /// <summary>
        /// Starts at bit 15 (32768), the same number as MonitoringConfig in
        /// ReferenceFramePropertyField; MonitoringResult (65536) shares its number with
        /// RiserProfilingPitchRoll there. The enums are distinct types, so a cast between them
        /// keeps the number but not the meaning.
        /// </summary>
        MonitoringConfig = 32768,
        MonitoringResult = 65536,        
        Backdrop = 131072,
        BackdropOffset = 262144,
        UICategoryName = 524288,
        UICategorySharedRangeGate = 1048576,
        UICategoryNameAdded = 2097152,
        UICategoryNameRemoved = 4194304,
        UserDefinedUICategoryEnabled = 8388608,
        /// <summary>
        /// Property system allows for
        /// Acoustic Based reference frames to get updates
        /// and GPS dependent reference frames to improve
        /// all with one property. Only relevant to Ixmebex 
        /// systems
        /// </summary>
        SystemTrackingAcousticallyChanged = 16777216,
        MODIFIED_NAV_CONTROL_STATUS_ORDER = 33554432,
        /// <summary>
        /// The highest bit, 2^24, fits the uint backing type with room for seven more flags.
        /// </summary>
        // Other names the callers use for the fields above
        RemoteNodes = MonitoringConfig,
        RFM_PF_LFJCHANGED = MonitoringConfig,
        RiserProfilingReferenceFrameManagerSettingsRefreshUI = MonitoringConfig,
        MonitoringAlarms = MonitoringResult,
        RiserProfilingReferenceFrameManagerAlarms = MonitoringResult,
        EditorDataBackdropFilename = Backdrop,
        EditorDataBackdropOffset = BackdropOffset,
        UICategoryAdd = UICategoryNameAdded,
        UICategoryRemove = UICategoryNameRemoved,
        SuspendAcousticTracking = SystemTrackingAcousticallyChanged,
        All = MonitoringConfig | MonitoringResult | Backdrop | BackdropOffset | UICategoryName | UICategorySharedRangeGate | UICategoryNameAdded | UICategoryNameRemoved | UserDefinedUICategoryEnabled | SystemTrackingAcousticallyChanged
    }

    /// <summary>
    /// These bits start at 64 and only reach 512, so they have no numeric overlap with
    /// ReferenceFrameManagerPropertyField, whose lowest set bit is 32768.
    /// </summary>
    [Flags]
    public enum ReferenceFrameManagerGroupInterrogatePropertyField : uint
    {
        None = 0,
        GroupInterrogateTracked = 64,
        GroupInterrogateUpdateRate = 128,
        GroupInterrogateRangePower = 256,
        GroupInterrogateRxGain = 512,
        TrackedState = GroupInterrogateTracked,
        UpdateRate_Seconds = GroupInterrogateUpdateRate,
        TransceiverRangePower = GroupInterrogateRangePower,
        TransceiverRxGain = GroupInterrogateRxGain,
        All = GroupInterrogateTracked | GroupInterrogateUpdateRate | GroupInterrogateRangePower | GroupInterrogateRxGain
    }

    /// <summary>
    /// Off is -1, so default(RiserProfilingMode), and any field left unset, is Manual (0), not Off.
    /// The Description attributes hold the display text "OFF", "Manual" and "Auto".
    /// </summary>
    public enum RiserProfilingMode
    {
        [Description("OFF")]
        Off = -1,
        [Description("Manual")]
        Manual = 0,
        [Description("Auto")]
        Auto = 1,
        Riser = 2,
        All = 3,
        NotSet = Off,
        Not_Started = Off,
        Disabled = Off,
        Riser_Profiling_Interactive = Manual,
        Riser_Profiling_Automatic = Auto,
        Automatic = Auto
    }

    /// <summary>
    /// None is -1 and the next members count on from it, so PulsePositionRanging is 0 and Telemetry
    /// is 1; default(MonitoringCollectionMethod) is therefore PulsePositionRanging.
    /// </summary>
    public enum MonitoringCollectionMethod
    {
        None = -1,
        PulsePositionRanging,
        Telemetry,
        Scheduled = PulsePositionRanging,
        Opportunistic = Telemetry
    }

    /// <summary>
    /// NotApplicable is 0, so it is the value an unset field holds.
    /// </summary>
    public enum TransceiverVarieties
    {
        NotApplicable,
        GyroUsbl,
        GyroWithSeparateUsbl,
        ESM = NotApplicable
    }

    /// <summary>
    /// Values run from None = -2 up to Riser = 1, which makes LFJ (0) the default value of an unset
    /// field rather than None.
    /// </summary>
    public enum RiserProfilingNodeType
    {
        [Description("None")]
        None = -2,

        [Description("BOP")]
        BOP = -1,

        [Description("LFJ")]
        LFJ = 0,

        [Description("Riser")]
        Riser = 1,

        SingleSensor = 2,
        Compatt = 3,
        Unknown = None,
        NotInit = None,
        NotBSM = None,
        Disabled = None,
        eNotRiserProfilingNode = None,
        BOPProfilingNodeBeacon = BOP,
        BOPConvergence = BOP,
        LowerFlexJointProfilingNodeBeacon = LFJ,
        RiserJointProfilingNodeBeacon = Riser,
        eRiserProfilingNode = LFJ
    }

    /// <summary>
    /// Unknown is 0, so it is the value of an unset location before Inside or Outside is
    /// determined.
    /// </summary>
    public enum WatchCircleMonitoredObjectLocation
    {
        Unknown,
        /// <summary>
        /// The object is positioned inside the boundary of the watch circle.
        /// </summary>
        Inside,
        /// <summary>
        /// The object is positioned outside the boundary of the watch circle.
        /// </summary>
        Outside
    }
}
