/*
 * Turns a set of named text values into a BeaconImportData record and collects a reason for every
 * value that is rejected. UpdateFromDictionary first sets defaults on the record. It then walks
 * the keys and sends each known one to a private validator or parser, which returns a ResultInfo
 * plus the parsed value. A ResultInfo with no failure counts as success and lets the caller copy
 * the value into the record; otherwise its reasons are merged into the overall result. The public
 * helpers convert battery and transducer types to and from their text forms, map a linear gain to
 * a level, list the allowed turnaround times and split a grid zone such as "31U".
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;

namespace Ixmebex.BeaconSetup
{
	/// <summary>
	/// Some methods to validate the content of an dictionary and update the beacon manually
	/// </summary>
	public static class beaconImportExtensions
	{
		// regular expression options
		const RegexOptions m_regexOptions = RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;

		/// <summary>
		/// Get data from a dictionary, and validate it before updating the beacon and assigning it properties.
		/// </summary>
		/// <param name="beaconImportDict">Dictionary to be validated and used to update the beacon with, to be send to the beacon.</param>
		/// <param name="info">Beacon properties which has to be validated and updated with the dictionary if selected.</param>
		public static ResultInfo UpdateFromDictionary(this Dictionary<string, string> beaconImportDict, out BeaconImportData info)
		{
			// NaN battery values and the default type and transducer stay in the record whenever
			// the matching key is absent, empty or rejected.
			var importResult = new ResultInfo();
			info = new BeaconImportData();
			info.BatteryRemaining = Double.NaN;
			info.BatteryVoltage = Double.NaN;
			info.BeaconType = "Compatt 6"; // keep returning this default type.
			info.Transducer = DeviceManager.BeaconInterface.TransducerType.Omni;
			// Only a valid "Beacon Address" sets this flag, so a missing key and a rejected value
			// both end with the mandatory-address reason.
			var addressDone = false;
			// The null-conditional makes a null dictionary compare false, so null and empty input
			// both take the "No Data Available." branch.
			if (beaconImportDict?.Count > 0)
			{
				// Without an address key no other key is read at all, even when the dictionary
				// holds other settings.
				if (beaconImportDict.ContainsKey("Beacon Address"))
				{
					// The channel validators receive this raw address text and validate it again
					// themselves, so they need it even before the "Beacon Address" key comes up in
					// the loop.
					string addressString = beaconImportDict["Beacon Address"];

					// Keys are handled in the dictionary's enumeration order. "Int Channel",
					// "Reply Channel" and "Power" read info.FreqBand or info.Transducer as they
					// stand at that moment, so a band or transducer key that comes later does not
					// affect them. Unknown keys are ignored.
					foreach (var strKey in beaconImportDict.Keys)
					{
						switch (strKey)
						{

							case "Beacon Type":
								{
									if (String.IsNullOrEmpty(beaconImportDict[strKey]))
										break;
									string type = beaconImportDict[strKey];
									// "DPTi 6" does not contain "DPT 6", because the i sits
									// between T and the space, so the second branch can still be
									// reached. Any longer text is cut down to one of the two
									// names.
									if (type.Contains("DPT 6"))
									{
										type = "DPT 6";
									}
									else if (type.Contains("DPTi 6"))
									{
										type = "DPTi 6";
									}

									// Ensure chosen type is valid		
									var strProtocol = ProtocolHelper.GetTypeFromString(type);
									// An unknown type is dropped without adding a reason, and the
									// record keeps "Compatt 6".
									if (strProtocol == null)
										break;

									info.BeaconType = type;
									break;
								}
							case "Beacon Name Prefix":
								{
									var prefix = beaconImportDict[strKey];
									if (String.IsNullOrEmpty(prefix))
										break;
									info.BeaconPrefixName = prefix;
									break;
								}
							case "Beacon Address":
								{
									if (String.IsNullOrEmpty(beaconImportDict[strKey]))
										break;

									// Ensure chosen beacon address is valid
									ushort addr;
									var result = ValidateAddress(beaconImportDict[strKey], out addr);
									if (result)
									{
										info.Address = addr;
										addressDone = true;
										break;
									}

									// The validator's reasons, for example "value out of range",
									// are copied into the overall result.
									importResult.AddFailureReason(result);
									break;
								}
							case "HWUID":
								{
									if (String.IsNullOrEmpty(beaconImportDict[strKey]))
										break;

									int uid;
									var result = ValidateUid(beaconImportDict[strKey], out uid);
									if (result)
									{
										// Formats as uppercase hex padded to at least six digits,
										// e.g. 0xABC becomes "000ABC".
										info.UID = string.Format("{0:X6}", uid);
										break;
									}

									importResult.AddFailureReason(result);
									break;
								}
							case "Sensors":
								{
									List<SensorData> sensorList;
									// An empty value passes validation with a null list, so
									// SensorsFitted is then set to null.
									var result = ValidateSensors(beaconImportDict[strKey], out sensorList);
									if (result)
									{
										info.SensorsFitted = sensorList;
										break;
									}
									importResult.AddFailureReason(result);
									break;
								}
							case "Battery":
								{
									if (String.IsNullOrEmpty(beaconImportDict[strKey]))
										break;
									Battery_Type eType;
									double dVoltage;
									double dBatteryPercentage;
									var result = ValidateBatteryStatus(beaconImportDict[strKey], out eType, out dVoltage, out dBatteryPercentage);
									if (result)
									{
										info.BatteryType = eType;
										info.BatteryVoltage = dVoltage;
										info.BatteryRemaining = dBatteryPercentage;
										break;
									}

									importResult.AddFailureReason(result);
									break;

								}
							case "Battery Last Update":
								{
									if (String.IsNullOrEmpty(beaconImportDict[strKey]))
										break;
									DateTime lastUpdateDateTimeUtc;
									// The text is parsed with the current culture, and text that
									// cannot be parsed is dropped without a reason.
									if (!DateTime.TryParse(beaconImportDict[strKey], out lastUpdateDateTimeUtc))
										break;

									// SpecifyKind only relabels the parsed value as UTC and does
									// not shift the clock time.
									info.BatteryLastUpdate = DateTime.SpecifyKind(lastUpdateDateTimeUtc, DateTimeKind.Utc);
									break;

								}
							case "Int Channel":
								{
									IChannel intChannel;
									// An empty value passes with a null channel, which clears
									// InterrogateChannel.
									var result = ValidateInterrogateChannel(beaconImportDict[strKey], addressString, info.FreqBand, out intChannel);
									if (result)
									{
										info.InterrogateChannel = intChannel;
										break;
									}

									importResult.AddFailureReason(result);
									break;
								}
							case "Reply Channel":
								{
									IChannel replyChannel;
									var result = ValidateReplyChannel(beaconImportDict[strKey], addressString, info.FreqBand, out replyChannel);
									if (result)
									{
										info.ReplyChannel = replyChannel;
										break;
									}

									importResult.AddFailureReason(result);
									break;
								}
							case "TAT":
								{
									TimeSpan tat;
									var result = ValidateTurnAroundTime(beaconImportDict[strKey], out tat);
									if (result)
									{
										// Milliseconds is the millisecond component (0 to 999),
										// not the total. Every allowed time lies between 80 and
										// 640 ms, so here the two are equal, e.g. "320" gives 320.
										// An empty value yields the 320 ms default.
										info.TurnAroundTimeMS = tat.Milliseconds;
										break;
									}

									importResult.AddFailureReason(result);
									break;
								}
							case "Transducer":
								{
									if (String.IsNullOrEmpty(beaconImportDict[strKey]))
										break;

									// A value that names no known transducer becomes Omni.
									info.Transducer = GetTransducerType(beaconImportDict[strKey]);
									break;
								}
							case "Power":
								{
									// The power value is always looked up as a Compatt 6. The -1
									// sentinel means the value was not numeric or not in the power
									// list, and it is dropped without a reason.
									var eRanging = GetEnumPowerFromValue(beaconImportDict[strKey], info.Transducer, true);
									if (eRanging == (Transmit_Power)(-1))
										break;
									info.BeaconRangingPower = eRanging;
									break;
								}
							case "Power Description":
								{
									var ranging = beaconImportDict[strKey];
									if (String.IsNullOrEmpty(ranging))
										break;
									// Matches the text against the description attributes of
									// Transmit_Power. A value that matches none is dropped without
									// a reason.
									Enum eAs = EnumSupport.GetEnumFromDescriptionAttribute(typeof(Transmit_Power), ranging);
									if (!(eAs is Transmit_Power))
										break;

									var eRanging = (Transmit_Power)eAs;
									info.BeaconRangingPower = eRanging;
									break;
								}
							case "Gain":
								{
									var sGain = beaconImportDict[strKey];
									if (String.IsNullOrEmpty(sGain))
										break;

									// A description such as the one shown for a level is tried
									// first.
									Enum eAs = EnumSupport.GetEnumFromDescriptionAttribute(typeof(Gain_Levels), sGain);
									if (eAs is Gain_Levels)
									{
										var eGain = (Gain_Levels)eAs;
										info.GainLevel = eGain;
										break;
									}
									// get the Gain numeric value
									ushort gain;
									// If the text is not a level description, it is checked as a
									// number. Any reasons from that check are added to the overall
									// result.
									var gainResult = ValidateGain(sGain, out gain);
									if (gainResult)
									{
										info.GainLevel = (Gain_Levels)PowerAndGainLookupTable.GetGainEnumFromInt(gain);
										break;
									}
									importResult.AddFailureReason(gainResult);
									break;
								}
							case "Firmware Version":
								{
									string sFirmware;
									var result = ValidateFirmwareVersion(beaconImportDict[strKey], out sFirmware);
									if (result)
									{
										info.FirmwareVersion = sFirmware;
										break;
									}

									importResult.AddFailureReason(result);
									break;
								}
							case "Frequency Band":
								{
									Frequency_Band eBand;
									var result = ValidateFrequencyBand(beaconImportDict[strKey], out eBand);
									if (result)
									{
										info.FreqBand = eBand;
										break;
									}

									importResult.AddFailureReason(result);
									break;
								}
							case "Interrogate SignalType":
								{
									SignalType eInt;
									var result = ValidateSignalType(beaconImportDict[strKey], out eInt);
									if (result)
									{
										info.InterrogateSignalType = eInt;
										break;
									}

									importResult.AddFailureReason(result);
									break;
								}
							case "Reply SignalType":
								{
									SignalType eRep;
									var result = ValidateSignalType(beaconImportDict[strKey], out eRep);
									if (result)
									{
										info.ReplySignalType = eRep;
										break;
									}

									importResult.AddFailureReason(result);
									break;
								}
						}
					}
				}
			}
			else
			{
				importResult.Reasons.Add("No Data Available.");
			}

			if (!addressDone)
				importResult.Reasons.Insert(0, "Mandatory data missing: Address");

			return importResult;
		}

		/// <summary>
		/// Accepts text such as "CIS 5" or "IIS5". Only the number is used: it must equal the
		/// ChannelID of either the address's individual interrogate channel or one of its common
		/// ones in the given band. The letter prefix is not matched against which list the channel
		/// came from.
		/// </summary>
		private static ResultInfo ValidateInterrogateChannel(string valueToValidate, string address, Frequency_Band freqBand, out IChannel interrogateChannel)
		{
			var result = new ResultInfo();
			interrogateChannel = null;

			if (String.IsNullOrEmpty(valueToValidate))
				return result;

			// The regex is not anchored, so the first prefix-and-number found anywhere in the text
			// is used. The escaped \s survives IgnorePatternWhitespace, which drops only unescaped
			// spaces in the pattern.
			const string searchStr = "(CIS|IIS)\\s?(?<Channel>\\d+)";
			var myRegex = new Regex(searchStr, m_regexOptions);

			ushort addr;
			if (ValidateAddress(address, out addr))
			{
				if (myRegex.IsMatch(valueToValidate))
				{

					ushort intChannel;
					// The digits can still fail to parse when they exceed ushort's range, e.g.
					// "CIS 70000", and that case gets the same format reason.
					if (ushort.TryParse(myRegex.Match(valueToValidate).Groups["Channel"].Value, out intChannel))
					{
						var intList = new List<IChannel>();
						intList.Add(FrequencyChart.GetIndividualInterrogateChannelForAddress(addr, freqBand));
						intList.AddRange(FrequencyChart.GetCommonInterrogateForAddress(addr, freqBand));
						var intChan = intList.Find(x => x.ChannelID == intChannel);
						if (intChan != null)
						{
							interrogateChannel = intChan;
						}
						else
						{
							result.Reasons.Add("Interrogate Channel: " + valueToValidate + " - wrong format.");
						}
					}
					else
					{
						result.Reasons.Add("Interrogate Channel: " + valueToValidate + " - wrong format.");
					}
				}
				else
				{
					result.Reasons.Add("Interrogate Channel: " + valueToValidate + " - wrong format.");
				}
			}
			else
			{
				// This message quotes the address text rather than the channel text.
				result.Reasons.Add("Interrogate Channel: " + address + " - wrong address format.");
			}
			return result;
		}

		/// <summary>
		/// Works like the interrogate check but with "IRS"/"CRS" prefixes. The only candidates are
		/// the address's individual reply channel and its single common reply channel.
		/// </summary>
		private static ResultInfo ValidateReplyChannel(string valueToValidate, string address, Frequency_Band band, out IChannel replyChannel)
		{
			var result = new ResultInfo();
			replyChannel = null;

			if (String.IsNullOrEmpty(valueToValidate))
				return result;

			const string searchStr = "(IRS|CRS)\\s?(?<Channel>\\d+)";
			var myRegex = new Regex(searchStr, m_regexOptions);

			ushort addr;
			if (ValidateAddress(address, out addr))
			{
				if (myRegex.IsMatch(valueToValidate))
				{
					ushort intChannel;
					if (ushort.TryParse(myRegex.Match(valueToValidate).Groups["Channel"].Value, out intChannel))
					{
						var replyList = new List<IChannel>();
						replyList.Add(FrequencyChart.GetIndividualReplyChannelForAddress(addr, band));
						replyList.Add(FrequencyChart.GetCommonReplyChannelForAddress(addr, band));
						var replyChan = replyList.Find(x => x.ChannelID == intChannel);
						if (replyChan != null)
						{
							replyChannel = replyChan;
						}
						else
						{
							result.Reasons.Add("Reply Channel: " + valueToValidate + " - wrong format.");
						}
					}
					else
					{
						result.Reasons.Add("Reply Channel: " + valueToValidate + " - wrong format.");
					}
				}
				else
				{
					result.Reasons.Add("Reply Channel: " + valueToValidate + " - wrong format.");
				}
			}
			else
			{
				result.Reasons.Add("Reply Channel: " + address + " - wrong adress format.");
			}
			return result;
		}

		/// <summary>
		/// Valid addresses come in blocks of 14: base + 1 to base + 14, where base steps by 100
		/// from 1800 to 3100 and from 5000 to 6300. That gives 28 blocks and 392 addresses. E.g.
		/// "2405" passes, "2415" is out of range, "2400" is out of range and "abc" is a format
		/// error.
		/// </summary>
		private static ResultInfo ValidateAddress(string valueToValidate, out ushort address)
		{
			var result = new ResultInfo();
			const int firstAddress = 1800;
			const ushort lastAddress = 3100;

			const ushort secondFAddress = 5000;
			const ushort secondLAddress = 6300;

			var lstAddresses = new List<int>();
			for (ushort baseAddress = firstAddress; baseAddress <= lastAddress; baseAddress += 100)
			{
				for (ushort addressOffset = 1; addressOffset <= 14; addressOffset++)
				{
					lstAddresses.Add(baseAddress + addressOffset);
				}
			}
			for (ushort baseAddress = secondFAddress; baseAddress <= secondLAddress; baseAddress += 100)
			{
				for (ushort addressOffset = 1; addressOffset <= 14; addressOffset++)
				{
					lstAddresses.Add(baseAddress + addressOffset);
				}
			}

			ushort intAddress;
			// When parsing fails, intAddress is 0 and is still copied to the out value. Callers
			// use it only after a successful result.
			if (ushort.TryParse(valueToValidate, out intAddress))
			{
				if (!lstAddresses.Contains(intAddress))
				{
					result.AddFailureReason("Beacon Address: " + valueToValidate + " - value out of range.");
				}
			}
			else
			{
				result.AddFailureReason("Beacon Address: " + valueToValidate + " - wrong format.");
			}
			address = intAddress;
			return result;
		}

		/// <summary>
		/// Takes the first run of hex digits anywhere in the text, e.g. "x12ab" gives 0x12AB =
		/// 4779. Letters A to F inside surrounding words count too.
		/// </summary>
		private static ResultInfo ValidateUid(string valueToValidate, out int uid)
		{
			var result = new ResultInfo();
			const string searchStr = "(?<UID>[0-9a-fA-F]+)";
			var myRegex = new Regex(searchStr, m_regexOptions);


			int intUid = Int32.MinValue;
			// IsMatch throws on null, so the caller's empty check must come first.
			if (myRegex.IsMatch(valueToValidate))
			{
				// More than eight hex digits cannot be parsed and add a reason.
				if (!Int32.TryParse(myRegex.Match(valueToValidate).Groups["UID"].Value,
				System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out intUid))
				{
					intUid = Int32.MinValue;
					result.AddFailureReason("Unique Identifier: " + valueToValidate + " - value out of range.");
				}
			}
			else
			{
				result.AddFailureReason("Unique Identifier: " + valueToValidate + " - wrong format.");
			}
			uid = intUid;
			return result;
		}

		/// <summary>
		/// Format checking and parsing are both left to the sensor parser regex and
		/// GetSensorDataList on FS_Command, so this accepts exactly what that parser accepts.
		/// </summary>
		private static ResultInfo ValidateSensors(string valueToValidate, out List<SensorData> sensors)
		{
			var result = new ResultInfo();
			sensors = null;

			if (String.IsNullOrEmpty(valueToValidate))
				return result;

			if (TypeIVCommandSet.FS_Command.s__SensorParser.IsMatch(valueToValidate))
			{
				if (TypeIVCommandSet.FS_Command.s__SensorParser.IsMatch(valueToValidate))
				{
					sensors = TypeIVCommandSet.FS_Command.GetSensorDataList(valueToValidate);
				}
			}
			else
			{
				result.AddFailureReason("Sensors: " + valueToValidate + " - wrong format.");
			}
			return result;
		}

		/// <summary>
		/// Expects "TYPE;&lt;volts&gt;V/&lt;percent&gt;%", e.g. "LI_ION;14.8V/75%" gives
		/// Lithium_Ion, 14.8 and 75. On a format failure the type stays -1 and both numbers stay
		/// NaN.
		/// </summary>
		private static ResultInfo ValidateBatteryStatus(string valueToValidate, out Battery_Type eBatteryType, out double dVoltage, out double dPercentageRemaining)
		{
			var result = new ResultInfo();
			eBatteryType = (Battery_Type)(-1);
			dVoltage = Double.NaN;
			dPercentageRemaining = Double.NaN;

			if (String.IsNullOrEmpty(valueToValidate))
				return result;

			// LI_ION is listed before LI in the alternation so the longer name is tried first.
			// UNKNOWN passes the regex but later maps to the -1 type.
			const string searchStr = "(?<Type>LI_ION|LI|ALK|NIMH|UNKNOWN);((?<Voltage>[0-9]*\\.?[0-9]+)V)/((?<BatteryPercentage>[0-9]*\\.?[0-9]+)%)";
			var myRegex = new Regex(searchStr, m_regexOptions);

			var matches = myRegex.Matches(valueToValidate);
			if (matches.Count > 0)
			{
				eBatteryType = GetBatteryType(matches[0].Groups["Type"].Value);
				// The regex only admits digits and a dot, and TryParse uses the invariant culture.
				// If a parse fails, the out value becomes 0 rather than NaN.
				Double.TryParse(matches[0].Groups["Voltage"].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dVoltage);
				Double.TryParse(matches[0].Groups["BatteryPercentage"].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dPercentageRemaining);
			}
			else
			{
				result.AddFailureReason("Battery Status: " + valueToValidate + " - wrong format.");
			}
			return result;
		}

		/// <summary>
		/// The match is exact and case-sensitive. Any other text, including "UNKNOWN", gives
		/// (Battery_Type)(-1).
		/// </summary>
		public static Battery_Type GetBatteryType(string sBatteryType)
		{
			var eBatteryType = (Battery_Type)(-1);
			if (String.Equals(sBatteryType, "LI_ION"))
				eBatteryType = Battery_Type.LithiumIon;
			else if (String.Equals(sBatteryType, "LI"))
				eBatteryType = Battery_Type.Lithium;
			else if (String.Equals(sBatteryType, "ALK"))
				eBatteryType = Battery_Type.Alkaline;
			else if (String.Equals(sBatteryType, "NIMH"))
				eBatteryType = Battery_Type.NiMH;
			return eBatteryType;
		}

		/// <summary>
		/// Inverse of the string overload for the four named types. Any other value gives an empty
		/// string.
		/// </summary>
		public static string GetBatteryType(this Battery_Type ebatteryType)
		{
			var sBatteryType = string.Empty;
			if (ebatteryType == Battery_Type.LithiumIon)
				sBatteryType = "LI_ION";
			else if (ebatteryType == Battery_Type.Lithium)
				sBatteryType = "LI";
			else if (ebatteryType == Battery_Type.Alkaline)
				sBatteryType = "ALK";
			else if (ebatteryType == Battery_Type.NiMH)
				sBatteryType = "NIMH";
			return sBatteryType;
		}

		/// <summary>
		/// An empty value succeeds with the 320 ms default. Otherwise the number of milliseconds
		/// must be in the list from GetValidTurnAroundTimes(true).
		/// </summary>
		private static ResultInfo ValidateTurnAroundTime(string valueToValidate, out TimeSpan turnAroundTime)
		{
			var result = new ResultInfo();
			turnAroundTime = new TimeSpan(0, 0, 0, 0, 320);

			if (String.IsNullOrEmpty(valueToValidate))
				return result;

			ushort intTurnAroundTime;
			if (ushort.TryParse(valueToValidate, out intTurnAroundTime))
			{
				// Passing true always gives the full 80 to 640 ms range here, so the "No Turn
				// Around Time available" branch does not occur with the current list.
				List<TimeSpan?> lstTurnTime = GetValidTurnAroundTimes(true);
				if (lstTurnTime?.Count > 0)	// we have a support tat list
				{
					TimeSpan tsIntTurnAroundtime = new TimeSpan(0, 0, 0, 0, intTurnAroundTime);
					if (!lstTurnTime.Contains(tsIntTurnAroundtime))
					{
						result.AddFailureReason("Turn Around Time: " + valueToValidate + " - value out of range.");
					}
					else
					{
						turnAroundTime = tsIntTurnAroundtime;
					}
				}
				else
				{
					result.AddFailureReason("Turn Around Time: " + valueToValidate + " - No Turn Around Time available.");
				}
			}
			else
			{
				result.AddFailureReason("Turn Around Time: " + valueToValidate + " - wrong format.");
			}
			return result;
		}

		/// <summary>
		/// Gets the list of valid Turn Around Times
		/// </summary>
		public static List<TimeSpan?> GetValidTurnAroundTimes(bool bCommonInterrogate)
		{
			// With bCommonInterrogate the list is 80, 120, 160, ..., 640 ms: 15 values in 40 ms
			// steps, with the end included. Without it, 320 ms is the only entry.
			var eTatlist = new List<TimeSpan?>();

			var eStart = TimeSpan.FromMilliseconds(80.0);
			var eEnd = TimeSpan.FromMilliseconds(640.0);
			var eStep = TimeSpan.FromMilliseconds(40.0);

			if (bCommonInterrogate)
			{
				for (var eRange = eStart; eRange <= eEnd; eRange = eRange + eStep)
				{
					eTatlist.Add(eRange);
				}
			}
			else
			{
				eTatlist.Add(TimeSpan.FromMilliseconds(320.0));
			}

			return eTatlist;
		}

		/// <summary>
		/// Builds the default power-level list for the transducer and loads it into a new
		/// LPTBeaconProperties. That object then maps the numeric power to its Transmit_Power
		/// value. Non-numeric text gives the -1 sentinel without any lookup.
		/// </summary>
		private static Transmit_Power GetEnumPowerFromValue(string sPower, DeviceManager.BeaconInterface.TransducerType Transducer, bool bIsCompatt6)
		{
			var eRanging = (Transmit_Power)(-1);
			// get the Power numeric value
			int nPower;
			if (Int32.TryParse(sPower, out nPower))
			{
				var lstPowerLevel = PowerAndGainLookupTable.GetDefault6GPowerLevelList(Transducer, bIsCompatt6);
				var ranging = new LPTBeaconProperties();
				ranging.SetRangePowerLevelList(lstPowerLevel);
				eRanging = ranging.GetEnumFromRangePower(nPower);
			}
			return eRanging;
		}

		/// <summary>
		/// A number is accepted only when GetGainEnumFromInt maps it to a level other than -1. An
		/// empty value succeeds with the default of 26.
		/// </summary>
		private static ResultInfo ValidateGain(string valueToValidate, out ushort gain)
		{
			var result = new ResultInfo();
			gain = 26; // set the default value

			if (String.IsNullOrEmpty(valueToValidate))
				return result;

			ushort intGain;
			if (ushort.TryParse(valueToValidate, out intGain))
			{
				if ((int)PowerAndGainLookupTable.GetGainEnumFromInt(intGain) != -1)
				{
					gain = intGain;
				}
				else
				{
					result.AddFailureReason("Gain: " + valueToValidate + " - Gain not withong range.");
				}
			}
			else
			{
				result.AddFailureReason("Gain: " + valueToValidate + " - wrong format.");
			}

			return result;
		}

		private static ResultInfo ValidateFirmwareVersion(string valueToValidate, out string firmwareVersion)
		{
			var result = new ResultInfo();
			firmwareVersion = null;

			if (String.IsNullOrEmpty(valueToValidate))
				return result;

			const string searchStr = "(?<FirmwareVersion>\\d+\\.\\d+\\.\\d+\\.\\d+)";
			var myRegex = new Regex(searchStr, m_regexOptions);
			var sValue = String.Empty;
			if (myRegex.IsMatch(valueToValidate))
			{
				sValue = myRegex.Match(valueToValidate).Groups["FirmwareVersion"].Value;
			}
			else
			{
				result.AddFailureReason("Firmware Version: " + valueToValidate + " - wrong format.");
			}
			firmwareVersion = sValue;
			return result;
		}

		/// <summary>
		/// An empty value succeeds with Mf.
		/// </summary>
		private static ResultInfo ValidateFrequencyBand(string valueToValidate, out Frequency_Band freqBand)
		{
			var result = new ResultInfo();
			freqBand = Frequency_Band.MF;

			if (String.IsNullOrEmpty(valueToValidate))
				return result;

			const string searchStr = "(?<band>(MF|LMF|HF|HMF|LF))";
			var myRegex = new Regex(searchStr, m_regexOptions);
			if (myRegex.IsMatch(valueToValidate))
			{
				var sValue = myRegex.Match(valueToValidate).Groups["band"].Value;

				// LMF and HMF are tested before MF because both contain "MF" and would otherwise
				// map to Mf.
				if (sValue.Contains("LMF"))
				{
					freqBand = Frequency_Band.LMF;
				}
				else if (sValue.Contains("HMF"))
				{
					freqBand = Frequency_Band.HMF;
				}
				else if (sValue.Contains("MF"))
				{
					freqBand = Frequency_Band.MF;
				}
				else if (sValue.Contains("HF"))
				{
					freqBand = Frequency_Band.HF;
				}
				else
				{
					// Reached only when the matched text contains none of the four names tested
					// above.
					result.AddFailureReason("Frequency Band: " + valueToValidate + " - invalid value format.");
				}
			}
			else
			{
				result.AddFailureReason("Frequency Band: " + valueToValidate + " - wrong format.");
			}
			return result;
		}

		/// <summary>
		/// An empty value succeeds with Wideband2. A match maps to a SignalType through Contains
		/// tests, and their order decides which type wins.
		/// </summary>
		private static ResultInfo ValidateSignalType(string valueToValidate, out SignalType sigTyp)
		{
			var result = new ResultInfo();
			sigTyp = SignalType.Wideband2;

			if (String.IsNullOrEmpty(valueToValidate))
				return result;

			// IgnorePatternWhitespace is left out here because the names contain literal spaces,
			// such as "Ixmebex Tone". The shared options would drop those spaces from the pattern.
			var myOptions = RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant;
			// "Wideband 2\+" and "Wideband 2 \(LMF\)" come before plain "Wideband 2" so the regex
			// captures the longer name instead of stopping at its prefix.
			const string searchStr = "(?<signaltype>(None|Ixmebex Tone|AODC|HPR 300\\/400|Wideband 1|Wideband 2\\+|Wideband 2 \\(LMF\\)|QuickSet \\(WB1\\)|Wideband 2|QuickSet \\(WB2\\)|SST|VLCT|Navigation Channel \\(WB2\\+\\)|Navigation Channel \\(WB2\\)|Nodal Channel \\(WB2\\)|QuickSet \\(WB2LMF\\)))";
			var myRegex = new Regex(searchStr, myOptions);

			if (myRegex.IsMatch(valueToValidate))
			{
				var sType = myRegex.Match(valueToValidate).Groups["signaltype"].Value;
				if (sType.Contains("None"))
				{
					sigTyp = SignalType.None;
				}
				else if (sType.Contains("Ixmebex Tone"))
				{
					sigTyp = SignalType.Tone;
				}
				else if (sType.Contains("AODC"))
				{
					sigTyp = SignalType.AODC;
				}
				else if (sType.Contains("HPR 300/400"))
				{
					sigTyp = SignalType.HPR;
				}
				else if (sType.Contains("Wideband 1"))
				{
					sigTyp = SignalType.Wideband1;
				}
				else if (sType.Contains("QuickSet (WB1)"))
				{
					sigTyp = SignalType.Wideband1Quickset;
				}
				else if (sType.Contains("Wideband 2+"))
				{
					sigTyp = SignalType.Wideband2Plus;
				}
				else if (sType.Contains("Wideband 2"))
				{
					sigTyp = SignalType.Wideband2;
				}
				else if (sType.Contains("QuickSet (WB2)"))
				{
					sigTyp = SignalType.Wideband2Quickset;
				}
				else if (sType.Contains("SST"))
				{
					sigTyp = SignalType.SST;
				}
				else if (sType.Contains("VLCT"))
				{
					sigTyp = SignalType.VLCT;
				}
				else if (sType.Contains("Navigation Channel (WB2)"))
				{
					sigTyp = SignalType.Wideband2Navigation;
				}
				else if (sType.Contains("Navigation Channel (WB2+)"))
				{
					sigTyp = SignalType.Wideband2PlusNavigation;
				}
				else if (sType.Contains("Nodal Channel (WB2)"))
				{
					sigTyp = SignalType.Nodal;
				}
				else
				{
					result.AddFailureReason("SignalType: " + valueToValidate + " - invalid value format.");
				}
			}
			else
			{
				result.AddFailureReason("SignalType: " + valueToValidate + " - wrong format.");
			}
			return result;
		}

		/// <summary>
		/// Only LPTBeaconProperties can map a linear gain. For any other properties object,
		/// including null, the result is false and the level stays -1.
		/// </summary>
		public static bool GetGainEnumFromValue(ushort nGain, BeaconProperties beaconProperties, out Gain_Levels eGainlevel)
		{
			var bLookup = false;

			eGainlevel = (Gain_Levels)(-1);
			var ltBeaconProperties = beaconProperties as LPTBeaconProperties;
			if (ltBeaconProperties != null)
			{
				eGainlevel = ltBeaconProperties.GetEnumFromTelemetryLinearGain(nGain);
				bLookup = true;
			}

			return bLookup;
		}

		/// <summary>
		/// Split the UTM zone into it's zone number and zone letter. 
		/// </summary>
		public static void SplitZone(string sUTMZone, out int nZoneNumber, out string sZoneLetter)
		{
			// "31U" gives zone 31 and letter "U". The last character is always taken as the letter
			// and the rest must parse as an integer.
			if (!String.IsNullOrEmpty(sUTMZone))
			{
				// Split the zone into it's component parts
				try
				{
					sZoneLetter = sUTMZone.Substring(sUTMZone.Length - 1, 1);
					var sLetter = sUTMZone.Substring(0, sUTMZone.Length - 1);
					// A single character such as "U" leaves an empty number part, and a
					// non-numeric prefix also fails. Both make Parse throw and end in the -1/"B"
					// markers.
					nZoneNumber = Int32.Parse(sLetter);

				}
				catch (Exception)
				{
					nZoneNumber = -1; // indicate failure to parse
					sZoneLetter = "B"; // indicate failure to parse
				}
			}
			else
			{
				// Null or empty input is told apart from a parse failure by the 0/"A" markers.
				nZoneNumber = 0; // indicate failure to parse
				sZoneLetter = "A"; // indicate failure to parse
			}
		}

		/// <summary>
		/// The tests are case-sensitive Contains checks. "TiDirectional" is tested before
		/// "Directional", which it contains. Text matching none of the names gives Omni.
		/// </summary>
		private static DeviceManager.BeaconInterface.TransducerType GetTransducerType(string sReply)
		{
			var eType = DeviceManager.BeaconInterface.TransducerType.Omni;
			if (sReply.Contains("Omni"))
			{
				eType = DeviceManager.BeaconInterface.TransducerType.Omni;
			}
			else if (sReply.Contains("TiDirectional"))
			{
				eType = DeviceManager.BeaconInterface.TransducerType.TiDirectional;
			}
			else if (sReply.Contains("Directional"))
			{
				eType = DeviceManager.BeaconInterface.TransducerType.Directional;
			}
			else if (sReply.Contains("Volumetric"))
			{
				eType = DeviceManager.BeaconInterface.TransducerType.Volumetric;
			}

			return eType;
		}

		/// <summary>
		/// The texts returned for Omni, Directional, TiDirectional and Volumetric are the ones
		/// GetTransducerType recognises, so those four convert back to the same value.
		/// </summary>
		public static string GetTransducerTypeDescription(this DeviceManager.BeaconInterface.TransducerType transducerType)
		{
			var sType = "Unknown";
			switch (transducerType)
			{
				case DeviceManager.BeaconInterface.TransducerType.Omni:
					sType = "Omni";
					break;
				case DeviceManager.BeaconInterface.TransducerType.Directional:
					sType = "Directional";
					break;
				case DeviceManager.BeaconInterface.TransducerType.TiDirectional:
					sType = "TiDirectional";
					break;
				case DeviceManager.BeaconInterface.TransducerType.Transceiver:
					sType = "Transceiver";
					break;
				case DeviceManager.BeaconInterface.TransducerType.Volumetric:
					sType = "Volumetric";
					break;
				default:
					sType = "Unknown";
					break;
			}
			return sType;
		}
	}
}
