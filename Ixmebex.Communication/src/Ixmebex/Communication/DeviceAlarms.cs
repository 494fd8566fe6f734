/*
 * The alarms a device driver can raise, published with a DeviceAlarmState through the device's
 * PublishAlarm. Device_Base casts an alarm model AlarmTypeID to this type, so the alarm types
 * registered with the alarm model for devices use these numbers; the alarms named with their alarm
 * number keep that number.
 */
namespace Ixmebex.Communication
{
    public enum DeviceAlarms
    {
        AHRSAidingFailure,
        AHRSBiasCaptureIncomplete,
        ALARM_GPS_FIX_QUALITY_DEGRADED,
        ALARM_POSITIONING_SYSTEM_DEGRADED,
        ALARM_TELEGRAM_INTEGRITY_CHECK,
        AttitudeSensorNotReporting,
        AttitudeSensorNotSettled,
        BatteryLow,
        BatteryTiltFlagOverride,
        BeaconAddressMultipleConfigurations,
        BeaconBattery,
        BeaconDataStatus,
        BeaconGyroStatus,
        BeaconIsTilted,
        BeaconTilt,
        BeaconTilted,
        CommsTimeoutAlarm,
        DA_WARNING_Heading,
        DA_WARNING_TSSAttitudeFlag,
        DataReceiving,
        DeployMachineSpeedAlarm,
        DeploymentMachineConflictingSensorStatus,
        DeploymentMachineOffline,
        ERAValidRiserAlarm,
        ERAValidStackAlarm,
        ERR_NO_RESPONSE,
        ErrorHighAccelarationRMS,
        FrameOfReferenceMissingForReports,
        HptProtocolMismatch,
        INCORRECT_SYNC_OFFSET,
        InvalidFunctionality,
        LodestarAidingRejected,
        LodestarNoAidingData,
        LodestarNoGPSAiding,
        LodestarNoUTCTime,
        LodestarPICSettingsIncorrectPhysodata,
        LodestarSTWDPFail,
        LodestarSTWDPFail0,
        LodestarSTWDPFail1,
        LowAccelerationPower,
        MaximumConfiguredRangeIndicatorActive,
        NMEA_Yaw_Invalid,
        NoGPS_AidingForInertialSystem,
        NoOutputLocationForSuraceVessel,
        NoTelegramPositionAvailable,
        NotAligned,
        RO_mode,
        ReportOutputInvalid,
        ReportRateTooHigh,
        ReportSDExceeded,
        Sensor_On,
        TOD_NEEDS_ATTENTION,
        TelegramTimeInFuture,
        TelegramTimeInPast,
        Tilt,
        TiltAlarm,
        TransceiverAddressAlarm,
        TransceiverFailedToInitialise,
        TransceiverHealthCheckErrors,
        TransceiverNotOperatingCorrectFirmware,
        TransceiverTransmitNotAllowedWhenPassive,
        Transceiver_Firmware_Incompatible,
        UncalibratedGyroSensorFailure,
        /// <summary>
        /// Raised by the communication factory on a hub whose IP address another hub also has.
        /// </summary>
        AmbiguousNetworkConfiguration,
        UnitTiltTooSteep_ALM_2114 = 2114,
        UnitTiltTooShallow_ALM_2115 = 2115,
        BeaconTilted_ALM_2118 = 2118
    }
}
