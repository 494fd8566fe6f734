/*
 * Holds the settings of a PAN device on top of the common DeviceProperties, adding flags for
 * command scheduling, raw mode, wakeup tones and SMS subscription, plus the UID of the transceiver
 * it sends telemetry to. Every setter stores the new value and then calls SetModifiedProperties
 * with the matching PANPropertyModified marker, so changes are flagged through the base class. The
 * copy constructor and Clone build a new PANProperties that carries all five fields alongside
 * whatever the base copy carries.
 */
using System;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.PANInterface
{
    /// <summary>
    /// Specialized <see cref="DeviceProperties"/> type for Pan devices modifing base/common properties behaviour.
    /// </summary>
    /// <remarks>This class was introduced for version 5.0.0 installations (used for PANs' <see cref="Ixmebex.DeviceManager.Interface.DeviceProperties.ShowInPlots"/> property.</remarks>
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    [Serializable]
    public class PANProperties : DeviceProperties
    {
        /// <summary>
        /// Scheduling defaults to on, so a newly built PANProperties has ScheduleCommands true. The
        /// other flags start false, and the assigned transceiver UID starts as its type's default.
        /// </summary>
        private const bool DEFAULT_SCHEDULE_COMMANDS = true;
        private bool m_bScheduleCommands = DEFAULT_SCHEDULE_COMMANDS;
        // The assigned Transceiver device to which the PAN device will send telemetry data to via underwater.
        // Version 6.2.0 Introduced idea of multiple PANs per single Transceiver.
        // ReSharper disable once InconsistentNaming
        private DeviceUID m_iAssignedTransciverDeviceUid;
        private bool m_bRawMode;
        private bool m_bWakeupTones;
        private bool m_bSubscribeToSMS;

        /// <summary>
        /// Define whether to subscribe to SMS messages from the PAN device
        /// </summary>
        public bool SubscribeToSMS
        {
            get => m_bSubscribeToSMS;
            set
            {
                // The setter flags SMS as modified even when the new value equals the old one,
                // because there is no equality check; the other setters behave the same way.
                m_bSubscribeToSMS = value;
                SetModifiedProperties(PANPropertyModified.SMS);
            }
        }

        /// <summary>
        /// Defines whether to use wakeup tones when the devices are maintained online in a communications session.
        /// GlobalPortal V5.5.0
        /// </summary>
        public bool UseWakeupTones
        {
            get => m_bWakeupTones;
            set
            {
                m_bWakeupTones = value;
                SetModifiedProperties(PANPropertyModified.WakeupTones);
            }
        }

        /// <summary>
        /// PANS that use the lower level Communications module directly, without firmware support are in raw mode.
        /// GlobalPortal V5.5.0
        /// </summary>
        public bool RawMode
        {
            get => m_bRawMode;
            set 
            { 
                m_bRawMode = value;
                SetModifiedProperties(PANPropertyModified.RawMode);
            }
        }

        /// <summary>
        /// True if the Ping command should only be sent in the next acoustics schedule allowing multiple transducers to be pinged in a single cycle.
        /// GlobalPortal V4.9.25.0
        /// </summary>
        public bool ScheduleCommands
        {
            get => m_bScheduleCommands;
            set
            {
                m_bScheduleCommands = value;
                SetModifiedProperties(PANPropertyModified.ScheduleCommands);
            }
        }

        /// <summary>
        /// The assigned Transceiver device to which the PAN device will send telemetry data to via underwater.
        /// GlobalPortal V6.2.0 - Introducing idea of multiple PANS per a single Transceiver.
        /// </summary>
        public DeviceUID AssignedTelemetryTransciver
        {
            get => m_iAssignedTransciverDeviceUid;
            set
            {
                m_iAssignedTransciverDeviceUid = value;
                SetModifiedProperties(PANPropertyModified.AssignedTcvr);
            }
        }

        /// <summary>
        /// Copy ctor.
        /// </summary>
        /// <param name="panProperties"></param>
        public PANProperties(PANProperties panProperties)
            : base(panProperties)
        {
            // A null source leaves the PAN fields at their defaults (ScheduleCommands true and the
            // rest false) after the base constructor has been given the same null.
            if(panProperties != null)
            {
                // Fields are read and written directly rather than through the properties, so
                // copying never calls SetModifiedProperties for these five values.
                m_iAssignedTransciverDeviceUid = panProperties.m_iAssignedTransciverDeviceUid;
                m_bScheduleCommands = panProperties.m_bScheduleCommands;
                m_bRawMode = panProperties.m_bRawMode;
                m_bWakeupTones = panProperties.m_bWakeupTones;
                m_bSubscribeToSMS = panProperties.m_bSubscribeToSMS;
            }
        }

        /// <summary>
        /// Overrides the base Clone so that a copy made through a DeviceProperties reference keeps
        /// the PAN-specific fields and the PANProperties type.
        /// </summary>
        public override DeviceProperties Clone()
        {
            return new PANProperties(this);
        }

        public PANProperties()
        { }

        /// <summary>
        /// Passes the UID, type and name to the base constructor; the PAN fields keep their initial
        /// values until they are set.
        /// </summary>
        public PANProperties(DeviceUID deviceUID, Type deviceType, string sName) : base(deviceUID, deviceType, sName)
        { }
    }
}
