/*
 * Drives a beacon type whose settings, in the code here, are only copied between in-memory
 * property objects. The constructor builds default AODCProperties, fills in channels, telemetry
 * speeds, detection and validation levels, power, gain and turnaround time, and makes
 * DesiredSettings refer to that same object. SetProperties stages each flagged field from an
 * incoming BeaconProperties. AsyncApply then copies the flagged desired values into the current
 * settings and publishes a finished command sequence followed by busy status. Channel and
 * turnaround queries return the current values, ShutDown gives back the turnaround time and
 * address, and the battery, tilt and execute calls return false without doing anything.
 */
using System;
using System.Collections.Generic;
using System.Xml;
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
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

    /// <summary>
    /// Beacon driver that derives from Beacon_Base directly and replaces the base's settings with
    /// AODCProperties in its constructor.
    /// </summary>
    [Serializable]
    public class AODC : Beacon_Base
    {
        #region Constructors

        /// <summary>
        ///     AODC default constructor
        /// </summary>
        public AODC(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Replaces whatever settings the base constructor set with fresh factory defaults for
            // this device UID, and the assignments below then override some of those defaults.
            CurrentSettings = PropertyFactory.CreateDefaultProperties<AODCProperties>(DeviceUID);
            CurrentSettings.AddressingType = AddressingType.AODC;
            // Interrogate and reply channels both default to the public start channel of the
            // default band.
            CurrentSettings.InterrogateChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.PublicStart, Frequency_Band.Unknown);
            CurrentSettings.ReplyChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.PublicStart, Frequency_Band.Unknown);
            CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.Quattro_4095;
            CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.Quattro_4095;
            // Detection and validation levels start equal, and AsyncApply keeps them equal by
            // copying DetectionLevel into both.
            CurrentSettings.DetectionLevel = 36.0;
            CurrentSettings.Validationlevel = 36.0;
            CurrentSettings.BeaconRangingPower = Transmit_Power.Max;
            CurrentSettings.TransceiverRangingPower = Range_Power.Max;
            // Eight selectable receive gains, from 0 to 70 in steps of 10.
            CurrentSettings.ReceiveGainList = new List<Int32> { 0, 10, 20, 30, 40, 50, 60, 70 };
            CurrentSettings.TransceiverGain = -1;
            CurrentSettings.BeaconReceiveGain = Gain_Levels.Medium;
            // This turnaround time is what ShutDown releases, unless AsyncApply has changed it
            // first.
            CurrentSettings.TurnAroundTime = 125.0;

            // Assigns the same object, not a copy, so from here DesiredSettings and
            // CurrentSettings are one instance. The two flags set below therefore also show in
            // DesiredSettings, and any later write through either name changes both.
            DesiredSettings = CurrentSettings;
            // Set Some Default Settings
            CurrentSettings.HasNoResponderFunctionality = true;

            CurrentSettings.HasTelemetry = false;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Called when the device is being shut down
        /// </summary>
        public override void ShutDown()
        {
            // Release any address or turnaround time the device has taken
            ReleaseTAT(CurrentSettings.TurnAroundTime);
            // Both releases run before base.ShutDown and use the values current at shutdown, so a
            // turnaround time or address changed through AsyncApply is the one given back.
            AddressLookupTable.ReleaseAddress(CurrentSettings.Address);

            // Send up to client
            base.ShutDown();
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
        /// Ignores the band and leaves the caller's list as passed, so the only interrogate channel
        /// offered is the current one.
        /// </summary>
        public override IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Frequency_Band band)
        {
            return CurrentSettings.InterrogateChannel;
        }

        /// <summary>
        /// Both arguments are ignored, and the answer is always the current reply channel.
        /// </summary>
        public override IChannel GetReplyChannel(IChannel iIntChannel, ref List<IChannel> iReplyChannel)
        {
            return CurrentSettings.ReplyChannel;
        }

        /// <summary>
        /// Returns the single current turnaround time and leaves the caller's list untouched.
        /// </summary>
        public override double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, ref List<Double> dTurnAroundTimes)
        {
            return CurrentSettings.TurnAroundTime;
        }
        /// <summary>
        ///     Publishes the busy status and returns the desired settings; no reset is performed
        /// </summary>
        public override BeaconProperties ResetDefaults()
        {
            PublishOperationalStatus(OperationalStatus.Operational);
            return DesiredSettings;
        }

        /// <summary>
        ///     Returns a new instance of DeviceProperties with default settings
        /// </summary>
        public override T GetDefaultProperties<T>()
        {
            // Goes through object because T is generic, and the as-cast yields null unless an
            // AODCProperties instance is a T.
            return (object)PropertyFactory.CreateDefaultProperties<AODCProperties>(CurrentSettings.DeviceUID) as T;
        }

        /// <summary>
        /// Always returns false without doing anything.
        /// </summary>
        public override Boolean BatteryTiltOverride(Boolean provideClientFeedback = true)
        {
            return false;
        }

        /// <summary>
        /// Execute does no work for this device and returns false whatever the trigger time or
        /// event number.
        /// </summary>
        public override Boolean Execute(PCInstrumentTime TriggerTime, int nEvent, ITimeConverter itp)
        {
            return false;
        }

        internal override void ExternalCommandUpdate(Object o, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
            }
        }

        /// <summary>
        /// Loading and saving add nothing to the base, so the stored settings are exactly what the
        /// base reads and writes.
        /// </summary>
        public override Boolean Load(XmlElement e)
        {
            return base.Load(e);
        }

        /// <summary>
        ///     method to save the properties of this device
        /// </summary>
        public override Boolean Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return base.Save(doc, ref SettingsElement);
        }

        /// <summary>
        /// Copies each flagged desired value into the current settings one field at a time, and
        /// fields whose flag is clear keep their current value.
        /// </summary>
        internal override Boolean AsyncApply(Boolean bForceValues)
        {
            // Simple synchronous setters. No comms will occur - updates the UI so we know what the future settings are
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
            {
                CurrentSettings.InterrogateChannel = DesiredSettings.InterrogateChannel;
            }

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
            {
                CurrentSettings.ReplyChannel = DesiredSettings.ReplyChannel;
            }

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
            {
                CurrentSettings.TurnAroundTime = DesiredSettings.TurnAroundTime;
            }

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
            {
                CurrentSettings.BeaconRangingPower = DesiredSettings.BeaconRangingPower;
            }

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
            {
                CurrentSettings.TransmitTelemetrySpeed = DesiredSettings.TransmitTelemetrySpeed;
            }

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
            {
                CurrentSettings.ReceiveTelemetrySpeed = DesiredSettings.ReceiveTelemetrySpeed;
            }

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
            {
                CurrentSettings.ResponderTrigger = DesiredSettings.ResponderTrigger;
            }

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
            {
                CurrentSettings.TransceiverRangingPower = DesiredSettings.TransceiverRangingPower;
            }

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
            {
                CurrentSettings.TransceiverGain = DesiredSettings.TransceiverGain;
            }

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
            {
                // Validation level takes the detection value, so a DetectionLevel change moves
                // both together.
                CurrentSettings.Validationlevel = DesiredSettings.DetectionLevel;
                CurrentSettings.DetectionLevel = DesiredSettings.DetectionLevel;
            }

            // Publish a CSE - command sequence end, if client is observing this (waiting on UpdateDevice), finish the comms lock and continue event thread
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
            // Busy status is published after the finished event, and the base apply gets true
            // whatever bForceValues was.
            PublishOperationalStatus(OperationalStatus.Operational);
            return base.AsyncApply(true);
        }


        /// <summary>
        /// Stages changes from an incoming BeaconProperties into DesiredSettings, copying only
        /// fields whose modified flag is set, and nothing is applied until AsyncApply runs.
        /// </summary>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            var beaconProperties = deviceProperties as BeaconProperties;

            // This check also catches a null argument, since an as-cast of null gives null.
            if (beaconProperties == null)
            {
                throw new Exception("Invalid BeaconProperties Object!");
            }

            // With nothing flagged there is nothing to stage, so DesiredSettings is left as it
            // was.
            if (!beaconProperties.AreAnyPropertiesModified())
            {
                return;
            }

            // Global Properties
            if (beaconProperties.ArePropertiesModified(DevicePropertyModified.ForceSettings))
            {
                // ForceSettings and Name are checked against the device-level modified flags, and
                // the rest against the beacon-level ones.
                DesiredSettings.ForceSettings = beaconProperties.ForceSettings;
            }

            if (beaconProperties.ArePropertiesModified(DevicePropertyModified.DeviceName))
            {
                DesiredSettings.Name = beaconProperties.Name;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
            {
                DesiredSettings.TransmitTelemetrySpeed = beaconProperties.TransmitTelemetrySpeed;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
            {
                DesiredSettings.ReceiveTelemetrySpeed = beaconProperties.ReceiveTelemetrySpeed;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
            {
                DesiredSettings.InterrogateChannel = beaconProperties.InterrogateChannel;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
            {
                DesiredSettings.ReplyChannel = beaconProperties.ReplyChannel;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
            {
                DesiredSettings.TurnAroundTime = beaconProperties.TurnAroundTime;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
            {
                DesiredSettings.BeaconRangingPower = beaconProperties.BeaconRangingPower;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain))
            {
                DesiredSettings.BeaconReceiveGain = beaconProperties.BeaconReceiveGain;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.FirmwareVersion))
            {
                DesiredSettings.FirmwareVersion = beaconProperties.FirmwareVersion;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ChannelInformation))
            {
                DesiredSettings.ChannelInformation = beaconProperties.ChannelInformation;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
            {
                DesiredSettings.TransceiverRangingPower = beaconProperties.TransceiverRangingPower;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
            {
                DesiredSettings.TransceiverGain = beaconProperties.TransceiverGain;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.Address))
            {
                DesiredSettings.Address = beaconProperties.Address;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
            {
                DesiredSettings.DetectionLevel = beaconProperties.DetectionLevel;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BatteryCount))
            {
                // Battery voltage is copied under the BatteryCount flag, and no separate flag is
                // checked for it.
                DesiredSettings.BatteryCount = beaconProperties.BatteryCount;
                DesiredSettings.BatteryVoltage = beaconProperties.BatteryVoltage;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BatteryType))
            {
                DesiredSettings.BatteryType = beaconProperties.BatteryType;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BatteryLow))
            {
                DesiredSettings.BatteryLow = beaconProperties.BatteryLow;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryWait))
            {
                // The last four fields go into CurrentSettings instead of DesiredSettings. While
                // the constructor's aliasing holds they are the same object, so these fields take
                // effect without AsyncApply.
                CurrentSettings.TelemetryWait = beaconProperties.TelemetryWait;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryPower))
            {
                CurrentSettings.TelemetryPower = beaconProperties.TelemetryPower;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryGain))
            {
                CurrentSettings.TelemetryGain = beaconProperties.TelemetryGain;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
            {
                CurrentSettings.ResponderTrigger = beaconProperties.ResponderTrigger;
            }

            // DO NOT RUN AsyncApply!!!
            // Async Apply resets the device after writing, the device doesnt have this capability so it goes into an infinite loop
        }

        /// <summary>
        /// Reports false without querying the battery.
        /// </summary>
        public override Boolean GetBatteryStatus(Boolean provideClientFeedback = true)
        {
            return false;
        }

        /// <summary>
        /// Enable and Disable take no action for this device.
        /// </summary>
        public override void Enable(Boolean provideClientFeedback = true)
        {
        }

        public override void Disable(Boolean provideClientFeedback = true)
        {
        }
        #endregion
    }
