/*
 * Drives one acoustic beacon type on top of Beacon_Base, using a two-stage settings model. The
 * constructor fills the current settings with fixed defaults and mirrors them into the desired
 * settings. SetProperties stages flagged fields from a caller's request into the desired settings,
 * and AsyncApply later copies flagged desired fields into the current settings. When the reply
 * type is flagged, AsyncApply also switches pulse-position mode: commands are sent through the
 * telemetry transceiver, or, with no transceiver or when forced, only the new type is recorded.
 * The remaining overrides list fixed channels and reply delays, release held resources on
 * shutdown, and wrap the base load and save.
 */
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.DeviceManager;
using Ixmebex.Time;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Acoustics;
using System.Collections.Generic;
using Ixmebex.DeviceInterfaces;
using System.Xml;
using System;
using Ixmebex;
using Ixmebex.DeviceManager.Commands.xCompatt;
using Devices;

    /// <summary>
    /// Marked serializable so instances can go through .NET runtime serialization, which also
    /// requires every field this object holds to be serializable.
    /// </summary>
    [Serializable]
    public class WSM : Beacon_Base
    {
        /// <summary>
        /// All collaborators go to the base first, then the defaults are built; the desired
        /// settings are replaced by a clone only after every default is set, so both start equal.
        /// </summary>
        public WSM(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
             : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Declares both standard and micro telemetry support, matching the micro telemetry
            // speeds and micro reply type chosen below.
            m_telemetryCapabilities = TelemetryCapabilities.YesAndMicro;

            CurrentSettings = PropertyFactory.CreateDefaultProperties<WidebandSubMiniProperties>(DeviceUID);
            // This default instance is overwritten by the clone further down, so desired values
            // end up matching the customised current settings, not the plain factory defaults.
            DesiredSettings = PropertyFactory.CreateDefaultProperties<WidebandSubMiniProperties>(DeviceUID);

            CurrentSettings.AddressingType = AddressingType.WSM;
            // Both channels are always taken from band2 here, whatever band a caller later passes
            // to GetAvailableInterrogateChannels.
            CurrentSettings.InterrogateChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch2191, Frequency_Band.LMF);
            CurrentSettings.ReplyChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch380, Frequency_Band.LMF);
            CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.Micro_1536bitsPerSecMid;
            CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.Micro_10000bitsPerSecHigh;
            // Detection and validation start equal, and AsyncApply keeps them equal by copying the
            // desired detection level into both.
            CurrentSettings.DetectionLevel = 48;
            CurrentSettings.Validationlevel = 48;
            CurrentSettings.BeaconRangingPower = Transmit_Power.Med;
            CurrentSettings.TransceiverRangingPower = Range_Power.Med;
            // Eight selectable gain steps, from 0 to 70 in steps of ten.
            CurrentSettings.ReceiveGainList = new List<int>() { 0, 10, 20, 30, 40, 50, 60, 70 };
            CurrentSettings.TransceiverGain = -1;
            CurrentSettings.BeaconReceiveGain = Gain_Levels.Medium;
            CurrentSettings.DataReplyType = CompattDataReplyType.Micro;
            CurrentSettings.BeaconStyle = BeaconStyle.Unknown;
            CurrentSettings.DepthSensorOffset = 0.0;
            // The telemetry flag starts off while the pulse-position flag is on, and the telemetry
            // capability below is likewise registered as disabled.
            CurrentSettings.HasTelemetry = false;
            CurrentSettings.UsesPulsePositionTelemetry = true;

            // Cloned after all defaults are in place so desired and current start identical; the
            // as-cast yields null if Clone returns anything other than BeaconProperties.
            DesiredSettings = CurrentSettings.Clone() as BeaconProperties;

            // The all-modified flag is set after cloning, so it marks only the current settings
            // object, and a first broadcast of it reports every field.
            CurrentSettings.SetModifiedProperties(DevicePropertyModified.All);

            SetDeviceCapabilityAndStatus
            (
                DeviceCapability.Telemetry,
                CapabilityStatus.NotApplicable
            );

            // Registers depth observations as an output of this device.
            AddDeviceObservables(typeof(IDepthObs));
        }
        /// <summary>
        /// Switches the data reply type. With a telemetry transceiver, a command list is built and
        /// run, and the new type is committed only if every command succeeds; on failure the
        /// desired settings are resynchronised with the current ones. With no transceiver the type
        /// is committed directly. Both paths publish Idle and return true, so a failure is reported
        /// only through the CompletedWitError command sequence event.
        /// </summary>
        protected override bool EnablePulsePositionModeAsync(CompattDataReplyType ePulsePositionReplyType)
        {
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Changing pulse position mode");

            if (m_iTelemetryTransceiver != null)
            {
                // The speeds are set to the micro pair before any command is sent, and they keep
                // those values even if the commands then fail.
                CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.Micro_1536bitsPerSecMid;
                CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.Micro_10000bitsPerSecMid;

                List<Command> commandList = new List<Command>();

                // Transceivers that support pulse-position commands get DS then EN. Others get the
                // G command with 2, then with 1.
                if (TelemetryTransceiver.CanDoPulsePositionCommands())
                {
                    commandList.Add(new DS_Command(m_iTelemetryTransceiver, this, true));
                    commandList.Add(new EN_Command(m_iTelemetryTransceiver, this, true));
                }
                else
                {
                    commandList.Add(new G_Command(m_iTelemetryTransceiver, this, 2));
                    commandList.Add(new G_Command(m_iTelemetryTransceiver, this, 1));
                }

                // The check reads the reply type still in effect before the change, not the
                // requested one; a third command is queued only when that current type is not
                // Extended.
                if (GetCurrentSettings().DataReplyType != CompattDataReplyType.Extended)
                {
                    if (TelemetryTransceiver.CanDoPulsePositionCommands())
                    {
                        commandList.Add(new TC_Command(m_iTelemetryTransceiver, this, true));
                    }
                    else
                    {
                        commandList.Add(new G_Command(m_iTelemetryTransceiver, this, 3));
                    }
                }

                // The reply type is written only after ExecuteCommands reports success for the
                // whole list.
                if (ExecuteCommands(commandList))
                {
                    GetCurrentSettings().DataReplyType = ePulsePositionReplyType;

                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");

                    // Flags both the reply type and the observables, then broadcasts a properties
                    // copy rather than the live settings object.
                    GetCurrentSettings().SetModifiedProperties(
                        BeaconPropertyModified.DataReplyType,
                        DevicePropertyModified.Observables);
                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to enable/disable pulse position depth");
                    // Replaces the desired settings with a copy of the current ones, which drops
                    // this request and any other desired changes still pending.
                    DesiredSettings = CurrentSettings.Clone() as BeaconProperties;
                }
            }
            else
            {
                // No transceiver: nothing is sent, and the settings and broadcast follow the
                // success path unconditionally.
                CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.Micro_1536bitsPerSecMid;
                CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.Micro_10000bitsPerSecMid;

                GetCurrentSettings().DataReplyType = ePulsePositionReplyType;

                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");

                GetCurrentSettings().SetModifiedProperties(
                    BeaconPropertyModified.DataReplyType,
                    DevicePropertyModified.Observables);
                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
            }

            PublishOperationalStatus(OperationalStatus.Operational);
            return true;
        }

        /// <summary>
        /// This beacon performs no battery query and always reports false.
        /// </summary>
        public override bool GetBatteryStatus(bool provideClientFeedback = true)
        {
            return false;
        }

        /// <summary>
        /// Records the requested reply type without sending anything to the device. The
        /// m_IgnoreRetryCancel signal is reset first, and the flags and broadcast match the normal
        /// path. Unlike that path, this one publishes no Idle status.
        /// </summary>
        protected override bool EnablePulsePositionModeForcedAsync(CompattDataReplyType ePulsePositionReplyType)
        {
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Force changing pulse position depth mode");

            m_IgnoreRetryCancel.Reset();

            GetCurrentSettings().DataReplyType = ePulsePositionReplyType;

            GetCurrentSettings().SetModifiedProperties(
                    BeaconPropertyModified.DataReplyType,
                    DevicePropertyModified.Observables);
            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
            return true;
        }

        public override Receive_Telemetry[] GetReceiveTelemetrySchemes()
        {
            return BeaconTelemetrySchemes.Receive(CurrentSettings);
        }

        public override Transmit_Telemetry[] GetTransmitTelemetrySchemes()
        {
            return BeaconTelemetrySchemes.Transmit(CurrentSettings);
        }

        /// <summary>
        /// Appends to the caller's list without clearing it: channel 15, then channels 1 to 14 in
        /// the requested band, then a Default entry with band UNSPECIFIED, for 16 entries in all.
        /// The return value is the beacon's InterrogateChannel property, not an entry from the
        /// list.
        /// </summary>
        public override IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Frequency_Band band)
        {
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch15, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch1, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch2, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch3, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch4, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch5, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch6, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch7, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch8, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch9, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch10, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch11, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch12, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch13, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Ch14, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Default, Frequency_Band.Unknown));

            return this.InterrogateChannel;
        }

        /// <summary>
        /// Both arguments are ignored: the reply channel is fixed to the current setting whatever
        /// interrogate channel is passed, and the list is left untouched.
        /// </summary>
        public override IChannel GetReplyChannel(IChannel iIntChannel, ref List<IChannel> iReplyChannel)
        {
            return CurrentSettings.ReplyChannel;
        }

        /// <summary>
        /// When the list is not null, fourteen fixed delays are appended to it without clearing it
        /// first; a null list is skipped. The return value is the TurnAroundTime property,
        /// unaffected by the list or by the channel arguments.
        /// </summary>
        public override double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, ref List<double> dTurnAroundTimes)
        {
            if (dTurnAroundTimes != null)
            {
                dTurnAroundTimes.Add(62.5);
                dTurnAroundTimes.Add(125);
                dTurnAroundTimes.Add(187.5);
                dTurnAroundTimes.Add(250);
                dTurnAroundTimes.Add(312.5);
                dTurnAroundTimes.Add(375);
                dTurnAroundTimes.Add(437.5);
                dTurnAroundTimes.Add(500);
                dTurnAroundTimes.Add(562.5);
                dTurnAroundTimes.Add(625);
                dTurnAroundTimes.Add(687.5);
                dTurnAroundTimes.Add(750);
                dTurnAroundTimes.Add(812.5);
                dTurnAroundTimes.Add(875);
            }

            return TurnAroundTime;
        }

        /// <summary>
        /// Publishes Idle and returns a reference to the desired settings object itself, so edits
        /// the caller makes to it go straight into this beacon's desired settings.
        /// </summary>
        public override BeaconProperties ResetDefaults()
        {
            PublishOperationalStatus(OperationalStatus.Operational);
            return DesiredSettings;
        }

        /// <summary>
        /// Builds a fresh factory default set for this beacon's UID, without the overrides applied
        /// in the constructor. The as-cast yields null when that instance cannot be cast to T.
        /// </summary>
        public override T GetDefaultProperties<T>()
        {
            return PropertyFactory.CreateDefaultProperties<WidebandSubMiniProperties>(CurrentSettings.DeviceUID) as T;
        }

        /// <summary>
        /// No tilt override is performed, and false is always returned.
        /// </summary>
        public override bool BatteryTiltOverride(bool provideClientFeedback = true)
        {
            return false;
        }

        internal override void ExternalCommandUpdate(object o, IList<EventArgs> eaList)
        {
            foreach (EventArgs e in eaList)
            {
            }
        }

        /// <summary>
        /// Hands back the turnaround time and returns the address to the lookup table before the
        /// base shutdown runs.
        /// </summary>
        public override void ShutDown()
        {
            ReleaseTAT(CurrentSettings.TurnAroundTime);
            AddressLookupTable.ReleaseAddress(CurrentSettings.Address);

            base.ShutDown();
        }

        /// <summary>
        /// Properties are rebroadcast only when the base load succeeds; on failure nothing is
        /// broadcast and false is passed back.
        /// </summary>
        public override bool Load(XmlElement e)
        {
            bool result = base.Load(e);
            if (result)
            {
                ReBroadcastDeviceProperties();
            }
            return result;
        }

        /// <summary>
        /// Saving adds nothing beyond what the base writes.
        /// </summary>
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return base.Save(doc, ref SettingsElement);
        }

        /// <summary>
        /// Copies each flagged desired field into the current settings, leaving unflagged fields at
        /// their current values. The reply type is handled last because it may send commands and
        /// broadcast. Afterwards Finished and Idle are published, and the base apply always runs
        /// with true, whatever bForceValues holds.
        /// </summary>
        internal override bool AsyncApply(bool bForceValues)
        {
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
                CurrentSettings.ResponderTrigger = DesiredSettings.ResponderTrigger;

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
                CurrentSettings.InterrogateChannel = DesiredSettings.InterrogateChannel;

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
                CurrentSettings.ReplyChannel = DesiredSettings.ReplyChannel;

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
                CurrentSettings.TurnAroundTime = DesiredSettings.TurnAroundTime;

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
                CurrentSettings.BeaconRangingPower = DesiredSettings.BeaconRangingPower;

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
                CurrentSettings.TransmitTelemetrySpeed = DesiredSettings.TransmitTelemetrySpeed;

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
                CurrentSettings.ReceiveTelemetrySpeed = DesiredSettings.ReceiveTelemetrySpeed;

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
                CurrentSettings.DepthSensorStdDev = DesiredSettings.DepthSensorStdDev;

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
                CurrentSettings.TransceiverRangingPower = DesiredSettings.TransceiverRangingPower;

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
                CurrentSettings.TransceiverGain = DesiredSettings.TransceiverGain;

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
            {
                // The validation level takes the desired detection level, not a desired validation
                // level, so the two values stay equal after every apply.
                CurrentSettings.Validationlevel = DesiredSettings.DetectionLevel;
                CurrentSettings.DetectionLevel = DesiredSettings.DetectionLevel;
            }

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
                CurrentSettings.DepthSensorOffset = DesiredSettings.DepthSensorOffset;

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DataReplyType))
            {
                // ForceSettings is copied by SetProperties from the latest request. When it is
                // set, the forced call, which only records the value, is used instead of the
                // normal call.
                if (DesiredSettings.ForceSettings)
                    EnablePulsePositionModeForced(GetDesiredSettings().DataReplyType);
                else
                    EnablePulsePositionMode(GetDesiredSettings().DataReplyType);
            }
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
            PublishOperationalStatus(OperationalStatus.Operational);

            return base.AsyncApply(true);
        }

        /// <summary>
        /// Stages a request: flagged fields go into the desired settings and take effect when
        /// AsyncApply runs. ForceSettings is copied before the type check, so it changes even when
        /// the request is then rejected or has nothing flagged. A null argument fails on that read
        /// before the type check is reached.
        /// </summary>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            BeaconProperties Properties = deviceProperties as BeaconProperties;

            DesiredSettings.ForceSettings = deviceProperties.ForceSettings;

            if (Properties == null)
                throw new Exception("Invalid BeaconProperties Object!");

            // A request with no flags set stages nothing beyond ForceSettings.
            if (Properties.AreAnyPropertiesModified() == false)
                return;


            if (Properties.ArePropertiesModified(DevicePropertyModified.DeviceName))
                DesiredSettings.Name = Properties.Name;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.TelemetryTransceiver))
                DesiredSettings.TelemetryTranceiver = Properties.TelemetryTranceiver;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
                DesiredSettings.TransmitTelemetrySpeed = Properties.TransmitTelemetrySpeed;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
                DesiredSettings.ReceiveTelemetrySpeed = Properties.ReceiveTelemetrySpeed;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
                DesiredSettings.InterrogateChannel = Properties.InterrogateChannel;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
                DesiredSettings.ReplyChannel = Properties.ReplyChannel;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
                DesiredSettings.TurnAroundTime = Properties.TurnAroundTime;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
                DesiredSettings.BeaconRangingPower = Properties.BeaconRangingPower;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain))
                DesiredSettings.BeaconReceiveGain = Properties.BeaconReceiveGain;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.FirmwareVersion))
                DesiredSettings.FirmwareVersion = Properties.FirmwareVersion;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.ChannelInformation))
                DesiredSettings.ChannelInformation = Properties.ChannelInformation;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
                DesiredSettings.TransceiverRangingPower = Properties.TransceiverRangingPower;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
                DesiredSettings.TransceiverGain = Properties.TransceiverGain;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.Address))
                DesiredSettings.Address = Properties.Address;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
                DesiredSettings.DetectionLevel = Properties.DetectionLevel;

            // Battery voltage has no flag of its own and is copied together with the battery
            // count.
            if (Properties.ArePropertiesModified(BeaconPropertyModified.BatteryCount))
            {
                DesiredSettings.BatteryCount = Properties.BatteryCount;
                DesiredSettings.BatteryVoltage = Properties.BatteryVoltage;
            }

            if (Properties.ArePropertiesModified(BeaconPropertyModified.BatteryType))
                DesiredSettings.BatteryType = Properties.BatteryType;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.BatteryLow))
                DesiredSettings.BatteryLow = Properties.BatteryLow;

            // Telemetry wait, power and gain, and responder latency below, skip the desired
            // settings and are written straight into the current settings, so they take effect
            // without AsyncApply.
            if (Properties.ArePropertiesModified(BeaconPropertyModified.TelemetryWait))
                CurrentSettings.TelemetryWait = Properties.TelemetryWait;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.TelemetryPower))
                CurrentSettings.TelemetryPower = Properties.TelemetryPower;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.TelemetryGain))
                CurrentSettings.TelemetryGain = Properties.TelemetryGain;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
                DesiredSettings.ResponderTrigger = Properties.ResponderTrigger;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.DataReplyType))
                DesiredSettings.DataReplyType = Properties.DataReplyType;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
                DesiredSettings.DepthSensorOffset = Properties.DepthSensorOffset;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
                DesiredSettings.DepthSensorStdDev = Properties.DepthSensorStdDev;

            if (Properties.ArePropertiesModified(BeaconPropertyModified.ResponderLatency))
                CurrentSettings.ResponderLatency = Properties.ResponderLatency;
        }

        public override void Enable(bool provideClientFeedback = true)
        {
        }

        public override void Disable(bool provideClientFeedback = true)
        {
        }
    }
