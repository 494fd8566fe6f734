/*
 * Builds the secure-config command string sent to a beacon and decodes the beacon's reply.
 * CreateCommand starts from the "<SC:" mnemonic and lets the base class format it. For remote
 * commands it then appends the beacon ID and a body that AddParameterToCommand builds from the
 * chosen parameter and the two store flags. DecodeReply checks the reply, has
 * PopulateBeaconProperties update the beacon's LPTBeaconProperties in place, then publishes a
 * locked or unlocked event. PopulateBeaconProperties is static, so a reply can also be applied to
 * properties without a beacon object.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics;
using AcousticsInterfaces = Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;

namespace TypeIVCommandSet
{
	public class SC_Command : _TypeIV_Command
	{
		/// <summary>
		/// The LKD and OV parsers each take a single digit, which PopulateBeaconProperties turns
		/// into a flag: 0 gives false and any other digit gives true.
		/// </summary>
		public static Regex s__ParseLockedFlag = new Regex(@"LKD(?<LockedFlag>\d)", RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline);
		public static Regex s__ParseBatteryOverridenFlag = new Regex(@"OV(?<BatteryOverridenState>\d)", RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline);
		private static Regex s__BeaconUIDParser = new Regex(@",U(?<UID>[0-9a-fA-F]+)", RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline);
		/// <summary>
		/// Matches the decimal address between "SC:" and the next comma, e.g. 12 in
		/// "SC:12,U00ABCD".
		/// </summary>
		public static Regex s__ParseAddress = new Regex(@"SC:(?<Address>\d+),", RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline);
		public enum SCParameter { eNoParameter, eBatteryOverrideFlag, eResetBatteryOverrideFlag, eUnlockFlag, eLockFlag, eBatteryDisconnect, eBatteryConnect };
		private SCParameter m_eSCParameterToChange;
		private string m_sCommandToSend = string.Empty;
		private bool        m_bStoreCS;
		private bool        m_bStoreMS;

		/// <summary>
		/// Leaves the parameter at eNoParameter, so the command body holds at most the store flag.
		/// </summary>
		public SC_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal,
						  bool bStoreCS = false, bool bStoreMS = false)
			: base( iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0 )
		{
			this.m_bStoreCS = bStoreCS;
			this.m_bStoreMS = bStoreMS;
		}

		public SC_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal,
						  SCParameter eSCParameterToChange,
						  bool bStoreCS = false, bool bStoreMS = false)
			: base( iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0 )
		{
			this.m_eSCParameterToChange = eSCParameterToChange;
			this.m_bStoreCS = bStoreCS;
			this.m_bStoreMS = bStoreMS;
		}

		protected override string GetCommandMnemonic()
		{
			return "<SC:";
		}

		public override string CreateCommand()
		{
			string sCommand = string.Empty;
			string sFullCommand = this.GetCommandMnemonic();
			this.FormatLocalAndCheckForWakeup(ref sFullCommand, false);
			// For example, eLockFlag with bStoreCS set gives "LKD1,STR;CS"; with no parameter and
			// no store flags the body stays empty.
			this.AddParameterToCommand(ref sCommand, this.m_eSCParameterToChange);
			// Local commands, and remote ones with an empty body, return only the mnemonic as
			// formatted by the base class.
			if (!this.IsLocalCommand && sCommand != string.Empty)
			{
				sFullCommand += string.Format(",U{1:X6},{2}",
					this.Beacon.Address,
					this.Beacon.GetCurrentSettings().BeaconID,
					sCommand);
			}
			return sFullCommand;
		}

		private void AddParameterToCommand(ref string sCommand, SCParameter eSCParameterToChange)
		{
			string sStoreFlag = "STR";
			if (this.m_bStoreCS)
			{
				sStoreFlag += ";CS";
			}
			if (this.m_bStoreMS)
			{
				sStoreFlag += ";MS";
			}
			switch (eSCParameterToChange)
			{
				case SCParameter.eBatteryOverrideFlag:							sCommand += "OV1"; break;
				case SCParameter.eResetBatteryOverrideFlag:						sCommand += "OV0"; break;
				case SCParameter.eLockFlag:										sCommand += "LKD1"; break;
				case SCParameter.eUnlockFlag:									sCommand += "LKD0"; break;
				case SCParameter.eBatteryDisconnect:					sCommand += "DIS1"; break;
				case SCParameter.eBatteryConnect:							sCommand += "DIS0"; break;
				default:
					sCommand = sCommand ?? "";
					break;
			}
			// The store flag follows the parameter and gets a comma before it only when a
			// parameter was written; with both flags set it reads "STR;CS;MS".
			if (this.m_bStoreCS || this.m_bStoreMS)
			{
				if (!string.IsNullOrEmpty(sCommand))
				{
					sCommand += ",";
				}
				sCommand += sStoreFlag;
			}
		}
		
		public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
		{
			// A reply lacking "SC", or containing "NO REPLY", returns false and leaves the beacon
			// untouched.
			if (!string.IsNullOrEmpty(sReply) && 
				sReply.Contains("SC") && 
				!sReply.Contains("NO REPLY") && 
				this.Beacon != null)
			{
				LPTBeaconProperties properties = this.Beacon.GetCurrentSettings() as LPTBeaconProperties;
				if (properties != null)	 // can't continue without a beacon to update!
				{
					PopulateBeaconProperties(sReply, ref properties, this.Beacon);

					// publish an event for logging awareness
					((Beacon_Base)this.Beacon).PublishEvent(DeviceEvents.eBeaconStateUpdate, ((properties.BeaconLockedStatus) ? "locked" : "unlocked"));
					return true;
				}
			}
			return false;
		}

		public static void PopulateBeaconProperties(string sReply, ref LPTBeaconProperties properties, IBeacon iBeacon = null)
		{
			// Each field changes only when its token is present, so a partial reply keeps earlier
			// values for the rest.
			if (s__ParseLockedFlag.IsMatch(sReply))
			{
				Match m = s__ParseLockedFlag.Match(sReply);
				int iRes = 0;
				if (int.TryParse(m.Groups["LockedFlag"].Value, out iRes))
				{
					bool bRes = Convert.ToBoolean(iRes);
					properties.BeaconLockedStatus = bRes;
				}
			}
			if (s__ParseBatteryOverridenFlag.IsMatch(sReply))
			{
				Match m = s__ParseBatteryOverridenFlag.Match(sReply);
				int iRes = 0;
				if (int.TryParse(m.Groups["BatteryOverridenState"].Value, out iRes))
				{
					bool bRes = Convert.ToBoolean(iRes);
					properties.BatteryTiltFlagOverride = bRes;
				}
			}
			if (s__ParseAddress.IsMatch(sReply))
			{
				Match m = s__ParseAddress.Match(sReply);
				int iAddress = 0;
				if (int.TryParse(m.Groups["Address"].Value, out iAddress))
				{
					// When a beacon is supplied, its existing Address is kept; only without one is
					// a new address built with the default wideband signal type for that number.
					if (iBeacon == null)
					{
						AcousticsInterfaces.SignalType signalType = AcousticHelper.GetDefaultWidebandSignalTypeBasedOnAddress(iAddress);
						properties.Address = new Beacon_Address(iAddress, signalType, properties.FrequencyBand);
					}
					// The reply channel is recomputed from the interrogate channel and the parsed
					// address whether or not a beacon was given.
					properties.ReplyChannel = FrequencyChart.GetReplyChannelFromInterrogate(properties.InterrogateChannel, iAddress);
				}
			}
			if (s__BeaconUIDParser.IsMatch(sReply))
			{
				// The identifier is stored as the hex text taken from the reply, not converted to
				// a number.
				properties.BeaconID = s__BeaconUIDParser.Match(sReply).Groups["UID"].Value;
			}
		}

		public override string ToString()
		{
			return String.Format("Secure config");
		}
	}
}
