/*
 * Holds the fixed text used as element names and values in remote-control XML messages, as one
 * static class of read-only strings. Code that builds or reads messages refers to these fields
 * instead of writing the text inline, so every message uses the same spelling. The one method
 * turns a data-reply enum value into one of the value strings declared lower in the class. The
 * method and the fields share no changing state, so they can be used in any order.
 */
using System;
using Ixmebex.DeviceManager.BeaconInterface;

namespace Ixmebex.RemoteControl
{
    /// <summary>
    /// The fields are static readonly rather than const, so other assemblies read their values at
    /// run time instead of copying them in at compile time. For the same reason they cannot be used
    /// as case labels or attribute arguments.
    /// </summary>
    public static class XmlLabels
    {
        /// <summary>
        /// Maps a data-reply type to its protocol text. The fields it returns are declared below
        /// it, but the type's static initializer runs before the first call, so they are already
        /// set when it reads them.
        /// </summary>
        public static string DataReplyTypeToString(CompattDataReplyType compattDataReplyType)
        {
            // Starts with the Other text, so any enum value the switch does not list, including a
            // value cast from an undefined integer, comes back as Other instead of throwing.
            string outValue = DataReplyType_Other;
            // Only four members get their own text. For example, PP_ANGLE_DATA returns
            // "PulsePositionAngle", and every other member falls through to "Other".
            switch (compattDataReplyType)
            {
                // No reply requested maps to "None", which is separate from "Other", so a reader
                // of the message can tell no reply apart from a reply it does not model.
                case (CompattDataReplyType.NoPayload):
                    outValue = DataReplyType_None;
                    break;
                case (CompattDataReplyType.WB3Depth):
                    outValue = DataReplyType_WB3Depth;
                    break;
                case (CompattDataReplyType.EnablePulsePositionDepth):
                    outValue = DataReplyType_PPDepth;
                    break;
                case (CompattDataReplyType.PulsedPositionalDataAngle):
                    outValue = DataReplyType_PPAngle;
                    break;
            }

            // Never returns null, because every path assigns one of the non-null field values.
            return outValue;
        }

        // values
        public static readonly string RootNode = "RemoteControl";
        public static readonly string ProductName = "ProductName";
        public static readonly string ProductVersion = "ProductVersion";
        public static readonly string ProtocolVersion = "ProtocolVersion";
        /// <summary>
        /// This is a value, not a label: it is the text placed under the ProtocolVersion element,
        /// while the field above holds the element's name.
        /// </summary>
        public static readonly string ProtocolVersionValue = "1.6";
        public static readonly string UID = "UID";
        public static readonly string Type = "Type";
        public static readonly string Get = "Get";
        public static readonly string Set = "Set";
        public static readonly string Add = "Add";
        public static readonly string Remove = "Remove";
        public static readonly string DeviceAction = "DeviceAction";
        public static readonly string Job = "Job";
        /// <summary>
        /// Inside this class the plain name System binds to this field rather than the System
        /// namespace, so framework types used here must be written without that prefix or with
        /// global::System.
        /// </summary>
        public static readonly string System = "System";
        public static readonly string Objects = "Objects";
        public static readonly string Object = "Object";
        public static readonly string Environmental = "Environmental";
        public static readonly string Alarms = "Alarms";
        public static readonly string Action = "Action";
        public static readonly string Casius = "CASIUS";
        public static readonly string Properties = "Properties";

        public static readonly string DistanceFromParent = "DistanceFromParent";
        public static readonly string Orientation = "Orientation";
        public static readonly string Parent = "Parent";
        /// <summary>
        /// The name of this field and the text it holds differ: the message element is "Address",
        /// not "BeaconAddress". The same holds for BeaconReply, COMPort and BeaconCalibrationState
        /// below, so search by the string when matching incoming XML.
        /// </summary>
        public static readonly string BeaconAddress = "Address";
        public static readonly string BeaconInterrogate = "Interrogate";
        public static readonly string SkipTelemetry = "SkipTelemetry";
        public static readonly string TAT = "TAT";
        public static readonly string BeaconNamePrefix = "BeaconNamePrefix";
        public static readonly string BeaconReply = "Reply";
        public static readonly string DeviceType = "DeviceType";
        public static readonly string OperationalStatus = "OperationalStatus";
        public static readonly string COMPort = "Port";
        public static readonly string TcvrTxRxMode = "TxRxMode";

        public static readonly string Name = "Name";
        public static readonly string Description = "Description";
        public static readonly string State = "State";
        public static readonly string ManualDepth = "ManualDepth";
        public static readonly string ManualDepthEnabled = "ManualDepthEnabled";
        public static readonly string UpdateRate = "UpdateRate";
        public static readonly string BeaconCalibrationState = "CalibrationState";
        public static readonly string SynchStatus = "SynchStatus";
        public static readonly string AsynchStatus = "AsynchStatus";
        public static readonly string Errors = "Errors";

        public static readonly string Error = "Error";
        /// <summary>
        /// The error labels below are short forms such as "Comms" and "XmlParser", so the text sent
        /// differs from the field names.
        /// </summary>
        public static readonly string ExceptionError = "Exception";
        public static readonly string SyntaxError = "SyntaxError";
        public static readonly string CommunicationError = "Comms";
        public static readonly string XMLParserError = "XmlParser";
        public static readonly string OperationError = "OperationError";

        public static readonly string AcousticTracking = "AcousticTracking";
        /// <summary>
        /// These two are values of the AcousticTracking element, not element names.
        /// </summary>
        public static readonly string AcousticTrackingInactive = "Inactive";
        public static readonly string AcousticTrackingActive = "Active";
        public static readonly string TelegramIndex = "TelegramIndex";
        public static readonly string MaxOperatingRange = "MaxOperatingRange";
        public static readonly string SoundSpeedMethod = "SoundSpeedMethod";
        public static readonly string Salinity = "Salinity";
        public static readonly string Temperature = "Temperature";
        public static readonly string MeanSoundSpeed = "MeanSoundSpeed";
        public static readonly string SurfaceSoundSpeed = "SurfaceSoundSpeed";
        public static readonly string Latitude = "Latitude";
        public static readonly string Longitude = "Longitude";
        public static readonly string AutoLatitudeFlag = "AutoLatitudeFlag";
        public static readonly string UTMZone = "UTMZone";
        public static readonly string TimeSyncWindowSeconds = "TimeSyncWindowSeconds";
        public static readonly string TimeSyncOffsetSeconds = "TimeSyncOffsetSeconds";
        public static readonly string IsTimeSynchronized = "IsTimeSynchronized";
        public static readonly string Convergence = "Convergence";
        public static readonly string PPD = "PPD";
        public static readonly string TransceiverPower = "TransceiverPower";
        public static readonly string TransceiverGain = "TransceiverGain";
        public static readonly string RemoteControlEnabled = "RemoteControlEnabled";
        public static readonly string SmsSpareDigits = "SmsSpareDigits";
        public static readonly string TelemetryTracking = "TelemetryTracking";
        public static readonly string TransmitTelemetrySpeed = "TransmitTelemetrySpeed";
        public static readonly string ReceiveTelemetrySpeed = "ReceiveTelemetrySpeed";
        public static readonly string DataReplyType = "DataReplyType";
        /// <summary>
        /// These five values are the only text DataReplyTypeToString can return; changing one
        /// changes what the method writes into messages.
        /// </summary>
        public static readonly string DataReplyType_None = "None";
        public static readonly string DataReplyType_Other = "Other";
        public static readonly string DataReplyType_PPDepth = "PulsePositionDepth";
        public static readonly string DataReplyType_PPAngle = "PulsePositionAngle";
        public static readonly string DataReplyType_WB3Depth = "WB3Depth";

        /// <summary>
        /// Each of these texts begins with "Async", but the field names leave that prefix out.
        /// </summary>
        public static readonly string GeographicPositionOutputEnabled = "AsyncGeographicPositionOutputEnabled";
        public static readonly string GridPositionOutputEnabled = "AsyncGridPositionOutputEnabled";
        public static readonly string ShipRelativePositionOutputEnabled = "AsyncShipRelativePositionOutputEnabled";
        public static readonly string DeviceStatusOutputEnabled = "AsyncDeviceStatusOutputEnabled";
        public static readonly string AlarmOutputEnabled = "AsyncAlarmOutputEnabled";
        public static readonly string EventOutputEnabled = "AsyncEventOutputEnabled";
        public static readonly string AsyncOutputInterval = "AsyncOutputInterval";
        public static readonly string SmsGlobalPayload = "SmsGlobalPayload";

        public static readonly string ActionType = "ActionType";
        public static readonly string Legs = "Legs";

        public static readonly string EnableSmsSubscription = "EnableSmsSubscription";
        public static readonly string BeaconPower = "BeaconPower";
        public static readonly string BeaconGain = "BeaconGain";
        public static readonly string BatteryOverride = "BatteryOverride";
        public static readonly string ActivityTime = "ActivityTime";
        public static readonly string PulsePositionMode = "PulsePositionMode";
        public static readonly string SoundSpeedProfiles = "SoundSpeedProfiles";
        public static readonly string SoundSpeedProfile = "SoundSpeedProfile";
        public static readonly string FileName = "FileName";
        public static readonly string SoundSpeedProfileData = "SoundSpeedProfileData";
        public static readonly string Location = "Location";

        /// <summary>
        /// These three labels share the "TcrvToShipCorrection" prefix and differ only in the axis
        /// at the end: pitch, roll or heading.
        /// </summary>
        public static readonly string TcrvToShipCorrectionPitch = "TcrvToShipCorrectionPitch";
        public static readonly string TcrvToShipCorrectionRoll = "TcrvToShipCorrectionRoll";
        public static readonly string TcrvToShipCorrectionHeading = "TcrvToShipCorrectionHeading";
    }
}
