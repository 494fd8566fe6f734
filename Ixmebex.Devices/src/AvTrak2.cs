/*
 * Sets up and applies settings for a beacon driver built on the WMT base. The constructor marks
 * both the current and the desired settings objects as the AvTrak2 variant instead of WMT. It then
 * gives the current settings no telemetry, no responder function, a wideband style, a zero depth
 * offset, a turnaround time of 320.0 and no sensors, and it removes depth observables. AsyncApply
 * copies each flagged change from DesiredSettings into CurrentSettings, publishes busy status, an
 * active Configuration capability and a finished command sequence, and then hands over to the base
 * apply. The channel queries build the interrogate list from the frequency chart and always answer
 * with the current reply channel.
 */
using System;
using System.Collections.Generic;
using DeviceInterfaces;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

    /// <summary>
    ///     AvTrak2 class derived from WMT
    /// </summary>
    [Serializable]
    public class AvTrak2 : WMT
    {
        /// <summary>
        /// Runs after the WMT base constructor, so it edits the settings objects already present
        /// rather than creating new ones.
        /// </summary>
        public AvTrak2(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Populate the device defaults and current settings with specific information
            m_telemetryCapabilities = 0;
            // Both settings objects must be LPTBeaconProperties, because the as-casts give null
            // otherwise and the assignments below then throw NullReferenceException.
            var cAv2CurrentSettings = CurrentSettings as LPTBeaconProperties;
            var cAv2DesiredSettings = DesiredSettings as LPTBeaconProperties;

            // The variant flags are written on both objects so current and desired settings agree
            // on which beacon type they describe.
            cAv2CurrentSettings.IsAvTrak2 = true;
            cAv2DesiredSettings.IsAvTrak2 = true;

            cAv2CurrentSettings.IsWMT = false;
            cAv2DesiredSettings.IsWMT = false;

            // Only CurrentSettings gets these flags and the defaults below, and DesiredSettings
            // keeps whatever the base gave it.
            CurrentSettings.HasTelemetry = false;
            CurrentSettings.HasNoResponderFunctionality = true;

            // AvTrak2 specific - populate the unique TP properties (depthoffset, BeaconStyle etc) in DeviceDefaults
            CurrentSettings.BeaconStyle = BeaconStyle.Unknown;
            CurrentSettings.DepthSensorOffset = 0.0;
            CurrentSettings.TurnAroundTime = 320.0;

            // Clear all of the sensors, we don't have any attached so no used to pull
            CurrentSettings.Sensors.Clear();

            // Removes depth observations from the device's observables, in line with the zero
            // depth offset and the cleared sensor list.
            RemoveDeviceObservables(typeof(IDepthObs));
        }

        /// <summary>
        /// Turns requested changes into active settings without sending anything itself, then
        /// reports completion before passing on to the base apply.
        /// </summary>
        internal override bool AsyncApply(bool bForceValues)
        {
            var bResult = true;

            // Do we need to write the config file too?
            var bUpdateConfig = false;

            // We're doing a write config
            DesiredSettings.ForceSettings = true;

            // The triggers are compared before any copying, since the ResponderMode copy below
            // would make them equal.
            if (DesiredSettings.ResponderTrigger != CurrentSettings.ResponderTrigger)
            {
                bUpdateConfig = true;
            }

            // ForceSettings was set to true just above, so this block runs on every call.
            if (DesiredSettings.ForceSettings)
            {
                // Simple synchronous setters. No comms will occur - updates the UI so we know what the future settings are
                if (((DeviceProperties)DesiredSettings).ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
                {
                    CurrentSettings.InterrogateChannel = DesiredSettings.InterrogateChannel;
                }
                if (((DeviceProperties)DesiredSettings).ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
                {
                    CurrentSettings.ReplyChannel = DesiredSettings.ReplyChannel;
                }
                if (((DeviceProperties)DesiredSettings).ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
                {
                    CurrentSettings.TurnAroundTime = DesiredSettings.TurnAroundTime;
                }
                if (((DeviceProperties)DesiredSettings).ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
                {
                    CurrentSettings.BeaconRangingPower = DesiredSettings.BeaconRangingPower;
                }
                if (((DeviceProperties)DesiredSettings).ArePropertiesModified(BeaconPropertyModified.TelemetryPower))
                {
                    CurrentSettings.TelemetryPower = DesiredSettings.TelemetryPower;
                }
                if (((DeviceProperties)DesiredSettings).ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
                {
                    CurrentSettings.TransceiverRangingPower = DesiredSettings.TransceiverRangingPower;
                }
                if (((DeviceProperties)DesiredSettings).ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
                {
                    CurrentSettings.TransmitTelemetrySpeed = DesiredSettings.TransmitTelemetrySpeed;
                }
                if (((DeviceProperties)DesiredSettings).ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
                {
                    CurrentSettings.ReceiveTelemetrySpeed = DesiredSettings.ReceiveTelemetrySpeed;
                }
                if (((DeviceProperties)DesiredSettings).ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain))
                {
                    CurrentSettings.BeaconReceiveGain = DesiredSettings.BeaconReceiveGain;
                }
                if (((DeviceProperties)DesiredSettings).ArePropertiesModified(BeaconPropertyModified.ResponderMode))
                {
                    CurrentSettings.ResponderTrigger = DesiredSettings.ResponderTrigger;
                }

                if (((DeviceProperties)DesiredSettings).ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
                {
                    CurrentSettings.TransceiverGain = DesiredSettings.TransceiverGain;
                }
                // Busy status and an active Configuration capability are published only after all
                // the copies, so observers reading the current settings see the new values.
                PublishOperationalStatus(OperationalStatus.Operational);
                SetDeviceCapabilityAndStatus(DeviceCapability.Configuration, CapabilityStatus.Good);
            }
            // Publish a CSE - command sequence end, if client is observing this (waiting on UpdateDevice), finish the comms lock and continue event thread
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");

            // No config changes requested, no need to update the device title
            if (!bUpdateConfig && !DesiredSettings.ForceSettings)
            {
            }

            // The flag is cleared before the base apply, so the base sees ForceSettings as false
            // on DesiredSettings.
            DesiredSettings.ForceSettings = false;

            // bResult is true on every path here, so the base is always called with true.
            return base.AsyncApply(bResult);
        }
        public override IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Frequency_Band band)
        {
            // Replaces the caller's list through ref rather than adding to it, keeping only
            // wideband individual interrogate channels of the requested band.
            InterrogateChannels = FrequencyChart.GetChannelsOfType(new[] { typeof(WidebandIndividualInterrogateChannel) }, band);
            // Adds the public start channel from the default band whatever band was asked for, so
            // the list always has at least this entry.
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.PublicStart, Frequency_Band.Unknown));
            // Returns the inherited InterrogateChannel member, not a channel picked from the list
            // just built.
            return InterrogateChannel;
        }

        /// <summary>
        /// Both arguments are ignored, and the caller's reply list is left unchanged.
        /// </summary>
        public override IChannel GetReplyChannel(IChannel iIntChannel, ref List<IChannel> iReplyChannel)
        {
            // This device will always be on the reply channel
            return CurrentSettings.ReplyChannel;
        }
    }
