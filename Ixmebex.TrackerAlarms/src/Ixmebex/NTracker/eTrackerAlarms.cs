/*
 * The alarm types the tracker and its managers raise and clear through IEventAndAlarm. The
 * tracker hands each value, as an int, to the alarm manager as the alarm type number.
 */
using System;

namespace Ixmebex.NTracker
{
    [Serializable]
    public enum eTrackerAlarms
    {
        SoundSpeedCalculationOutsideProfileAlarm = 1,
        eGps_No_Operational_Devices_For_Pressure_To_Depth_Latitude,
        InconsistentDeviceGeodesyAlarm,
        TA_NO_POSITION_DEVICES_NOW_AVAILABLE,
        NoHeading,
        NoPitchRoll,
        NotTrackingMissingPitchRoll,
        HeadingSourceAlternative,
        HeadingSourceComputed,
        PitchRollSourceAlternative,
        GPSOutOfPlane,
        GroupTooWide,
        DepthThresholdCrossing,
        DPOutsideMonitoringRadius,
        RUWOutsideMonitoringRadius,
        RUWRadiusLessThanMonitoringRadius,
        WWOutsideMonitoringRadius,
        WWRadiusLessThanMonitoringRadius,
        WatchCircleConfigured,
        WatchCircleWarning,
        TransceiverDownUnit3600Down,
        UNABLE_TO_CORRECT_STABILITY_FOR_TRACKED_DEVICE,
        BeaconIncompatoableProtocolVersionForSmsTrackingAlarm,
        RPS_HYDRO_FAST_MEAS_TIMEOUT,
        RPS_NODE_MEAS_TIMEOUT,
        RPS_NODE_NMSH5,
        beaconProfilingAngle,
        beaconSensorMonitoringAngle,
        beaconSensorMonitoringDepth,
        beaconSensorMonitoringSoundSpeed,
        beaconSensorMonitoringTemperature,
        differentialTiltWarningAlarm,
        differentialTiltCriticalAlarm,
        gyroCompattWithoutBSM,
        eALARM_FREQUENCY_BAND_CONFLICT,
        eALARM_HPR300_COEXISTENCE_FIX,
        eALARM_WIDEBAND2_CO_EXISTENCE_FIX
    }
}
