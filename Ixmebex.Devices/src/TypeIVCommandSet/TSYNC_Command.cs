 /*
  * Builds the TSYNC time-synchronisation command for a beacon, optionally as a set and with
  * Doppler compensation, and decodes its reply. CreateCommand assembles the mnemonic, the
  * local/wakeup formatting and the option suffixes. Parse and DecodeReply share one path: the base
  * class validates the reply, then it is filtered by content, payload and source address. Only an
  * address-matched remote reply reaches PopulateBeaconProperties, which writes the reported local
  * and remote time offsets and the Doppler flag into the beacon's LPTBeaconProperties.
  */
 using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Communication;
using Ixmebex.Helpers;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Provides Time Sync (TSYNC) set and query command implementations.
    /// </summary>
    public class TSYNC_Command: _TypeIV_Command
    {
        /// <summary>
        /// Fixed at construction; it decides both the ,SET suffix in CreateCommand and which event
        /// PublishCommandInformation raises.
        /// </summary>
        private CommandOperation m_CommandOperation;
        /// <summary>
        /// When true, CreateCommand appends ,DOPP to ask for a Doppler-compensated sync.
        /// </summary>
        private bool m_bDopplerCompensated;

        #region REGEX PATTERNS
        /// <summary>
        /// Detects the ,DOPP token in a reply; the group can only ever capture the literal DOPP.
        /// </summary>
        private static Regex DopplerRegex = new Regex(
            @",(?<IsDopplerCompensated>DOPP)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// The remote offset needs digits on both sides of a decimal point and allows a leading
        /// minus, e.g. ,OFFR-0.0125 captures -0.0125. Forms such as ,OFFR5 or ,OFFR.5 do not match
        /// at all.
        /// </summary>
        private static Regex OffsetRemoteRegex = new Regex(
            @",OFFR(?<OffsetRemote>\-?\d+\.\d+)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Same shape as the remote pattern, for the local offset, e.g. ,OFFL3.250 captures 3.250.
        /// </summary>
        private static Regex OffsetLocalRegex = new Regex(
            @",OFFL(?<OffsetLocal>\-?\d+\.\d+)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        #endregion

        

        /// <summary>
        /// [Constructor] Instantiates an instance of the TSYNC_Command
        /// </summary>
        /// <param name="iTransceiver">An ITransceiver</param>
        /// <param name="iBeacon">An IBeacon</param>
        /// <param name="commandOperation">Set or Query</param>
        ///<param name="bDopplerCompensated">Set to true to use doppler compensated time syncing</param>
        public TSYNC_Command(ITransceiver iTransceiver, IBeacon iBeacon, CommandOperation commandOperation, bool bDopplerCompensated)
            : base(iTransceiver, iBeacon, false, CommandMode.Undefined, 0)
        {
            // The base call above passes false as the local flag for every TSYNC_Command, unlike
            // the other commands here, which forward the caller's bIsLocal.
            m_nRetries = 1;
            m_CommandOperation = commandOperation;
            m_bDopplerCompensated = bDopplerCompensated;
        }

        /// <summary>
        /// This function decodes the reply string from a TSYNC Command call
        /// </summary>
        /// <param name="sData">A well formed reply from a TSYNC command</param>
        public override void Parse(string sData)
        {
            // Decodes against the current PC time and discards the success flag, so callers of
            // Parse see the outcome only through the updated beacon properties.
            DecodeReply(sData, PCInstrumentTime.Now);
        }

        /// <summary>
        /// This function returns the command mnemonic.
        /// </summary>
        /// <returns>A command mnemonic</returns>
        protected override string GetCommandMnemonic()
        {
            return "<TSYNC:";
        }

        /// <summary>
        /// This function returns the correctly formed TSYNC command.
        /// </summary>
        /// <returns>A command string</returns>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            //examine our local flag to determine whether the command is local
            //TSYNC is part of the Type IV that may require special wakeup treatment
            FormatLocalAndCheckForWakeup(ref sCommand);

            // Order is fixed: formatted mnemonic, then ,SET, then ,DOPP. A Set with Doppler
            // therefore ends in ,SET,DOPP, and a plain query adds nothing after the formatting.
            if (m_CommandOperation == CommandOperation.Set)
                sCommand += ",SET";

            if (m_bDopplerCompensated)
                sCommand += ",DOPP";

            return sCommand;
        }

        /// <summary>
        /// This function decodes the reply to the TSYNC command.
        /// For remote commands the reply is also used to update the beacon properties.
        /// </summary>
        /// <param name="sReply">Text string containing a complete command reply</param>
        /// <param name="TimeStamp">The time of reception of the reply</param>
        /// <returns>True, if the command was successfully decoded, otherwise false</returns>
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            // Stays false unless the reply passes every filter below and its source address
            // matches the expected device.
            bool bResult = false;
            
            if (base.DecodeReply(sReply, TimeStamp))
            {
                // A reply containing '<' is treated as an echo of the outgoing command and
                // rejected. The reply must also name TSYNC and pass the payload check before its
                // address is read.
                if ( !sReply.Contains("<") ) //If we see the original command in the reply then something isnt right!
                    if (sReply.Contains("TSYNC"))
                        if (CheckReplyPayload(sReply) == PayloadContent.Ok)
                        {
                            //To address filter the returned replies
                            int nToCheck = -1;
                            // nToCheck stays -1 when the relevant device is null, so such a reply
                            // only matches if the extracted address is also -1.
                            int nFromAddress = -1;
                            if (GetAddress(sReply, ref nFromAddress))
                            {
                                //Get properties of the queried device (if relevant)
                                if (IsLocalCommand)
                                {
                                    if (Transceiver != null)
                                        nToCheck = Transceiver.Address;
                                }
                                else
                                {
                                    //If remote we need to get the properties interface
                                    if (Beacon != null)
                                        nToCheck = Beacon.Address.Value;
                                }
                                // Local replies must come from the transceiver's address and
                                // remote ones from the beacon's; only a match counts as success.
                                if (nFromAddress == nToCheck)
                                {
                                    bResult = true;

                                    /* TSYNC is a special case as it needs to update BeaconProperties */
                                    if (!IsLocalCommand)
                                        if(Beacon != null)
                                        {
                                            // The as-cast gives null for any other settings type;
                                            // the reply still counts as decoded, but no properties
                                            // are written.
                                            LPTBeaconProperties bp = Beacon.GetCurrentSettings() as LPTBeaconProperties;
                                            if (bp != null)
                                            {
                                                PopulateBeaconProperties(sReply, ref bp);
                                            }
                                        }
                                }
                            }
                        }
            }
            return bResult;

        }

        /// <summary>
        /// Populates any beacon properties that may be part of the reply
        /// </summary>
        /// <param name="sReply">The replay string</param>
        /// <param name="bp">The beacon properties to update</param>
        private void PopulateBeaconProperties(string sReply, ref LPTBeaconProperties bp)
        {
            // The NaN defaults are never stored; a property is assigned only after its own field
            // both matches and parses.
            double dTimeOffsetRemote = Double.NaN;
            double dTimeOffsetLocal = Double.NaN;
            bool bRemoteParseFailed = false;
            bool bLocalParseFailed = false;

            if (OffsetRemoteRegex.IsMatch(sReply))
            {
                if (!double.TryParse(OffsetRemoteRegex.Match(sReply).Groups["OffsetRemote"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dTimeOffsetRemote))
                    bRemoteParseFailed = true;
                else
                    bp.CurrentRemoteTimeOffset = dTimeOffsetRemote;
            }

            if (OffsetLocalRegex.IsMatch(sReply))
            {
                if (!double.TryParse(OffsetLocalRegex.Match(sReply).Groups["OffsetLocal"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dTimeOffsetLocal))
                    bLocalParseFailed = true;
                else
                    bp.CurrentLocalTimeOffset = dTimeOffsetLocal;
            }

            // Validity and the update time are set whenever no present field failed to parse,
            // which includes a reply carrying neither offset.
            if ( !bLocalParseFailed && !bRemoteParseFailed)
            {
                bp.IsTimeOffsetValid = true;
                // Stamped with the PC's UTC clock, not with the reply's TimeStamp.
                bp.LastTimeOffsetUpdate = DateTime.UtcNow;
            }

            // Only ever sets the Doppler flag to true; a reply without DOPP leaves any earlier
            // value unchanged.
            if (DopplerRegex.IsMatch(sReply))
            {
                string sIsDopplerCompensated = DopplerRegex.Match(sReply).Groups["IsDopplerCompensated"].Value;
                bp.IsTimeOffsetDopplerCompensated = sIsDopplerCompensated.Equals("DOPP");
            }
        }

            /// <summary>
            /// This function published the command that is generated by this class.
            /// </summary>
        protected override void PublishCommandInformation()
        {
            // Set operations raise SetCommand and every other operation raises GetCommand, both
            // with an empty detail string.
            if (m_CommandOperation == CommandOperation.Set)
                PublishCommandEvent(DeviceEvents.SetCommand, "");
            else
                PublishCommandEvent(DeviceEvents.GetCommand, "");
        }

        /// <summary>
        /// Create command description 
        /// </summary>
        /// <returns>A string to describe the operation of this command</returns>
        public override string ToString()
        {
            return "configuring time sync";
        }
    }
}
