/*
 * Decodes attitude telegrams from received bytes into pitch, roll and heading observations stamped
 * with the telegram's own time. DecodeReceiveStream splits the raw data on CR LF and matches each
 * piece with JavadParser. It then fills an observation and passes it to UpdateFixationFlagState.
 * That method compares the three baseline fixation letters with those kept from earlier telegrams,
 * publishes an event on each change, and raises or clears the NotAligned alarm. The stored letters
 * and the alarm latch persist across calls, so events fire on transitions rather than on every
 * telegram.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;


namespace Devices.Attitude
{
	[Serializable]
	// ReSharper disable once InconsistentNaming
	public class Javad : Attitude_Base
	{
		#region Member variables

		/// <summary>
		/// Shared compiled pattern whose named groups give time, pitch, roll and heading with their
		/// RMS values, three single-letter baseline flags and a hex checksum. Of the RMS groups,
		/// only HeadingRMS is read below.
		/// </summary>
		public static Regex JavadParser = new Regex
		("\\$.*ATT,\r\n(?<Hours>\\d{2})\r\n(?<Minutes>\\d{2})\r\n(?<Seconds>\\d{2}\r\n\\.?\\d+?)?\r\n"
		 + ",PI,(?<Pitch>[-+]?[0-9]*\\.?[0-9]+([eE][-+]?[0-9]+)?)\r\n,(?<PitchRMS>[-+]?[0-9]*\\.?[0-9]+([eE][-+]?[0-9]+)?)\r\n"
		 + ",RO,(?<Roll>[-+]?[0-9]*\\.?[0-9]+([eE][-+]?[0-9]+)?)\r\n,(?<RollRMS>[-+]?[0-9]*\\.?[0-9]+([eE][-+]?[0-9]+)?)\r\n"
		 + ",HE,(?<Heading>[-+]?[0-9]*\\.?[0-9]+([eE][-+]?[0-9]+)?)\r\n,(?<HeadingRMS>[-+]?[0-9]*\\.?[0-9]+([eE][-+]?[0-9]+)?)"
		 + "\r\n,(?<BaselineABFixFlag>[a-zA-Z])\r\n,(?<BaselineACFixFlag>[a-zA-Z])\r\n,(?<BaselineADFixFlag>[a-zA-Z])\r\n,\\*(?<Checksum>[a-fA-F0-9]*)"
		 , RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);


		/// <summary>
		/// Last letter seen for each baseline; (char)0 means none has been received yet, which
		/// forces an event on the first matched telegram.
		/// </summary>
		private char m_BaselineAbFixationFlag;
		private char m_BaselineAcFixationFlag;
		private char m_BaselineAdFixationFlag;

		/// <summary>
		/// Latch that makes NotAligned get raised once per spell of unfixed baselines instead of on
		/// every telegram.
		/// </summary>
		private bool m_bFixationAlarmRaised;

		#endregion


		#region Constructors

		public Javad(Device device, DeviceUID deviceUid, ICommunicationDevice iCommsDevice
							 , SuperDelegate propertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate
							 , SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
			: base(device, deviceUid, iCommsDevice, propertyUpdatedDelegate
						 , commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
		{
			MessageContainsUtcTime = true;
			UseMessageTime = true;
		}

		#endregion


		#region Methods

		#region Private methods

		/// <summary>
		/// Runs after the observation's validity flags are set, so its invalidation overrides
		/// HeadingValid = UseHeading. Example: a previous AB of 'F' and a new AB of 'N' publishes
		/// "AB 'not fixed'", raises NotAligned if the latch is clear, and marks pitch, roll and
		/// heading invalid.
		/// </summary>
		private void UpdateFixationFlagState(Match match, ref IPitchRollHeadingObs pitchRollHeadingObs)
		{
			// Each regex group captures exactly one letter, so char.Parse always receives a
			// one-character string.
			char baselineABFixationFlag = char.Parse(match.Groups["BaselineABFixFlag"].Value);
			char baselineACFixationFlag = char.Parse(match.Groups["BaselineACFixFlag"].Value);
			char baselineADFixationFlag = char.Parse(match.Groups["BaselineADFixFlag"].Value);

			// Publishes only on first sight or on a change; an unchanged letter produces no event.
			if ((m_BaselineAbFixationFlag == (char) 0) || (m_BaselineAbFixationFlag != baselineABFixationFlag))
			{
				m_BaselineAbFixationFlag = baselineABFixationFlag;
				
				switch (m_BaselineAbFixationFlag)
				{
				
					case 'F':

						PublishEvent(DeviceEvents.AttitudeFixationStatus, "AB 'fixed'");
						break;
				
					case 'N':

						PublishEvent(DeviceEvents.AttitudeFixationStatus, "AB 'not fixed'");
						break;	
				
					default:
				
						PublishEvent(DeviceEvents.AttitudeFixationStatus, "AB 'unknown'");
						break;
				}
			}

			if ((m_BaselineAcFixationFlag == (char) 0) || (m_BaselineAcFixationFlag != baselineACFixationFlag))
			{
				m_BaselineAcFixationFlag = baselineACFixationFlag;

				switch (m_BaselineAcFixationFlag)
				{

					case 'F':

						PublishEvent(DeviceEvents.AttitudeFixationStatus, "AC 'fixed'");
						break;

					case 'N':

						PublishEvent(DeviceEvents.AttitudeFixationStatus, "AC 'not fixed'");
						break;

					default:

						PublishEvent(DeviceEvents.AttitudeFixationStatus, "AC 'unknown'");
						break;
				}
			}

			if ((m_BaselineAdFixationFlag == (char) 0) || (m_BaselineAdFixationFlag != baselineADFixationFlag))
			{
				m_BaselineAdFixationFlag = baselineADFixationFlag;

				switch (m_BaselineAdFixationFlag)
				{

					case 'F':

						PublishEvent(DeviceEvents.AttitudeFixationStatus, "AD 'fixed'");
						break;

					case 'N':

						PublishEvent(DeviceEvents.AttitudeFixationStatus, "AD 'not fixed'");
						break;

					default:

						PublishEvent(DeviceEvents.AttitudeFixationStatus, "AD 'unknown'");
						break;
				}
			}

			// Because of ToUpper, a lowercase 'f' counts as fixed here. Any other letter on any
			// one baseline invalidates the whole observation.
			if ((char.ToUpper(m_BaselineAbFixationFlag) != 'F') || (char.ToUpper(m_BaselineAcFixationFlag) != 'F') || (char.ToUpper(m_BaselineAdFixationFlag) != 'F'))
			{
				if (!m_bFixationAlarmRaised)
				{
					PublishAlarm(DeviceAlarms.NotAligned, DeviceAlarmState.Raised);

					m_bFixationAlarmRaised = true;
				}

				pitchRollHeadingObs.HeadingValid = false;
				pitchRollHeadingObs.PitchValid = false;
				pitchRollHeadingObs.RollValid = false;
			}
			else
			{
				m_bFixationAlarmRaised = false;

				// Dormant is published on every telegram where all three baselines are fixed, not
				// only on the transition.
				PublishAlarm(DeviceAlarms.NotAligned, DeviceAlarmState.Dormant);
			}
		}

		#endregion


		#region Protected methods

		/// <summary>
		/// Returns every received packet string keyed by its timestamp, whether or not it matched.
		/// All accepted observations go out in one AddDeviceObservation call after the loop.
		/// </summary>
		protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData
																																						, out bool bDecodedOk, PortAllocation ePortAllocation)
		{
			bDecodedOk = false;

			SortedList<InstrumentTime, string> telegramList = new SortedList<InstrumentTime, string>();

			List<DataPacket> packets = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] {(byte) 0x0d, (byte) 0x0a});

			// Any exception, such as a failing double.Parse, is swallowed. The remaining packets
			// are then skipped, and the observations gathered so far in this call are not added,
			// because AddDeviceObservation sits inside the try.
			try
			{
				List<IDataItem> dataItems = new List<IDataItem>();

				for (int i = 0; i < packets.Count; i++)
				{
					DataPacket telegram = packets[i];
					string telegramString = Encoding.Default.GetString(telegram.GetBytes());

					Match match = JavadParser.Match(telegramString);

					if (match.Length > 0)
					{
						IPitchRollHeadingObs pitchRollHeadingObs = new PitchRollHeadingObs();
						
						pitchRollHeadingObs.AttitudeType = AttitudeType.EulerAngleIntrinsicRotation_ZYX;

						pitchRollHeadingObs.SourceUID = GetDeviceInstanceUID();

						int hours;
						// A TryParse failure leaves the value at 0 and makes conversionResult
						// false. UpdateTime receives that result together with the packet's
						// receive timestamp.
						bool conversion1 = int.TryParse(match.Groups["Hours"].Value, out hours);
						int minutes;
						bool conversion2 = int.TryParse(match.Groups["Minutes"].Value, out minutes);
						double seconds;
						bool conversion3 = double.TryParse(match.Groups["Seconds"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
						bool conversionResult = (conversion1 && conversion2 && conversion3);

						UpdateTime(hours, minutes, seconds, pitchRollHeadingObs, telegram.Timestamp, conversionResult);

						double dPitch = double.Parse(match.Groups["Pitch"].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
						double dRoll = double.Parse(match.Groups["Roll"].Value, NumberStyles.Float, CultureInfo.InvariantCulture);

						double dHeading = double.Parse(match.Groups["Heading"].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
						double dHeadingSd = double.Parse(match.Groups["HeadingRMS"].Value, NumberStyles.Float, CultureInfo.InvariantCulture);

						SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Good);

						IAttitude attitudeDeviceContainer = m_DeviceContainer as IAttitude;

						// Heading capability is Ok only when the container is an IAttitude with
						// UseHeading set; otherwise it is NotUsed.
						if ((attitudeDeviceContainer != null) && (attitudeDeviceContainer.UseHeading))
						{
							SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);
						}
						else
						{
							SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.NotApplicable);
						}

						UpdateTelegramRate(telegram.Timestamp);

						pitchRollHeadingObs.Pitch = dPitch;
						pitchRollHeadingObs.Roll = dRoll;
						pitchRollHeadingObs.Heading = dHeading;

						pitchRollHeadingObs.HeadingType = HeadingType.Magnetic;
						pitchRollHeadingObs.HeadingSD = dHeadingSd;
						pitchRollHeadingObs.AttitudeSD = AttitudeSD;

						pitchRollHeadingObs.HeadingValid = UseHeading;

						UpdateFixationFlagState(match, ref pitchRollHeadingObs);

						// Observations too far from common time are dropped. Capability status,
						// telegram rate and fixation state have still been updated for them above.
						if (IsReceivedTimeCloseToCommonTime(telegram.Timestamp))
						{
							dataItems.Add(pitchRollHeadingObs);
						}

						bDecodedOk = true;
					}

					// When timestamps repeat, only the first packet's string is kept.
					if (!telegramList.ContainsKey(telegram.Timestamp))
					{
						telegramList.Add(telegram.Timestamp, telegramString);
					}
				}

				if (dataItems.Count > 0)
				{
					AddDeviceObservation(dataItems);
				}
			}
			catch (Exception)
			{
			}
			return telegramList;
		}

		#endregion


		#region Public methods

		public override bool Load(XmlElement e)
		{
			bool ok = base.Load(e);
			// Applies the configured UseMessageTime after the base load, replacing the value set
			// in the constructor.
			UseMessageTime = XMLHelper.LoadAttribute(e, "UseMessageTime", true);

			return ok;
		}

		#endregion

		#endregion
	}
}
