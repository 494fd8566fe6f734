/*
 * Models a seabed cable unit with no responder function by keeping two property sets,
 * CurrentSettings and DesiredSettings, which start out equal. SetProperties copies only the fields
 * flagged as modified in a caller's BeaconProperties into DesiredSettings. AsyncApply later copies
 * the flagged desired fields into CurrentSettings and then hands over to the base class. Callers
 * therefore set properties first and apply after, and the two sets may differ in between. Command
 * sequence and operational status events mark the start and end of each apply.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Xml;

    /// <summary>
    /// This class holds all the information and logic to take the device from an unknown state
    /// through configuration and to get a measurement
    /// </summary>
    [Serializable]
    public class OBC : Beacon_Base
	{
		#region Construction

		/// <summary>
		/// The only constructor for this class.
		/// </summary>
		public OBC(
			Device				device,
			DeviceUID			DeviceUID,  
			ICommunicationDevice	iCommsDevice,
			SuperDelegate		PropertyUpdatedDelegate, 
			SuperDelegate		commandSequenceStateChangedDelegate, 
			SuperDelegate		operationalStatusChangedDelegate,
			ITimeProvider		itp	
            )
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate,  itp)
		{
			// Factory defaults come first, and the fixed values below overwrite them, so these
			// assignments take priority over whatever the factory produces.
			CurrentSettings = PropertyFactory.CreateDefaultProperties<OBCProperties>(DeviceUID);

            // The cast works because OBCProperties is used as a BeaconProperties throughout this
            // class, and it lets the remaining setup go through the base property names.
            BeaconProperties beaconProperties = (BeaconProperties)CurrentSettings;

            beaconProperties.AddressingType = AddressingType.OBC;

			// Both channels start as the non-descript channel with an undefined band, so no real
			// frequency is chosen until a caller sets one through SetProperties.
			beaconProperties.InterrogateChannel		= FrequencyChart.GetChannelFromEnum ( ChannelEnumerate.NonDescript, Frequency_Band.Unknown ) ;
			beaconProperties.ReplyChannel					= FrequencyChart.GetChannelFromEnum ( ChannelEnumerate.NonDescript, Frequency_Band.Unknown ) ;

            // Detection and validation levels start equal, and AsyncApply keeps them equal by
            // copying the desired detection level into both current fields.
            beaconProperties.DetectionLevel = 48;
            beaconProperties.Validationlevel = 48;
            
            beaconProperties.BeaconRangingPower = Transmit_Power.High;
            beaconProperties.TransceiverRangingPower = Range_Power.High;
            // The transceiver gain starts at -1, unlike the other gains, which are given as levels
            // or positive numbers.
            beaconProperties.TransceiverGain = -1;
            beaconProperties.BeaconReceiveGain = Gain_Levels.High;

            // 300 is the same turnaround time that SetProperties picks for addresses of 23 or
            // below.
            beaconProperties.TurnAroundTime = 300;

            beaconProperties.TelemetryGain = 30;
            beaconProperties.TelemetryPower = Telemetry_Power.High;

            // The receive gains run from 0 to 70 in steps of 10, eight entries in all.
            beaconProperties.ReceiveGainList = new List<int> { 0, 10, 20, 30, 40, 50, 60, 70 };

            beaconProperties.HasTelemetry = false;
            // Every property is flagged as modified before the clone below, so the first
            // AsyncApply copies each flagged field rather than skipping any of them.
            beaconProperties.SetModifiedProperties(DevicePropertyModified.All);

            beaconProperties.HasNoResponderFunctionality = true;

			// The DesiredSettings contain identical data; generate new desired settings
			DesiredSettings = ((OBCProperties)CurrentSettings).Clone() as OBCProperties ;
		}

        #endregion

        #region Accessor Functions

        /// <summary>
        /// Function to allow properties to be set on the device whilst it is not running
        /// Accepts a deep copy of device properties that are desired for this device
        /// </summary>
        /// <param name="deviceProperties"></param>
        public override void SetProperties(DeviceProperties deviceProperties)
		{
			// `as` yields null for any properties object that is not a BeaconProperties, and then
			// the whole method does nothing.
			BeaconProperties d = deviceProperties as BeaconProperties;

			if (d != null)
			{
                // The turnaround time depends only on the address. For example, address 24 gives
                // 400 and address 23 gives 300. If the address is null, the desired turnaround
                // time is left as it is.
                if (d.Address != null)
                {
                    if (d.Address.Value > 23)
                    {
                       DesiredSettings.TurnAroundTime = 400;
                    }
                    else
                    {
                        DesiredSettings.TurnAroundTime = 300;
                    }
                }

                // Each field is copied only when the caller flagged it, so unflagged fields in the
                // incoming object never replace what is already desired.
                if (d.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
                {
                    DesiredSettings.InterrogateChannel = d.InterrogateChannel;
                }
                if (d.ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
                {
                    DesiredSettings.ReplyChannel = d.ReplyChannel;
                }
                if (d.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
                {
                    DesiredSettings.DetectionLevel = d.DetectionLevel;
                }
                // The validation level is copied under the detection-level flag, so it only
                // changes together with the detection level.
                if (d.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
                {
                    DesiredSettings.Validationlevel = d.Validationlevel;
                }
                if (d.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
                {
                    DesiredSettings.BeaconRangingPower = d.BeaconRangingPower;
                }
                if (d.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
                {
                    DesiredSettings.TransceiverRangingPower = d.TransceiverRangingPower;
                }
                if (d.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
                {
                    DesiredSettings.TransceiverGain = d.TransceiverGain;
                }
                if (d.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain))
                {
                    DesiredSettings.BeaconReceiveGain = d.BeaconReceiveGain;
                }

                // Telemetry is forced off on every call, whatever the incoming object says.
                DesiredSettings.HasTelemetry = false;

                // The same incoming object is also passed to CurrentSettings.Update here, before
                // any apply has run.
                CurrentSettings.Update(deviceProperties as BeaconProperties);
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// This function applies the settings asynchronously
        /// </summary>
        /// <param name="bForceValues"></param>
        /// <returns></returns>
        internal override bool AsyncApply(bool bForceValues)
		{
			// The Start event is published before any field is copied, and the Complete event and
			// Ready status follow afterwards, so listeners see the whole update bracketed.
			PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Updating setting", false);

            // Each desired field reaches CurrentSettings only if its modified flag is set. Fields
            // without a flag keep their current value.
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
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
            {
                CurrentSettings.DepthSensorStdDev = DesiredSettings.DepthSensorStdDev;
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
                // Both current levels take the desired detection level, so a desired validation
                // level different from it never reaches CurrentSettings.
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

            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false);
            PublishOperationalStatus(OperationalStatus.Operational);
            // The base apply always runs with true, whatever bForceValues was passed in, and its
            // result becomes the return value.
            return base.AsyncApply(true);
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
		/// Find all the channels that can be interrogated with
		/// </summary>
		/// <returns>The channel that was changed to</returns>
		public override IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Frequency_Band band)
		{
			return null;
		}

		/// <summary>
		/// Find all the channels that can be replied on
		/// </summary>
		/// <returns></returns>
		public override IChannel GetReplyChannel(IChannel iIntChannel, ref List<IChannel> iReplyChannel)
		{
			return null;
		}

		/// <summary>
		/// Function to retrieve the turn around time(s) resultant from the given interrogation and reply channels.
		/// </summary>
		public override double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, ref List<double> dTurnAroundTimes)
		{
			return 0;
		}

        /// <summary>
        /// Function to return the desired properties of the device
        /// DOES NOT APPLY THE SETTINGS
        /// </summary>
        /// <returns>Beacon Base Properties</returns>
        public override BeaconProperties ResetDefaults()
        {
            // Publishes Ready and hands back the live DesiredSettings object itself, not a copy,
            // so any change a caller makes to it alters the desired settings directly.
            PublishOperationalStatus(OperationalStatus.Operational);

            return DesiredSettings;
        }

        /// <summary>
        /// Get the default properties for the specified device type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public override T GetDefaultProperties<T>()
        {
            // Builds a fresh default set from the factory rather than reusing DesiredSettings, so
            // settings a caller has changed are not carried into the result.
            OBCProperties properties = PropertyFactory.CreateDefaultProperties<OBCProperties>(CurrentSettings.DeviceUID);

            // Only the address is carried over, because the turnaround time below depends on it.
            properties.Address = CurrentSettings.Address;
            if (CurrentSettings.Address != null && CurrentSettings.Address.Value > 23)
            {
                properties.TurnAroundTime = 400;
            }

            // `as T` gives null when T is not a type that OBCProperties can be cast to.
            return properties as T;
        }

        /// <summary>
        /// Battery tilt override is not supported by this device.
        /// </summary>
        /// <returns></returns>
        public override bool BatteryTiltOverride(bool provideClientFeedback = true)
        {
            return false;
        }

        /// <summary>
        /// Function run ASYNCHRONOUSLY to execute this device
        /// </summary>
        /// <param name="TriggerTime"></param>
        /// <param name="nEvent"></param>
        /// <param name="itp"></param>
        /// <returns></returns>
        public override bool Execute(PCInstrumentTime TriggerTime, int nEvent, ITimeConverter itp)
		{
			return false;
		}

        internal override void ExternalCommandUpdate(object o, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
            }
        }

        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            // Template saving goes straight to Save with the same document and element.
            return Save(doc, ref SettingsElement);
        }

        public override void Enable(bool provideClientFeedback = true)
        {

        }

        public override void Disable(bool provideClientFeedback = true)
        {

        }

        public override bool GetBatteryStatus(bool provideClientFeedback = true)
        {
            return false;
        }

        #endregion
    }//end class OBC

