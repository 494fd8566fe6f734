/*
 * Supplies the five markers that PANProperties passes to SetModifiedProperties when one of its
 * setters runs, each a single shared instance named by its UID string.
 */
using Ixmebex.DeviceManager.Interface;
using System;

namespace Ixmebex.DeviceManager.PANInterface
{
    /// <summary>
    /// Helper class to allow each distinct <see cref="DeviceProperties"/> value to notify which property 
    /// fields have changed.
    /// </summary>
    [Serializable]
    public class PANPropertyModified : DevicePropertyModified
    {
        /// <summary>
        /// Constructor that takes the UID value that 'names' this particular <see cref="DeviceProperties"/> property.
        /// </summary>
        /// <param name="propertyUid">The property name.</param>
        /// <seealso cref="Uid"/>
        protected PANPropertyModified(string propertyUid)
            : base(propertyUid)
        { }

        /// <summary>
        /// RawMode and ScheduleCommands match their property names, but AssignedTcvr marks
        /// AssignedTelemetryTransciver, SMS marks SubscribeToSMS and WakeupTones marks
        /// UseWakeupTones.
        /// </summary>
        public static readonly PANPropertyModified AssignedTcvr = new PANPropertyModified("AssignedTcvr");
        public static readonly PANPropertyModified RawMode = new PANPropertyModified("RawMode");
        public static readonly PANPropertyModified ScheduleCommands = new PANPropertyModified("ScheduleCommands");
		public static readonly PANPropertyModified SMS = new PANPropertyModified("SMS");
		public static readonly PANPropertyModified WakeupTones = new PANPropertyModified("WakeupTones");
	}
}
