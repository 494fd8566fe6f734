/*
 * Holds the string keys that name beacon table columns; dialogs compare
 * DataCellState.GetColumnIdentifier() results against them, as the group dialog does with
 * UserDefinedMobileGroups and RangeGateSync. The members are const, so each value is copied into
 * every assembly that uses it at compile time, and changing one needs those assemblies rebuilt.
 * Comparisons in the shown code use string equality, so the stored value, not the member name, is
 * what must match.
 */

namespace Ixmebex.BeaconSetup
{
    public class ColumnIdentifiers
    {
        /// <summary>
        /// Used for an identifier that matches no column. Any new column needs a value distinct
        /// from this one and from every other constant here.
        /// </summary>
        public const string Invalid = "Invalid";

        #region Column Name
        /// <summary>
        /// Most values equal their member names. Code that uses a literal string instead of the
        /// constant must spell it exactly, because a mismatch shows only as a column that never
        /// matches.
        /// </summary>
        public const string Select = "Select";
        public const string LockStatus = "LockStatus";
        public const string EnableStatus = "EnableStatus";
        public const string IsOnTrackingBar = "IsOnTrackingBar";
        public const string IsOnTextDisplay = "IsOnTextDisplay";
        public const string Key = "Key";
        public const string Prefix = "Prefix";
        public const string Address = "Address";
        public const string SkipTelemetry = "SkipTelemetry";
        public const string TcvrPower = "TcvrPower";
        public const string TcvrRxGain = "TcvrRxGain";
        public const string TcvrTelemetry = "TcvrTelemetry";
        public const string BeaconPower = "BeaconPower";
        public const string BeaconRxGain = "BeaconRxGain";
        public const string BeaconTelemetry = "BeaconTelemetry";
        public const string TelemTcvr = "TelemTcvr";
        public const string BeaconType = "BeaconType";
        public const string TATms = "TATms";
        public const string InterrogateChannel = "InterrogateChannel";
        public const string ReplyChannel = "ReplyChannel";
        public const string BatteryStatus = "BatteryStatus";
        public const string UpdateRate = "UpdateRate";
        public const string TrackingState = "TrackingState";
        public const string TelemetryTrackingState = "TelemetryTrackingState";
        public const string Deployment = "Deployment";
        public const string BeaconBag = "BeaconBag";
        public const string Eastings = "Eastings";
        public const string Northings = "Northings";
        public const string Depth = "Depth";
        public const string Quality = "Quality";
        public const string PulsePositionMode = "PulsePositionMode";
        public const string SensorBeaconStyle = "SensorBeaconStyle";
        public const string SensorStandardDeviation = "SensorStandardDeviation";
        public const string SensorDepthOffset = "SensorDepthOffset";
        public const string SensorDepthAiding = "SensorDepthAiding";
        public const string SensorManualDepth = "SensorManualDepth";
        public const string ResponderOption = "ResponderOption";
        public const string ResponderPort = "ResponderPort";
        public const string ResponderLatencyMS = "ResponderLatencyMS";

        /// <summary>
        /// Link status keys come in XC, SN, DB and IL variants, with one set for the transceiver
        /// here and one for the beacon below. Each value must stay unique across both sets.
        /// </summary>
        public const string TcvrLinkStatusXC = "TcvrLinkStatusXC";
        public const string TcvrLinkStatusSN = "TcvrLinkStatusSN";
        public const string TcvrLinkStatusDB = "TcvrLinkStatusDB";
        public const string TcvrLinkStatusIL = "TcvrLinkStatusIL";

        public const string BeaconLinkStatusXC = "BeaconLinkStatusXC";
        public const string BeaconLinkStatusSN = "BeaconLinkStatusSN";
        public const string BeaconLinkStatusDB = "BeaconLinkStatusDB";
        public const string BeaconLinkStatusIL = "BeaconLinkStatusIL";
        public const string Firmware = "Firmware";
        public const string BeaconUID = "BeaconUID";
        public const string BatteryTiltOverride = "BatteryTiltOverride";
        public const string TransmitWait = "TransmitWait";

        public const string Editable_E_N_D = "Editable_E_N_D";
        public const string TransducerType = "TransducerType";
        public const string ReleaseType = "ReleaseType";
        /// <summary>
        /// The group management dialog treats edits to this column as group renames and checks them
        /// against existing names.
        /// </summary>
        public const string UserDefinedMobileGroups = "UserDefinedMobileGroups";
        /// <summary>
        /// The group management dialog treats edits to this column as checkbox toggles and applies
        /// them as the group's shared range gate setting.
        /// </summary>
        public const string RangeGateSync = "RangeGateSync";

        /// <summary>
        /// The value contains a space and differs from the member name, so callers that compare
        /// against a literal must use "Activity Time".
        /// </summary>
        public const string ActivityTime = "Activity Time";
        public const string GyroStatus = "GyroStatus";
        public const string AdditionalStatus = "AdditionalStatus";
        public const string TemperatureSensor = "TemperatureSensor";
        public const string DepthSensor = "DepthSensor";
        public const string SoundSpeedSensor = "SoundSpeedSensor";
        public const string PitchSensor = "PitchSensor";
        public const string RollSensor = "RollSensor";
        public const string HeadingSensor = "HeadingSensor";
        public const string SensorAge = "SensorAge";
        /// <summary>
        /// Here too the value differs from the member name: the stored key is
        /// "DopplerCompensation".
        /// </summary>
        public const string DopplerCompensated = "DopplerCompensation";

        /// <summary>
        /// Previous and current time offsets each get their own key, for both the local and the
        /// remote side.
        /// </summary>
        public const string LocalTimeOffsetPrevious = "LocalTimeOffsetPrevious";
        public const string LocalTimeOffsetCurrent = "LocalTimeOffsetCurrent";
        public const string RemoteTimeOffsetPrevious = "RemoteTimeOffsetPrevious";
        public const string RemoteTimeOffsetCurrent = "RemoteTimeOffsetCurrent";
        public const string LastTimeOffsetUpdate = "LastTimeOffsetUpdate"; 
        #endregion






    }
}
