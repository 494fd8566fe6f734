/*
 * Names every kind of record the logger handles and gives each a Description attribute with a
 * readable label. UnknownDataItemType is fixed at -1, and the rest count up from 0 in declaration
 * order: AccelerationObs is 0, PitchRollObs is 1, Events is 19 and NameUIDMap is 43. The type is
 * serializable and its values are implicit, so inserting or reordering a member shifts every later
 * number and changes what existing serialized values mean. These values travel in
 * ReceivedLoggerDataEventArgs.DataTypes and select the data kind in IReadData calls.
 */
using System;
using System.ComponentModel;

namespace Ixmebex.NLogger.Repository
{
    [Serializable]
    public enum DataItemType
    {
        /// <summary>
        /// Set to -1, outside the 0 to 43 range of the implicit values, so it cannot collide with a
        /// real kind.
        /// </summary>
        [Description("Unknown")]
        UnknownDataItemType = -1,
        [Description("Acceleration Observations")]
        AccelerationObs,
        [Description("Pitch Roll Observations")]
        PitchRollObs,
        [Description("Pitch Roll Heading Observations")]
        PitchRollHeadingObs,
        [Description("Displacement Observations")]
        DisplacementObs,
        [Description("Depth Observations")]
        DepthObs,
        [Description("Heading Observations")]
        HeadingObs,
        [Description("GNSS Latitude Longitude Observations")]
        GPSLatLongObs,
        [Description("Latitude Longitude Observations")]
        LatLongObs,
        [Description("Grid Position Observations")]
        GridPositionObs,
        [Description("USBL Range Observations")]
        USBLRangeObs,
        [Description("USBL Vector Observations")]
        USBLVectorObs,
        [Description("LBL Range Observations")]
        LBLRangeObs,
        [Description("Range Observations")]
        RangeObs,
        [Description("Sound Speed Observations")]
        SoundSpeedObs,
        [Description("Pressure Observations")]
        PressureObs,
        [Description("Salinity Observations")]
        SalinityObs,
        [Description("Speed Observations")]
        SpeedObs,
        [Description("Temperature Observations")]
        TemperatureObs,
        [Description("Velocity Observations")]
        VelocityObs,
        /// <summary>
        /// Events, Alarms and AlarmStateChanges sit at 19, 20 and 21; IReadData also has separate
        /// ReadEvents, ReadAlarms and ReadAlarmStateChanges methods for these record kinds.
        /// </summary>
        [Description("Events")]
        Event,
        [Description("Alarms")]
        Alarm,
        [Description("Alarm State Changes")]
        AlarmStateChange,
        [Description("PRH Correction Data Obs")]
        PRHCorrectionData,
        [Description("Casius Acoustic Data")]
        CasiusAcousticData,
        [Description("Casius Position Data")]
        CasiusPositionData,
        [Description("Observation Tracker Metrics")]
        ObsTrackerMetrics,
        [Description("Estimate Tracker Metrics")]
        EstimateTrackerMetrics,
        [Description("Calibration Events")]
        CalibrationEvent,
        [Description("Plot CSV Transponder Data")]
        PlotCSVTransponderData,
        [Description("Plot CSV Ship Data")]
        PlotCSVShipData,
        [Description("Plot CSV Sensor Data")]
        PlotCSVSensorData,
        [Description("Plot CSV Acoustic Data")]
        PlotCSVAcousticData,
        [Description("Plot CSV Attitude Data")]
        PlotCSVAttitudeData,
        [Description("Plot CSV Position Data")]
        PlotCSVPositionData,
        [Description("Plot CSV Depth Data")]
        PlotCSVDepthData,
        [Description("Job")]
        JobData,
        [Description("RFM Parent Offset Data Update")]
        RFMParentOffsetUpdate,
        [Description("Lodestar Navigation Quality Obs")]
        NavigationQualityObs,
        [Description("Lodestar State Estimate Vector Obs")]
        DXMatrixObs,
        [Description("Lodestar Matrix USBL Obs")]
        MUSBLObs,
        [Description("Battery Obs")]
        BatteryObs,
        [Description("Water Current Obs")]
        WaterCurrentObs,
        [Description("USBL Range Obs with Ext.Attitude")]
        USBLRangeObsExternalAttitude,
        /// <summary>
        /// Last member, value 43; new kinds appended after it leave every existing number
        /// unchanged.
        /// </summary>
        [Description("UID to Name mapping")]
        NameUIDMap,
        /// <summary>
        /// The names the Casius export reads attitude and GNSS records by: the same kinds.
        /// </summary>
        PitchRollHeading = PitchRollHeadingObs,
        PitchRoll = PitchRollObs,
        Heading = HeadingObs,
        GPSPosition = GPSLatLongObs
    }
}
