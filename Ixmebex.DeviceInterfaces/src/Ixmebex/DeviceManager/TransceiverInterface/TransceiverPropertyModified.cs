/*
 * Defines the fixed set of markers that say which transceiver setting changed, for use with the
 * shared change-notification mechanism in DevicePropertyModified. Each marker is a single static
 * instance, built once when the class is first used, that carries its setting name as its UID
 * string. Because the constructor is protected, callers use these shared instances rather than
 * creating their own.
 */
using Ixmebex.DeviceManager.Interface;
using System;

namespace Ixmebex.DeviceManager.TransceiverInterface
{
    /// <summary>
    /// Helper class to allow each distinct <see cref="DeviceProperties"/> value to notify which property 
    /// fields have changed.
    /// </summary>
    [Serializable]
    public class TransceiverPropertyModified : DevicePropertyModified
    {
        /// <summary>
        /// Constructor that takes the UID value that 'names' this particular <see cref="DeviceProperties"/> property.
        /// </summary>
        /// <param name="propertyUid">The property name.</param>
        /// <seealso cref="Uid"/>
        protected TransceiverPropertyModified(string propertyUid)
            : base(propertyUid)
        { }

        /// <summary>
        /// Every field below passes a string equal to its own field name as the UID, so the UID
        /// text and the member name stay identical. A new marker should follow the same pattern and
        /// be static readonly, so that one shared instance stands for each setting.
        /// </summary>
        public static readonly TransceiverPropertyModified Address = new TransceiverPropertyModified("Address");
        public static readonly TransceiverPropertyModified Authenticated = new TransceiverPropertyModified("Authenticated");
        public static readonly TransceiverPropertyModified AutoTelemetryGain = new TransceiverPropertyModified("AutoTelemetryGain");
        public static readonly TransceiverPropertyModified BootloaderVersion = new TransceiverPropertyModified("BootloaderVersion");
        public static readonly TransceiverPropertyModified DataRate = new TransceiverPropertyModified("DataRate");
        public static readonly TransceiverPropertyModified DetectionLevel = new TransceiverPropertyModified("DetectionLevel");
        public static readonly TransceiverPropertyModified FirmwareVersion = new TransceiverPropertyModified("FirmwareVersion");
        public static readonly TransceiverPropertyModified ImpliedResponder = new TransceiverPropertyModified("ImpliedResponder");
        public static readonly TransceiverPropertyModified OperatingRange = new TransceiverPropertyModified("OperatingRange");
        /// <summary>
        /// The UID text here is exactly "OperationlMode", matching the field name, so anything that
        /// compares markers by UID text must use this same spelling.
        /// </summary>
        public static readonly TransceiverPropertyModified OperationlMode = new TransceiverPropertyModified("OperationlMode");
        public static readonly TransceiverPropertyModified ProtocolVersion = new TransceiverPropertyModified("ProtocolVersion");
        /// <summary>
        /// This is a distinct marker from OperationlMode with its own UID, so flagging a change to
        /// one never flags the other.
        /// </summary>
        public static readonly TransceiverPropertyModified RequestedOperationlMode = new TransceiverPropertyModified("RequestedOperationlMode");
        public static readonly TransceiverPropertyModified RXTelemetry = new TransceiverPropertyModified("RXTelemetry");
        public static readonly TransceiverPropertyModified SerialNumber = new TransceiverPropertyModified("SerialNumber");
        public static readonly TransceiverPropertyModified TelemetryGain = new TransceiverPropertyModified("TelemetryGain");
        public static readonly TransceiverPropertyModified TelemetryPower = new TransceiverPropertyModified("TelemetryPower");
        public static readonly TransceiverPropertyModified TelemetryWait = new TransceiverPropertyModified("TelemetryWait");
        public static readonly TransceiverPropertyModified TelemetryWaitOverride = new TransceiverPropertyModified("TelemetryWaitOverride");
        public static readonly TransceiverPropertyModified TransceiverPitchCorrection = new TransceiverPropertyModified("TransceiverPitchCorrection");
        public static readonly TransceiverPropertyModified TransceiverRollCorrection = new TransceiverPropertyModified("TransceiverRollCorrection");
        public static readonly TransceiverPropertyModified TxRxMode = new TransceiverPropertyModified("TxRxMode");
        public static readonly TransceiverPropertyModified TXTelemetry = new TransceiverPropertyModified("TXTelemetry");
        public static readonly TransceiverPropertyModified Type = new TransceiverPropertyModified("Type");
        public static readonly TransceiverPropertyModified UserRequestsLBLMode = new TransceiverPropertyModified("UserRequestsLBLMode");
        /// <summary>
        /// BlockingPeriod and SmsGlobalPayload come after the alphabetical run above; their place
        /// in the class has no effect on the UID each one carries.
        /// </summary>
        public static readonly TransceiverPropertyModified BlockingPeriod = new TransceiverPropertyModified("BlockingPeriod");
		public static readonly TransceiverPropertyModified SmsGlobalPayload = new TransceiverPropertyModified("SmsGlobalPayload");
	}
}
