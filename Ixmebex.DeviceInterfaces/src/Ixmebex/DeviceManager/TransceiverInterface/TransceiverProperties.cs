/*
 * Holds one transceiver's configuration and reported identity, and records which settings changed
 * through the base class's SetModifiedProperties, which most setters call. A static constructor
 * builds two lists of wideband reply channels once per process for implied-responder choices.
 * Instances are made empty, from a device reply, or by duplication. Clone uses the member-wise
 * copy constructor, which shares several collections with its source, while Copy builds an
 * independent object graph through a binary serialization round trip. Load reads XML attributes
 * plus a nested ModemProperties element, and Save writes them back. The explicit IModemProperties
 * members forward to the held ModemProperties instance.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

namespace Ixmebex.DeviceManager.TransceiverInterface
{
	/// <summary>
	/// Transceiver device specific properties
	/// </summary>
	[Serializable]
	public class TransceiverProperties : DeviceProperties, IModemProperties, ITransceiverProperties
	{
		/// <summary>
		/// 5G Modems can't do implied responder on the HF/LF comms channel, so don't allow the
		/// user to have that option.
		/// </summary>
		public static readonly object[] ImpliedResponderChannelListWB1;
		/// <summary>
		/// Both arrays are filled once by the static constructor and the references cannot be
		/// reassigned afterwards. Entries are IChannel objects stored as object.
		/// </summary>
		public static readonly object[] ImpliedResponderChannelListWB2;

		/// <summary>
		/// Runs once, before the class is first used. It asks FrequencyChart for MF-band
		/// WidebandIndividualReplyChannel entries and sorts them by channel ID into the two static
		/// arrays.
		/// </summary>
		static TransceiverProperties()
		{
			List<IChannel> channelList = new List<IChannel>();
			channelList.AddRange(FrequencyChart.GetChannelsOfType(new Type[] { typeof(WidebandIndividualReplyChannel) }, Frequency_Band.MF));
			List<object> accessibleResponderChannelsWB1 = new List<object>();
			List<object> accessibleResponderChannelsWB2 = new List<object>();
			for (int i = 0; i < channelList.Count; i++)
			{
				// IDs 1600 through 1614 never pass this test, so neither list gets them. Of the
				// rest, an ID of 1514 or less goes to WB1, and a higher ID goes to WB2 unless it
				// lies in 3201 through 4914. For example, 1700 lands in WB2 and 4000 in neither.
				// 1500 lands in WB1 when its ChannelType is WidebandIndividualReplyChannel.
				if (channelList[i].ChannelType == typeof(WidebandIndividualReplyChannel) && channelList[i].ChannelID < 1600 || channelList[i].ChannelID > 1614) //exclude 1600 - 1614
				{
					if (channelList[i].ChannelID <= 1514)
					{
						accessibleResponderChannelsWB1.Add(channelList[i]);
					}
					else if (channelList[i].ChannelID < 3201 || channelList[i].ChannelID > 4914)
					{
						accessibleResponderChannelsWB2.Add(channelList[i]);
					}
				}
			}
			// ToArray snapshots the working lists, so the static sets are fixed in size from here
			// on.
			ImpliedResponderChannelListWB1 = accessibleResponderChannelsWB1.ToArray();
			ImpliedResponderChannelListWB2 = accessibleResponderChannelsWB2.ToArray();
		}

		/// <summary>
		/// String representing the transceiver's UID
		/// </summary>
		private string m_sTransceiverUID = string.Empty;

		/// <summary>
		/// Average sound speed used for ranging
		/// </summary>
		private double m_dAverageSoundSpeed = 1490.0;

		/// <summary>
		/// Surface sound speed used for ranging
		/// Used for Ultra and LBL ranging
		/// </summary>
		private double m_dSurfaceSoundSpeed = 1490.0;

		/// <summary>
		/// The maximum operating range in meters
		/// </summary>
		private double m_dOperatingRange;

		/// <summary>
		/// Minimum allowed setting for the telemetry gain when using transceiver in auto mode.
		/// </summary>
		private int m_nAutoTelemetryGain = 40;

		/// <summary>
		/// Ranging power when this transceiver is set to be an implied responder
		/// </summary>
		private Range_Power m_eImpliedResponderRangingPower = Range_Power.High;

		/// <summary>
		/// Gain when this transceiver is set to be an implied responder
		/// </summary>
		private int m_nImpliedResponderGain = -1;

		/// <summary>
		/// Set only through MaximumRange. The copy constructor copies it, but Load and Save neither
		/// read nor write it.
		/// </summary>
		private uint m_nMaximumRange;

		/// <summary>
		/// Exposed as Is6GTransceiver. Load and Save leave it untouched.
		/// </summary>
		private bool m_bIs6GDevice;

		private bool m_bIsAHRSDevice;

		/// <summary>
		/// Flag to indicate whether this transceiver was authenticated during device comms
		/// </summary>
		private bool m_bNeedAuthentication;

		/// <summary>
		/// Flag to indicate whether this transceiver device supports Implied Responder mode
		/// </summary>
		private bool m_bImpliedResponderMode;

		/// <summary>
		/// Frequency band that the implied responder channel will appear on when in "mixed" frequency mode.
		/// This class (IChannel interface) knows what frequency band the channel is on.
		/// </summary>
		private IChannel m_ImpliedResponderChannel;

		/// <summary>
		/// Delay that the implied responder should give before replying. This can be set to include the delay
		/// seen in Gateway comms to the Modem Over FSK units.
		/// </summary>
		private double m_dImpliedResponderLatency;

		/// <summary>
		/// Transceiver address, up to 1024
		/// </summary>
		private int m_nAddress;

		/// <summary>
		/// Serial number of the device reported by the device
		/// </summary>
		private string m_sSerialNumber;

		/// <summary>
		/// Starts as "Unknown", but Load replaces it with an empty string when the FirmwareVersion
		/// attribute is absent.
		/// </summary>
		private string m_sFirmwareVersion = "Unknown";
		private string m_sProtocolVersion = string.Empty;

		/// <summary>
		/// Like the firmware version, this starts as "Unknown" but becomes empty after a Load that
		/// finds no BootloaderVersion attribute.
		/// </summary>
		private string m_sBootloaderVersion = "Unknown";

		/// <summary>
		/// The device type as reported by the device
		/// </summary>
		private string m_sDeviceType;

		/// <summary>
		/// Frequency band for the transceiver
		/// </summary>
		private Frequency_Band m_eTransceiverBand;

		/// <summary>
		/// Zero until set, but Load uses 0.111 when the HeadSize attribute is missing, so a loaded
		/// instance and a new one can differ.
		/// </summary>
		private double m_dHeadSize;

		private double m_dQBSumLimit;

		private double m_dMaxClose;

		/// <summary>
		/// The LBL state in use, exposed as UseLBLMode and never persisted. Only the user request
		/// below is saved, as the LBLMode attribute.
		/// </summary>
		private bool m_bUsingLBLMode;

		/// <summary>
		/// Saved and loaded as LBLMode, and also written by SaveDeviceTemplateData. Its setter
		/// raises a modification flag, unlike UseLBLMode.
		/// </summary>
		private bool m_bUserRequestsLBLMode;

		private bool m_bInitialised;

		/// <summary>
		/// The actual and requested modes are kept apart. Each setter raises its own modification
		/// flag, and neither mode is written to XML.
		/// </summary>
		private OperatingMode m_eOperatingMode;

		private OperatingMode m_eRequestedOperationalMode;

		/// <summary>
		/// Internal, so code in this assembly can write it directly and bypass the modification
		/// flag that the TxRxMode setter raises.
		/// </summary>
		internal TxRxMode m_TxRxMode;

		/// <summary>
		/// Exposed as CanDoImpliedResponder and kept separate from m_bImpliedResponderMode, which
		/// holds whether the mode is switched on.
		/// </summary>
		private bool m_bCanBeImpliedResonder;

		/// <summary>
		/// Backs BlockingPeriod, whose setter raises a flag only when the value actually changes.
		/// </summary>
		private double m_dBlockingPeriod;

		/// <summary>
		/// Backs TelemetryWaitOverride. Its setter raises a flag on every assignment, including the
		/// one made by the copy constructor.
		/// </summary>
		private bool m_telemetryWaitOverride;

		/// <summary>
		/// The telemetry gain (otherwise known as auto ranging attenuation)
		/// </summary>
		private int m_eTelemetryGain = -1;
		/// <summary>
		/// Dictionary of TelemetryGain to TelemtryPower mappings
		/// </summary>
		protected Dictionary<int, Telemetry_Power> m_TelemetryPowerLevels = new Dictionary<int, Telemetry_Power>();
		/// <summary>
		/// Dictionary of Ranging Gain to Transmit Power Mappings
		/// </summary>
		protected Dictionary<int, Transmit_Power> m_RangingPowerLevels = new Dictionary<int, Transmit_Power>();
		/// <summary>
		/// Dictionary of Ranging Gain to Nav Power Mappings
		/// </summary>
		protected Dictionary<int, Range_Power> m_NavRangingPowerLevels = new Dictionary<int, Range_Power>();
		/// <summary>
		/// The telemetry power (the transmit power of the transceiver when transmitting telemetry)
		/// </summary>
		private Telemetry_Power m_eTelemetryPower = Telemetry_Power.Unknown;

		/// <summary>
		/// The transmit wait delay
		/// </summary>
		private double m_dTransmitWait;

		/// <summary>
		/// The telemetry wait
		/// </summary>
		private Telemetry_Wait m_eTelemetryWait = Telemetry_Wait.Unknown;

		/// <summary>
		/// The transceiver's detection level.
		/// Determines how clean the acoustic data must be before it is accepted by the transceiver.
		/// </summary>
		private double m_dDetectionLevel = 48.0;

		/// <summary>
		/// Authetication result for this transceiver
		/// </summary>
		private bool m_bAuthenticated;

		/// <summary>
		/// Transceiver key (required for GxMA35R series transceivers)
		/// </summary>
		private string m_TransceiverKey = string.Empty;

		/// <summary>
		/// TX Telemetry constructed from the transceiver properties
		/// </summary>
		private Transmit_Telemetry m_eTransmitTelemetry = Transmit_Telemetry.Unknown;

		/// <summary>
		/// RX Telemetry constructed from the transceiver properties
		/// </summary>
		private Receive_Telemetry m_eReceiveTelemetry = Receive_Telemetry.Unknown;

		/// <summary>
		/// Instance of Modem Properties class representing current modem settings of the SeaTag Gateway.
		/// </summary>
		protected ModemProperties m_ModemProperties = new ModemProperties();
		/// <summary>
		/// Transceiver Type
		/// </summary>
		private string m_sTransceiverType = string.Empty;

		/// <summary>
		/// Leaving this as the name of a baud rate (for now) because modifying this
		/// value changes the baud rate to fit.
		/// Modification of this value must be executed through the command StandardCommands.SetTransceiverBaudRate()
		/// and handled there.
		/// </summary>
		private int m_nFixedTransmitDelay_ms = 50;

		/// <summary>
		/// Persisted as the TransceiverBaudRate attribute, with 38400 used when it is absent.
		/// CurrentTransceiverBaudRate is a separate value and is not persisted.
		/// </summary>
		private int m_nDataRate = 38400;

		/// <summary>
		/// Backs UseInternalMultifixMode and is persisted as InternalMultifix. When Load finds no
		/// attribute, the current value stays.
		/// </summary>
		private bool m_bUsepublicMultiFixMode = true;

		/// <summary>
		/// The default of 5 matters to IsMRT, which needs exactly five elements. Load and Save do
		/// not touch this field.
		/// </summary>
		private int m_nNumberOfElements = 5;

		/// <summary>
		/// List of sensors and the status of these sensors on this device
		/// </summary>
		private List<SensorData> m_SensorsList = new List<SensorData>();

		/// <summary>
		/// List of functionality for this device
		/// </summary>
		private List<Functionality> m_FunctionalityList = new List<Functionality>();

		/// <summary>
		/// Holds the time when the transceiver was last checked for augmented replies
		/// </summary>
		private InstrumentTime m_LastAugmentedReplyTime = InstrumentTime.MinValue;

		/// <summary>
		/// Stays at int.MinValue until CurrentTransceiverBaudRate is assigned, and is never
		/// persisted.
		/// </summary>
		private int m_nCurrentTransceiverBaudrate = int.MinValue;

		private bool m_bSupportAllTelemetrySchemes = true;

		/// <summary>
		/// Backs ArrayType and is persisted as the ArrayType attribute. Load falls back to Unknown
		/// when the attribute is absent.
		/// </summary>
		private TransducerType m_sArrayType = TransducerType.Unknown;

		/// <summary>
		/// Stays at int.MinValue until MaxGainRefNoise is assigned.
		/// </summary>
		private int m_nMaxGainRefNoise = int.MinValue;

		/// <summary>
		/// Is MRT
		/// </summary>
		/// <returns></returns>
		public bool IsMRT()
		{
			// True only for a volumetric array with exactly five elements. Because the element
			// count starts at 5, a volumetric array whose count was never set also qualifies.
			return ArrayType == TransducerType.Volumetric && NumberofElements == 5;
		}

        /// <summary>
        /// The copy constructor does not assign this auto-property and Load and Save ignore it, so
        /// Clone gives 0 here. Copy carries it over, because serialization includes backing fields.
        /// </summary>
        public double MagneticHeadingOffset
		{
			get;set;
		}

		/// <summary>
		/// Treated like MagneticHeadingOffset: Clone yields false, while Copy keeps the source
		/// value.
		/// </summary>
		public bool ExtraTimeRequiredForPulsePosition
		{
			get;set;
		}

		/// <summary>
		/// Backs SmsGlobalPayload and is persisted under the attribute of the same name, empty when
		/// absent.
		/// </summary>
		private string m_sSmsGlobalPayload = string.Empty;

		public TransceiverProperties(TransceiverProperties transceiverProperties)
			: base(transceiverProperties)
		{
			// When the source is null, only the base constructor receives it and every field keeps
			// its initializer. m_ImpliedResponderChannel stays null, because the parameterless
			// constructor does not run.
			if (transceiverProperties != null)
			{
				m_dOperatingRange = transceiverProperties.m_dOperatingRange;
				m_nAutoTelemetryGain = transceiverProperties.m_nAutoTelemetryGain;
				m_dSurfaceSoundSpeed = transceiverProperties.m_dSurfaceSoundSpeed;
				m_dAverageSoundSpeed = transceiverProperties.m_dAverageSoundSpeed;
				m_bIs6GDevice = transceiverProperties.m_bIs6GDevice;
				m_bIsAHRSDevice = transceiverProperties.m_bIsAHRSDevice;
				m_bNeedAuthentication = transceiverProperties.m_bNeedAuthentication;
				m_bImpliedResponderMode = transceiverProperties.m_bImpliedResponderMode;
				m_ImpliedResponderChannel = transceiverProperties.m_ImpliedResponderChannel;
				m_eImpliedResponderRangingPower = transceiverProperties.m_eImpliedResponderRangingPower;
				m_nImpliedResponderGain = transceiverProperties.m_nImpliedResponderGain;
				m_dImpliedResponderLatency = transceiverProperties.m_dImpliedResponderLatency;
				m_nAddress = transceiverProperties.m_nAddress;
				m_sSerialNumber = transceiverProperties.m_sSerialNumber;
				m_sFirmwareVersion = transceiverProperties.m_sFirmwareVersion;
				m_sBootloaderVersion = transceiverProperties.m_sBootloaderVersion;
				m_sDeviceType = transceiverProperties.m_sDeviceType;
				m_nFixedTransmitDelay_ms = transceiverProperties.m_nFixedTransmitDelay_ms;
				m_nDataRate = transceiverProperties.m_nDataRate;
				m_dHeadSize = transceiverProperties.m_dHeadSize;
				m_sArrayType = transceiverProperties.m_sArrayType;
				m_dQBSumLimit = transceiverProperties.m_dQBSumLimit;
				m_dMaxClose = transceiverProperties.m_dMaxClose;
				m_bAuthenticated = transceiverProperties.m_bAuthenticated;
				m_bUsepublicMultiFixMode = transceiverProperties.m_bUsepublicMultiFixMode;
				m_bUsingLBLMode = transceiverProperties.m_bUsingLBLMode;
				m_bUserRequestsLBLMode = transceiverProperties.m_bUserRequestsLBLMode;
				m_bInitialised = transceiverProperties.m_bInitialised;
				m_nNumberOfElements = transceiverProperties.m_nNumberOfElements;
				m_bSupportAllTelemetrySchemes = transceiverProperties.m_bSupportAllTelemetrySchemes;
				m_dDetectionLevel = transceiverProperties.m_dDetectionLevel;
				m_bCanBeImpliedResonder = transceiverProperties.m_bCanBeImpliedResonder;
				// Assigned through the property, so the new instance already carries the
				// TelemetryWaitOverride modification flag.
				TelemetryWaitOverride = transceiverProperties.TelemetryWaitOverride;

				m_TxRxMode = transceiverProperties.m_TxRxMode;
				m_eTransceiverBand = transceiverProperties.m_eTransceiverBand;
				m_sProtocolVersion = transceiverProperties.m_sProtocolVersion;
				m_eTelemetryGain = transceiverProperties.m_eTelemetryGain;
				m_eTelemetryPower = transceiverProperties.m_eTelemetryPower;
				m_eTelemetryWait = transceiverProperties.m_eTelemetryWait;
				m_eTransmitTelemetry = transceiverProperties.m_eTransmitTelemetry;
				m_eReceiveTelemetry = transceiverProperties.m_eReceiveTelemetry;
				m_sTransceiverType = transceiverProperties.m_sTransceiverType;
				m_TransceiverKey = transceiverProperties.m_TransceiverKey;
				TransmitWait = transceiverProperties.TransmitWait;
				// A fresh list is built so the copy owns its own sensor list, and each entry is
				// duplicated with SensorData.Clone.
				m_SensorsList = new List<SensorData>();

				for (int i = 0; i < transceiverProperties.m_SensorsList.Count; i++)
				{
					m_SensorsList.Add(transceiverProperties.m_SensorsList[i].Clone());
				}

				// The copy shares this list with its source. The Functionality setter clears and
				// refills it in place, so calling the setter on either instance changes both.
				m_FunctionalityList = transceiverProperties.m_FunctionalityList;
				m_eOperatingMode = transceiverProperties.m_eOperatingMode;
				m_eRequestedOperationalMode = transceiverProperties.m_eRequestedOperationalMode;
				m_LastAugmentedReplyTime = transceiverProperties.m_LastAugmentedReplyTime;
				m_nMaximumRange = transceiverProperties.m_nMaximumRange;
				m_nCurrentTransceiverBaudrate = transceiverProperties.m_nCurrentTransceiverBaudrate;
				m_nMaxGainRefNoise = transceiverProperties.m_nMaxGainRefNoise;
				m_sTransceiverUID = transceiverProperties.m_sTransceiverUID;
				// The three power dictionaries are copied, and m_ModemProperties is assigned rather
				// than cloned.
				m_TelemetryPowerLevels = new Dictionary<int, Telemetry_Power>(transceiverProperties.m_TelemetryPowerLevels);
				m_RangingPowerLevels = new Dictionary<int, Transmit_Power>(transceiverProperties.m_RangingPowerLevels);
				m_NavRangingPowerLevels = new Dictionary<int, Range_Power>(transceiverProperties.m_NavRangingPowerLevels);
				m_ModemProperties = transceiverProperties.m_ModemProperties;
				m_dBlockingPeriod = transceiverProperties.m_dBlockingPeriod;
				// Fields not assigned in this block, such as m_extendedDoppler,
				// DiagnosticsMissing, MagneticHeadingOffset and ExtraTimeRequiredForPulsePosition,
				// keep their initial values in the copy.
				m_sSmsGlobalPayload = transceiverProperties.m_sSmsGlobalPayload;
			}
		}

		public static TransceiverProperties Copy(TransceiverProperties tp)
		{
			// Deep copy through a BinaryFormatter round trip in memory. Unlike Clone, it shares no
			// collection with the source and also carries fields the copy constructor skips. Every
			// object reachable from tp must be serializable. Any exception is passed to
			// WindowsEvent.Log and the method returns null.
			MemoryStream ms = new MemoryStream();
			BinaryFormatter bf = new BinaryFormatter();
			TransceiverProperties obj = null;
			try
			{
				if (ms != null && bf != null)
				{
					bf.Serialize(ms, tp);
					// Rewinds the stream so Deserialize starts at the first byte just written.
					ms.Position = 0;
					obj = bf.Deserialize(ms) as TransceiverProperties;
					ms.Close();
				}
			}
			catch (System.Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex.ToString());
			}
			return obj;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public TransceiverProperties()
		{
			// Sets a default implied-responder channel, LFM channel 0 with an unknown band. Load
			// replaces it only when the ImpliedResponderChannelEnum attribute is present and not
			// empty.
			m_ImpliedResponderChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.emLFMChannel0, Frequency_Band.Unknown);
		}

		/// <summary>
		/// Load the transceiver parameters from the supplied xml element
		/// </summary>
		/// <param name="xmlSettings">Xml element containing transceiver parameters</param>
		/// <returns>True if the load was successful</returns>
		public override bool Load(XmlElement xmlSettings)
		{
            // Returns false for a null element, or when an exception is thrown before all
            // attributes are read. In that case the fields read before the exception keep their
            // new values. Otherwise the result is that of the last ModemProperties child element,
            // or true if there is none. Fields are written directly, so Load raises no
            // modification flags.
            bool isLoadsuccess = false;

			if (xmlSettings == null)
			{
				return false;
			}

			try
			{
				// A missing attribute falls back to the default given in the call, which can
				// differ from the field initializer. For example, Address and TelemetryGain become
				// int.MinValue, TelemetryWait becomes SixSeconds and TelemetryPower becomes High.
				m_nAddress = XMLHelper.LoadAttribute(xmlSettings, "Address", int.MinValue);
				m_sSerialNumber = XMLHelper.LoadAttribute(xmlSettings, "SerialNumber", string.Empty);
				m_sFirmwareVersion = XMLHelper.LoadAttribute(xmlSettings, "FirmwareVersion", string.Empty);
				m_eTelemetryGain = XMLHelper.LoadAttribute(xmlSettings, "TelemetryGain", int.MinValue);
				m_eTelemetryWait = XMLHelper.LoadEnumAttribute<Telemetry_Wait>(xmlSettings, "TelemetryWait", Telemetry_Wait.SixSeconds);
				m_eTelemetryPower = XMLHelper.LoadEnumAttribute<Telemetry_Power>(xmlSettings, "TelemetryPower", Telemetry_Power.High);
				m_eReceiveTelemetry = XMLHelper.LoadEnumAttribute<Receive_Telemetry>(xmlSettings, "ReceiveTelemetry", Receive_Telemetry.Unknown);
				m_eTransmitTelemetry = XMLHelper.LoadEnumAttribute<Transmit_Telemetry>(xmlSettings, "TransmitTelemetry", Transmit_Telemetry.Unknown);
				m_sBootloaderVersion = XMLHelper.LoadAttribute(xmlSettings, "BootloaderVersion", string.Empty);
				m_sProtocolVersion = XMLHelper.LoadAttribute(xmlSettings, "ProtocolVersion", string.Empty);
				m_eImpliedResponderRangingPower = XMLHelper.LoadEnumAttribute<Range_Power>(xmlSettings, "ImpliedResponderRangingPower", Range_Power.High);
				m_nImpliedResponderGain = XMLHelper.LoadAttribute(xmlSettings, "ImpliedResponderGain", -1);
				m_dImpliedResponderLatency = XMLHelper.LoadAttribute(xmlSettings, "ImpliedResponderLatency", 0.0);
				// Passing the property as the default keeps the current multifix setting when the
				// attribute is absent.
				m_bUsepublicMultiFixMode = XMLHelper.LoadAttribute(xmlSettings, "InternalMultifix", UseInternalMultifixMode);
				m_bUserRequestsLBLMode = XMLHelper.LoadAttribute(xmlSettings, "LBLMode", false);
				m_dHeadSize = XMLHelper.LoadAttribute(xmlSettings, "HeadSize", 0.111);
				m_sArrayType = XMLHelper.LoadEnumAttribute(xmlSettings, "ArrayType", TransducerType.Unknown);
				m_TxRxMode = XMLHelper.LoadEnumAttribute(xmlSettings, "TxRxMode", TxRxMode.TxRx);

				m_sSmsGlobalPayload = XMLHelper.LoadAttribute(xmlSettings, "SmsGlobalPayload", string.Empty);

				// Each later check overwrites the earlier one, so MF support wins. A product
				// supporting HF and MF defaults to MF, one with only HF gets HF, and one with HF
				// and LMF but not MF gets LMF. With none of the three it stays MF.
				Frequency_Band defaultBand = Frequency_Band.MF;
				defaultBand = ProductSettings.SupportsHF() ? Frequency_Band.HF : defaultBand;
				defaultBand = ProductSettings.SupportsLMF() ? Frequency_Band.LMF : defaultBand;
				defaultBand = ProductSettings.SupportsMF() ? Frequency_Band.MF : defaultBand;

				// Must be loaded before the channel below, because the channel is resolved within
				// this band.
				FrequencyBand = XMLHelper.LoadEnumAttribute(xmlSettings, "FrequencyBand", defaultBand); //GXT-451
				if (xmlSettings.Attributes[@"ImpliedResponderChannelEnum"] != null) //GXT-451
				{
					string strImpliedResponderChannelEnum = xmlSettings.Attributes[@"ImpliedResponderChannelEnum"].Value;
					if (!string.IsNullOrEmpty(strImpliedResponderChannelEnum))
					{
						// The attribute text is matched against the description attributes of
						// ChannelEnumerate, and the matching value is looked up as a channel in
						// the loaded band.
						m_ImpliedResponderChannel = Acoustics.FrequencyChart.GetChannelFromEnum((Acoustics.Interfaces.ChannelEnumerate)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Acoustics.Interfaces.ChannelEnumerate), strImpliedResponderChannelEnum),
							FrequencyBand);
					}
				}
				m_nDataRate = XMLHelper.LoadAttribute(xmlSettings, "TransceiverBaudRate", 38400);
				// Set before the modem settings are read, so an element without a ModemProperties
				// child still loads successfully.
				isLoadsuccess = true;

				//Deserialize the Modem properties 
				XmlElement xmlChildElement = null;
				// Each child element named ModemProperties is loaded in turn. If there are
				// several, the last one decides the result.
				foreach (XmlNode C in xmlSettings)
				{
					if (C is XmlElement)
					{
						xmlChildElement = C as XmlElement;
						if (xmlChildElement.Name == "ModemProperties")
						{
							isLoadsuccess = m_ModemProperties.Load(xmlChildElement);
						}
					}
				}

			}
			catch (Exception)
			{

			}
			return isLoadsuccess;
		}

        /// <summary>
		/// Save the parameters to the xml document
		/// </summary>
		/// <param name="doc">XML Document to save the data to</param>
		/// <param name="SettingsElement">Element in which to save the data</param>
		/// <returns>True if the save is successful</returns>
		public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            // Writes the attributes in the order shown, then the modem settings. The return value
            // is the modem save's result alone, and false if any step throws. Attributes written
            // before an exception stay on the element.
            bool SaveStatus = false;

			try
			{
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "Address", Address);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SerialNumber", DeviceSerialNumber);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "FirmwareVersion", FirmwareVersion);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "BootloaderVersion", BootloaderVersion);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "ProtocolVersion", ProtocolVersion);
				XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "TelemetryGain", TelemetryGain);
				XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "TelemetryWait", TelemetryWait);
				XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "TelemetryPower", TelemetryPower);
				XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "TransmitTelemetry", TransmitTelemetry);
				XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "ReceiveTelemetry", ReceiveTelemetry);
				XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "ImpliedResponderRangingPower", ImpliedResponderRangingPower);
				XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "ImpliedResponderGain", ImpliedResponderGain);
				XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "ImpliedResponderLatency", ImpliedResponderLatency);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "HeadSize", HeadSize);
				XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "ArrayType", m_sArrayType);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "InternalMultifix", UseInternalMultifixMode);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "LBLMode", m_bUserRequestsLBLMode);
				XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "TxRxMode", m_TxRxMode);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SmsGlobalPayload", SmsGlobalPayload);
				XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "FrequencyBand", FrequencyBand); //GXT-451
				// When no channel is set the attribute is left out, and a later Load then keeps
				// whatever channel the instance already has.
				if (m_ImpliedResponderChannel != null) //GXT-451
				{
					XMLHelper.SaveAttribute(ref doc, ref SettingsElement, @"ImpliedResponderChannelEnum", m_ImpliedResponderChannel.ToString());
				}
				// The stored DataRate is written, not CurrentTransceiverBaudRate.
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, @"TransceiverBaudRate", DataRate);

				//Save the Modem Properties
				SaveStatus = m_ModemProperties.Save(doc, ref SettingsElement);
			}
			catch (Exception)
			{

			}
			return SaveStatus;
		}


		/// <summary>
		/// Save the transceiver device template data to the xml document
		/// </summary>
		/// <param name="doc">XML Document to save the data to</param>
		/// <param name="SettingsElement">Element in which to save the data</param>
		/// <returns>True if the save is successful</returns>
		public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
		{
			// Writes only the address, the LBL request, TxRxMode and the implied-responder
			// channel. Returns true unless one of these writes throws.
			bool bSuccess = false;
			try
			{
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "Address", Address);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "LBLMode", m_bUserRequestsLBLMode);
				XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "TxRxMode", m_TxRxMode);
				if (m_ImpliedResponderChannel != null) //GXT-451
				{
					XMLHelper.SaveAttribute(ref doc, ref SettingsElement, @"ImpliedResponderChannelEnum", m_ImpliedResponderChannel.ToString());
				}
				bSuccess = true;
			}
			catch (Exception)
			{ }
			return bSuccess;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="deviceUID">Transceiver UID (IP Address of Ultracomms, GUID of CSB,...)</param>
		/// <param name="deviceType">Device class type</param>
		/// <param name="sName">Device name</param>
		/// <param name="nAddress">Transceiver address</param>
		/// <param name="sSerialNumber">Serial number</param>
		/// <param name="sFirmwareVersion">Firmware version</param>
		/// <param name="sDeviceType">Device Type as specified by the response</param>
		public TransceiverProperties(DeviceUID deviceUID, Type deviceType, string sName,
							int nAddress, string sSerialNumber, string sFirmwareVersion,
							string sDeviceType)
			: base(deviceUID, deviceType, sName)
		{
			// Unlike the parameterless constructor, this one leaves the implied-responder channel
			// null.
			m_nAddress = nAddress;
			// string.Copy throws ArgumentNullException when sSerialNumber is null.
			m_sSerialNumber = string.Copy(sSerialNumber);
			m_sFirmwareVersion = sFirmwareVersion;
			m_sDeviceType = sDeviceType;
		}

		/// <summary>
		/// Virtual, so a derived transceiver can supply its own levels. This list builds a new
		/// instance on every call and runs from VeryLow to High.
		/// </summary>
		public virtual List<Telemetry_Power> GetTelemetryPowerLevelList()
		{
			return new List<Telemetry_Power>() { Telemetry_Power.VeryLow, Telemetry_Power.Low, Telemetry_Power.Med, Telemetry_Power.High };
		}

		public static object[] Get5GReceiveAttenuations()
		{
			// A new array of boxed ints is returned on each call, so callers can change it without
			// affecting others.
			return new object[] {20, 30, 40, 50};
		}

		public static int Force5GAttenuation(int nReceiveAttenuation)
		{
			// Passes 0, 10, 20 and 30 through unchanged and turns every other value into 30,
			// whether larger, smaller or in between. For example, 25, 40 and -10 all give 30.
			int nReturnValue = 0;

			switch (nReceiveAttenuation)
			{
				case 0:
				case 10:
				case 20:
				case 30:
					{
						nReturnValue = nReceiveAttenuation;
						break;
					}
				default:
					{
						if (nReceiveAttenuation > 30 || nReceiveAttenuation != 0 || nReceiveAttenuation != 10 || nReceiveAttenuation != 20 || nReceiveAttenuation != 30)
						{
		    				nReturnValue = 30;
						}
		    			break;
					}
			}

			return nReturnValue;
		}

		public void GetTelemetryPowerLevelFromNavPowerLevel(Range_Power eNavPower, ref Telemetry_Power telemPower)
		{
			// The result is delivered through the ref parameter, and the incoming value of
			// telemPower is ignored.
			telemPower = ConvertRangePowerToTelemetryPower(eNavPower);
		}

        private Telemetry_Power ConvertRangePowerToTelemetryPower(Range_Power eNavPower)
        {
            // Maps UltraLow to VeryLow, Low to Low, Med to Med, High to High and Max to Max. The
            // default label shares the Med case, so any other Range_Power value yields Med.
            switch (eNavPower)
            {
                case Range_Power.UltraLow:
                    return Telemetry_Power.VeryLow;

                case Range_Power.Low:
                    return Telemetry_Power.Low;

                default:
                case Range_Power.Med:
                    return Telemetry_Power.Med;

                case Range_Power.High:
                    return Telemetry_Power.High;

                case Range_Power.Max:
                    return Telemetry_Power.Max;

            }

        }

		public TxRxMode TxRxMode
		{
			get { return m_TxRxMode; }
			set
			{
				// Every assignment raises the TxRxMode flag, even when the value is unchanged.
				m_TxRxMode = value;
				SetModifiedProperties(TransceiverPropertyModified.TxRxMode);
			}
		}

		public int Address
		{
			get { return m_nAddress; }
			set
			{
				// Raises the Address flag on every assignment. Load writes the field directly and
				// so raises none.
				m_nAddress = value;
				SetModifiedProperties(TransceiverPropertyModified.Address);
			}
		}

		public string DeviceSerialNumber
		{
			get { return m_sSerialNumber; }
			set
			{
				m_sSerialNumber = value;
				SetModifiedProperties(TransceiverPropertyModified.SerialNumber);
			}
		}

		public string FirmwareVersion
		{
			get { return m_sFirmwareVersion; }
			set
			{
				m_sFirmwareVersion = value;
				SetModifiedProperties(TransceiverPropertyModified.FirmwareVersion);
			}
		}

		public Frequency_Band FrequencyBand
		{
			get { return m_eTransceiverBand; }
			// Unlike most neighbouring setters, this one raises no modification flag.
			set { m_eTransceiverBand = value; }
		}

		public string ProtocolVersion
		{
			get { return m_sProtocolVersion; }
			set
			{
				m_sProtocolVersion = value;
				SetModifiedProperties(TransceiverPropertyModified.ProtocolVersion);
			}
		}

		public string BootloaderVersion
		{
			get { return m_sBootloaderVersion; }
			set
			{
				m_sBootloaderVersion = value;
				SetModifiedProperties(TransceiverPropertyModified.BootloaderVersion);
			}
		}

		public int TelemetryGain
		{
			get { return m_eTelemetryGain; }
			set
			{
				// The flag is raised only on a real change, so assigning the same gain twice flags
				// it once.
				if (m_eTelemetryGain != value)
				{
					m_eTelemetryGain = value;
					SetModifiedProperties(TransceiverPropertyModified.TelemetryGain);
				}
			}
		}

		public double TransmitWait
		{
			get { return m_dTransmitWait; }
			// Stores the value with no modification flag.
			set { m_dTransmitWait = value; }
		}

		public Telemetry_Power TelemetryPower
		{
			get { return m_eTelemetryPower; }
			set
			{
				m_eTelemetryPower = value;
				SetModifiedProperties(TransceiverPropertyModified.TelemetryPower);
			}
		}

		public bool TelemetryWaitOverride
		{
			get { return m_telemetryWaitOverride; }
			set
			{
				m_telemetryWaitOverride = value;
				SetModifiedProperties(TransceiverPropertyModified.TelemetryWaitOverride);
			}
		}

		public double OperatingRange
		{
			get { return m_dOperatingRange; }
			set
			{
				// Compares doubles exactly, so any difference, however small, counts as a change
				// and raises the flag.
				if (m_dOperatingRange != value) {
					m_dOperatingRange = value;
					SetModifiedProperties(TransceiverPropertyModified.OperatingRange);
				}
			}
		}

		public Telemetry_Wait TelemetryWait
		{
			get { return m_eTelemetryWait; }
			set
			{
				m_eTelemetryWait = value;
				SetModifiedProperties(TransceiverPropertyModified.TelemetryWait);
			}
		}

		public double DetectionLevel
		{
			get { return m_dDetectionLevel; }
			set
			{
				// Raises the flag only when the value differs exactly from the stored one.
				if (m_dDetectionLevel != value) {
					m_dDetectionLevel = value;
					SetModifiedProperties(TransceiverPropertyModified.DetectionLevel);
				}
			}
		}

		public bool Authenticated
		{
			get { return m_bAuthenticated; }
			set { m_bAuthenticated = value; }
		}

		/// <summary>
		/// Gets the tx telemetry.
		/// </summary>
		/// <value>The tx telemetry.</value>
		public Transmit_Telemetry TransmitTelemetry
		{
			get { return m_eTransmitTelemetry; }
			set
			{
				m_eTransmitTelemetry = value;
				SetModifiedProperties(TransceiverPropertyModified.TXTelemetry);
			}
		}

		public string SmsGlobalPayload
		{
			get { return m_sSmsGlobalPayload; ; }
			set 
			{
				// Raises the flag when the payload changes, and also every time null or an empty
				// string is assigned, even if the payload was already empty.
				if (string.IsNullOrEmpty(value) || (m_sSmsGlobalPayload != value))
				{
					m_sSmsGlobalPayload = value;
					SetModifiedProperties(TransceiverPropertyModified.SmsGlobalPayload);
				}
			}
		}

		/// <summary>
		/// Gets the rx telemetry.
		/// </summary>
		/// <value>The rx telemetry.</value>
		public Receive_Telemetry ReceiveTelemetry
		{
			get { return m_eReceiveTelemetry; }
			set
			{
				m_eReceiveTelemetry = value;
				SetModifiedProperties(TransceiverPropertyModified.RXTelemetry);
			}
		}

		/// <summary>
		/// The transceiver type 
		/// </summary>
		public string TransceiverType
		{
			get { return m_sTransceiverType; }
			set { m_sTransceiverType = value; }
		}

		/// <summary>
		/// Array Type
		/// </summary>
		public TransducerType ArrayType
		{
			get { return m_sArrayType; }
			set { m_sArrayType = value; }
		}

		public bool UseLBLMode
		{
			get { return m_bUsingLBLMode; }
			set { m_bUsingLBLMode = value; }
		}

		public bool UserRequestsLBLMode
		{
			get { return m_bUserRequestsLBLMode; }
			set
			{
				// Only this request flag is raised. UseLBLMode has no flag and is not persisted.
				m_bUserRequestsLBLMode = value;
				SetModifiedProperties(TransceiverPropertyModified.UserRequestsLBLMode);
			}
		}

		/// <summary>
		/// The transceiver key string required for GxMA35R series transceivers
		/// </summary>
		public string TransceiverKey
		{
			get { return m_TransceiverKey; }
			set { m_TransceiverKey = value; }
		}


		/// <summary>
		/// leaving this as the name of a baud rate (for now) because modifying this
		/// value changes the baud rate to fit.
		/// Modification of this value must be executed through the command StandardCommands.SetTransceiverBaudRate()
		/// and handled there. 
		/// </summary>
		public int TransmitDelay
		{
			get { return m_nFixedTransmitDelay_ms; }
			set { m_nFixedTransmitDelay_ms = value; }
		}

		public double MaximumClose
		{
			get { return m_dMaxClose; }
			set { m_dMaxClose = value; }
		}

		public bool UseInternalMultifixMode
		{
			get { return m_bUsepublicMultiFixMode; }
			set { m_bUsepublicMultiFixMode = value; }
		}

		public int DataRate
		{
			get { return m_nDataRate; }
			set
			{
				// Raises the DataRate flag on every assignment, and Save writes this value as
				// TransceiverBaudRate.
				m_nDataRate = value;
				SetModifiedProperties(TransceiverPropertyModified.DataRate);
			}
		}

		public double HeadSize
		{
			get { return m_dHeadSize; }
			set { m_dHeadSize = value; }
		}

		public double QBSumLimit
		{
			get { return m_dQBSumLimit; }
			set { m_dQBSumLimit = value; }
		}

		public int NumberofElements
		{
			get { return m_nNumberOfElements; }
			set { m_nNumberOfElements = value; }
		}

		public List<SensorData> Sensors
		{
			get { return m_SensorsList; }
			set
			{
				// The given elements are copied into the existing list rather than the list being
				// stored, so anyone holding the old list sees the new contents; the list's own
				// reference is copied first. A null value throws from AddRange.
				if (ReferenceEquals(value, m_SensorsList)) value = new List<SensorData>(value);
				m_SensorsList.Clear();
				m_SensorsList.AddRange(value);
			}
		}

		public List<Functionality> Functionality
		{
			get { return m_FunctionalityList; }
			set
			{
				// Refills the existing list in the same way as Sensors.
				if (ReferenceEquals(value, m_FunctionalityList)) value = new List<Functionality>(value);
				m_FunctionalityList.Clear();
				m_FunctionalityList.AddRange(value);
			}
		}

		public bool DiagnosticsMissing { get; set; }

		public bool NeedsReAuthentication { get { return m_bNeedAuthentication; } set { m_bNeedAuthentication = value; } }


		public bool IsAHRSCapable { get { return m_bIsAHRSDevice; } set { m_bIsAHRSDevice = value; } }

		public OperatingMode OperationalMode
		{
			get { return m_eOperatingMode; }
			set
			{
				// Raises its flag on every assignment, independently of the requested mode.
				m_eOperatingMode = value;
				SetModifiedProperties(TransceiverPropertyModified.OperationlMode);
			}
		}

		public OperatingMode RequestedOperationalMode
		{
			get { return m_eRequestedOperationalMode; }
			set
			{
				m_eRequestedOperationalMode = value;
				SetModifiedProperties(TransceiverPropertyModified.RequestedOperationlMode);
			}
		}

		public bool Initialised
		{
			get { return m_bInitialised; }
			set { m_bInitialised = value; }
		}

		/// <summary>
		/// Gets or sets the last time the augmented packet was checked.
		/// </summary>
		/// <value>The last augnmented device check.</value>
		public InstrumentTime LastAugmentedUpdateTime
		{
			get { return m_LastAugmentedReplyTime; }
			set { m_LastAugmentedReplyTime = value; }
		}

		public bool Is6GTransceiver { get { return m_bIs6GDevice; } set { m_bIs6GDevice = value; } }

		public bool ImpliedResponderMode
		{
			get { return m_bImpliedResponderMode; }
			set
			{
				// Raises the flag only when the mode actually toggles.
				if (value != m_bImpliedResponderMode)
				{
					m_bImpliedResponderMode = value;
					SetModifiedProperties(TransceiverPropertyModified.ImpliedResponder);
				}
			}
		}

		public IChannel ImpliedResponderChannel
		{
			get { return m_ImpliedResponderChannel; }
			set
			{
				// Raises the same ImpliedResponder flag as the ranging power, gain and latency
				// setters, so the flag does not show which of them changed.
				m_ImpliedResponderChannel = value;
				SetModifiedProperties(TransceiverPropertyModified.ImpliedResponder);
			}
		}

		public Range_Power ImpliedResponderRangingPower
		{
			get { return m_eImpliedResponderRangingPower; }
			set
			{
				m_eImpliedResponderRangingPower = value;
				SetModifiedProperties(TransceiverPropertyModified.ImpliedResponder);
			}
		}

		public int ImpliedResponderGain
		{
			get { return m_nImpliedResponderGain; }
			set
			{
				m_nImpliedResponderGain = value;
				SetModifiedProperties(TransceiverPropertyModified.ImpliedResponder);
			}
		}

		public double ImpliedResponderLatency
		{
			get { return m_dImpliedResponderLatency; }
			set
			{
				m_dImpliedResponderLatency = value;
				SetModifiedProperties(TransceiverPropertyModified.ImpliedResponder);
			}
		}

		public double AverageSoundSpeed
		{
			get { return m_dAverageSoundSpeed; }
			set { m_dAverageSoundSpeed = value; }
		}

		public double SurfaceSoundSpeed
		{
			get { return m_dSurfaceSoundSpeed; }
			set { m_dSurfaceSoundSpeed = value; }
		}

		/// <summary>
		/// True for every TxRxMode except Disabled.
		/// </summary>
		public bool Enabled { get { return (!(m_TxRxMode == TransceiverInterface.TxRxMode.Disabled)); } }

		/// <summary>
		/// Gets or sets the maximum range.
		/// </summary>
		/// <value>The maximum range.</value>
		public uint MaximumRange
		{
			get { return m_nMaximumRange; }
			set { m_nMaximumRange = value; }
		}

		/// <summary>
		/// Gets or sets the current transceiver baud rate.
		/// </summary>
		/// <value>The current transceiver baud rate.</value>
		public int CurrentTransceiverBaudRate
		{
			get { return m_nCurrentTransceiverBaudrate; }
			set { m_nCurrentTransceiverBaudrate = value; }
		}

		public bool CanDoImpliedResponder
		{
			get { return m_bCanBeImpliedResonder; }
			set { m_bCanBeImpliedResonder = value; }
		}

		public int MaxGainRefNoise
		{
			get { return m_nMaxGainRefNoise; }
			set { m_nMaxGainRefNoise = value; }
		}

		public bool SupportsAllTelemetrySchemes
		{
			get { return m_bSupportAllTelemetrySchemes; }
			set { m_bSupportAllTelemetrySchemes = value; }
		}


		/// <summary>
		/// Gets the transceiver UID.
		/// </summary>
		/// <value>The transceiver UID.</value>
		public string TransceiverID
		{
			get { return m_sTransceiverUID; }

			set
			{
				// A null assignment is ignored and the previous UID kept.
				if (value != null)
				{
					m_sTransceiverUID = string.Copy(value);
				}
			}
		}

		/// <summary>
		/// UploadQueue blocking period to use during profiling and other critical operations.
		/// 0 sec = never block.
		/// </summary>
		public double BlockingPeriod
		{
			get { return m_dBlockingPeriod; }
			set
			{
				// The flag is raised only on an exact change of value.
				if (m_dBlockingPeriod != value)
				{
					m_dBlockingPeriod = value;
					SetModifiedProperties(TransceiverPropertyModified.BlockingPeriod);
				}
			}
		}

		int IModemProperties.Port
		{
			get
			{
				// The IModemProperties members are explicit, so they are reachable only through an
				// IModemProperties reference. Each one reads or writes the same-named member of
				// m_ModemProperties, which Load and Save pass to ModemProperties.Load and Save.
				return m_ModemProperties.Port;
			}
			set
			{
				m_ModemProperties.Port = value;
			}
		}

		int IModemProperties.MasterMode
		{
			get
			{
				return m_ModemProperties.MasterMode;
			}
			set
			{
				m_ModemProperties.MasterMode = value;
			}
		}

		int IModemProperties.MasterRetries
		{
			get
			{
				return m_ModemProperties.MasterRetries;
			}
			set
			{
				m_ModemProperties.MasterRetries = value;
			}
		}

		int IModemProperties.SubframesMissed
		{
			get
			{
				return m_ModemProperties.SubframesMissed;
			}
			set
			{
				m_ModemProperties.SubframesMissed = value;
			}
		}

		int IModemProperties.DataDelay
		{
			get
			{
				return m_ModemProperties.DataDelay;
			}
			set
			{
				m_ModemProperties.DataDelay = value;
			}
		}

		int IModemProperties.ModemDelay
		{
			get
			{
				return m_ModemProperties.ModemDelay;
			}
			set
			{
				m_ModemProperties.ModemDelay = value;
			}
		}

		int IModemProperties.UplinkDelay
		{
			get
			{
				return m_ModemProperties.UplinkDelay;
			}
			set
			{
				m_ModemProperties.UplinkDelay = value;
			}
		}

		int IModemProperties.TelemetryScheme
		{
			get
			{
				return m_ModemProperties.TelemetryScheme;
			}
			set
			{
				m_ModemProperties.TelemetryScheme = value;
			}
		}

		int IModemProperties.InterCharacterTime
		{
			get
			{
				return m_ModemProperties.InterCharacterTime;
			}
			set
			{
				m_ModemProperties.InterCharacterTime = value;
			}
		}

		/// <summary>
		/// Not assigned by the copy constructor, so a Clone starts with false here.
		/// </summary>
		bool m_extendedDoppler = false;
		public bool ExtendedDoppler
		{
			get { return m_extendedDoppler; }
			set { m_extendedDoppler = value; }
		}

		public override DeviceProperties Clone()
		{
			// Returns a copy-constructor duplicate, so the functionality list is shared with this
			// instance. Copy gives a fully independent graph instead.
			return new TransceiverProperties(this);
		}
	}
}
