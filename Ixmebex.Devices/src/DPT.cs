/*
 * Drives a DPT acoustic beacon through its telemetry transceiver. The constructor fixes default
 * settings, sensors and reply decoders. Most user commands (release, lock, sensor enable/disable,
 * battery/tilt override, link status) hand work to an AsyncMethodInvoker, whose worker takes the
 * driver's write lock, sends acoustic commands and publishes progress. A matching callback then
 * collects the worker's bool through EndInvoke and rebroadcasts properties when needed.
 * CurrentSettings holds what the beacon is known to be set to and DesiredSettings what was
 * requested. CheckDPTProperties sends only the commands that close the gap between them, or copies
 * values straight across when ForceSettings is set. m_bReset is set by Load and a passed battery
 * check and cleared by ResetDefaults; it decides whether power, gain, responder and battery
 * commands are resent even when nothing changed.
 */
using Beacon.State_Machine;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Xml;
using Devices;
using Ixmebex;
using Ixmebex.DeviceManager.Commands.xCompatt;

    #region Skeleton device definition
    /// <summary>
    /// The Serializable attribute lets instances take part in serialisation, and the Description
    /// attribute attaches the string DPT to the type; all behaviour below builds on the members of
    /// Beacon_Base.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.Description("DPT")]



		
    public class DPT : Beacon_Base
    {

		#region Member Variables

		// 	Flag indicating that the beacon has already been reset, so only the minimum checks are required
		protected bool m_bReset;

		// 	The list of Compatt commands whose replies this beacon can decode
		private List<Compatt_Command> DPTCommandList;

		// 	Flag indicating that a telemetry wait request has already been sent
		internal static bool m_bTelemtryWaitSent;

		#endregion

		#region Constructors/Destructors

		/// <summary>
		/// Builds the driver in a fixed order: state machine, capability mask, reply decoders, then
		/// default properties with selected overrides and sensors. DesiredSettings must be cloned
		/// only after CurrentSettings is complete, so both start identical and CheckDPTProperties
		/// sees no difference until a request arrives through SetProperties.
		/// </summary>
		public DPT(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice,
			SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate
			,ITimeProvider itp )
			: base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate,itp)
		{
			// Every new instance starts in State_Unknown; Load may replace it with a saved state,
			// and ResetDefaults drives the machine back to unknown through CurrentState.Unknown.
			CurrentState = CompattState.CreateInstance(typeof(State_Unknown));

			// The flags are combined with bitwise OR, so the mask advertises link status, battery
			// check and enable/disable together with their request variants; sensor and lock
			// operations are not part of this mask.
			m_telemetryCapabilities =  TelemetryCapabilities.ALS | TelemetryCapabilities.ALSRequest | TelemetryCapabilities.CheckBattery |
					   				   TelemetryCapabilities.CheckBatteryRequest | TelemetryCapabilities.EnableDisable;

            //	Setup the list of Compatt commands associated with the DPT.
            CreateDPTCommandList();


			// 	DPT Default Settings:

            CurrentSettings = PropertyFactory.CreateDefaultProperties<DPTProperties>(DeviceUID);
            // The beacon is addressed individually by its Address, the same value ShutDown later
            // hands back to AddressLookupTable.
            CurrentSettings.AddressingType = AddressingType.DPT;
            // The interrogate channel starts as the Unknown channel in the C band;
            // CheckDPTProperties sends ACIF only when the desired channel differs, so no channel
            // command goes out until a real channel is chosen.
            CurrentSettings.InterrogateChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Unknown, Frequency_Band.FB_C);
            // The reply channel gets the same Unknown placeholder, and no method in this driver
            // sends a command that changes it.
            CurrentSettings.ReplyChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Unknown, Frequency_Band.FB_C);
            // AsyncDisableSensor saves these transmit and receive speeds before its commands and
            // writes them back afterwards, so whatever they hold at that moment survives a sensor
            // disable.
            CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.NB_HDR;
            // AUTO is the receive speed that CheckDPTProperties maps to EP_Command, so a later
            // change back to AUTO from another speed queues EP.
            CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.AUTO;
            // Detection and validation levels both start at 48, and nothing in this driver changes
            // either of them afterwards.
            CurrentSettings.DetectionLevel = 48;
            CurrentSettings.Validationlevel = 48;
            CurrentSettings.SetDefaultPowerAndGain(false, DeviceGeneration.Unknown, TransducerType.Unknown, null);			// Set Initial defaults
            // DataReplyType starts as DeviceHeading; ResetDefaults later sets the current value to
            // Unknown so the next pulse position request sees a mismatch and sends CDP again.
            CurrentSettings.DataReplyType = CompattDataReplyType.DeviceHeading;
            CurrentSettings.BeaconStyle = BeaconStyle.Standard;
            CurrentSettings.DepthSensorOffset = BeaconDepthSensorOffsets.DPTDirectionalDepthSensorOffset_METERS;
            // Telemetry gain starts at 30 and telemetry power at three watts; CheckDPTProperties
            // copies later desired values of TelemetryPower straight into CurrentSettings without
            // any acoustic command.
            CurrentSettings.TelemetryGain = 30;
            CurrentSettings.TelemetryPower = Telemetry_Power.High;
            // The selectable receive gains run from 0 to 70 in steps of 10, eight values in all.
            CurrentSettings.ReceiveGainList = new List<int> { 0, 10, 20, 30, 40, 50, 60, 70 };
            // Every property is flagged modified, so the first broadcast carries the full property
            // set rather than a partial update.
            CurrentSettings.SetModifiedProperties(DevicePropertyModified.All);

			// Add the standard sensors
			CurrentSettings.Sensors.Add(new SensorData(SensorType.Depth));
			// Depth and Compass are the same two sensors Load re-adds when saved data lacks them,
			// keeping the constructor and the loader in step.
			CurrentSettings.Sensors.Add(new SensorData(SensorType.Compass));

			// 	Set the Observable types
			AddDeviceObservables(typeof(IDepthObs));

			// DesiredSettings is a separate clone, so SetProperties edits it without touching
			// CurrentSettings; the as cast yields null if Clone returns anything other than
			// DPTProperties.
			DesiredSettings = CurrentSettings.Clone() as DPTProperties;

			// HPR, common interrogate and wideband ranging are marked DoesNotSupport; attitude
			// work is still reached through the Attitude branches of the sensor enable and disable
			// workers.
			SetDeviceCapabilityAndStatus(DeviceCapability.HPR, CapabilityStatus.NotApplicable);
			SetDeviceCapabilityAndStatus(DeviceCapability.CommonInterrogate, CapabilityStatus.NotApplicable);
			SetDeviceCapabilityAndStatus(DeviceCapability.WidebandRanging, CapabilityStatus.NotApplicable);
		   
		}

		#endregion

		#region Command Handler Method

        /// <summary>
        /// This is the internal method that will be called to reply to a manually executed command.
        /// An object may be passed to allow additional support.
        /// </summary>
        /// <param name="o">An optional object/parameter to support the method</param>
        internal override void ExternalCommandUpdate(object o, IList<EventArgs> eaList)
        {
            // Loop round all the results provided
            foreach (EventArgs ea in eaList)
            {
                // Attempt to cast the event args into the object required
                ManualCommandReplyEventArgs mcrea = ea as ManualCommandReplyEventArgs;

                // If the cast worked then parse the result
                if (mcrea != null)
                {
                    // Store the reply associated with the event
                    string strResult = mcrea.Reply;

                    // Each reply string is offered to the decoders in the order
                    // CreateDPTCommandList added them; a reply that no decoder accepts changes
                    // nothing and causes no broadcast.
                    foreach ( var command in DPTCommandList)
                    {
                        // A true result means this decoder recognised the reply, so the properties
                        // are rebroadcast once for it.
                        if ( command.DecodeReply(strResult))
                        {
                            ReBroadcastDeviceProperties();
                            // Breaking after the first match means a reply updates properties and
                            // broadcasts at most once, even when a later decoder in the list could
                            // also parse it.
                            break;
                        }
                    }
                }
            }
        }


		#endregion

        #region Clean-Up Methods

        /// <summary>
        /// Shutsdown the beacon ready for application exit so the beacon never gets left in a locked state
        /// </summary>
        public override void ShutDown()
        {
            // The turnaround time and address are handed back while CurrentSettings still holds
            // them, before base.ShutDown finishes the shutdown.
            ReleaseTAT(CurrentSettings.TurnAroundTime);
            AddressLookupTable.ReleaseAddress(CurrentSettings.Address);


            //  Call the base class shutdown method to finish the shutdown
            base.ShutDown();
        }

        #endregion

        #region XML data sources for serialising and deserialising

		/// <summary>
		/// This method saves the beacon's last battery check time and its base state into the supplied settings element
		/// </summary>
		/// <param name="doc">The document the settings are saved into</param>
		/// <param name="SettingsElement">The element that holds the beacon's saved state</param>
		/// <returns>Returns TRUE if the save was successful, false otherwise</returns>
		public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
		{
			//	Store the time of the last battery check
			m_LastBatteryCheckTime.SaveAttribute(ref doc, ref SettingsElement, "BatteryCheckTime");

			// Call the base class method to finish the save
			return base.Save(doc, ref SettingsElement);
		}

		/// <summary>
		/// This method saves the beacon's current state as template data, in the same way as Save.
		/// </summary>
		/// <param name="doc">The document the settings are saved into</param>
		/// <param name="SettingsElement">The element that holds the beacon's saved state</param>
		/// <returns>Returns TRUE if the save was successful, false otherwise</returns>
		public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
		{
			// Template data is written exactly as a normal save, so it also carries the last
			// battery check time and the base class state.
			return Save(doc, ref SettingsElement);
		}

		/// <summary>
		/// This method loads a supplied "this" beacon's state from the XmlElement e and returns true if it succeeds
		/// </summary>
		/// <param name="e">The driver's node, forming the root of the driver's saved state</param>
		/// <returns>Returns TRUE if the load was successful, false otherwise</returns>
		public override bool Load(XmlElement e)
		{
			// Prepare for return statement
			bool	bRet = true;

            // Load the common settings
            base.Load(e);

			// Attempt to extract the common elements of a slave node from the XML
			try
			{
				// Load the beacon's battery check time, defaulting to the minimum value
				m_LastBatteryCheckTime = CommonTime.LoadAttribute(e, "BatteryCheckTime", CommonTime.MinValue);

				// Set the internal state to refelect whatever was saved
				if (Convert.ToString(e.Attributes["State"].Value) == typeof(State_CommonInterrogate).ToString())
				{
					// Only these four state names are recognised; any other saved State value
					// leaves CurrentState as the constructor set it. A missing State attribute
					// makes the Value access throw, which is caught and logged, and the sensor
					// checks and m_bReset update below still run.
					CurrentState = CompattState.CreateInstance(typeof(State_CommonInterrogate));
				}
				else if (Convert.ToString(e.Attributes["State"].Value) == typeof(State_IndividualInterrogate).ToString())
				{
					// The saved value is compared with the full type name that
					// typeof(...).ToString() produces, so a state class renamed or moved to
					// another namespace would no longer match a saved value.
					CurrentState = CompattState.CreateInstance(typeof(State_IndividualInterrogate));
				}
				else if (Convert.ToString(e.Attributes["State"].Value) == typeof(State_FastSimultaneous).ToString())
				{
					CurrentState = CompattState.CreateInstance(typeof(State_FastSimultaneous));
				}
				else if (Convert.ToString(e.Attributes["State"].Value) == typeof(State_Unknown).ToString())
				{
                    // Restoring State_Unknown explicitly replaces the constructor's instance with
                    // a new one of the same type.
                    CurrentState = CompattState.CreateInstance(typeof(State_Unknown));
				}
			}
			catch (Exception exc)
			{
				// Display the error
				WindowsEvent.Log(exc.ToString());
			}

			// Check to see we have the required sensors, IF not reset them
			if (!CurrentSettings.Sensors.Exists(n => n.Sensor == SensorType.Depth)) { CurrentSettings.Sensors.Add(new SensorData(SensorType.Depth)); }
			// Depth and Compass are re-added only when absent, so after Load both are always
			// present exactly once more than zero, and existing saved entries are kept rather than
			// duplicated.
			if (!CurrentSettings.Sensors.Exists(n => n.Sensor == SensorType.Compass)) { CurrentSettings.Sensors.Add(new SensorData(SensorType.Compass)); }

            // 	Mark the beacon as reset so that only the minimum required checks occur
            m_bReset = true;

			// 	Return result to caller
			return bRet;
		}

		#endregion

		#region Custom Internal Key Methods

		#region Helper Methods

        /// <summary>
        /// Forces the beacon properties back to the state that they were when the beacon driver was loaded from the inventory
        /// </summary>
        /// <returns>The inventory value for this beacon instance's properties</returns>
		public override BeaconProperties ResetDefaults()
		{
            // 	Create a return DPTProperties variable
            DPTProperties ret = null;

            // 	If the state machine has been initialised
            if (CurrentState != null)
            {
                // 	Replace the current settings with those as they were created in the constructor
				ret = this.GetDefaultProperties<DPTProperties>();

                // 	Stop forcing the properties
                DesiredSettings.ForceSettings = false;

                // 	Reset the current DataReply type to force transmission and common/individual status
                CurrentSettings.DataReplyType = CompattDataReplyType.Unknown;

				// 	Reset to the unknown state
				((CompattState)CurrentState).Unknown(m_iTelemetryTransceiver, this);

				// 	Clear the reset flag
				m_bReset = false;
            }

			// 	Return the default properties
			return ret;

		}


        /// <summary>
        /// Creates and returns the default properties for this beacon instance.
        /// </summary>
        /// <typeparam name="T">The type of the properties class to be created and returned</typeparam>
        /// <returns>The default properties for this beacon instance</returns>
		public override T GetDefaultProperties<T>()
		{
			// 	Create a new default properties instance
			return PropertyFactory.CreateDefaultProperties<DPTProperties>(CurrentSettings.DeviceUID) as T;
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
		/// Fills the list with the reply channels paired with the interrogate channel for this beacon's
		/// address and returns the current reply channel.
		/// </summary>
		public override IChannel GetReplyChannel(IChannel iIntChannel, ref List<IChannel> iReplyChannel)
		{
			foreach (ChannelInformation info in CurrentSettings.GetChannelInfoForAddress(CurrentSettings.Address.Value))
			{
				if (iReplyChannel != null && iIntChannel != null && info.InterrogateChannel.ChannelID == iIntChannel.ChannelID)
					iReplyChannel.AddRange(info.ReplyChannels);
			}
			return CurrentSettings.ReplyChannel;
		}

		/// <summary>
		/// This method builds the list of interrogate channels available for this beacon.
		/// </summary>
		/// <param name="InterrogateChannels"></param>
		/// <param name="band"></param>
		/// <returns></returns>
		public override IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Frequency_Band band)
		{
			// 	Fetch the wideband individual and common interrogate channels
			InterrogateChannels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(WidebandIndividualInterrogateChannel), typeof(WidebandCommonInterrogateChannel) }, band);

			// Add the unknown channel
			InterrogateChannels.Add(FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Unknown, Frequency_Band.FB_C));

			// 	Return the current interrogate channel
			return InterrogateChannel;
		}

		/// <summary>
		/// This method fills the list of turn around times available for the beacon and returns the current turn around time
		/// </summary>
		/// <param name="iIntChannel">The interrogate channel</param>
		/// <param name="iReplyChannel">The reply channel</param>
		/// <returns name="Returns">The beacon's current turn around time</returns>
		public override double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, ref List<double> dTurnAroundTimes)
		{

			// A null list means the caller only wants the current turnaround time; a non-null list
			// is appended to, not cleared, so any entries already in it stay ahead of these
			// values.
			if (dTurnAroundTimes != null)
			{
				// The offered values are multiples of 62.5 from 62.5 up to 875; the chosen one
				// reaches the beacon through TT_Command in CheckDPTProperties when it differs from
				// the current turnaround time.
				dTurnAroundTimes.Add(62.5);
				dTurnAroundTimes.Add(125.0);
				dTurnAroundTimes.Add(187.5);
				dTurnAroundTimes.Add(250.0);
				dTurnAroundTimes.Add(312.5);
				dTurnAroundTimes.Add(375.0);
				dTurnAroundTimes.Add(437.5);
				dTurnAroundTimes.Add(500);
				dTurnAroundTimes.Add(562.5);
				dTurnAroundTimes.Add(625);
				dTurnAroundTimes.Add(687.5);
				dTurnAroundTimes.Add(750);
				dTurnAroundTimes.Add(812.5);
				dTurnAroundTimes.Add(875);
			}

			// The returned value comes from the TurnAroundTime member alone; neither channel
			// argument is read by this method.
			return TurnAroundTime;
		}


		#endregion

		#region Battery / Tilt Override

		/// <summary>
		///  To prolong the life of the Beacon a Battery/Tilt Override should be applied. This will ignore the Battery and Tilt flags from the unsight.
		/// </summary>
		public override bool BatteryTiltOverride(bool provideClientFeedback = true)
		{

			// 	Create a return variable
			bool bRet = false;

			// 	Create a new asynchronous method invoker
			GenericDelegate<bool, bool> mid = new GenericDelegate<bool, bool>(AsyncBatteryTiltOverride);
			// BatteryTiltOverrideCallback is paired with the worker so the properties can be
			// rebroadcast after a successful override.
			AsyncCallback ac = new AsyncCallback(BatteryTiltOverrideCallback);
			AsyncMethodInvoker<bool, bool> ami = new AsyncMethodInvoker<bool, bool>(provideClientFeedback, mid, ac);

			// 	Execute the override asynchronously
			if (ami != null)
			{
				// The value returned here is what Execute reports; the override's own bool is only
				// read later by the callback through EndInvoke.
				bRet = ami.Execute();
			}

			// 	Return the result
			return bRet;
		}

		/// <summary>
		/// Runs when the override worker finishes. Casting to AsyncResult recovers the delegate,
		/// and EndInvoke both returns the worker's bool and rethrows any exception the worker
		/// raised, which the catch below logs.
		/// </summary>
		internal void BatteryTiltOverrideCallback(IAsyncResult ia)
		{

			// Get the return data
			AsyncResult ar = (AsyncResult)ia;

			// Get the base class method that was sent to this callback routine
			if (ar != null)
			{
				// Fetch the delegate that issued the asynchronous callback routine
				GenericDelegate<bool, bool> gdc = (GenericDelegate<bool, bool>)ar.AsyncDelegate;

				// Fetch the result of the asynchronous method
				if (gdc != null)
				{
					try
					{
						// Obtain the result of the override method
						bool bSuccess = gdc.EndInvoke(ia);

						// 	If the asynchronous override passed then
						if (bSuccess)
						{
							// Broadcast the property update class
							BeaconProperties pProps = CurrentSettings;
							// CurrentSettings itself is inspected here rather than a copy, and the
							// rebroadcast is skipped when no property is flagged modified.
							if (pProps != null && pProps.AreAnyPropertiesModified() == true)
							{
								ReBroadcastDeviceProperties();
							}
						}

					}
					catch (Exception exc)
					{
						// Worker exceptions surface here through EndInvoke and are only logged;
						// the callback publishes no failure status of its own.
						WindowsEvent.Log(exc.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Worker for BatteryTiltOverride. Under the write lock it pauses one second, so other
		/// locked operations wait at least that long, then sends OV. On success it publishes a
		/// pass, raises the BeaconBattery alarm and sets BatteryTiltFlagOverride; without a
		/// transceiver it publishes failure and returns false without sending.
		/// </summary>
		internal bool AsyncBatteryTiltOverride(bool provideClientFeedback)
		{

			// 	Create a return variable
			bool bRet = false;

			// 	Update the status window
			PublishCommandSequenceEvent(CommandSequenceState.Executing, "Requesting battery/tilt override", false);

			// 	Enter a write lock on the driver
			using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
			{
				// 	If the beacon is connected and initialised
				if (m_iTelemetryTransceiver != null)
				{
					// 	Wait for one second
					System.Threading.Thread.Sleep(1000);

					// 	Send the command
					OV_Command cmdOV = new OV_Command(m_iTelemetryTransceiver, this);

					// 	Append the commands to the list and execute
					List<Command> CommandList = new List<Command> { cmdOV };

					// 	Execute the entire command set and check the result
					if (ExecuteCommands(CommandList, provideClientFeedback) == true)
					{

						// Update the status window
						PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false);

						// 	Set the alarm in the beacon
						BeaconProperties pProps = GetCurrentSettings();
						// The BeaconBattery alarm goes On before the flag is stored, and only
						// after OV executed successfully.
						PublishAlarm(DeviceAlarms.BeaconBattery, DeviceAlarmState.On);
						// A null settings object skips only the flag; the alarm stays raised and
						// the method still returns true.
						if (pProps != null)
						{
							pProps.BatteryTiltFlagOverride = true;
						}


						// 	Store the result
						bRet = true;
					}
					else
					{

						// Update the status window
						PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set battery/tilt override", false);

					}

				}
				else
				{
					// 	Update the status window
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No Telemetry Transceiver", false);
				}
			}

			// 	Return the result
			return bRet;

		}

		#endregion

		#region Sensors

		/// <summary>
		/// Fire-and-forget: the invoker's result is discarded, so callers learn the outcome only
		/// through the status messages, operational status and property broadcast made inside
		/// AsyncEnableSensor.
		/// </summary>
		public override void EnableSensor(SensorType eSensorType)
		{
			// Same invoker pattern as BatteryTiltOverride, with the sensor type as the single
			// argument handed to AsyncEnableSensor.
			GenericDelegate<SensorType, bool> mid = new GenericDelegate<SensorType, bool>(AsyncEnableSensor);
			AsyncCallback ac = new AsyncCallback(EnableSensorCallback);
			AsyncMethodInvoker<SensorType, bool> ami = new AsyncMethodInvoker<SensorType, bool>(eSensorType, mid, ac);
			if (ami != null)
			{
				ami.Execute();
			}
		}

		/// <summary>
		/// Runs after AsyncEnableSensor returns. It rebroadcasts only on success and only when a
		/// fresh properties copy still carries modified flags; the worker has already broadcast
		/// once, so this is a second, conditional update.
		/// </summary>
		internal void EnableSensorCallback(IAsyncResult ia)
		{
			// Get the return data
			AsyncResult ar = (AsyncResult)ia;

			// Get the base class method that was sent to this callback routine
			if (ar != null)
			{
				// Fetch the delegate that issued the asynchronous callback routine
				GenericDelegate<SensorType, bool> gdc = (GenericDelegate<SensorType, bool>)ar.AsyncDelegate;

				// Fetch the result of the asynchronous method
				if (gdc != null)
				{
					// EndInvoke rethrows anything the worker threw, and the catch only logs it.
					try
					{
						// Obtain the result of the enable sensor method
						bool bSuccess = gdc.EndInvoke(ia);

						// 	If the asynchronous enable passed then
						if (bSuccess)
						{
							// 	Ensure the copy of the settings are up to date
							BeaconProperties pProps = GetPropertiesCopy() as BeaconProperties;
							if (pProps != null && pProps.AreAnyPropertiesModified() == true)
							{
								ReBroadcastDeviceProperties();
							}
						}
					}
					catch (Exception exc)
					{
						WindowsEvent.Log(exc.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Worker for EnableSensor. It switches sensor updates on before any command, sends EP when
		/// the transceiver exposes a type 4 interface, and for Attitude sends G with 37 and then G
		/// with 62. For any sensor type other than Attitude bRet stays false, so the failure branch
		/// below switches sensor updates off again and publishes a failure.
		/// </summary>
		internal bool AsyncEnableSensor(SensorType eSensorType)
		{

			// 	Create a return variable.
			bool bRet = false;

			// 	Enter a write lock on the driver
			using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
			{

				// 	Store the properties for later use
				BeaconProperties pDeviceProperties = GetPropertiesCopy() as BeaconProperties;

				// 	Tell the driver to request sensor updates
				GetCurrentSettings().SensorUpdatesEnabled = true;

				// 	Update status window
				PublishCommandSequenceEvent(CommandSequenceState.Executing, "Enabling GyroCompatt", false);


				// 	If the properties were available
				if (pDeviceProperties != null)
				{
					// 	If the beacon is connected
					if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.GetType4DeviceInterface() != null)
					{
						// 	Place the beacon into slow start mode
						EP_Command cmdDepthSettings = new EP_Command(m_iTelemetryTransceiver, this);

						// Execute the command sequence
						ExecuteCommands(new List<Command> { cmdDepthSettings }, false);
					}

					// 	Do we need to enable/disable HPR
					if (eSensorType == SensorType.HeadingRollPitch)
					{

						// 	Update the status window
						PublishCommandSequenceEvent(CommandSequenceState.Executing, "Enabling HPR device", false);

						// 	Setup the commands to enable the the gyro and 9 axis sensor
						G_Command cmdGyroStartStop = new G_Command(m_iTelemetryTransceiver, (IBeacon)this, 37);

						//  We need to configure the system to send the HPR measurements
						G_Command cmdHPROn = new G_Command(m_iTelemetryTransceiver, (IBeacon)this, 62);

						//  Execute the command sequence
						if (ExecuteCommands(new List<Command> { cmdGyroStartStop }, false))
						{
							// G with 62 is sent only after G with 37 succeeded; if either fails,
							// bRet stays false and sensor updates are switched off after the lock
							// is released.
							if (ExecuteCommands(new List<Command> { cmdHPROn }, false))
							{
								// On success the gyro status text becomes Settling and sensor
								// updates stay enabled.
								if (pDeviceProperties != null)
								{
									// 	Store the result
									bRet = true;

									// 	Store the new gyro status
									GetCurrentSettings().GyroSensorStatus = "Settling";

									// 	Ensure the beacon is set to send its sensor updates
									GetCurrentSettings().SensorUpdatesEnabled = true;
								}
							}
						}


					}

				}

			}

			// 	Update the status window
			if (bRet == true)
			{
				// 	Update the operational status to active
				PublishOperationalStatus(OperationalStatus.Operational);

				//	Update the status window
				PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false);

			}
			else
			{
				// 	Update the status
				GetCurrentSettings().SensorUpdatesEnabled = false;

				//	Update the status window
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to enable GyroCompatt", false);

			}

			// Broadcast the new properties
			BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

			// 	Return the result
			return bRet;
		}

		/// <summary>
		/// Fire-and-forget like EnableSensor: the invoker's result is discarded and the outcome is
		/// reported only through status, alarms and the broadcast inside AsyncDisableSensor.
		/// </summary>
		public override void DisableSensor(SensorType eSensorType)
		{
			// Same invoker pattern, handing the sensor type to AsyncDisableSensor and its result
			// to DisableSensorCallback.
			GenericDelegate<SensorType, bool> mid = new GenericDelegate<SensorType, bool>(AsyncDisableSensor);
			AsyncCallback ac = new AsyncCallback(DisableSensorCallback);
			AsyncMethodInvoker<SensorType, bool> ami = new AsyncMethodInvoker<SensorType, bool>(eSensorType, mid, ac);
			if (ami != null)
			{
				ami.Execute();
			}
		}

		/// <summary>
		/// Runs after AsyncDisableSensor returns and rebroadcasts only when the worker succeeded
		/// and a fresh properties copy still has modified flags.
		/// </summary>
		internal void DisableSensorCallback(IAsyncResult ia)
		{
			// Get the return data
			AsyncResult ar = (AsyncResult)ia;

			// Get the base class method that was sent to this callback routine
			if (ar != null)
			{
				// Fetch the delegate that issued the asynchronous callback routine
				GenericDelegate<SensorType, bool> gdc = (GenericDelegate<SensorType, bool>)ar.AsyncDelegate;

				// Fetch the result of the asynchronous method
				if (gdc != null)
				{
					// EndInvoke rethrows anything the worker threw, and the catch only logs it.
					try
					{
						// Obtain the result of the disable sensor method
						bool bSuccess = gdc.EndInvoke(ia);

						// 	If the asynchronous disable passed then
						if (bSuccess)
						{
							// Broadcast the property update class
							BeaconProperties pProps = GetPropertiesCopy() as BeaconProperties;
							if (pProps != null && pProps.AreAnyPropertiesModified() == true)
							{
								ReBroadcastDeviceProperties();
							}
						}
					}
					catch (Exception exc)
					{
						WindowsEvent.Log(exc.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Worker for DisableSensor. It records both telemetry speeds first and writes them back at
		/// the end, so those two fields end as they started. Sensor updates go off before any
		/// command; for Attitude it may send EP, then G with 38 and G with 62. Any other sensor
		/// type leaves bRet false, so the failure branch switches updates back on.
		/// </summary>
		internal bool AsyncDisableSensor(SensorType eSensorType)
		{
			// 	Create a return variable.
			bool bRet = false;

			// 	Enter a write lock on the driver
			using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
			{
				// 	Store the current data transmission speeds for later use
				Transmit_Telemetry eTransmitSpeed = CurrentSettings.TransmitTelemetrySpeed;
				Receive_Telemetry eReceiveSpeed = CurrentSettings.ReceiveTelemetrySpeed;

				// 	Store the original settings for later use
				BeaconProperties pDeviceProperties = GetPropertiesCopy() as BeaconProperties;

				// 	Update the status window
				PublishCommandSequenceEvent(CommandSequenceState.Executing, "Disabling GyroCompatt", false);


				// 	Enter a write lock on the driver
				using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
				{
					// 	If the original beacon settings were stored
					if (pDeviceProperties != null)
					{
						// 	Ensure the beacon is set to NOT send its sensor updates
						GetCurrentSettings().SensorUpdatesEnabled = false;


						// 	Is the sensor the HPR device
						if (eSensorType == SensorType.HeadingRollPitch)
						{
							// 	Update the status window
							PublishCommandSequenceEvent(CommandSequenceState.Executing, "Disabling HPR device", false);

							// 	If the beacon is connected
							if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.GetType4DeviceInterface() != null)
							{
								// 	Place the beacon into slow start mode
								EP_Command cmdDepthSettings = new EP_Command(m_iTelemetryTransceiver, this);

								// Execute the command sequence
								ExecuteCommands(new List<Command> { cmdDepthSettings }, false);
							}

							// 	Setup the command to stop the gyro
							G_Command cmdGyroStartStop = new G_Command(m_iTelemetryTransceiver, (IBeacon)this, 38);

							//  Setup the HPR measurement command
							G_Command cmdHPROff = new G_Command(m_iTelemetryTransceiver, (IBeacon)this, 62);

							//  Execute the command sequence
							if (ExecuteCommands(new List<Command> { cmdGyroStartStop }, false))
							{
								// Only G with 38 followed by G with 62 both succeeding counts as
								// success; if either fails, no alarms are raised and the gyro
								// status text is left as it was.
								if (ExecuteCommands(new List<Command> { cmdHPROff }, false))
								{

									// The tilt and uncalibrated gyro alarms are raised On once
									// both commands succeed, before bRet is set.
									PublishAlarm(DeviceAlarms.BeaconTilt, DeviceAlarmState.On);
									PublishAlarm(DeviceAlarms.UncalibratedGyroSensorFailure, DeviceAlarmState.On);

									// 	Store the Reult
									if (pDeviceProperties != null)
									{
										// 	Store the result
										bRet = true;

										// 	Update the gyro status
										GetCurrentSettings().GyroSensorStatus = "Gyro off";
									}

								}
							}
						}

						// 	Restore the transmit and receive settings
						CurrentSettings.TransmitTelemetrySpeed = eTransmitSpeed;
						// This restore runs whenever the properties copy was available, whether or
						// not the attitude commands succeeded.
						CurrentSettings.ReceiveTelemetrySpeed = eReceiveSpeed;

					}
				}

			}

			// 	Update the status window
			if (bRet == true)
			{
				// 	Update the operational status to active
				PublishOperationalStatus(OperationalStatus.Operational);

				//	Update the status window
				PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false);

			}
			else
			{
				// 	Re-Enable Checking of onboard sensor status
				GetCurrentSettings().SensorUpdatesEnabled = true;

				//	Update the status window
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to disable GyroCompatt", false);

			}

			// Broadcast the new properties
			BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

			// 	Return the result
			return bRet;
		}

		#endregion

		#region Release

		/// <summary>
		/// When this beacon is released it sends a combination of acoustic commands that cause the device to release from from its frame.
		/// This can happen under normal or emergency operation
		/// </summary>
		/// <param name="bEmergency">Falg to indicate if this is a normal release or an emergency release</param>
		/// <param name="beaconAddress">Specifies which beacon, individually/commonly/fast to released</param>
		/// <param name="provideClientFeedback">Provides some feedback to the windows.forms.client if required</param>
		/// <returns name="Returns">true if it successfully sent the release code(s), false otherwise</returns>
		public override bool Release(ReleaseType releaseType, bool bEmergency = false, Beacon_Address beaconAddress = null, bool provideClientFeedback = true)
		{
			// 	Create a return variable
			bool bRet = false;

			// 	Create a new asynchronous method invoker
			GenericDelegate<ReleaseType, bool> mid = new GenericDelegate<ReleaseType, bool>(AsyncRelease);
			AsyncCallback ac = new AsyncCallback(ReleaseCallback);
			// Only releaseType is passed through the invoker to AsyncRelease.
			AsyncMethodInvoker<ReleaseType, bool> ami = new AsyncMethodInvoker<ReleaseType, bool>(releaseType, mid, ac);

			// 	Execute the release asynchronously
			if (ami != null)
			{
				// The returned value is what Execute reports; whether the beacon accepted the
				// release is decided inside the worker and seen by the callback.
				bRet = ami.Execute();
			}

			// 	Return the result
			return bRet;

		}

		/// <summary>
		/// Runs after AsyncRelease returns and rebroadcasts only when the release was accepted and
		/// a fresh properties copy still has modified flags.
		/// </summary>
		internal void ReleaseCallback(IAsyncResult ia)
		{

			// Get the return data
			AsyncResult ar = (AsyncResult)ia;

			// Get the base class method that was sent to this callback routine
			if (ar != null)
			{
				// Fetch the delegate that issued the asynchronous callback routine
				GenericDelegate<ReleaseType, bool> gdc = (GenericDelegate<ReleaseType, bool>)ar.AsyncDelegate;

				// Fetch the result of the asynchronous method
				if (gdc != null)
				{
					// EndInvoke rethrows anything the worker threw, and the catch only logs it.
					try
					{
						// Obtain the result of the release method
						bool bSuccess = gdc.EndInvoke(ia);

						// 	If the asynchronous release passed then
						if (bSuccess)
						{
							// Broadcast the property update class
							BeaconProperties pProps = GetPropertiesCopy() as BeaconProperties;
							if (pProps != null && pProps.AreAnyPropertiesModified() == true)
							{
								ReBroadcastDeviceProperties();
							}
						}
					}
					catch (Exception exc)
					{
						WindowsEvent.Log(exc.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Worker for Release. Navigation commands on the transceiver are disabled for the whole
		/// attempt and re-enabled after the try block, so an exception during the sends is logged
		/// and navigation still resumes. Success is taken from the RL command's ReleaseAccepted
		/// flag, not from the bool ExecuteCommands returns.
		/// </summary>
		internal bool AsyncRelease(ReleaseType releaseType)
		{

			// 	Create a return variable
			bool bRet = false;

			// 	Enter a write lock on the driver
			using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
			{
				// 	If the beacon is connected and initialised
				if (m_iTelemetryTransceiver != null)
				{

					// 	Prevent the transceiver from sending navigation commands while the release is in progress
					m_iTelemetryTransceiver.DisableNavigationCommands = true;

					try
					{
						// 	Wait for one second
						System.Threading.Thread.Sleep(1000);

						// Exectute and repeat 3 times
						RL_Command cmdRL;

						// One RL_Command instance is placed in the list three times, so the
						// ReleaseAccepted read after execution comes from that single object after
						// all three sends.
						cmdRL = new RL_Command(m_iTelemetryTransceiver, this);

						List<Command> CommandList = new List<Command>();
						CommandList.Add(cmdRL);
						CommandList.Add(cmdRL);
						CommandList.Add(cmdRL);

						// 	Execute the entire command set and check the result (note we want a dialog to show when the beacon did not release as the beacon could have been driven over etc
						ExecuteCommands(CommandList, true);

						// 	Store the result
						bRet = cmdRL.ReleaseAccepted;

						// 	Update the status window
						if (bRet == true)
						{
							//	Update the status window
							PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false);
						}
						else
						{
							//	Update the status window
							PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed release", false);
						}


						// 	Ensure the drivers status is updated
						PublishOperationalStatus(OperationalStatus.Operational);

					}
					catch (Exception exc)
					{
						// An exception here skips the status and operational status updates above
						// and leaves bRet false, but control still reaches the line that
						// re-enables navigation commands.
						WindowsEvent.Log(exc);
					}

					// 	Enable navigation commands again
					m_iTelemetryTransceiver.DisableNavigationCommands = false;

				}
				else
				{
					//	Update the status window
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No Telemetry Transceiver.", false);
				}
			}


			//	Return the result
			return bRet;
		}

		#endregion

		#region Battery Status


		/// <summary>
		/// Sends BC then TS in one sequence. When DesiredSettings.ForceSettings is set, nothing is
		/// sent and the check counts as passed without touching m_bReset or the check time. The
		/// flag only controls whether a pass or fail message is published. This method takes no
		/// lock itself; GetBatteryStatusThreadProc holds the write lock around it.
		/// </summary>
		public bool CheckBatteryStatus(bool bSingleOoperation = false)
		{
			// 	Create a return variable
			bool bRet = false;

			// 	If the settings are not being forced
			if (DesiredSettings.ForceSettings == false)
			{
				//  Execute the battery check.
				List<Command> bcComs = new List<Command>();
				// BC and TS go into one ExecuteCommands call, so its single bool decides the whole
				// check.
				bcComs.Add(new BC_Command(m_iTelemetryTransceiver, this));
				bcComs.Add(new TS_Command(m_iTelemetryTransceiver, this));

				// Execute the command sequence
				if (ExecuteCommands(bcComs, true))
				{
					// Success sets m_bReset, so the next CheckDPTProperties skips the
					// unconditional power, gain and battery resends, and stores the approximate
					// common time that Save later writes as BatteryCheckTime.
					bRet = true;

					// 	Set the flag so that only a minium required checks occur during automatic enabling
					m_bReset = true;

					//	Update the check time for the beacon
					m_LastBatteryCheckTime = TimeProvider.GetApproximateCommonTime();
				}
				else
				{
					bRet = false;
				}
			}
			else
			{
				// Treat the check as passed
				bRet = true;
			}
			// 	If in single operation mode then update the status window
			if (bSingleOoperation == true)
			{
				// Only single-operation callers get a pass or fail message, so a battery check
				// made inside CheckDPTProperties publishes nothing of its own.
				if (bRet == true)
				{
					// Update the status window
					PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false);
				}
				else
				{
					// Update the status window
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "battery check failed!", false);
				}

			}

			// 	Return the result
			return bRet;
		}

		#endregion

		#region Device Properties

		/// <summary>
		/// This method take the current beacon state inspects any desired settings and determines if any contradictions exist within the settings
		/// It will determine if any velocities, gains, TAT's, power levels etc need changing.  Once that has  been calculated it will formulate
		/// the command set to reconfigure the beacon
		/// </summary>
		public void CheckDPTProperties()
		{
			// 	Create a return variable, true = success (by default), false = failed
			bool bRet = true;

			// 	Create a list of commands that may be sent
			List<Command> CommandList = new List<Command> { };


			// 	Check individual propreties

			// 	Telemetry velocities
			if (DesiredSettings.ForceSettings)
			{
				// 	Synch the current/desired so that when the broadcast goes out the DpL logs don't wait
				CurrentSettings.ReceiveTelemetrySpeed = DesiredSettings.ReceiveTelemetrySpeed;
			}
			else if (CurrentSettings.ReceiveTelemetrySpeed != DesiredSettings.ReceiveTelemetrySpeed)
			{
				// A receive speed change maps one to one onto a command: HE to ES, NB to EN,
				// NB_HDR to EF, AUTO to EP. Any other value adds nothing.
				// CurrentSettings.ReceiveTelemetrySpeed is not written on this path, only in the
				// ForceSettings branch above.
				switch (DesiredSettings.ReceiveTelemetrySpeed)
				{
					case Receive_Telemetry.HE:
						CommandList.Add(new ES_Command(m_iTelemetryTransceiver, this));
						break;
					case Receive_Telemetry.NB:
						CommandList.Add(new EN_Command(m_iTelemetryTransceiver, this));
						break;
					case Receive_Telemetry.NB_HDR:
						CommandList.Add(new EF_Command(m_iTelemetryTransceiver, this));
						break;
					// Example: current NB with desired AUTO queues EP_Command alone, and it is
					// sent with the rest of CommandList further down.
					case Receive_Telemetry.AUTO:
						CommandList.Add(new EP_Command(m_iTelemetryTransceiver, this));
						break;

				}
			}

			// Beacon Transmit Range Power 
			if (DesiredSettings.ForceSettings)
			{
				// 	Synch the current/desired actual beacon transmit gain so that when the broadcast goes out the DpL logs don't wait
				CurrentSettings.BeaconRangingPower = DesiredSettings.BeaconRangingPower;

				// 	Synch the current/desired the range gain
				CurrentSettings.BeaconReceiveGain = DesiredSettings.BeaconReceiveGain;


			}
			else if (DesiredSettings != null)
			{
				//	Check the range power
				if (CurrentSettings.BeaconRangingPower != DesiredSettings.BeaconRangingPower
				|| m_bReset == false)
				{
					// CPA is queued when the ranging power changed or when m_bReset is false, so
					// after ResetDefaults the power is resent even when current and desired match.
					CommandList.Add(new CPA_Command(m_iTelemetryTransceiver, this, DesiredSettings.BeaconRangingPower));

					// At MAXIMUM power CWC is queued directly after CPA, so both travel in the
					// same command sequence.
					if (DesiredSettings.BeaconRangingPower == Transmit_Power.Max)
					{
						//	At maximum power also send the CWC command
						CommandList.Add(new CWC_Command(m_iTelemetryTransceiver, this));
					}
				}

				//	Check the range gain
				if (CurrentSettings.BeaconReceiveGain != DesiredSettings.BeaconReceiveGain
				|| m_bReset == false)
				{
					// Receive gain follows the same rule; for example, current and desired both 30
					// with m_bReset false still queues CG with 30.
					CommandList.Add(new CG_Command(m_iTelemetryTransceiver, this, DesiredSettings.BeaconReceiveGain));
				}



			}

			// 	Turn Around Time
			if (DesiredSettings.ForceSettings)
			{
				// 	If we are updating properties forecibly from the DpL then update the stored properties to 
				// 	equal the new values else the DpL logs will be waiting for a setprop that will never get executed
				CurrentSettings.TurnAroundTime = DesiredSettings.TurnAroundTime;
			}
			else if (CurrentSettings.TurnAroundTime != DesiredSettings.TurnAroundTime)
			{
				// Turnaround time is sent only on a real change; unlike power and gain, m_bReset
				// has no effect here.
				CommandList.Add(new TT_Command(m_iTelemetryTransceiver, this, DesiredSettings.TurnAroundTime));
			}


			// 	Transceiver Ranging Power 
			if (CurrentSettings.TransceiverRangingPower != DesiredSettings.TransceiverRangingPower)
			{
				// Transceiver ranging power, telemetry power and transceiver gain are copied from
				// desired to current with no acoustic command queued, whether or not ForceSettings
				// is set.
				CurrentSettings.TransceiverRangingPower = DesiredSettings.TransceiverRangingPower;
			}

			// 	Transceiver telemetry Power 
			if (CurrentSettings.TelemetryPower != DesiredSettings.TelemetryPower)
			{
				CurrentSettings.TelemetryPower = DesiredSettings.TelemetryPower;
			}

			// 	Transceiver Gain 
			if (CurrentSettings.TransceiverGain != DesiredSettings.TransceiverGain)
			{
				CurrentSettings.TransceiverGain = DesiredSettings.TransceiverGain;
			}


			// 	Execute command sequence
			if (CommandList.Count > 0)
			{

				// 	Execute all the commands
				if (ExecuteCommands(CommandList, true) == false)
				{
					// 	Commands failed to execute, revert to the last good combination
					DesiredSettings = CurrentSettings.Clone() as BeaconProperties;

					// 	Inform the DpL
					CurrentSettings.SetModifiedProperties(DevicePropertyModified.All);

					// On failure DesiredSettings is rebuilt from CurrentSettings, discarding every
					// change requested in this batch, and all properties are flagged modified so
					// the next broadcast carries the reverted values. bRet false then skips the
					// pulse position update, turns the responder step to DSSI and skips the
					// interrogate channel change.
					bRet = false;

				}
				else //	Commands are ok so store the resulting settings as the latest
				{
					bRet = true;
				}
			}



			/////////////////////////////////////////////////////////
			//	Response Mode Onfiguration
			//	Of we are forceibly updating properties then store the new value instantly
			if (DesiredSettings.ForceSettings)
			{
				// 	Update the beacon's copy of the datareplytype to refelct the new value so the logs show the new value
				GetCurrentSettings().DataReplyType = GetDesiredSettings().DataReplyType;
			}
			else if (DesiredSettings.ForceSettings == false && bRet == true)
			{
				// 	Update the response mode
				bRet = EnablePulsePositionMode(GetDesiredSettings().DataReplyType);

			}

			//	Only carry on if the desired settings are available
			if (DesiredSettings != null)
			{
				//	Create a new list of commands to refelct the local actions below
				List<Command> Command2Process = new List<Command>();

				// 	Responder mode , only update this when requested as when in responder modes
				if (CurrentSettings.ResponderTrigger != DesiredSettings.ResponderTrigger
					|| m_bReset == false && DesiredSettings.ForceSettings == false)
				{
					// Create the appropriate command
					Command CommandResponderTrigger = null;

					// 	If the forcing update flag IS set
					if (DesiredSettings.ForceSettings)
					{
						// 	Synch the current/desired responder trigger so that when the broadcast goes out the DpL logs don't wait
						CurrentSettings.ResponderTrigger = DesiredSettings.ResponderTrigger;
					}
					else
					{
						// Enable or disable the responder trigger
						if (DesiredSettings.ResponderTrigger == true && bRet == true)
						{
							// The responder block is entered when the trigger differs, or when
							// m_bReset is false and settings are not forced, because && binds
							// tighter than ||. ENSI is chosen only when the trigger is wanted and
							// every earlier step succeeded.
							CommandResponderTrigger = new ENSI_Command(m_iTelemetryTransceiver, this);
						}
						else
						{
							// DSSI covers every other case, so an earlier failure in this method
							// sends DSSI even when the trigger was requested;
							// CurrentSettings.ResponderTrigger is not written after either
							// command.
							CommandResponderTrigger = new DSSI_Command(m_iTelemetryTransceiver, (Beacon_Base)this);
						}

						// Execute the command
						if (CommandResponderTrigger != null)
						{
							// 	Execute the response mode command
							if (ExecuteCommands(CommandResponderTrigger, true))
							{
								// Update the status window
								PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false);
							}
							else
							{
								// A responder failure clears bRet, which stops the interrogate
								// channel change below.
								bRet = false;

								// Update the status window
								PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set responder mode", false);
							}
						}
					}
				}


				//  Interrogation Channel
				if ((Channel)CurrentSettings.InterrogateChannel != (Channel)DesiredSettings.InterrogateChannel && bRet == true)
				{
					// Both sides are cast to Channel so that type's inequality operator decides;
					// ACIF is only sent when every earlier step succeeded.
					Command2Process.Clear();

					Command2Process.Add(new ACIF_Command(m_iTelemetryTransceiver, this, DesiredSettings.InterrogateChannel));

					// 	Execute the commands then check the result
					if (ExecuteCommands(Command2Process, true))
					{
						// Unlike the power and gain steps, the current channel is written only
						// after ACIF succeeds, so a failure leaves current and desired different
						// and a later check sends ACIF again.
						CurrentSettings.InterrogateChannel = DesiredSettings.InterrogateChannel;
					}
					else
					{
						bRet = false;
					}
				}


			}



			////////////////////////////////////////////
			//	Check the battery if the beacon
			//	has not been reset.
			if (m_bReset == false)
			{
				// Execute the battery check command
				bRet = CheckBatteryStatus(false);

			}

		}

		/// <summary>
		/// This method sets the newly chosen user properties and records that as properties, it does not send any commands
		/// </summary>
		/// <param name="deviceProperties"></param>
		public override void SetProperties(DeviceProperties deviceProperties)
		{
			// 	Ensure the device properties are valid
			if (deviceProperties == null || (deviceProperties is BeaconProperties) == false)
			{
				// Null input, or input that is not BeaconProperties, returns without change;
				// otherwise the values are merged into DesiredSettings with Update, and nothing
				// reaches the beacon until CheckDPTProperties runs.
				return;
			}

			// 	Set the desired settings to that required by the user
			DesiredSettings.Update(deviceProperties as BeaconProperties);
		}


		#endregion

		#region Response Modes

		/// <summary>
		/// Changes the beacon's response mode to the supplied new state
		/// </summary>
		/// <param name="CompattState">The new response mode state for the beacon</param>
		private void ChangeState(CompattState CompattState)
		{
			//	Store the new state
			CurrentState = CompattState;
		}

		/// <summary>
		/// This property indicates if this device has already received a telemetry request sent during FSIA.
		/// This allows us to avoid other commands that coudl stop this beacon from interrogating in time!
		/// </summary>
		public bool TelemetryWaitSent
		{
			// Reads and writes a static field, so the value is shared by every DPT instance in the
			// process rather than held per beacon.
			get
			{
				return m_bTelemtryWaitSent;
			}
			set
			{
				m_bTelemtryWaitSent = value;
			}
		}

		/// <summary>
		/// Stores the requested reply type as desired, then sends CDP only when it differs from
		/// current and the transceiver exists and is initialised. After success the pitch/roll
		/// observable is added or removed according to the current DataReplyType, not the requested
		/// value, and DataReplyType and Observables are flagged modified.
		/// </summary>
		protected override bool EnablePulsePositionModeAsync(CompattDataReplyType ePulsePositionReplyType)
		{
			// 	Create a return variable
			bool bRet = false;

			// 	Enter a write lock on the driver
			using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
			{
				// 	Store the desired mode
				GetDesiredSettings().DataReplyType = ePulsePositionReplyType;

				// 	If both modes are different
				if (GetCurrentSettings().DataReplyType != GetDesiredSettings().DataReplyType)
				{
					// 	Determine if the command sequence should occur or not
					if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised == true)
					{
						// 	Setup the command to change the data reply type
						CDP_Command cmdCDP = new CDP_Command(m_iTelemetryTransceiver, this, ePulsePositionReplyType);


						// Append the command to the list
						List<Command> CommandList = new List<Command> { cmdCDP };

						// 	Exection the command sequence and check for success
						if (ExecuteCommands(CommandList, true))
						{

							// 	Mark this beacon with the pitch/roll observable
							if (GetCurrentSettings().DataReplyType == CompattDataReplyType.RollAndPitch)
							{
								// 	Set the beacon capability
								AddDeviceObservables(typeof(IPitchRollObs));
							}
							else
							{
								// 	Remove the beacon capability
								RemoveDeviceObservables(typeof(IPitchRollObs));
							}

							// Store the data flows as modified so that the UI tab will refresh to show the change
							GetCurrentSettings().SetModifiedProperties(new DevicePropertyModified[] { BeaconPropertyModified.DataReplyType, DevicePropertyModified.Observables });

							// 	inforrm the client of the updated settings
							if (m_bReset)
							{
								// Without m_bReset no broadcast happens here; the modified flags
								// set above remain for the next broadcast.
								BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
							}

							// 	Update the status window
							PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false);

							// Only a CDP that executed successfully sets true on the change path;
							// a missing or uninitialised transceiver publishes a failure and
							// returns false.
							bRet = true;
						}
						else
						{
							// Update the status window
							PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, Beacon_Base.GetPulsePositionModeMessage(ePulsePositionReplyType, true), false);
						}
					}
					else
					{
						// 	Update the status window
						PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "no Telemetry Transceiver", false);
					}
				}
				else
				{
					// Example: current PitchRoll and requested PitchRoll return true with no CDP
					// sent and the observables left untouched.
					bRet = true;
				}
			}

			// 	Return the result
			return bRet;
		}

        /// <summary>
        /// Fills DPTCommandList with decoder instances built from the beacon alone, for
        /// ExternalCommandUpdate, and appends CT, CPR and RAS to m_TelemetryCommands. The insertion
        /// order is the order replies are tried, and the first decoder that accepts a reply wins.
        /// The constructor calls this once, before the properties are created.
        /// </summary>
        private void CreateDPTCommandList()
        {
            // Build a list of commands that can occur from this device
            DPTCommandList = new List<Compatt_Command>();
            // These decoders mirror commands the driver sends: ACIF for the interrogate channel,
            // BC and TS for the battery check, CG and CPA for gain and power, TT for turnaround
            // time, and EN, EF and ES for telemetry speeds.
            DPTCommandList.Add(new ACIF_Command(this));
            DPTCommandList.Add(new BC_Command(this));
            DPTCommandList.Add(new CG_Command(this));
            DPTCommandList.Add(new CPA_Command(this));
            DPTCommandList.Add(new DS_Command(this));
            DPTCommandList.Add(new EW_Command(this));
            DPTCommandList.Add(new EN_Command(this));
            DPTCommandList.Add(new EF_Command(this));
            DPTCommandList.Add(new EF_Command(this));
            DPTCommandList.Add(new ES_Command(this));
            DPTCommandList.Add(new TS_Command(this));
            DPTCommandList.Add(new TT_Command(this));

            m_TelemetryCommands.Add(new CT_Command(this));
            m_TelemetryCommands.Add(new CPR_Command(this));
            // RAS is the only telemetry command given the time provider as well as the beacon.
            m_TelemetryCommands.Add(new RAS_Command(this, this.TimeProvider));
        }


		#endregion

		#endregion

		#region Custom IBeacon interface implementation
		#region  User Commands 

		#region Enable/Disable

		/// <summary>
		/// This method enables the current beacon via the command sequence appropriate to that mode.
        /// It asynchronously carries out the enable request.
		/// </summary>
        /// <param name="provideClientFeedback">Determines if the user should be sent feedback in the correponding tab or not</param>
		public override void Enable(bool provideClientFeedback = true)
		{
			// 	Store the requested settings
			BeaconProperties props = GetDesiredSettings();
			// Enabled is set on DesiredSettings before the worker starts and EnableDisable reads
			// it back, so Enable and Disable share one worker routine driven only by that flag;
			// with no desired settings nothing starts.
			if (props != null)
			{
				// 	Set the desired state
				props.Enabled = true;

				// 	Asynchronously execute the enable
				SimpleThread.Start(new ParameterizedThreadStart(EnableDisable), true, true);
			}

		}

        /// <summary>
        /// This method disables the current beacon via the command sequence appropriate to that mode.
        /// It asynchronously carries out the disable request.
        /// </summary>
        /// <param name="provideClientFeedback">Determines if the user should be sent feedback in the correponding tab or not</param>
        public override void Disable(bool provideClientFeedback = true)
		{
			// 	Store the requested settings
			BeaconProperties props = GetDesiredSettings();
			// Clears Enabled and starts the same EnableDisable worker used by Enable.
			if (props != null)
			{
				// 	Set the desired state
				props.Enabled = false;

				// 	Asynchronously execute the disable
				SimpleThread.Start(new ParameterizedThreadStart(EnableDisable), true, true);
			}
		}


		/// <summary>
		/// Enables or disables the beacon according to the desired settings' Enabled flag.
		/// </summary>
		/// <param name="o">Unused</param>
		private void EnableDisable(object o)
		{
			// The outer try logs anything thrown while reading settings or rebroadcasting. The
			// inner finally publishes a generic error whenever success is false, including after a
			// specific failure message, so a failed attempt shows two error messages in turn.
			try
			{
				// Work proceeds only when desired settings and TelemetryTransceiver both exist;
				// otherwise it goes straight to the rebroadcast with no status message.
				BeaconProperties deviceProperties = GetDesiredSettings();
				// Only proceed when the settings and telemetry transceiver are available
				if (deviceProperties != null && TelemetryTransceiver != null)
				{
					// 	Determine if the operation succeeded
					bool success = false;

					// 	Perform the operation
					try
					{
						// If we have chosen to enable the beacon then change the beacons response mode to search for the pings from the STU
						if ((deviceProperties).Enabled == true)
						{
							// 	Update the status window
							PublishCommandSequenceEvent(CommandSequenceState.Executing, "Enabling beacon", false);

							// 	Now we have switched the beacon on and can communicate with it we transit to the enters state
							if (((CompattState)CurrentState).Enable(m_iTelemetryTransceiver, this) == true)
							{
								// Set the success flag
								success = true;

								// Inform the UID
								BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

								// 	Update the status window
								PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false);
							}
							else
							{
								//	Update the status window
								PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to enable beacon.", false);
							}
						}
						else
						{
							// 	Update the status window
							PublishCommandSequenceEvent(CommandSequenceState.Executing, "Disabling beacon", ((BeaconProperties)GetCurrentSettings()).UserDisableBeaconRequest);

							// Put the beacon into the WaitingToBeDiscovered state
							if (((CompattState)CurrentState).Disable(m_iTelemetryTransceiver, this) == true)
							{
								// Set the success flag
								success = true;

								// Inform the UID
								BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

								// 	Update the status window
								PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", true);
							}
							else
							{
								// 	Update the status window
								PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to disable beacon.", ((BeaconProperties)GetCurrentSettings()).UserDisableBeaconRequest);
							}
						}
					}
					// 	Catch any and all errors
					catch (Exception exc)
					{
						// Log the error
						WindowsEvent.Log(exc, "Attempt to enable/disable");
					}
					finally
					{
						// 	If an issue occured display the result
						if (success == false)
						{
							// 	Update the status window
							PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to enable/disable beacon.", false);

						}
					}

				}

				// Force an update
				ReBroadcastDeviceProperties();
			}
			catch (Exception exc)
			{
				// Exceptions from the final rebroadcast, or from reading settings, land here and
				// are only logged.
				WindowsEvent.Log(exc);
			}

		}
		#endregion

		#region BeaconLocked

		/// <summary>
		/// Update when a beacon is applied to a platform the window tab change will affect it!
		/// </summary>
		/// <param name="bStatus">true-change to plaform status, false-lock/unlock beacon</param>
		/// <param name="bSkipTelemetry">true-Don't issue lock/unlock commands just change the static property</param>
		/// <returns>True if the action succeeded (lock/unlock) false otherwise</returns>
		public override bool ChangeBeaconLockStatus(bool bStatus, bool bSkipTelemetry)
		{
			// Delegates to ChangeLockStatus; when telemetry is used, true sends CSL and false
			// sends CSU.
			return ChangeLockStatus(bStatus, bSkipTelemetry);
		}

		/// <summary>
		/// With bSkipTelemetry no acoustic command is sent and only the locked flag is changed and
		/// broadcast; otherwise the lock change runs on a worker and the value returned is what
		/// Execute reports.
		/// </summary>
		internal bool ChangeLockStatus(bool bStatus, bool bSkipTelemetry)
		{
			// 	Create a return variable
			bool bRet = false;

			// 	Determine if we run a command schedule
			if (bSkipTelemetry)
			{
				// The flag is set on the object GetPropertiesCopy returns, and that object is what
				// the broadcast carries.
				BeaconProperties props = GetPropertiesCopy() as BeaconProperties;

				// Store the status flag
				props.BeaconLockedStatus = bStatus;

				// Marshal the information about the lock status into a propreties change event..
				BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), props));
			}
			else
			{
				// 	Create a new asynchronous method invoker
				GenericDelegate<bool, bool> mid = new GenericDelegate<bool, bool>(AsyncChangeBeaconLockStatus);
				AsyncCallback ac = new AsyncCallback(ChangeBeaconLockStatusCallback);
				// The lock request itself is the single argument handed to
				// AsyncChangeBeaconLockStatus.
				AsyncMethodInvoker<bool, bool> ami = new AsyncMethodInvoker<bool, bool>(bStatus, mid, ac);

				// 	Execute the lock change asynchronously
				if (ami != null)
				{
					bRet = ami.Execute();
				}
			}

			// 	Return the result
			return bRet;

		}

		/// <summary>
		/// On success it marks BeaconLockedStatus modified on CurrentSettings and always broadcasts
		/// a fresh copy, without the AreAnyPropertiesModified check the other callbacks make.
		/// </summary>
		internal void ChangeBeaconLockStatusCallback(IAsyncResult ia)
		{

			// Get the return data
			AsyncResult ar = (AsyncResult)ia;

			// Get the base class method that was sent to this callback routine
			if (ar != null)
			{
				// Fetch the delegate that issued the asynchronous callback routine
				GenericDelegate<bool, bool> gdc = (GenericDelegate<bool, bool>)ar.AsyncDelegate;

				// Fetch the result of the asynchronous method
				if (gdc != null)
				{
					// EndInvoke rethrows anything the worker threw, and the catch only logs it.
					try
					{
						// Obtain the result of the lock change method
						bool bSuccess = gdc.EndInvoke(ia);

						// 	If the asynchronous lock change passed then
						if (bSuccess)
						{
							// Broadcast the property update class
							CurrentSettings.SetModifiedProperties(BeaconPropertyModified.BeaconLockedStatus);

							BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
						}
					}
					catch (Exception exc)
					{
						WindowsEvent.Log(exc.ToString());
					}
				}
			}
		}


		/// <summary>
		/// Worker for the lock change: under the write lock it builds a single CSL to lock or CSU
		/// to unlock and returns true only if it executed; BeaconLockedStatus is not written here.
		/// </summary>
		internal bool AsyncChangeBeaconLockStatus(bool bStatus)
		{
			// 	Create a return variable
			bool bRet = false;

			// 	Enter a write lock on the driver
			using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
			{
				// 	Create the base class command
				List<Command> CommandList;

				// 	If the base class command is initialised
				if (m_iTelemetryTransceiver != null)
				{
					//	Determine the command type to send
					if (bStatus == true)
					{
						// 	Execute the command
						CSL_Command cmdCSL = new CSL_Command(m_iTelemetryTransceiver, this);

						// 	Append the commands to the list and execute
						CommandList = new List<Command> { cmdCSL };

					}
					else
					{
						// 	Execute the command
						CSU_Command cmdCSU = new CSU_Command(m_iTelemetryTransceiver, this);

						// 	Append the commands to the list and execute
						CommandList = new List<Command> { cmdCSU };
					}

					// 	Update the status window
					PublishCommandSequenceEvent(CommandSequenceState.Executing, "Changing beacon lock status", false);

					// 	Execute the entire command set and check the result
					if (ExecuteCommands(CommandList, true) == true)
					{
						// 	Update the status window
						PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false);

						// Ensure the driver flags its changes
						bRet = true;

					}
					else
					{
						// 	Update the status window
						PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed lock status", false);
					}
				}
				else
				{
					// 	Update the status window
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false);
				}
			}

			// 	Return the result
			return bRet;

		}

		#endregion

		#region Sensor Measurements

		/// <summary>
		/// A delegate that is used by the thread sensor measurment call
		/// </summary>
		/// <param name="SensorMeasurements">The sensor measurements to take</param>
		/// <param name="requiredTxTime">The time a the measurements are required for</param>
		/// <param name="bProvideClientFeedback">Flag to determine if the command result is displayed</param>
		protected delegate void ThreadedSensorMeasurementDelegate(List<SensorType> SensorMeasurements, Ixmebex.Helpers.PCInstrumentTime requiredTxTime, bool bProvideClientFeedback);


		/// <summary>
		/// This thread proc will take the sensor measurements specified
		/// </summary>
		/// <param name="SensorMeasurements">The list of sensor measurements to take</param>
		/// <param name="bProvideClientFeedback">Used to inform the client about a command's success or failure</param>
		/// <remarks>This method will NOT allow the beacon to move from discovered state to anything else!</remarks>
		protected virtual void GetSensorMeasurementThread(List<SensorType> sensorMeasurements, Ixmebex.Helpers.PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
		{
			// 	Enter a write lock on the driver
			using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
			{
				// 	If the beacon is connected and initialised
				if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised == true)
				{
					// Create a command list to hold all sensor commands
					List<Command> commandList = new List<Command>();

					// 	Loop round the sensors required
					foreach (SensorType sensor in sensorMeasurements)
					{
						// Sensor types map one to one onto request commands, each built with the
						// argument 1: Depth to CPR, Tilt to CSS, Attitude to HRP. Compass and any
						// other type add nothing, and an empty list still reaches ExecuteCommands
						// with no commands in it.
						switch (sensor)
						{
							case SensorType.Depth:		// 	Add the Depth measument if required
								commandList.Add(new CPR_Command(m_iTelemetryTransceiver, this, 1));
								break;
							case SensorType.RollPitch:		// 	Add the Tilt measument if required
								commandList.Add(new CSS_Command(m_iTelemetryTransceiver, this, 1));
								break;
							case SensorType.HeadingRollPitch:		// 	Add the Attitude measument if required
								commandList.Add(new HRP_Command(m_iTelemetryTransceiver, this, 1));
								break;
						}
					}

					// Execute the command sequence
					if (ExecuteCommands(commandList, bProvideClientFeedback) == true)
					{
						// 	Update the status window
						PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false);
					}
					else
					{
						// 	Update the status window
						PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed sensor measurement", false);
					}

				}
				else
				{
					// 	Update the status window
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No Telemetry Transceiver", false);

				}

			}
		}

        /// <summary>
        /// This method gets the requested sensor measurements asyncronously
        /// </summary>
        /// <param name="SensorMeasurements">List of sensor measurements to take</param>
        /// <param name="requiredTxTime">The time a the measurements are required for</param>
        /// <param name="bProvideClientFeedback">Flag to determine if the command result is displayed</param>
        public override void GetSensorMeasurementAsyncronously(List<SensorType> SensorMeasurements, Ixmebex.Helpers.PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
		{
			// BeginInvoke runs GetSensorMeasurementThread on a thread-pool thread with no callback
			// or state object, and this method returns at once.
			ThreadedSensorMeasurementDelegate del = GetSensorMeasurementThread;
			del.BeginInvoke(SensorMeasurements, requiredTxTime, bProvideClientFeedback, null, null);

		}

        /// <summary>
        /// This method gets the requested sensor measurements syncronously.
        /// </summary>
        /// <param name="SensorMeasurements">List of sensor measurements to take</param>
        /// <param name="requiredTxTime">The time a the measurements are required for</param>
        /// <param name="measurements">List of measurements taken</param>
        /// <param name="bProvideClientFeedback">Flag to determine if the command result is displayed</param>
        public override bool GetSensorMeasurementSynchronously(List<SensorType> SensorMeasurements,
			Ixmebex.Helpers.PCInstrumentTime requiredTxTime,
			bool bProvideClientFeedback,
			out List<IDataItem> measurements,
			bool bWaitForWarmup = true,
			int? nMaxWarmupWaitSeconds = null)
		{
			// 	Initialise the output values
			measurements = null;
			// success becomes true as soon as any one measurement succeeds; for example, Compass
			// and Depth requested with only Depth answering returns true with just the depth
			// items. Only Compass (CT) and Depth (CPR) are handled, and no write lock is taken
			// here, unlike the asynchronous version.
			bool success = false;

			// If there is a modem and the modem is initialised
			if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised == true)
			{
				// Create an instance of a cnotainer for the measurements
				measurements = new List<IDataItem>();

				// measurements is a new empty list once the transceiver is ready and stays null
				// otherwise; an exception mid-loop is logged, and whatever was collected so far is
				// returned with the current success value.
				try
				{
					// Loop round the SensorMeasurements
					foreach (SensorType type in SensorMeasurements)
					{
						// Excute the individual measurement commands
						if (type == SensorType.Compass)
						{
							// Create the command
							CT_Command cmdCT = new CT_Command(m_iTelemetryTransceiver, this, 1);

							// Execute the command sequence
							List<Command> CommandList = new List<Command> { cmdCT };

							// Execute the command set
							if (ExecuteCommands(CommandList, bProvideClientFeedback))
							{
								// Copy the measurement
								measurements.AddRange(cmdCT.CommandResultList);

								// Store a flag indicating success
								success = true;
							}

						}

						// 	If the depth measurement is required
						if (type == SensorType.Depth)
						{
							// Create the command
							CPR_Command cmdCPR = new CPR_Command(m_iTelemetryTransceiver, this, 1);

							// Execute the command sequence
							List<Command> CommandList = new List<Command> { cmdCPR };

							// Execute the command set
							if (ExecuteCommands(CommandList, bProvideClientFeedback))
							{
								// Copy the measurement
								measurements.AddRange(cmdCPR.CommandResultList);

								// Store a flag indicating success
								success = true;
							}
						}
					}
				}
				catch (Exception e)
				{
					Ixmebex.Helpers.WindowsEvent.Log(e.ToString());
				}

			}
			else
			{
				// Display the status on the current device tabl
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No Telemetry Transceiver", false);
			}

			// 	Return the result
			return success;
		}

		#endregion

		#region CheckBattery

		/// <summary>
		/// This method initiates a battery and operational check, the properties are updated to reflect the new state and the new properties are transmitted to the DPL
		/// </summary>
		/// <returns>Always true once the check has been queued</returns>
		public override bool GetBatteryStatus(bool provideClientFeedback = true)
		{
			// Queue up the battery check request
			SimpleThread.Start(new ParameterizedThreadStart(GetBatteryStatusThreadProc), this, true);

			// 	Return a result to calling app.
			return true;
		}

		/// <summary>
		/// Holds the write lock for the whole battery check, which CheckBatteryStatus does not take
		/// itself, and passes true so a pass or fail message is published; properties are
		/// rebroadcast only when the check passed.
		/// </summary>
		private void GetBatteryStatusThreadProc(object o)
		{
			using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
			{
				// 	Execute the check battery method
				if (CheckBatteryStatus(true))
				{
					// 	Update any changed settings
					ReBroadcastDeviceProperties();
				}
			}
		}
		#endregion

		#region ALS Request

		/// <summary>
		/// This command is used to ask for the current measured Signal/Noise data from the beacon. We need to use the CLRS command
		/// to get a result from the reply.
		/// </summary>
		public override bool RequestAcousticLinkStatus(LinkStatusMode eMode, bool provideClientFeedback = true)
		{
			// Starts the CLRS link status request through ALSRequest; the bool returned is what
			// the invoker reports, not the link status itself.
			return ALSRequest(eMode);
		}

		/// <summary>
		/// Pairs AsyncALSRequest with ALSCallback in the same invoker pattern used for release and
		/// lock.
		/// </summary>
		internal bool ALSRequest(LinkStatusMode eMode)
		{

			// 	Create a return variable
			bool bRet = false;

			// 	Create a new asynchronous method invoker
			GenericDelegate<LinkStatusMode, bool> mid = new GenericDelegate<LinkStatusMode, bool>(AsyncALSRequest);
			AsyncCallback ac = new AsyncCallback(ALSCallback);
			AsyncMethodInvoker<LinkStatusMode, bool> ami = new AsyncMethodInvoker<LinkStatusMode, bool>(eMode, mid, ac);

			// 	Execute the link status request asynchronously
			if (ami != null)
			{
				bRet = ami.Execute();
			}

			// 	Return the result
			return bRet;

		}

		/// <summary>
		/// Unlike the other callbacks, this one rebroadcasts whether or not the request passed, as
		/// long as a fresh properties copy has AcousticLinkStatus flagged modified.
		/// </summary>
		internal void ALSCallback(IAsyncResult ia)
		{

			// Get the return data
			AsyncResult ar = (AsyncResult)ia;

			// Get the base class method that was sent to this callback routine
			if (ar != null)
			{
				// Fetch the delegate that issued the asynchronous callback routine
				GenericDelegate<LinkStatusMode, bool> gdc = (GenericDelegate<LinkStatusMode, bool>)ar.AsyncDelegate;

				// Fetch the result of the asynchronous method
				if (gdc != null)
				{
					try
					{
						// Obtain the result of the link status method
						bool bSuccess = gdc.EndInvoke(ia);

						// Broadcast the property update class
						BeaconProperties pProps = GetPropertiesCopy() as BeaconProperties;
						if (pProps != null && pProps.ArePropertiesModified(BeaconPropertyModified.AcousticLinkStatus))
						{
							ReBroadcastDeviceProperties();
						}
					}
					catch (Exception exc)
					{
						WindowsEvent.Log(exc.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Sends one CLRS command under the write lock with feedback off and returns true only if
		/// it executed; no link values are read in this method.
		/// </summary>
		internal bool AsyncALSRequest(LinkStatusMode eMode)
		{

			// 	Create a return variable
			bool bRet = false;

			// 	Enter a write lock on the driver
			using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
			{
				// 	If the beacon is connected and initialised
				if (m_iTelemetryTransceiver != null)
				{
					// 	Update the status window
					PublishCommandSequenceEvent(CommandSequenceState.Executing, "Requesting link status", false);

					// 	Setup/execute the command
					Command cmdCLRS;
					{
						cmdCLRS = new CLRS_Command(m_iTelemetryTransceiver, this);
						if (cmdCLRS != null && ExecuteCommands(cmdCLRS, false) == true)
						{
							// 	Store the result
							bRet = true;

							// 	Update the status window
							PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false);
						}
						else
						{
							// Display failure help
							PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed link status", false);
						}
					}
				}
				else
				{
					// 	Update the status window
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false);
				}
			}

			// 	Return the value
			return bRet;
		}

		#endregion

		#endregion
        
        #endregion
    }
    #endregion
