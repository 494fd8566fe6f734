/*
 * Drives a simple transponder with no responder function, holding its settings as a desired set
 * and a current set. SetProperties copies only the flagged fields of an incoming property set into
 * the desired settings. AsyncApply later copies the flagged desired values into the current
 * settings, publishes pending, finished and active status, and then calls the base apply. Channel
 * queries list SST interrogate channels, while the reply channel and turnaround lookups return
 * null and zero. Enable, disable, battery, tilt and execute requests do nothing or return false.
 * Template data is written through the inherited Save routine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PropertyFactory = Ixmebex.DeviceInterfaces.PropertyFactory;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.Acoustics;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.TransceiverInterface;

    /// <summary>
    /// Current and desired settings start as two distinct VLCTProperties objects holding the same
    /// defaults.
    /// </summary>
    [Serializable]
    public class SST : Beacon_Base
    {
        // Constructors
        // ============
        public SST(
            // User-specified parameters
            Device           device,
            DeviceUID        DeviceUID,
            ICommunicationDevice iCommsDevice,

            // Property delegates
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,

            // Time provider
            ITimeProvider itp)

            : base(device,
                DeviceUID,
                iCommsDevice,
                PropertyUpdatedDelegate,
                commandSequenceStateChangedDelegate,
                operationalStatusChangedDelegate,
                itp)

        {
            // Setup default settings
            CurrentSettings = (VLCTProperties)PropertyFactory.CreateDefaultProperties<VLCTProperties>(DeviceUID);
            CurrentSettings.AddressingType = AddressingType.SST;
            // Both channels start as the INVALID chart entry, so no usable acoustic channel is
            // held until one arrives through SetProperties and is applied.
            CurrentSettings.InterrogateChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.INVALID, Frequency_Band.Unknown);
            CurrentSettings.ReplyChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.INVALID, Frequency_Band.Unknown);
            // Detection and validation levels both start at 48.0. AsyncApply keeps them equal by
            // writing the detection level into both.
            CurrentSettings.DetectionLevel = 48.0f;
            CurrentSettings.Validationlevel = 48.0f;
            CurrentSettings.BeaconRangingPower = Transmit_Power.Med;
            CurrentSettings.TransceiverRangingPower = Range_Power.Low;
            CurrentSettings.TransceiverGain = -1;
            CurrentSettings.BeaconReceiveGain = Gain_Levels.High;
            CurrentSettings.TurnAroundTime = 400;
            CurrentSettings.TelemetryGain = 30;
            CurrentSettings.TelemetryPower = Telemetry_Power.High;
            // Eight receive gain steps from 0 to 70 in tens.
            CurrentSettings.ReceiveGainList = new List<int> { 0, 10, 20, 30, 40, 50, 60, 70 };
            CurrentSettings.HasTelemetry = false;
            // Every property is flagged as modified on the current settings before the desired
            // copy is taken below.
            CurrentSettings.SetModifiedProperties(DevicePropertyModified.All);
            CurrentSettings.HasNoResponderFunctionality = true;

            // The desired settings start as a copy of these defaults, so applying them unchanged
            // leaves every current value as it is.
            DesiredSettings = CurrentSettings.Clone() as VLCTProperties;
        }

        // Public Methods
        // ==============

        public override void SetProperties(DeviceProperties deviceProperties)
        {

            // Input that is not BeaconProperties is ignored, leaving both settings objects
            // unchanged.
            BeaconProperties props = deviceProperties as BeaconProperties;
            if (props != null)
            {

                // Only fields flagged as modified in the input are copied, so unflagged desired
                // values survive. For example, input with only ReplyChannel flagged changes just
                // DesiredSettings.ReplyChannel.
                if (props.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
                {
                    DesiredSettings.InterrogateChannel = props.InterrogateChannel;
                }
                if (props.ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
                {
                    DesiredSettings.ReplyChannel = props.ReplyChannel;
                }
                if (props.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
                {
                    DesiredSettings.DetectionLevel = props.DetectionLevel;
                }
                // The validation level is taken from the input only when the detection level flag
                // is set; no separate flag is tested for it.
                if (props.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
                {
                    DesiredSettings.Validationlevel = props.Validationlevel;
                }
                if (props.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
                {
                    DesiredSettings.BeaconRangingPower = props.BeaconRangingPower;
                }
                if (props.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
                {
                    DesiredSettings.TransceiverRangingPower = props.TransceiverRangingPower;
                }
                if (props.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
                {
                    DesiredSettings.TransceiverGain = props.TransceiverGain;
                }
                if (props.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain))
                {
                    DesiredSettings.BeaconReceiveGain = props.BeaconReceiveGain;
                }
                if (props.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
                {
                    DesiredSettings.TurnAroundTime = props.TurnAroundTime;
                }
                // Telemetry is switched off in the desired settings on every call, whatever the
                // input holds.
                DesiredSettings.HasTelemetry = false;
                // Update the current properties
                CurrentSettings.Update(deviceProperties as BeaconProperties);

            }  // EOM SetProperties
        }
        /// <summary>
        /// Copies each desired field whose modified flag is set into the current settings, then
        /// reports completion before handing over to the base class. bForceValues is not read; the
        /// base call always receives true.
        /// </summary>
        internal override bool AsyncApply(bool bForceValues)
        {
            // Pending is published before any value is copied, so listeners see the sequence start
            // even if nothing is flagged.
            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Updating setting", false, true);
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
            // The telemetry speeds, responder trigger and depth offset are copied when flagged,
            // although the constructor sets none of them.
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
            {
                CurrentSettings.TransmitTelemetrySpeed = DesiredSettings.TransmitTelemetrySpeed;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
            {
                CurrentSettings.ReceiveTelemetrySpeed = DesiredSettings.ReceiveTelemetrySpeed;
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
                // Both current levels take the desired detection level;
                // DesiredSettings.Validationlevel is not read here.
                CurrentSettings.Validationlevel = DesiredSettings.DetectionLevel;
                CurrentSettings.DetectionLevel = DesiredSettings.DetectionLevel;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
            {
                CurrentSettings.ResponderTrigger = DesiredSettings.ResponderTrigger;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
            {
                CurrentSettings.DepthSensorOffset = DesiredSettings.DepthSensorOffset;
            }

            // Finished and Active are published before the base apply runs, so they are reported
            // whatever base.AsyncApply returns.
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
            PublishOperationalStatus(OperationalStatus.Operational);

            return base.AsyncApply(true);
        } // END OF AsyncApply

        public override Receive_Telemetry[] GetReceiveTelemetrySchemes()
        {
            return BeaconTelemetrySchemes.Receive(CurrentSettings);
        }

        public override Transmit_Telemetry[] GetTransmitTelemetrySchemes()
        {
            return BeaconTelemetrySchemes.Transmit(CurrentSettings);
        }

        public override IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Frequency_Band band)
        {
            // The ref list is replaced with every SSTInterrogateChannel in the given band. The
            // inherited InterrogateChannel value is returned unchanged.
            InterrogateChannels = FrequencyChart.GetChannelsOfType(new System.Type[] { typeof(SSTInterrogateChannel) },
                band);
            return InterrogateChannel;
        }

        // Returns null to prevent setting of reply channel. Check before changing interrogate channel if reply channel needs updating
        public override Ixmebex.Acoustics.Interfaces.IChannel GetReplyChannel(Ixmebex.Acoustics.Interfaces.IChannel iIntChannel, ref List<IChannel> iReplyChannel)
        {
            // The ref list is left untouched.
            return null;
        }

        /// <summary>
        /// Always returns 0.0 and leaves the ref list untouched.
        /// </summary>
        public override double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, ref List<double> dTurnAroundTimes)
        {
            // Turnaround time not used in devlib...
            return 0.0;
        }

        /// <summary>
        /// No defaults are rebuilt. The live desired settings object is returned, so a caller that
        /// edits it edits this device's desired settings.
        /// </summary>
        public override BeaconProperties ResetDefaults()
        {
            PublishOperationalStatus(OperationalStatus.Operational);
            return DesiredSettings;
        }


        public override T GetDefaultProperties<T>()
        {
            // A fresh default VLCTProperties is built for this device's UID. Because of the as
            // cast, a T that it cannot be cast to yields null.
            return PropertyFactory.CreateDefaultProperties<VLCTProperties>(CurrentSettings.DeviceUID) as T;
        }

        public override bool BatteryTiltOverride(bool provideClientFeedback = true) // Not supported command
        {
            // Returns false without contacting the device.
            return false;
        }




        public override bool Execute(PCInstrumentTime TriggerTime, int nEvent, ITimeConverter itp)
        {
            // Returns false for any trigger time or event number, so nothing is scheduled.
            return false;

        }

        internal override void ExternalCommandUpdate(object o, IList<EventArgs> eaList)
        {
            // Walks the event list but takes no action for any event.
            foreach (EventArgs iEvent in eaList)
            {
            }
        }

        

        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            // Writes the settings through the inherited Save into the supplied element and returns
            // its result.
            return Save(doc, ref SettingsElement);
        }

        /// <summary>
        /// Enable and Disable are empty, so calls change no setting and publish no status.
        /// </summary>
        public override void Enable(bool provideClientFeedback = true)
        {
        }

        public override void Disable(bool provideClientFeedback = true)
        {
        }

        public override bool GetBatteryStatus(bool provideClientFeedback = true)
        {
            // Returns false without querying the device.
            return false;

        }//BatteryStatus
    }
