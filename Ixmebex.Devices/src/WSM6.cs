/*
 * Drives a small subsea transponder by keeping two property sets: CurrentSettings for what the
 * unit is believed to run, and DesiredSettings for changes that are still pending. The constructor
 * fills CurrentSettings with defaults and clones them into DesiredSettings. SetProperties copies
 * each flagged incoming property into DesiredSettings, though a few go straight into
 * CurrentSettings. AsyncApply then copies the flagged desired values into CurrentSettings and,
 * when the reply type changed, switches pulse-position mode either through transceiver commands or
 * locally. SetProperties must run before AsyncApply for a change to take effect, and every path
 * ends by publishing Completed or Failed and then Idle.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;

using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Devices;
using Ixmebex.DeviceManager.Commands.xCompatt;
using Ixmebex;

    /// <summary>
    /// Device class for the transponder, built on Beacon_Base; the overrides here change how
    /// settings are staged and applied, which channels are offered and how pulse-position depth
    /// telemetry is switched on.
    /// </summary>
    [Serializable]
    public class WSM6 : Beacon_Base
    {
        #region Methods (9) 

        // Constructor 
        public WSM6(Device device, DeviceUID DeviceUID,
                    ICommunicationDevice iCommsDevice,
                    SuperDelegate PropertyUpdatedDelegate,
                    SuperDelegate commandSequenceStateChangedDelegate,
                    SuperDelegate operationalStatusChangedDelegate,
                    ITimeProvider itp) :
        base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate,
                    commandSequenceStateChangedDelegate,
                    operationalStatusChangedDelegate, itp)
        {
            // The two capability flags are combined with bitwise OR, so the beacon reports both
            // pulse-position and summary-data telemetry.
            m_telemetryCapabilities = TelemetryCapabilities.PulsePosition |
                                       TelemetryCapabilities.SummaryData;
            // CurrentSettings starts from the factory defaults for this UID, and the assignments
            // below override them; GetDefaultProperties returns factory output without these
            // overrides.
            CurrentSettings =
                PropertyFactory.CreateDefaultProperties<WidebandSubMini6Properties>(
                    DeviceUID);
            PropertyFactory.CreateDefaultProperties<WidebandSubMini6Properties>(
                DeviceUID);

            // Set default properties
            CurrentSettings.AddressingType = AddressingType.WSM6;
            // NoChannel with an unspecified band means no interrogate or reply channel is chosen
            // until SetProperties and AsyncApply supply one.
            CurrentSettings.InterrogateChannel = FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.NoChannel, Frequency_Band.Unknown);
            CurrentSettings.ReplyChannel = FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.NoChannel, Frequency_Band.Unknown);
            CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.LowSpeed;
            CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.MediumSpeed;
            CurrentSettings.DetectionLevel = 48.0;
            CurrentSettings.Validationlevel = 48.0;
            CurrentSettings.BeaconRangingPower = Transmit_Power.Med;
            CurrentSettings.TransceiverRangingPower = Range_Power.High;
            // Eight selectable gains from 0 to 70 in steps of 10; the TransceiverGain of -1 on the
            // next line is not one of these values.
            CurrentSettings.ReceiveGainList = new List<int> {0, 10, 20, 30, 40, 50, 60, 70};
            CurrentSettings.TransceiverGain = -1;
            CurrentSettings.BeaconReceiveGain = Gain_Levels.Medium;
            CurrentSettings.DataReplyType = CompattDataReplyType.PulsePosition;
            CurrentSettings.BeaconStyle = BeaconStyle.Unknown;
            CurrentSettings.DepthSensorOffset = 0.0;
            // HasTelemetry starts false, while UsesPulsePositionTelemetry is true, so the
            // pulse-position path is marked as the telemetry style from the start.
            CurrentSettings.HasTelemetry = false;
            CurrentSettings.UsesPulsePositionTelemetry = true;
            
            // The clone is taken after all defaults are set, so DesiredSettings starts with the
            // same values; "as" yields null if Clone returns some other type.
            DesiredSettings = CurrentSettings.Clone() as BeaconProperties;
            // The modified flags are set on CurrentSettings only after the clone, so this call
            // marks every property of CurrentSettings and not of DesiredSettings.
            CurrentSettings.SetModifiedProperties(DevicePropertyModified.All);
            // Ranging and telemetry are declared as capabilities but start in the NotActive state.
            SetDeviceCapabilityAndStatus(
                DeviceCapability.Ranging | DeviceCapability.Telemetry,
                CapabilityStatus.NotApplicable);
            // Registers depth as the observable this beacon supplies.
            AddDeviceObservables(typeof(IDepthObs));
        }

        /// <summary>
        /// Switches the unit into the requested pulse-position reply type. With a telemetry
        /// transceiver it builds and runs a command list and commits the new type only if that list
        /// succeeds. Without one it commits the type locally. It returns true on every path, so a
        /// failure is reported only through the Failed event.
        /// </summary>
        protected override bool EnablePulsePositionModeAsync(
            CompattDataReplyType ePulsePositionReplyType)
        {
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel,
                "Changing pulse position mode", false, true);


            // With no transceiver there is nothing to send, so the change is only recorded, in the
            // else branch.
            if (m_iTelemetryTransceiver != null)
            {
                // Both telemetry speeds are forced to LowSpeed before the commands run, and they
                // stay LowSpeed whether or not the commands succeed.
                CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.LowSpeed;
                CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.LowSpeed;
                List<Command> commands = new List<Command>();
                // A transceiver that supports pulse-position commands gets the DS and EN commands.
                // Any other transceiver gets numbered G commands that do the same switching.
                if (TelemetryTransceiver.CanDoPulsePositionCommands())
                {
                    commands.Add(
                        new DS_Command(m_iTelemetryTransceiver, this, true));
                    commands.Add(new EN_Command(m_iTelemetryTransceiver, this, true));
                }
                else
                {
                    commands.Add(new G_Command(m_iTelemetryTransceiver, this, 2));
                        // Set the compass to be off
                    commands.Add(new G_Command(m_iTelemetryTransceiver, this, 1));
                        // Set depth to be on
                }

                // This reads the requested reply type, not the one still in effect: any
                // pulse-position mode adds the summary-telemetry command, and switching back to
                // DisablePPReplies does not.
                if (ePulsePositionReplyType != CompattDataReplyType.DisablePPReplies)
                {
                    if (TelemetryTransceiver.CanDoPulsePositionCommands())
                    {
                        commands.Add(
                            new TC_Command(m_iTelemetryTransceiver, this, true));
                    }
                    else
                    {
                        commands.Add(new G_Command(m_iTelemetryTransceiver, this, 3));
                            // Turn on the summary telemetry
                    }
                }

                // All commands run as one batch, and a single boolean decides between committing
                // the change and rolling back.
                if (ExecuteCommands(commands, true))
                {
                    // The reply type is committed only after the unit accepted the commands.
                    // Flagging it and Observables lets listeners of the broadcast copy see what
                    // changed.
                    GetCurrentSettings().DataReplyType = ePulsePositionReplyType;
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
                        "Command sequence complete", false, true);
                    GetCurrentSettings().SetModifiedProperties(
                        BeaconPropertyModified.DataReplyType,
                        DevicePropertyModified.Observables);
                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(
                        GetDeviceInstanceUID(), GetPropertiesCopy()));
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
                        "Failed to set pulse position mode", false, true);
                    // On failure, DesiredSettings is rebuilt from CurrentSettings, which drops any
                    // pending desired values so that they again match the unit's last known state.
                    DesiredSettings = CurrentSettings.Clone() as BeaconProperties;
                }
            }
            else
            {
                // The no-transceiver path makes the same local changes and broadcast as the
                // success path, without talking to the unit.
                CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.LowSpeed;
                CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.LowSpeed;
                GetCurrentSettings().DataReplyType = ePulsePositionReplyType;
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
                    "Command sequence complete", false, true);
                GetCurrentSettings().SetModifiedProperties(
                    BeaconPropertyModified.DataReplyType, DevicePropertyModified.Observables);
                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(
                    GetDeviceInstanceUID(), GetPropertiesCopy()));
            }

            // Idle is published on every path, after the Completed or Failed event.
            PublishOperationalStatus(OperationalStatus.Operational);
            return true;
        }

        /// <summary>
        /// Sends nothing and ignores provideClientFeedback.
        /// </summary>
        public override bool GetBatteryStatus(bool provideClientFeedback = true)
        {
            // all we have to do is fail silently lest the assignment of battery count gets over-ridden
            return false;
        }

        /// <summary>
        /// Records the new reply type without sending any command, for cases where the transceiver
        /// cannot reach the beacon. Unlike the normal path it leaves the telemetry speeds alone,
        /// publishes no Idle and always returns true.
        /// </summary>
        protected override bool EnablePulsePositionModeForcedAsync(
            CompattDataReplyType ePulsePositionReplyType)
        {
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel,
                "Force changing pulse position depth mode", false, true);

            // ForceSettings is raised only while the update is broadcast and is cleared at the
            // end, so any ForceSettings value staged by SetProperties does not survive this call.
            DesiredSettings.ForceSettings = true;
            GetCurrentSettings().DataReplyType = ePulsePositionReplyType;
            GetCurrentSettings().SetModifiedProperties(
                BeaconPropertyModified.DataReplyType, DevicePropertyModified.Observables);
            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(
                GetDeviceInstanceUID(), GetPropertiesCopy()));
            DesiredSettings.ForceSettings = false;

            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
                "Command sequence complete", false, true);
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
        /// Appends sixteen channels to the caller's list in a fixed order, resolved for the given
        /// band, with an empty NoChannel entry last. The list must already exist, and entries are
        /// added without a duplicate check, so calling twice lists every channel twice.
        /// </summary>
        public override IChannel GetAvailableInterrogateChannels(
            ref List<IChannel> InterrogateChannels, Frequency_Band band)
        {
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.SubMiniStd, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.NodeStd, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.StandardLow, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.StandardHigh, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.AdvancedStd, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.AlternateAdvanced, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.LowSpeed, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.LowSpeedHigh, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.LowSpeedNVS, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.MedSpeed, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.MedSpeedHigh, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.MedSpeedNVS, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.HighSpeed, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.HighSpeedHigh, band));
            InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(
                ChannelEnumerate.HighSpeedNVS, band));
            // The NoChannel entry always uses an unspecified band, whatever band was asked for.
            InterrogateChannels.Add(
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.NoChannel,
                    Frequency_Band.Unknown));

            // The value returned is the beacon's InterrogateChannel property, not an entry from
            // the list just built.
            return InterrogateChannel;
        }

        /// <summary>
        /// Both arguments are ignored and the list is left unchanged; the only reply channel
        /// offered is the one in CurrentSettings.
        /// </summary>
        public override IChannel GetReplyChannel(IChannel iIntChannel,
            ref List<IChannel> iReplyChannel)
        {
            return CurrentSettings.ReplyChannel;
        }

        /// <summary>
        /// If a list is given, appends fifteen turnaround values from 80 to 640 in steps of 40. A
        /// null list is simply skipped. The channel arguments play no part, and the returned value
        /// is the beacon's TurnAroundTime property.
        /// </summary>
        public override double GetTurnAroundTime(IChannel iIntChannel,
            IChannel iReplyChannel, ref List<double> dTurnAroundTimes)
        {
            if (dTurnAroundTimes != null)
            {
                dTurnAroundTimes.Add(80);
                dTurnAroundTimes.Add(120);
                dTurnAroundTimes.Add(160);
                dTurnAroundTimes.Add(200);
                dTurnAroundTimes.Add(240);
                dTurnAroundTimes.Add(280);
                dTurnAroundTimes.Add(320);
                dTurnAroundTimes.Add(360);
                dTurnAroundTimes.Add(400);
                dTurnAroundTimes.Add(440);
                dTurnAroundTimes.Add(480);
                dTurnAroundTimes.Add(520);
                dTurnAroundTimes.Add(560);
                dTurnAroundTimes.Add(600);
                dTurnAroundTimes.Add(640);
            }

            return TurnAroundTime;
        }


        /// <summary>
        /// Builds no new defaults: it publishes Idle and returns the DesiredSettings instance
        /// itself, so any change the caller makes to the result lands on the pending settings.
        /// </summary>
        public override BeaconProperties ResetDefaults()
        {
            PublishOperationalStatus(OperationalStatus.Operational);
            return DesiredSettings;
        }

        /// <summary>
        /// Creates a fresh factory default for the current UID on every call; "as T" yields null
        /// when T is not compatible with that properties type.
        /// </summary>
        public override T GetDefaultProperties<T>()
        {
            return PropertyFactory.CreateDefaultProperties<WidebandSubMini6Properties>(
                       CurrentSettings.DeviceUID) as T;
        }


        /// <summary>
        /// Always reports that no battery tilt override took place.
        /// </summary>
        public override bool BatteryTiltOverride(bool provideClientFeedback = true)
        {
            return false;
        }

        internal override void ExternalCommandUpdate(object o,
            IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
            }
        }

        /// <summary>
        /// Hands the turnaround time and address held in CurrentSettings back to ReleaseTAT and the
        /// address lookup table before the base shutdown runs.
        /// </summary>
        public override void ShutDown()
        {
            ReleaseTAT(CurrentSettings.TurnAroundTime);
            AddressLookupTable.ReleaseAddress(CurrentSettings.Address);
            base.ShutDown();
        }

        /// <summary>
        /// Properties are rebroadcast only when the base load succeeded, so listeners never see a
        /// half-loaded configuration.
        /// </summary>
        public override bool Load(XmlElement e)
        {
            bool ok = base.Load(e);

            if (ok)
            {
                ReBroadcastDeviceProperties();
            }

            return ok;
        }

        /// <summary>
        /// Saving adds nothing of its own beyond the base settings.
        /// </summary>
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return base.Save(doc, ref SettingsElement);
        }

        /// <summary>
        /// Copies each flagged DesiredSettings value into CurrentSettings, one property at a time.
        /// It then applies the responder turnaround rule and leaves the reply-type switch for last.
        /// The bForceValues argument is not used: the base apply at the end is always called with
        /// true.
        /// </summary>
        internal override bool AsyncApply(bool bForceValues)
        {
            if (DesiredSettings.ArePropertiesModified(
                BeaconPropertyModified.InterrogateChannel))
            {
                CurrentSettings.InterrogateChannel = DesiredSettings.InterrogateChannel;
            }

            if (DesiredSettings.ArePropertiesModified(
                BeaconPropertyModified.ReplyChannel))
            {
                CurrentSettings.ReplyChannel = DesiredSettings.ReplyChannel;
            }

            if (DesiredSettings.ArePropertiesModified(
                BeaconPropertyModified.TurnAroundTime))
            {
                CurrentSettings.TurnAroundTime = DesiredSettings.TurnAroundTime;
            }

            if (DesiredSettings.ArePropertiesModified(
                BeaconPropertyModified.BeaconTransmitPower))
            {
                CurrentSettings.BeaconRangingPower = DesiredSettings.BeaconRangingPower;
            }

            if (DesiredSettings.ArePropertiesModified(
                BeaconPropertyModified.TransmitTelemetry))
            {
                CurrentSettings.TransmitTelemetrySpeed =
                    DesiredSettings.TransmitTelemetrySpeed;
            }

            if (DesiredSettings.ArePropertiesModified(
                BeaconPropertyModified.ReceiveTelemetry))
            {
                CurrentSettings.ReceiveTelemetrySpeed =
                    DesiredSettings.ReceiveTelemetrySpeed;
            }
            
            // The depth sensor standard deviation is applied here, but its offset is applied after
            // the responder block.
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
            {
                CurrentSettings.DepthSensorStdDev = DesiredSettings.DepthSensorStdDev;
            }
            
            if (DesiredSettings.ArePropertiesModified(
                BeaconPropertyModified.TransceiverRangePower))
            {
                CurrentSettings.TransceiverRangingPower =
                    DesiredSettings.TransceiverRangingPower;
            }

            if (DesiredSettings.ArePropertiesModified(
                BeaconPropertyModified.TransceiverGain))
            {
                CurrentSettings.TransceiverGain = DesiredSettings.TransceiverGain;
            }

            if (DesiredSettings.ArePropertiesModified(
                BeaconPropertyModified.DetectionLevel))
            {
                // A single desired detection level sets both levels; for example, a desired 52
                // makes both the validation level and the detection level 52.
                CurrentSettings.Validationlevel = DesiredSettings.DetectionLevel;
                CurrentSettings.DetectionLevel = DesiredSettings.DetectionLevel;
            }

            if (DesiredSettings.ArePropertiesModified(
                BeaconPropertyModified.ResponderMode))
            {
                CurrentSettings.ResponderTrigger = DesiredSettings.ResponderTrigger;
            }

            // This tests the trigger now in CurrentSettings, so a trigger that is already on
            // applies even when ResponderMode was not flagged. It runs after the turnaround copy
            // and overrides it. For example, a desired 400 on a non-QuickSet address channel with
            // ID 500 ends as 125. IDs 101 and 1514 are inside the range; 100 and 1515 are not.
            if (CurrentSettings.ResponderTrigger)
            {
                if (Address.ChannelInformation.ChannelType != typeof (WSM6QuickSetChannel)
                    && Address.ChannelInformation.ChannelID >= 101
                    && Address.ChannelInformation.ChannelID <= 1514)
                {
                    // Responser also should be in short mode (125ms)
                    CurrentSettings.TurnAroundTime = 125;
                }
            }

            if (DesiredSettings.ArePropertiesModified(
                BeaconPropertyModified.DepthSensorOffset))
            {
                CurrentSettings.DepthSensorOffset = DesiredSettings.DepthSensorOffset;
            }
            
            // The reply type is handled last, so every other property is already in
            // CurrentSettings when the pulse-position switch runs and broadcasts.
            if (DesiredSettings.ArePropertiesModified(
                BeaconPropertyModified.DataReplyType))
            {
                // The forced path is taken when the caller asked for it, or when no telemetry
                // transceiver is set to carry commands.
                if (DesiredSettings.ForceSettings || TelemetryTransceiver == null)
                {
                    EnablePulsePositionModeForced(
                        GetDesiredSettings().DataReplyType);
                    // Called to allow us to change this setting on the beacon without the
                    // TR being able to hear.
                }
                else
                {
                    EnablePulsePositionMode(GetDesiredSettings().DataReplyType);
                }
            }

            // Completed and Idle are published on every call, even after a pulse-position switch
            // has already published its own events.
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
                "Command sequence complete", false, true);
            PublishOperationalStatus(OperationalStatus.Operational);

            // Be sure to call the default
            return base.AsyncApply(true);
        }

        /// <summary>
        /// A missing address counts as not type 4. Otherwise the dividing value is 1514: an address
        /// of 1514 gives false and 1515 gives true.
        /// </summary>
        public override bool IsType4Beacon()
        {
            if (Address == null)
            {
                return false;
            }

            return Address.Value > 1514;
        }

        /// <summary>
        /// Stages the properties flagged on the incoming object into DesiredSettings for a later
        /// AsyncApply. TelemetryWait, TelemetryPower, TelemetryGain and ResponderLatency instead go
        /// straight into CurrentSettings and take effect without an apply.
        /// </summary>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            BeaconProperties dp = deviceProperties as
                                    BeaconProperties;
            // ForceSettings is copied before the modified check, so a call with no flagged
            // properties still changes it.
            DesiredSettings.ForceSettings = deviceProperties.ForceSettings;
            if (dp == null)
            {
                // Any object that is not BeaconProperties is rejected with an exception.
                throw new Exception("Invalid BeaconProperties Object!");
            }

            // Nothing is flagged, so nothing is staged.
            if (!dp.AreAnyPropertiesModified())
            {
                return;
            }

            if (dp.ArePropertiesModified(DevicePropertyModified.DeviceName))
            {
                DesiredSettings.Name = dp.Name;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.TelemetryTransceiver))
            {
                DesiredSettings.TelemetryTranceiver = dp.TelemetryTranceiver;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
            {
                DesiredSettings.TransmitTelemetrySpeed = dp.TransmitTelemetrySpeed;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
            {
                DesiredSettings.ReceiveTelemetrySpeed = dp.ReceiveTelemetrySpeed;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
            {
                DesiredSettings.InterrogateChannel = dp.InterrogateChannel;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
            {
                DesiredSettings.ReplyChannel = dp.ReplyChannel;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
            {
                DesiredSettings.TurnAroundTime = dp.TurnAroundTime;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
            {
                DesiredSettings.BeaconRangingPower = dp.BeaconRangingPower;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain))
            {
                DesiredSettings.BeaconReceiveGain = dp.BeaconReceiveGain;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.FirmwareVersion))
            {
                DesiredSettings.FirmwareVersion = dp.FirmwareVersion;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.ChannelInformation))
            {
                DesiredSettings.ChannelInformation = dp.ChannelInformation;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
            {
                DesiredSettings.TransceiverRangingPower =
                    dp.TransceiverRangingPower;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
            {
                DesiredSettings.TransceiverGain = dp.TransceiverGain;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.Address))
            {
                DesiredSettings.Address = dp.Address;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
            {
                DesiredSettings.DetectionLevel = dp.DetectionLevel;
            }

            // The battery voltage has no flag of its own and is copied together with the battery
            // count.
            if (dp.ArePropertiesModified(BeaconPropertyModified.BatteryCount))
            {
                DesiredSettings.BatteryCount = dp.BatteryCount;
                DesiredSettings.BatteryVoltage = dp.BatteryVoltage;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.BatteryType))
            {
                DesiredSettings.BatteryType = dp.BatteryType;
            }
          
            if (dp.ArePropertiesModified(BeaconPropertyModified.BatteryLow))
            {
                DesiredSettings.BatteryLow = dp.BatteryLow;
            }          

            // These telemetry settings are written to CurrentSettings directly, so a failed apply
            // does not undo them.
            if (dp.ArePropertiesModified(BeaconPropertyModified.TelemetryWait))
            {
                CurrentSettings.TelemetryWait = dp.TelemetryWait;
            }
            
            if (dp.ArePropertiesModified(BeaconPropertyModified.TelemetryPower))
            {
                CurrentSettings.TelemetryPower = dp.TelemetryPower;
            }
            
            if (dp.ArePropertiesModified(BeaconPropertyModified.TelemetryGain))
            {
                CurrentSettings.TelemetryGain = dp.TelemetryGain;
            }
            
            if (dp.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
            {
                DesiredSettings.ResponderTrigger = dp.ResponderTrigger;
            }

            // Staging the reply type here is what makes AsyncApply run a pulse-position switch.
            if (dp.ArePropertiesModified(BeaconPropertyModified.DataReplyType))
            {
                DesiredSettings.DataReplyType = dp.DataReplyType;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
            {
                DesiredSettings.DepthSensorOffset = dp.DepthSensorOffset;
            }

            if (dp.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
            {
                DesiredSettings.DepthSensorStdDev = dp.DepthSensorStdDev;
            }

            // ResponderLatency also goes straight into CurrentSettings and is never touched by
            // AsyncApply.
            if (dp.ArePropertiesModified(BeaconPropertyModified.ResponderLatency))
            {
                CurrentSettings.ResponderLatency = dp.ResponderLatency;
            }
        }

        public override void Enable(bool provideClientFeedback = true)
        {
        }

        public override void Disable(bool provideClientFeedback = true)
        {
        }
        

        #endregion Methods 
    }
