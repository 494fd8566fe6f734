/*
 * Serial depth sensor that splits incoming bytes into CR LF packets and matches each against
 * several text message formats. It publishes each depth found as an IDepthObs with an error value.
 * Each message format also forces the depth unit to Meter and sets or clears the manual-error
 * flag, and any such change is broadcast once per batch. Settings pass from SetProperties into
 * DesiredSettings, then Apply copies the flagged fields into CurrentSettings, which Load and Save
 * persist as XML attributes. Liveness comes only from received data: each broadcast or recognised
 * message refreshes the last update and ping times.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Observations;
using System.Xml;
using System.Collections.Generic;
using System;
using Ixmebex.Time;
using Ixmebex.Depth.Interface;
using System.Text.RegularExpressions;
using static Ixmebex.Environmental.Converters;
using Ixmebex.DeviceManager.Depth;

namespace Ixmebex
{
	/// <summary>
	/// Class that holds information about the depth sensor.
	/// </summary>
	[Serializable]
	public class DepthSensor : Device_Communicable, Ixmebex.DeviceManager.DepthInterface.IDepthSensor
	{
		private const double MaxPingIntervalSecs_Default = 1.0;

		#region constructor
		public DepthSensor(Device device,
							DeviceUID DeviceUID,
							ICommunicationDevice iCommsDevice,
							SuperDelegate PropertyUpdatedDelegate,
							SuperDelegate commandSequenceStateChangedDelegate,
							SuperDelegate operationalStatusChangedDelegate,
							ITimeProvider itp)
			: base(device, DeviceUID, iCommsDevice, 
					PropertyUpdatedDelegate, 
					commandSequenceStateChangedDelegate, 
					operationalStatusChangedDelegate, 
					itp)
		{
			// The base constructor may already have supplied settings; defaults are created only
			// for whichever of the two is still missing.
			if (CurrentSettings == null)
			{
				CurrentSettings = PropertyFactory.CreateDefaultProperties<PressureDepthSensorProperties>(DeviceUID);
			}
			if (DesiredSettings == null)
			{
				DesiredSettings = PropertyFactory.CreateDefaultProperties<PressureDepthSensorProperties>(DeviceUID);
			}

			// Setup pinging timer.
			SetRequiredUpdateRateHz(1.0 / MaxPingIntervalSecs_Default);
			// Max number of failed replies to conclude device is gone.
			MaxNumberOfTelegramsInAveragingWindow = 3;
			// Set command sequence State to 'passive'.
			m_eCommandSequenceState = CommandSequenceState.Idle;

			// Add default observations for this device type.
			AddDeviceObservables(typeof(IDepthObs));

			// Initialise with sensible default properties.
			DesiredSettings.ApplyAtmosphericPressure = false;
			// Both copies start in kPa with no atmospheric correction and with kPa as the only
			// offered unit. Decoding later switches the unit to Meter as soon as a depth message
			// arrives.
			CurrentSettings.ApplyAtmosphericPressure = false;
			DesiredSettings.PressureDepthUnit = PressureUnit.kPa;
			CurrentSettings.PressureDepthUnit = PressureUnit.kPa;
			DesiredSettings.AvailableUnits = new List<PressureUnit> { PressureUnit.kPa };
			CurrentSettings.AvailableUnits = new List<PressureUnit> { PressureUnit.kPa };

            //Notify initial change of properties
            PressureDepthSensorProperties modifiedDevicePropertices = this.GetDefaultProperties<PressureDepthSensorProperties>();
            // Only the Observables flag is marked, so listeners learn of the IDepthObs observable
            // added above. The properties sent are fresh defaults, not CurrentSettings.
            modifiedDevicePropertices.SetModifiedProperties(new DevicePropertyModified[] { DevicePropertyModified.Observables });
            DevicePropertyUpdateEventArgs args = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), modifiedDevicePropertices);
            BroadcastDevicePropertyUpdate(args);
        }
		#endregion

		#region device properties
		internal PressureDepthSensorProperties CurrentSettings
		{
			// The as cast yields null if the base field holds some other properties type.
			get { return m_CurrentDeviceProperties as PressureDepthSensorProperties; }
			set { m_CurrentDeviceProperties = value; }
		}

		public PressureDepthSensorProperties DesiredSettings
		{
			get { return m_DesiredDeviceProperties as PressureDepthSensorProperties; }
			set { m_DesiredDeviceProperties = value; }
		}
		#endregion

		/// <summary>
		/// This method uses the observables delegate to pass an IDepthObs to any subscribed observation consumer clients.
		/// </summary>
		/// <param name="time">This is the instrument time associated with the observation.</param>
		/// <param name="dDepth">This is the depth reading belonging to the observation that are passed to any subscribers.</param>
		protected void BroadcastDepth(InstrumentTime time, double dDepth, double dError)
		{
			// Create a new observable.
            IDepthObs obs = new DepthObs();
			// dError becomes the observation's standard deviation. The timestamp is the packet's
			// instrument time, while the liveness stamps below use PC time.
			obs.SourceUID = GetDeviceInstanceUID();
			obs.Depth = dDepth;
			obs.SD = dError;
			obs.TimeStamp = time;

			// Each broadcast counts as a reply from the device, refreshing both the last update
			// time and the last ping time.
			m_LastUpdateTime = PCInstrumentTime.Now;
            m_LastPingTime = m_LastUpdateTime;

			// Create list of observations.
			List<IDataItem> listObs = new List<IDataItem>();
			listObs.Add(obs);

			// Broadcast observation event to user code.
			BroadcastObservations(new DeviceObservationEventArgs(listObs));
		}

		//*******************************************
		// Required over-ride.
		//*******************************************
		protected override bool PingDevice()
		{
            // No query is sent; liveness is tracked only through the update and ping times set
            // when data arrives.
            return true;
		}

        public override void Ignore()
        {

        }

        public override void Retry()
        {

        }

        public override void Fail()
        {

        }

		/// <summary>
		/// Load settings associated with this device from the supplied xml node.
		/// </summary>
		/// <param name="xmlSettings">Xml element containing settings for this device.</param>
		/// <returns>True if settings loaded okay, false otherwise.</returns>
		public override bool Load(XmlElement xmlSettings)
		{
			bool bLoadedOK = false;
			try
			{
				// Missing attributes fall back to an error of 0.1 and to CommonTime.MinValue.
				// UsingManualError is neither loaded nor saved; decoding sets it from the message
				// type.
				CurrentSettings.ManualErrorValue = XMLHelper.LoadAttribute(xmlSettings, "ManualDepthError", 0.1);
				CurrentSettings.LastUpdateTime = CommonTime.LoadAttribute(xmlSettings, "LastDepthUpdate", CommonTime.MinValue);

				PressureUnit eUnit;
				// An absent attribute gives kPa, but a present value that does not parse as a
				// PressureUnit, such as a misspelt unit name, gives PSIA.
				if (EnumSupport.TryParse(XMLHelper.LoadAttribute(xmlSettings, "PressureUnit", PressureUnit.kPa.ToString()), out eUnit))
				{
					CurrentSettings.PressureDepthUnit = eUnit;
				}
				else
				{
					CurrentSettings.PressureDepthUnit = PressureUnit.PSI;
				}
				// Defaults to true when the attribute is absent, unlike the false set in the
				// constructor.
				CurrentSettings.ApplyAtmosphericPressure = XMLHelper.LoadAttribute(xmlSettings, "ApplyAtmosphericPressure", true);
				bLoadedOK = true;
			} //end try
			catch (Exception e)
			{
				// Settings read before the exception keep their new values, and the method returns
				// false.
				Helpers.WindowsEvent.Log(e.ToString());
				System.Diagnostics.Debug.WriteLine(e.Message);
				bLoadedOK = false;
			} // end catch
			return bLoadedOK;
		}

		/// <summary>
		/// Save settings for this device.
		/// </summary>
		/// <param name="doc">The XmlDocument in which to save the settings.</param>
		/// <param name="SettingsElement">The root for xml to save this devices settings in.</param>
		public override bool Save(System.Xml.XmlDocument doc, ref XmlElement SettingsElement)
		{
			bool bSaved = false;
			try
			{
				// Writes from CurrentSettings the same four attributes that Load reads, so a save
				// followed by a load reproduces them.
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "ManualDepthError", CurrentSettings.ManualErrorValue);
				CurrentSettings.LastUpdateTime.SaveAttribute(ref doc, ref SettingsElement, "LastDepthUpdate");
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "PressureUnit", CurrentSettings.PressureDepthUnit.ToString());
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "ApplyAtmosphericPressure", CurrentSettings.ApplyAtmosphericPressure);
				bSaved = true;
			} //end try
			catch (Exception e)
			{
				Helpers.WindowsEvent.Log(e.ToString());
				System.Diagnostics.Debug.WriteLine(e.Message);
				bSaved = false;
			} // end catch
			return bSaved;
		}

		/// <summary>
		/// This method is used to save subset of data to BMR.
		/// </summary>
		/// <param name="doc">Xml document in which to save settings.</param>
		/// <param name="SettingsElement">Xml element within really put the settings.</param>
		/// <returns>True if saved ok false otherwise.</returns>
		public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
		{
			// Template data is the full set of settings written by Save.
			return Save(doc, ref SettingsElement);
		}

		public override T GetDefaultProperties<T>()
		{
			// Always builds PressureDepthSensorProperties, so the as cast returns null for an
			// incompatible T. CurrentSettings must exist to supply the DeviceUID.
			return PropertyFactory.CreateDefaultProperties<PressureDepthSensorProperties>(CurrentSettings.DeviceUID) as T;
		}

		/// <summary>
		/// Called when properties for this device are provided from external interface.
		/// </summary>
		/// <param name="deviceProperties">Properties for this device.</param>
		public override void SetProperties(DeviceProperties deviceProperties)
		{
			if (deviceProperties != null)
			{
				// Anything other than PressureDepthSensorProperties is ignored. Only fields
				// flagged as modified on the incoming object are copied, and only into
				// DesiredSettings; CurrentSettings changes on Apply.
				PressureDepthSensorProperties newProp = deviceProperties as PressureDepthSensorProperties;
				if (newProp != null)
				{
					if (newProp.ArePropertiesModified(PressureDepthSensorPropertyModified.ManualError))
					{
						DesiredSettings.UsingManualError = newProp.UsingManualError;
					}
					if (newProp.ArePropertiesModified(PressureDepthSensorPropertyModified.ManualErrorValue))
					{
						DesiredSettings.ManualErrorValue = newProp.ManualErrorValue;
					}
					if (newProp.ArePropertiesModified(PressureDepthSensorPropertyModified.PressureUnit))
					{
						DesiredSettings.PressureDepthUnit = newProp.PressureDepthUnit;
					}
					if (newProp.ArePropertiesModified(PressureDepthSensorPropertyModified.ApplyAtmosphericPressure))
					{
						DesiredSettings.ApplyAtmosphericPressure = newProp.ApplyAtmosphericPressure;
					}
				}
			}
		}

		/// <summary>
		/// This method is called to move the desired settings to the current settings.
		/// </summary>
		public override bool Apply()
		{
			if (DesiredSettings != null && CurrentSettings != null)
			{
				// Copies each field whose modified flag is set on DesiredSettings; unflagged
				// fields keep their current values.
				if (DesiredSettings.ArePropertiesModified(PressureDepthSensorPropertyModified.ManualError))
				{
					CurrentSettings.UsingManualError = DesiredSettings.UsingManualError;
				}
				if (DesiredSettings.ArePropertiesModified(PressureDepthSensorPropertyModified.ManualErrorValue))
				{
					CurrentSettings.ManualErrorValue = DesiredSettings.ManualErrorValue;
				}
				if (DesiredSettings.ArePropertiesModified(PressureDepthSensorPropertyModified.PressureUnit))
				{
					CurrentSettings.PressureDepthUnit = DesiredSettings.PressureDepthUnit;
				}
				if (DesiredSettings.ArePropertiesModified(PressureDepthSensorPropertyModified.ApplyAtmosphericPressure))
				{
					CurrentSettings.ApplyAtmosphericPressure = DesiredSettings.ApplyAtmosphericPressure;
				}
			}
			// Returns false whether or not anything was copied.
			return false;
		}

		/// <summary>
		/// Accepts $SONDEP or $PSONDEP in any case. The pattern is unanchored, and the depth and
		/// error groups may each be empty. For example, '$SONDEP,12.5,0.3,M' gives Depth 12.5,
		/// DepthError 0.3 and Units M.
		/// </summary>
		public static Regex SONDEP_Regex = new Regex(@"\$P?SONDEP,(?<Depth>[-+]?[0-9]*\.?[0-9]*),(?<DepthError>[-+]?[0-9]*\.?[0-9]*),(?<Units>[M|F])",
													RegexOptions.IgnoreCase
													| RegexOptions.Compiled
													| RegexOptions.Singleline
													| RegexOptions.IgnorePatternWhitespace
													| RegexOptions.CultureInvariant);
		/// <summary>
		/// Because $* allows zero or more dollars, any packet containing DPT followed by a comma
		/// matches, and the commas after the depth are optional. For example,
		/// '$SDDPT,45.2,0.5,100.0' gives Depth 45.2.
		/// </summary>
		public static Regex SDDPT_Regex = new Regex(@"\$*DPT,(?<Depth>[-+]?[0-9]*\.?[0-9]*),?(?<DepthOffset>[-+]?[0-9]*\.?[0-9]*),?(?<MaxDepth>[-+]?[0-9]*\.?[0-9]*)",
													RegexOptions.IgnoreCase
													| RegexOptions.Compiled
													| RegexOptions.Singleline
													| RegexOptions.IgnorePatternWhitespace
													| RegexOptions.CultureInvariant);
		/// <summary>
		/// For example, '$DBS,123.4,M' gives Depth 123.4 and Units M.
		/// </summary>
		public static Regex DBS_Regex = new Regex(@"\$DBS,(?<Depth>[-+]?[0-9]*?[0-9]*?[0-9]*?[0-9]*\.?[0-9]*),(?<Units>[M|F])",
													RegexOptions.IgnoreCase
													| RegexOptions.Compiled
													| RegexOptions.Singleline
													| RegexOptions.IgnorePatternWhitespace
													| RegexOptions.CultureInvariant);
		/// <summary>
		/// The fields are fixed-width: heading is three digits and one decimal, depth five digits
		/// and two decimals, such as 00123.45. This pattern lacks IgnorePatternWhitespace, so the
		/// space after the temperature comma must appear in the message.
		/// </summary>
		public static Regex PSSIROV_Regex = new Regex(@"\$PSSIROV,(?<RovHeading>[-+]?\d{3}\.\d)," +
										@"(?<RovPitch>[-+]?\d*\.\d{2}),(?<RovRoll>[-+]?\d*\.\d{2})," +
										@"(?<RovAltitude>[-+]?\d{3}\.\d*),(?<RovDepth>[-+]?\d{5}\.\d{2})," +
										@"(?<Temperature>[-+]?\d{4}), (?<TelemState>[0-1]),(?<Comment>.)",
													RegexOptions.IgnoreCase
													| RegexOptions.Compiled
													| RegexOptions.Singleline
													| RegexOptions.CultureInvariant);
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
		{
			bDecodedOk = false;
			// Replies are keyed by packet timestamp; see the duplicate check at the end of the
			// loop.
			SortedList<InstrumentTime, string> DecodedReplies = new SortedList<InstrumentTime, string>();
			//identify each packet separated by <CR><LF>.
			List<DataPacket> dataPacketList = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 0x0D, 0x0A });

			// True if properties have changed
			bool PropertiesUpdated = false;
			// List of new observations.
			List<IDataItem> listObs = new List<IDataItem>();

			//extract depth for every packet.
            for (int i = 0; i < dataPacketList.Count; i++)
			{
				DataPacket dataPacket = dataPacketList[i];
				Byte[] bytes = dataPacket.GetBytes();
				// Bytes are decoded with the system default code page.
				string sPacket = System.Text.Encoding.Default.GetString(bytes);

				double dDepth = 0.0;
				// Used only by SONDEP packets with an empty error field. For example,
				// '$SONDEP,12.5,,M' broadcasts depth 12.5 with SD 2.0.
				double dDepthError = 2.0; // Default depth error for devices not supporying error reporting.

				//Pattern@1: "$SONDEP,XXXXXXXX.XXXX,X.X,X*checksum"
				if (SONDEP_Regex.IsMatch(sPacket))
				{
					// The format tests are separate ifs, not else-ifs, so a packet matching
					// several formats is handled by each. An empty depth, as in '$SONDEP,,,M',
					// fails to parse and only refreshes the ping time.
					Match match = SONDEP_Regex.Match(sPacket);
					if (double.TryParse(match.Groups["Depth"].Value, out dDepth))
					{
						if (!string.IsNullOrEmpty(match.Groups["DepthError"].Value))
						{
							// If an error field is present but not a number, such as '.', no
							// broadcast is made. The packet is still marked decoded and the
							// settings below are still updated.
							if (double.TryParse(match.Groups["DepthError"].Value, out dDepthError))
							{
								BroadcastDepth(dataPacket.Timestamp, dDepth, dDepthError);
							}
						}
						else
						{
							BroadcastDepth(dataPacket.Timestamp, dDepth, dDepthError);
						}
						bDecodedOk = true;
						// SONDEP carries its own error, so the unit is forced to Meter and
						// UsingManualError is cleared. LastUpdateTime is stamped only when that
						// flag actually flips.
						if (CurrentSettings.PressureDepthUnit != PressureUnit.Depth)
						{
							CurrentSettings.PressureDepthUnit = PressureUnit.Depth;
							PropertiesUpdated = true;
						}
						if (CurrentSettings.UsingManualError)
                        {
							CurrentSettings.UsingManualError = false;
							PropertiesUpdated = true;
							// Record last update time.
							CurrentSettings.LastUpdateTime = TimeProvider.GetApproximateCommonTime();
						}
					}
					else
					{
						// First Ping Received
						m_LastUpdateTime = PCInstrumentTime.Now;
						m_LastPingTime = m_LastUpdateTime;
					}
				}

				//Pattern@3: "$DBS,XXXXXXXXX.XXX,M".
				if (DBS_Regex.IsMatch(sPacket))
				{
					// DBS has no error field, so ManualErrorValue is sent as the SD; the settings
					// are then updated as for SONDEP.
					if (double.TryParse(DBS_Regex.Match(sPacket).Groups["Depth"].Value, out dDepth))
					{
						BroadcastDepth(dataPacket.Timestamp, dDepth, CurrentSettings.ManualErrorValue);

						bDecodedOk = true;

						if (CurrentSettings.PressureDepthUnit != PressureUnit.Depth)
						{
							CurrentSettings.PressureDepthUnit = PressureUnit.Depth;
							PropertiesUpdated = true;
						}

						if (CurrentSettings.UsingManualError)
						{
							CurrentSettings.UsingManualError = false;
							PropertiesUpdated = true;
							// Record last update time.
							CurrentSettings.LastUpdateTime = TimeProvider.GetApproximateCommonTime();
						}
					}
					else
					{
						// First Ping Received
						m_LastUpdateTime = PCInstrumentTime.Now;
						m_LastPingTime = m_LastUpdateTime;
					}

				}

				//Patterh@4: "$*DPT,XXX.X,X.X,XXX.X".
				if (SDDPT_Regex.IsMatch(sPacket))
				{
					// DPT packets switch the device to manual error, the opposite of SONDEP and
					// DBS. LastUpdateTime is stamped only when that flag flips.
					if (double.TryParse(SDDPT_Regex.Match(sPacket).Groups["Depth"].Value, out dDepth))
					{
						// Ensure the unit displayed next to cell depth is in metres.
						BroadcastDepth(dataPacket.Timestamp, dDepth, CurrentSettings.ManualErrorValue);

						bDecodedOk = true;
						// If we are here we automatically know DSR is off and device is using manual error.
						if (CurrentSettings.PressureDepthUnit != PressureUnit.Depth)
						{
							CurrentSettings.PressureDepthUnit = PressureUnit.Depth;
							PropertiesUpdated = true;
						}
						if (!CurrentSettings.UsingManualError)
						{
							CurrentSettings.UsingManualError = true;
							PropertiesUpdated = true;
							CurrentSettings.LastUpdateTime = TimeProvider.GetApproximateCommonTime();
						}

					}
					else
					{
						// First Ping Received
						m_LastUpdateTime = PCInstrumentTime.Now;
						m_LastPingTime = m_LastUpdateTime;
					}

				}

				//Patterh@5: "$PSSIROV"
				if (PSSIROV_Regex.IsMatch(sPacket))
				{
					// Depth comes from the RovDepth group, so 00123.45 parses to 123.45. The
					// settings then switch to Meter and manual error as for DPT.
					if (double.TryParse(PSSIROV_Regex.Match(sPacket).Groups["RovDepth"].Value, out dDepth))
					{
						// Ensure the unit displayed next to cell depth is in metres.
						BroadcastDepth(dataPacket.Timestamp, dDepth, CurrentSettings.ManualErrorValue);


						bDecodedOk = true;
						// If we are here we automatically know DSR is off and device is using manual error.
						if (CurrentSettings.PressureDepthUnit != PressureUnit.Depth)
						{
							CurrentSettings.PressureDepthUnit = PressureUnit.Depth;
							PropertiesUpdated = true;
						}
						if (!CurrentSettings.UsingManualError)
						{
							CurrentSettings.UsingManualError = true;
							PropertiesUpdated = true;
							CurrentSettings.LastUpdateTime = TimeProvider.GetApproximateCommonTime();
						}
					}
					else
					{
						// First Ping Received
						m_LastUpdateTime = PCInstrumentTime.Now;
						m_LastPingTime = m_LastUpdateTime;
					}
				}
                //Pattern@2: "*.XXXXXXX\r\n"
                if(DigiQuartzPressureSensor.DigiQuartzPressureParser.IsMatch(sPacket))
                {
                    // The parser and its SensorReading group belong to DigiQuartzPressureSensor.
                    // Unlike the branches above, an unparseable reading here does not refresh the
                    // ping time.
                    if(double.TryParse(DigiQuartzPressureSensor.DigiQuartzPressureParser.Match(sPacket).Groups["SensorReading"].Value,out dDepth))
                    {
						// Ensure the unit displayed next to cell depth is in metres.
						BroadcastDepth(dataPacket.Timestamp, dDepth, CurrentSettings.ManualErrorValue);


						bDecodedOk = true;
						// If we are here we automatically know DSR is off and device is using manual error.
						if (CurrentSettings.PressureDepthUnit != PressureUnit.Depth)
						{
							CurrentSettings.PressureDepthUnit = PressureUnit.Depth;
							PropertiesUpdated = true;
						}
						if (!CurrentSettings.UsingManualError)
						{
							CurrentSettings.UsingManualError = true;
							PropertiesUpdated = true;
							CurrentSettings.LastUpdateTime = TimeProvider.GetApproximateCommonTime();
						}
                    }
                }
				// Every packet is recorded, matched or not. When two packets share a timestamp
				// only the first is kept, since SortedList.Add would throw on a duplicate key.
				if (!DecodedReplies.ContainsKey(dataPacket.Timestamp))
				{
					DecodedReplies.Add(dataPacket.Timestamp, sPacket);
				}
			}

			// Add new observations.
			if (listObs.Count > 0)
			{
				AddDeviceObservation(listObs);
			}

			// Several changes in one batch produce a single property update, carrying a copy of
			// the properties as they stand after the whole batch.
			if (PropertiesUpdated)
			{
				DevicePropertyUpdateEventArgs updatedArgs = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy());
				BroadcastDevicePropertyUpdate(updatedArgs);
			}
			return DecodedReplies;
		}

		/// <summary>
		/// This method sets the Pressure unit and does not change the other properties of the device.
		/// </summary>
		/// <param name="selectedPressureUnit"></param>
		public void SetPressureDepthUnit(PressureUnit selectedPressureUnit)
		{
			// Sets both copies directly, bypassing SetProperties and Apply, and broadcasts no
			// property update.
			DesiredSettings.PressureDepthUnit = selectedPressureUnit;
			CurrentSettings.PressureDepthUnit = selectedPressureUnit;
		}
	}
}
