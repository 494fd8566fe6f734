/*
 * Declares everything the scheduler asks of the surrounding system: configuration and timing
 * values, device and vehicle lookups, acoustic parameters, device programming, ranging-cycle
 * start, phase calibration, prediction, and alarm and event reporting. The scheduler classes reach
 * hardware and the rest of the application through it. The timeline reads GetReverbDelay, and the
 * phase calibration reads the operating frequency range. The programmer calls the two pulse
 * writers, and the cycle starter calls StartRangingCycle with GetMinimumTxDelay. The interrogation
 * mode and programmer status enums are declared alongside it.
 */
using System;
using System.Collections.Generic;

using Ixmebex.Acoustics.Interfaces;
using Ixmebex.AlarmModel;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{

    /// <summary>
    /// Selects between telemetry and non-telemetry interrogation; GetInterrogationMode returns the
    /// current choice.
    /// </summary>
    public enum InterrogationMode { Telemetry, NonTelemetry }

    public interface ISystemInterface
    {
        PCInstrumentTime ResumeTime { get; }
        int LimitForAlarmForCISReplyProximityMs { get; }


        SchedulerConfigData Data { get; }
        double TimeSyncWindowSeconds { get; }
        double TimeSyncWindowOffsetSeconds { get; }
        bool Simulate { get; }
        bool IsTimeSynchronised { get; }
        int NoReplyOfflineThreshold { get; }
        bool ForceSingleInterrogate { get; }

        // Application will request ping device to check dhe device is alive
        bool CanPingStack { get; }
        void TurnBeaconOffline(DeviceUID oTpdr);
        void TurnVehicleBeaconOffline(DeviceUID oTpdr);

        // Provides PCInstrumentTime UTC - Local computer time at resolution 100 nanoSeconds must be provided by six 64 bit fields, seconds, nanoseconds, counts, frequency, validity, and locked (a "bool" is an 8-bit field). 
        ITimeProvider TimeProvider { get; }

        // Return the UID of the component
        DataObjectUID ComponentUID { get; }

        // Is calling thread the Planner HPT thread
        bool bHPTLockedPlanner { get; }

        ReferenceFrameUID GetTcvrsVehicle(DeviceUID oTcvr);

        double GetMinRange_m(IRangeObs range);

        /// <summary>
        /// Subtracted from a scheduled start before a ranging cycle is requested and added back to
        /// the time returned, for both responders and non-responders.
        /// </summary>
        TimeSpan GetMinimumTxDelay();

        IReferenceFrameManager ReferenceFrameManager { get; }
        IDeviceProvider DeviceManager { get; }

        List<DeviceUID> GetTransceivers(bool bEnabledForTracking);
        IChannel ImpliedResponderChannel(DeviceUID pDeviceUID);
        bool IsImpliedResponder(DeviceUID pDeviceUID);
        bool IsPVTTransponder(DeviceUID deviceUID);
        bool RequestSpatialCorrelation(DeviceUID deviceUID);

        List<DeviceUID> GetMobileAndRefTransponders(bool bUseInTrackingOnly);
        List<DeviceUID> GetMobileTransponders(bool bUseInTrackingOnly, bool bIncludeResponders = true);
        bool IsSurfaceVesselEnabledForTracking();
        bool IsMobileTransponder(DeviceUID pTpdr);
        bool IsVehicleTransponder(DeviceUID pTransponder);
        List<DeviceUID> GetReferenceTransponders(bool bUseInTrackingOnly);

        bool IsArrayCalibrating();

        void StoreUsingLBLMode(DeviceUID pTcvrUID, bool bUseLBLMode);
        void SetUsingLBLMode(DeviceUID pTcvrUID);
        bool GetUserWantingLBLMode(DeviceUID pTpdr);
        bool IsReferenceBeacon(DeviceUID pTransponderUID);
        bool IsNavigating();
        bool PhaseCalibrate(PhaseCalibrationEvent oCal, DeviceUID pTcvrUID, int nFrequency_Hz);
        bool DownloadPhaseCalibration(DeviceUID pTcvrUID, int nFrequency_Hz);

        bool IsTcvrTransmitter(DeviceUID oInstrument);
        bool IsTcvrReceiver(DeviceUID oInstrument);

        /// <summary>
        /// Added before and after a transmit pulse when the timeline checks for overlap, so a
        /// larger value keeps other events further away from each transmission.
        /// </summary>
        TimeSpan GetReverbDelay();
        double GetAverageSoundSpeed_m_sec();
        double GetMaxRange_m();
        TimeSpan GetBlockingPeriod(DeviceUID deviceUID);
        TimeSpan GetTat(DeviceUID pUID);
        bool GetCovertMode(DeviceUID pUID);
        double GetDetection_dB(DeviceUID pUID);
        double GetValidation_dB(DeviceUID pUID);
        Range_Power GetTxPower(DeviceUID pUID);
        int GetAttenuation(DeviceUID pUID);

        IChannel GetReplyChannel(DeviceUID pTransponderUID);
        IChannel GetResponderChannel(DeviceUID pTransponderUID);
        DeviceUID GetBeaconsTelemetryTransceiver(DeviceUID pTransponderUID);
        bool IsTransceiver(DeviceUID pTcvrUID);
        bool IsResponder(DeviceUID pTransponderUID);
        IChannel GetInterrogateChannel(DeviceUID pTransponderUID);

        List<IDataItem> GetPrediction(List<IDataItem> pRangeObsList); // Prediction() - prediction engine
        ILatLongObs PredictPositon(ReferenceFrameUID target);
        ILatLongObs PredictPositonUsingSprintFilter(ReferenceFrameUID target);

        // Return the maximum expected receive window
        TimeSpan GetRxWindow();
        TimeSpan GetTxGap();
        TimeSpan GetPulseLength(IChannel pChannel);

        // Return the operating Frequency range
        int GetOperatingFrequencyMin_Hz(DeviceUID pTcvrUID);
        int GetOperatingFrequencyMax_Hz(DeviceUID pTcvrUID);

        bool IsUSBLTransceiver(DeviceUID oTcvr);

        // TX / RX UID list to device        
        bool AddTxPulsesToDevice(DeviceUID pDeviceUID, List<ITransmitPulse> TXPulseList, int nEventID, int nThreadID);
        /// <summary>
        /// Both pulse writers return false on failure, which the programmer records as a
        /// programming failure; an empty list is how the programmer clears that side of a
        /// transceiver.
        /// </summary>
        bool AddRxPulsesToDevice(DeviceUID pDeviceUID, List<IReceivePulse> RXPulseList, int nEventID, int nThreadID);

        bool SendCompattCommand(CommandInterrogation oEvent, string sCommand, DeviceUID pDeviceUID);
        /// <summary>
        /// Start is passed by reference and may be replaced. The cycle starter derives the actual
        /// start from it on success, and it treats a false return with Start set to
        /// PCInstrumentTime.MinValue as an abort.
        /// </summary>
        bool StartRangingCycle(ref PCInstrumentTime Start, int nEventID, int nThreadID, DeviceUID pDeviceUID, bool bIsTransmitter, ITimeConverter itp);

        // Get the update rate of the transponder
        TimeSpan GetTpdrsUpdateRate(DeviceUID pTpdrUID);

        // Output of results of a single Tpdr to telemetry
        void OutputObservationsToTracker(List<IDataItem> pObservations, bool bComplete);

        // Retrieve a device object so as to be able to interrogate its properties
        IDevice GetDevice(DeviceUID pUID);

        bool Is6GDevice(DeviceUID pDeviceUID);

        // Retrieve the number of receivers
        int GetNumberOfReceivers(DeviceUID pReceiverUID, bool bCanPredictRanges);

        // Raise an event

        void RaiseEvent(Event oEvent);
        /// <summary>
        /// This overload takes one of the scheduler's own event codes, which are numbered from
        /// 30000.
        /// </summary>
        void RaiseEvent(PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, SysIntEventsEnum EventID, List<string> Params);

        // Raise an alarm
        DataObjectUID RaiseAlarm(PhysicalObjectUID SourceUID, ReferenceFrameUID OriginatorUID, DataObjectUID Category, eSeverity Severity, eSchedulerAlarms AlarmTypeID, List<string> Params);

        // Clear un-referenced Alarm
        void ClearAlarm(DataObjectUID AlarmUID, PhysicalObjectUID SourceUID, eSchedulerAlarms AlarmTypeID);

        // Get the device name
        string GetDeviceName(DeviceUID pDeviceUID);

        List<DeviceUID> GetSimTransceivers();

        // Debug writes for Obs and Queries
        void DebugWriteLine(string sLine);

        // Stop reset timer while array calibrating
        bool LockDeviceManager(bool bLock, List<AcousticInstrument> AcousticInstruments);
        bool LockDeviceManager(bool bLock, DeviceUID oTcvrUID);

        // Auto maintenance Ops
        void RunMaintenance();

        // We need to know PPM Frequencies
        List<IChannel> GetPPMChannels(DeviceUID pTransponderUID);
        List<TimeSpan> PredictPPMReplies(DeviceUID pTransponderUID);

        bool IsPPMBeacon(DeviceUID pTransponderUID);

        TimeSpan GetMaximumMUXDelay();

        /// <summary>
        /// Receives, for each channel, the set of beacons found clashing on it; the HashSet keeps
        /// each beacon at most once per channel.
        /// </summary>
        void UpdateClashingBeaconsAlarms(Dictionary<IChannel, HashSet<DeviceUID>> clashingBeacons);

        bool CISAlarmActive(IChannel iChannel, DeviceUID d1, DeviceUID d2);

        InterrogationMode GetInterrogationMode();

        ReferenceFrameUID GetParentVehicleUID(DeviceUID oTpdrUid);

        string GetVehicleName(ReferenceFrameUID oVehicleUid);

        List<ReferenceFrameUID> GetAllVehicles(bool bUseInTrackingOnly); //gets online vehicle unless bUseInTrackingOnly == false

        List<DeviceUID> GetAllTranspondersOnVehicle(ReferenceFrameUID vehicleUid);

        IList<VirtualBeaconDeviceUID> GetGroupInterrogates();
    }

    // Return code of the Transciever programmer
    public enum ProgrammerStatus { Unknown, ProgramTransceiver, NullTransmitter, NullReciever }
}
